/*
 * Holds the shared, static set of selection markers, one UnitSelection per selected unit, and
 * turns selection and move commands into calls on those markers and their units. AddSelection and
 * UnSelection create or destroy markers and recompute each marker's group offset. The type-based
 * methods gather the live units of the clicked unit's type owned by its player, and either take
 * them all or grow the set by distance. Move commands then read the list: SetDestination keeps the
 * group's shape around its average position, and AddDragTrailPoint shifts each trail point by each
 * unit's offset.
 */
using UnityEngine;
using System.Collections.Generic;
using Map;
using System;

public class UnitSelector
{
    /// <summary>
    /// Serves both as the distance within which a same-type unit joins a range selection and as the
    /// number of growing passes.
    /// </summary>
    private const int GROUP_DISTANCE = 3;
    /// <summary>
    /// Longest allowed length of a unit's group offset.
    /// </summary>
    private const float MAX_OFFSET = 2;
    /// <summary>
    /// A marker destroyed when its unit dies stays listed and compares equal to null through
    /// Unity's overloaded equality, which is what the null checks below skip.
    /// </summary>
    static IList<UnitSelection> allSelections = new List<UnitSelection>();

    /// <summary>
    /// Optional; every panel call here is skipped while it is null.
    /// </summary>
    internal static ProductionGUIController gui;
    internal static Player controllingPlayer;

    /// <summary>
    /// UnselectAll already clears the panel, so the panel is then pointed at the new unit.
    /// </summary>
    public static void SetSelected(MobileUnit unit)
    {
        UnselectAll();
        AddSelection(unit);
        if (gui != null)
        {
            gui.setSelectedUnit(unit);
        }
    }

    /// <summary>
    /// A unit that is already selected keeps its single marker, but the panel is still pointed at
    /// it.
    /// </summary>
    public static void AddSelected(MobileUnit unit)
    {
        AddSelection(unit);
        if (gui != null)
        {

            gui.setSelectedUnit(unit);
        }
    }

    public static void UnSelected(MobileUnit unit)
    {
        UnSelection(unit);
        if (gui != null)
        {
            gui.removeSelectedUnit(unit);
        }

    }
    /// <summary>
    /// Starts a fresh selection from the clicked unit and grows it to nearby units of the same
    /// runtime type.
    /// </summary>
    public static void SetSelectedTypeInRange(MobileUnit selectedUnit)
    {
        UnselectAll();
        AddSelection(selectedUnit);

        IList<MobileUnit> allOfTypeUnits = new List<MobileUnit>();

        foreach (IUnit unit in selectedUnit.getPlayer().production.units)
        {
            // The clicked unit is collected too, but AddSelection ignores it as a duplicate.
            bool isMobileUnit = unit is MobileUnit && unit.isAlive();
            bool isSelectedType = unit.GetType() == selectedUnit.GetType();
            if (isMobileUnit && isSelectedType)
            {
                allOfTypeUnits.Add(unit as MobileUnit);
            }
        }

        // Each pass adds every candidate within range of any marker, including markers added
        // earlier in the same pass. Example: units in a row at x 0 (clicked), 2.5, 5 and 7.5 all
        // join within three passes, while one at 11 stays out, being 3.5 from the nearest.
        for (int i = 0; i < GROUP_DISTANCE; i++)
        {
            // Walking backwards lets RemoveAt drop a taken unit without skipping the next
            // candidate.
            for (int j = allOfTypeUnits.Count - 1; j >= 0; j--)
            {
                if (IsCloseToSelected(allOfTypeUnits[j]))
                {
                    AddSelection(allOfTypeUnits[j]);
                    allOfTypeUnits.RemoveAt(j);
                }
            }
        }
        if (gui != null)
        {
            gui.setSelectedUnit(selectedUnit);
        }
    }

