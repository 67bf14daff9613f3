/*
 * Marks one selected unit. Each frame the marker moves to its unit's x and y, and it destroys
 * itself once the unit is gone or dead. Move commands from the selector are passed on to that
 * unit.
 */
using UnityEngine;

public class UnitSelection : MonoBehaviour
{
    public UnitSelection prefab;
    private static UnitSelection staticPrefab;
    public MobileUnit selected;

    public Vector3 groupOffset = Vector3.zero;

    /// <summary>
    /// The first instance with a prefab set stores it for addUnitSelectionToUnit, so such an
    /// instance must have started before any unit is selected.
    /// </summary>
    void Start()
    {
        if (prefab != null && staticPrefab == null)
        {
            staticPrefab = prefab;
        }
    }

    public static UnitSelection addUnitSelectionToUnit(MobileUnit unit)
    {
        UnitSelection selection = GameObject.Instantiate(staticPrefab);
        selection.name = "UnitSelect";
        selection.followSelected(unit);
        return selection;
    }

    public void TerminateSelection()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Keeps this marker's offset from origin: a marker at x 3 and an origin at x 1 turn a
    /// destination at x 10 into x 12.
    /// </summary>
    public void setDestination(Vector3 origin, Vector3 destination)
    {
        Vector3 relPos = transform.position - origin;
        setDestination(destination + relPos);
    }

    public void setDestination(Vector3 destination)
    {
        if (selected != null && selected.transform != null)
        {
            selected.noTarget();
            selected.setDestination(destination);
        }
    }

    public void setDestination(MobileUnit unit)
    {
        selected.setTarget(unit);
    }

    void Update()
    {
        if (selected != null)
        {
            follow();
        }
    }

    void followSelected(MobileUnit unit)
    {
        selected = unit;
        follow();

    }

    void follow()
    {
        if (selected == null || !selected.isAlive())
        {
            TerminateSelection();
        }
        else
        {
            transform.position = new Vector3(selected.transform.position.x, selected.transform.position.y, 0.1f);
        }

    }
}