    /// <summary>
    /// Same growth as SetSelectedTypeInRange, but the existing markers stay and also pull in nearby
    /// units.
    /// </summary>
    public static void AddSelectedTypeInRange(MobileUnit selectedUnit)
    {
        AddSelection(selectedUnit);

        IList<MobileUnit> allOfTypeUnits = new List<MobileUnit>();

        foreach (IUnit unit in selectedUnit.getPlayer().production.units)
        {
            bool isMobileUnit = unit is MobileUnit && unit.isAlive();
            bool isSelectedType = unit.GetType() == selectedUnit.GetType();
            if (isMobileUnit && isSelectedType)
            {
                allOfTypeUnits.Add(unit as MobileUnit);
            }
        }

        for (int i = 0; i < GROUP_DISTANCE; i++)
        {
            for (int j = allOfTypeUnits.Count - 1; j >= 0; j--)
            {
                if (IsCloseToSelected(allOfTypeUnits[j]))
                {
                    AddSelection(allOfTypeUnits[j]);
                    allOfTypeUnits.RemoveAt(j);
                }
            }
        }

        if (gui != null)
        {
            gui.setSelectedUnit(selectedUnit);
        }
    }

    /// <summary>
    /// Unselects the clicked unit and the same-type units chained to it by distance. Unselected
    /// units met along the chain still join it and can carry the removal further.
    /// </summary>
    public static void UnSelectedTypeInRange(MobileUnit selectedUnit)
    {
        UnSelection(selectedUnit);

        IList<MobileUnit> allOfTypeUnits = new List<MobileUnit>();
        // Ranges are measured from the units unselected so far, not from the selection markers:
        // every selected unit stands at its own marker.
        IList<MobileUnit> unselected = new List<MobileUnit>();
        unselected.Add(selectedUnit);

        foreach (IUnit unit in selectedUnit.getPlayer().production.units)
        {
            bool isMobileUnit = unit is MobileUnit && unit.isAlive();
            bool isSelectedType = unit.GetType() == selectedUnit.GetType();
            if (isMobileUnit && isSelectedType)
            {
                allOfTypeUnits.Add(unit as MobileUnit);
            }
        }

        for (int i = 0; i < GROUP_DISTANCE; i++)
        {
            for (int j = allOfTypeUnits.Count - 1; j >= 0; j--)
            {
                if (IsCloseTo(allOfTypeUnits[j], unselected))
                {
                    UnSelection(allOfTypeUnits[j]);
                    unselected.Add(allOfTypeUnits[j]);
                    allOfTypeUnits.RemoveAt(j);
                }
            }
        }

        if (gui != null)
        {
            gui.removeSelectedUnit(selectedUnit);
        }
    }

    /// <summary>
    /// Selects every live unit of the clicked type, whatever its distance; the first pass already
    /// takes them all, so the later passes find an empty list.
    /// </summary>
    public static void SetSelectedType(MobileUnit selectedUnit)
    {
        UnselectAll();
        AddSelection(selectedUnit);

        IList<MobileUnit> allOfTypeUnits = new List<MobileUnit>();

        foreach (IUnit unit in selectedUnit.getPlayer().production.units)
        {
            bool isMobileUnit = unit is MobileUnit && unit.isAlive();
            bool isSelectedType = unit.GetType() == selectedUnit.GetType();
            if (isMobileUnit && isSelectedType)
            {
                allOfTypeUnits.Add(unit as MobileUnit);
            }
        }

        for (int i = 0; i < GROUP_DISTANCE; i++)
        {
            for (int j = allOfTypeUnits.Count - 1; j >= 0; j--)
            {
                AddSelection(allOfTypeUnits[j]);
                allOfTypeUnits.RemoveAt(j);

            }
        }
        if (gui != null)
        {
            gui.setSelectedUnit(selectedUnit);
        }

    }

    /// <summary>
    /// Adds every live unit of the clicked type; unlike AddSelectedTypeInRange it leaves the panel
    /// untouched.
    /// </summary>
    public static void AddSelectedType(MobileUnit selectedUnit)
    {
        AddSelection(selectedUnit);

        IList<MobileUnit> allOfTypeUnits = new List<MobileUnit>();

        foreach (IUnit unit in selectedUnit.getPlayer().production.units)
        {
            bool isMobileUnit = unit is MobileUnit && unit.isAlive();
            bool isSelectedType = unit.GetType() == selectedUnit.GetType();
            if (isMobileUnit && isSelectedType)
            {
                allOfTypeUnits.Add(unit as MobileUnit);
            }
        }

        for (int i = 0; i < GROUP_DISTANCE; i++)
        {
            for (int j = allOfTypeUnits.Count - 1; j >= 0; j--)
            {
                AddSelection(allOfTypeUnits[j]);
                allOfTypeUnits.RemoveAt(j);
            }
        }
    }

    /// <summary>
    /// Unselects every live unit of the clicked type, without updating the panel.
    /// </summary>
    public static void UnSelectedType(MobileUnit selectedUnit)
    {
        UnSelection(selectedUnit);
        IList<MobileUnit> allOfTypeUnits = new List<MobileUnit>();

        foreach (IUnit unit in selectedUnit.getPlayer().production.units)
        {
            bool isMobileUnit = unit is MobileUnit && unit.isAlive();
            bool isSelectedType = unit.GetType() == selectedUnit.GetType();
            if (isMobileUnit && isSelectedType)
            {
                allOfTypeUnits.Add(unit as MobileUnit);
            }
        }

        for (int i = 0; i < GROUP_DISTANCE; i++)
        {
            for (int j = allOfTypeUnits.Count - 1; j >= 0; j--)
            {
                UnSelection(allOfTypeUnits[j]);
                allOfTypeUnits.RemoveAt(j);
            }
        }

    }

    /// <summary>
    /// Rejects points with positive z; the mouse controller flattens hits on nodes and units to z 0
    /// before calling.
    /// </summary>
    public static void SetDestination(Vector3 destination)
    {
        if (destination.z > 0)
        {
            return;
        }

        if (allSelections.Count == 1)
        {
            allSelections[0].setDestination(destination);
        }
        else if (allSelections.Count >= 2)
        {
            // Each unit goes to the destination plus its marker's offset from the average marker
            // position. Example: markers at x 0 and 2 average to 1, so a destination at x 10 sends
            // them to 9 and 11.
            Vector3 avgPosition = new Vector3();
            int count = 0;
            foreach (UnitSelection sel in allSelections)
            {
                if (sel != null)
                {
                    avgPosition += sel.transform.position;
                    count++;
                }
            }
            // Selections whose unit died are gone but still listed; only live ones count.
            avgPosition /= count;
            for (int i = allSelections.Count - 1; i >= 0; i--)
            {
                if (allSelections[i] != null)
                {
                    allSelections[i].setDestination(avgPosition, destination);
                }
            }
        }
        if (gui != null)
        {
            gui.disableSwitchPanel();
        }
    }

    /// <summary>
    /// Shifting the trail point by each unit's group offset keeps units spread out along a dragged
    /// trail.
    /// </summary>
    public static void AddDragTrailPoint(Vector3 destination)
    {
        if (destination.z > 0)
        {
            return;
        }

        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            UnitSelection sel = allSelections[i];
            if (sel != null && sel.selected != null)
            {
                Vector3 dest = destination + sel.groupOffset;
                if (MapInspector.isMapPassable(dest))
                {
                    sel.selected.AddMovePathPoint(dest);
                }
                else
                {
                    // Only translate the first point on the path to make sure we don't end up in impossible spots.
                    if (sel.selected.movePath.Count == 0)
                    {
                        // Steps back toward the unit in 0.5 steps, at most four times, taking the
                        // first passable point; setting j to 0 ends the loop. Example: a unit at x
                        // 0 and a blocked point at x 4 try 3.5, 3, 2.5 and 2.
                        Vector3 offset = sel.selected.transform.position - dest;
                        offset = offset.normalized * 0.5f;
                        for (int j = 4; j > 0; j--)
                        {
                            dest += offset;
                            if (MapInspector.isMapPassable(dest))
                            {
                                sel.selected.AddMovePathPoint(dest);
                                j = 0;
                            }
                        }
                    }

                }
            }
        }
    }

    public static void ClearDragTrail()
    {
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            if (allSelections[i] != null)
            {
                allSelections[i].selected.ClearDragTrail();
            }
        }
        if (gui != null)
        {
            gui.disableSwitchPanel();
        }
    }

    public static void SetDestination(MobileUnit unit)
    {
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            allSelections[i].setDestination(unit);
        }
    }

    /// <summary>
    /// The list is emptied at once, though Unity destroys the marker objects only at the end of the
    /// frame.
    /// </summary>
    public static void UnselectAll()
    {
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            if (allSelections[i] != null)
            {
                allSelections[i].selected.HideTrail();
                GameObject.Destroy(allSelections[i].gameObject);
            }
        }
        allSelections.Clear();
        if (gui != null)
        {
            gui.setSelectedUnit(null);
        }
    }

    /// <summary>
    /// Marks only the given unit, if it is an active mobile unit, without hiding old trails or
    /// updating the panel.
    /// </summary>
    public static void ShowSelected(Unit unit)
    {
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            if (allSelections[i] != null)
            {
                GameObject.Destroy(allSelections[i].gameObject);
            }
        }
        allSelections.Clear();
        if (unit is MobileUnit && unit.gameObject.activeSelf)
        {
            AddSelection(unit as MobileUnit);
        }
    }

    /// <summary>
    /// New entries reach the list only here; offsets are recomputed before the new unit's trail is
    /// shown.
    /// </summary>
    private static void AddSelection(MobileUnit unit)
    {
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            if (allSelections[i].selected == unit) return;
        }
        UnitSelection sel = UnitSelection.addUnitSelectionToUnit(unit);
        allSelections.Add(sel);
        CalculateRelGroupPos();

        sel.selected.ShowTrail();
    }

    /// <summary>
    /// Offsets are clamped to MAX_OFFSET in length. Example: units at x 0 and 6 average to 3, and
    /// their offsets of length 3 are cut to length 2.
    /// </summary>
    private static void CalculateRelGroupPos()
    {
        Vector3 avgPos = Vector3.zero;
        int count = 0;
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            if (allSelections[i] != null)
            {
                avgPos += allSelections[i].transform.position;
                count++;
            }
        }
        // Only live selections count, as in SetDestination.
        avgPos /= count;
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            Vector3 pos = allSelections[i].selected.transform.position - avgPos;
            if (pos.magnitude > MAX_OFFSET)
            {
                pos.Normalize();
                pos.x *= MAX_OFFSET;
                pos.y *= MAX_OFFSET;
                pos.z *= MAX_OFFSET;
            }
            if (allSelections[i] != null)
            {
                allSelections[i].groupOffset = pos;
            }
        }
    }

    /// <summary>
    /// A unit without a marker is ignored; otherwise the remaining offsets are recomputed.
    /// </summary>
    private static void UnSelection(MobileUnit unit)
    {
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            if (allSelections[i].selected == unit)
            {
                allSelections[i].selected.HideTrail();
                allSelections[i].TerminateSelection();
                allSelections.RemoveAt(i);
                CalculateRelGroupPos();
                return;
            }
        }
    }

    private static bool IsCloseTo(MobileUnit unit, IList<MobileUnit> units)
    {
        foreach (MobileUnit other in units)
        {
            if (Vector3.Distance(other.transform.position, unit.transform.position) < GROUP_DISTANCE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Measures from marker positions, which sit at their units' x and y with z 0.1.
    /// </summary>
    private static bool IsCloseToSelected(MobileUnit unit)
    {
        for (int i = allSelections.Count - 1; i >= 0; i--)
        {
            if (Vector3.Distance(allSelections[i].transform.position, unit.transform.position) < GROUP_DISTANCE)
            {
                return true;
            }
        }
        return false;
    }
}
