using UnityEngine;
using System.Collections.Generic;
using Map;
using Game;

/// <summary>
/// Handles player pointer input each frame once the level-loaded event has fired; before that every
/// frame returns early so nothing changes selection or orders while objects load.
/// </summary>
public class MouseController : MonoBehaviour, EventObserver
{
    // Production GUI is used to determine GUI click input
    private ProductionGUI gui;

    public Player controllingPlayer;

    /// <summary>
    /// Seconds between clicks that count as a repeat. A click within 0.4s of the previous one is a
    /// double click; one within 0.4s of the click before that is a triple click.
    /// </summary>
    private const float DOUBLE_CLICK_TIME = 0.4f;
    /// <summary>
    /// Both times start at 0, so clicks in the first 0.4s of play already count as repeats.
    /// </summary>
    private float lastClickTime = 0;
    private float secondLastClickTime = 0;

    // DRAGSELECTION
    private const float TRIPLE_CLICK_TIME = 0.4f;



    // A rectangle defining the screensize of the dragselection box
    private Rect dragRect = new Rect();
    // The 3d world coordinate where the dragselection started.
    private Vector3 dragStartPoint;
    // A list of units that were detected within the selection box in the last frame
    private List<MobileUnit> unitsDragHit = new List<MobileUnit>();
    // A list of four lines that form the corner - drawn selection box
    private LineRenderer[] selectionBox = new LineRenderer[4];

    /// Awake is called before the game starts
    void Awake()
    {
        // Four separate lines form the box edges; each needs its own child object because a
        // LineRenderer draws one connected strip.
        for (int i = 0; i < 4; i++)
        { // Initialize the lines and set their properties.
            GameObject child = new GameObject();
            child.name = "SelectionBox";
            selectionBox[i] = child.AddComponent<LineRenderer>();
            selectionBox[i].SetColors(Color.black, Color.black);
            selectionBox[i].SetWidth(0.1f, 0.1f);
            selectionBox[i].material = new Material(Shader.Find("Diffuse"));
            selectionBox[i].SetVertexCount(2);
            selectionBox[i].useWorldSpace = true;
        }
        //The mouse controller must listen to the event dispatcher for the trigger to start listening to mouse input. This is used to make sure that no changes are made to the selected unit or the map, while the gameobjects are being loaded. 
        EventDispatcher.listenForEvent(trigger, this);
    }

    /// <summary>
    /// Any event received runs init, so this must only be registered for the trigger event.
    /// </summary>
    public void onEvent(Events eventType)
    {
        init();
        hasTriggered = true;
    }

    //Remove the event that the mouse controller is hooked to
    void OnDestroy()
    {
        EventDispatcher.remove(trigger, this);
    }

    //initialize the GUI
    internal void init()
    {
        // Selection and ownership checks all compare against this player, so a missing assignment
        // stops input instead of failing later.
        if (controllingPlayer == null)
        {
            throw new UnityException("No controlling player assigned to MouseController.");
        }

        gui = Object.FindObjectOfType(typeof(ProductionGUI)) as ProductionGUI;

        // Without a production GUI the selector runs without one and the whole screen counts as
        // map.
        if (gui != null)
        {
            UnitSelector.gui = gui.controller;
        }

        UnitSelector.controllingPlayer = controllingPlayer;
    }

    //Perform a check each frame by checking for a mouse input. Manipulate the interface on a button down - mouse movement. 
    void Update()
    {
        newMovementSystem();
    }

    Events trigger = Events.LevelLoaded;
    bool hasTriggered = false;

    bool hasSelectedPosition = false;
    bool hasStartedDragging = false;

    //Unselect the unit, use raycasts to see if a unit has been clicked. The click system detects double and single clicks
    void newMovementSystem()
    {
        if (!hasTriggered)
        {
            return;
        }

        // Desktop, editor and web players use mouse controls; every other platform, named or not,
        // uses the touch controls.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            PcControls();
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            MobileControls();
        }
        else
        {
            MobileControls();
        }
    }

    /// <summary>
    /// Touch controls: one touch selects, attacks, drags a trail or sets a destination; two touches
    /// span a selection box; no touches ends the box and commits it. Mouse button calls are used
    /// alongside the touches here.
    /// </summary>
    void MobileControls()
    {
        // Number of active touches
        int validTouches = 0;
        // Default hits have a null collider and a zero point when the raycast misses.
        RaycastHit hit = new RaycastHit();
        RaycastHit hit2 = new RaycastHit();

        //Init nullable objects
        Touch? firstTouch = null;
        Touch? secondTouch = null;

        //Select valid touches and store it 
        foreach (Touch touch in Input.touches)
        {
            //If this is not a valid touch, disregard
            if (touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
            {
                //Get the first touch for left click
                if (firstTouch == null)
                {
                    validTouches++;
                    firstTouch = touch;

                    Ray ray = Camera.main.ScreenPointToRay(firstTouch.Value.position);
                    // Ray length is 10 units, so anything further from the camera is never hit.
                    Physics.Raycast(ray, out hit, 10f);
                }
                //Get the second touch for panning
                else if (secondTouch == null)
                {
                    validTouches++;
                    secondTouch = touch;

                    Ray secondRay = Camera.main.ScreenPointToRay(secondTouch.Value.position);
                    Physics.Raycast(secondRay, out hit2, 10f);
                    // Only the first two valid touches are used; any more are ignored.
                    break;
                }

            }
        }

        // A touch whose ray hits nothing neither taps nor drags, as a mouse click that hits
        // nothing.
        if (validTouches == 1 && hit.collider != null)
        {
            if (Input.GetMouseButtonDown(0) && isMouseOverMap())
            {
                Transform transform = hit.collider.transform;
                MobileUnit unit = transform.GetComponent<MobileUnit>();
                dragStartPoint = hit.point;

                // Touches are imprecise, so a miss on a unit falls back to any own live unit
                // within 1 unit of the point.
                if (unit == null)
                {
                    unit = getNearbyUnit(hit.point);
                }

                if (isMyUnit(unit))
                {
                    // Checks the older click first, so a third quick tap selects every unit of the
                    // type rather than only those in range.
                    if (Time.time - secondLastClickTime < DOUBLE_CLICK_TIME)
                    {
                        UnitSelector.SetSelectedType(unit);
                    }
                    else if (Time.time - lastClickTime < DOUBLE_CLICK_TIME)
                    {
                        UnitSelector.SetSelectedTypeInRange(unit);
                    }
                    else
                    {
                        UnitSelector.SetSelected(unit);
                    }
                    // Shifts the click history only when an own unit is tapped, so taps elsewhere
                    // do not count toward a repeat.
                    secondLastClickTime = lastClickTime;
                    lastClickTime = Time.time;
                }
                else if (isEnemyUnit(unit) && unit.isVisible())
                {
                    UnitSelector.ClearDragTrail();
                    UnitSelector.SetDestination(unit);
                    hasSelectedPosition = false;
                }
                else
                {
                    // Tapping empty map only marks a destination; the move is sent when the button
                    // is released.
                    hasSelectedPosition = true;
                }
            }
            else if (isDragging(hit.point))
            {
                // The first drag frame wipes the old trail so a new drag starts a fresh path.
                if (!hasStartedDragging)
                {
                    UnitSelector.ClearDragTrail();
                }
                // Z is set to 0 because trail points with z > 0 are dropped by the selector.
                UnitSelector.AddDragTrailPoint(new Vector3(hit.point.x, hit.point.y, 0));
                // Dragging cancels the pending tap destination so releasing the drag does not also
                // send a move.
                hasSelectedPosition = false;
                hasStartedDragging = true;
            }
        }

        // Runs independently of the touch count, so a release after a plain map tap sends the
        // move.
        if (Input.GetMouseButtonUp(0) && hasSelectedPosition)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit releaseHit;
            Physics.Raycast(ray, out releaseHit, 10f);

            Vector3 dest = releaseHit.point;
            // A release whose ray hits nothing drops the pending destination.
            if (releaseHit.transform != null)
            {
                // Hits on map nodes or units are flattened to z = 0; other hits keep their z, and
                // the selector ignores points with z > 0.
                if (releaseHit.transform.GetComponent<Node>() != null || releaseHit.transform.GetComponent<MobileUnit>() != null)
                {
                    dest = new Vector3(releaseHit.point.x, releaseHit.point.y, 0);
                }

                UnitSelector.ClearDragTrail();
                UnitSelector.SetDestination(dest);
            }
            hasSelectedPosition = false;
        }

        if (validTouches == 2)
        {
            //Mouse button down
            if (Input.GetMouseButton(0) && isMouseOverMap())
            {
                // Only when the mouse is being pressed
                dragRect.x = hit.point.x;
                dragRect.y = hit.point.y;
                dragRect.width = hit2.point.x - dragRect.x;
                dragRect.height = hit2.point.y - dragRect.y;

                // Edges are drawn at z = 3 between the two touch points; the reset below parks
                // them at z = 4.
                selectionBox[0].SetPosition(0, new Vector3(hit.point.x, hit.point.y, 3));
                selectionBox[0].SetPosition(1, new Vector3(hit2.point.x, hit.point.y, 3));

                selectionBox[1].SetPosition(0, new Vector3(hit2.point.x, hit.point.y, 3));
                selectionBox[1].SetPosition(1, new Vector3(hit2.point.x, hit2.point.y, 3));

                selectionBox[2].SetPosition(0, new Vector3(hit2.point.x, hit2.point.y, 3));
                selectionBox[2].SetPosition(1, new Vector3(hit.point.x, hit2.point.y, 3));

                selectionBox[3].SetPosition(0, new Vector3(hit.point.x, hit2.point.y, 3));
                selectionBox[3].SetPosition(1, new Vector3(hit.point.x, hit.point.y, 3));
                // While we are defining the selection box, we don't have yet start movement
                unitsDragHit.Clear();
                foreach (IUnit u in controllingPlayer.production.units)
                {
                    if (u is MobileUnit && u.isAlive() && IsWithinSelection(u as MobileUnit))
                    { // Check if this 3D object is connected to a unit, is alive and within the selected unit box.
                        unitsDragHit.Add((MobileUnit)u);
                    }
                }
            }
            hasSelectedPosition = false;
        }

        // On mouse up, reset the dragging hit box and remove all the World Unit Selections
        if (validTouches == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                selectionBox[i].SetPosition(0, new Vector3(0, 0, 4));
                selectionBox[i].SetPosition(1, new Vector3(0, 0, 4));
            }

            if (unitsDragHit.Count > 0)
            {
                UnitSelector.UnselectAll();
                foreach (MobileUnit unit in unitsDragHit)
                {
                    UnitSelector.AddSelected(unit);
                }

                unitsDragHit.Clear();
            }
            hasStartedDragging = false;
        }
    }

    /// <summary>
    /// Mouse controls: left click selects, with Shift adding and Alt removing; right button hold
    /// draws a movement trail or orders an attack.
    /// </summary>
    void PcControls()
    {
        if (Input.GetMouseButtonDown(0) && isMouseOverMap())
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Ray length is 10 units, matching the touch controls.
            if (Physics.Raycast(ray, out hit, 10f))
            {
                dragRect.x = hit.point.x;
                dragRect.y = hit.point.y;

                Transform transform = hit.collider.transform;
                MobileUnit unit = transform.GetComponent<MobileUnit>();

                if (isMyUnit(unit))
                {
                    // Triple click acts on every live unit of the clicked type, double click only
                    // on same-type units near the selection.
                    if (Time.time - secondLastClickTime < DOUBLE_CLICK_TIME)
                    {
                        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                        {
                            UnitSelector.AddSelectedType(unit);
                        }
                        else if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
                        {
                            UnitSelector.UnSelectedType(unit);
                        }
                        else
                        {
                            UnitSelector.SetSelectedType(unit);
                        }

                    }
                    else if (Time.time - lastClickTime < DOUBLE_CLICK_TIME)
                    {
                        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                        {
                            UnitSelector.AddSelectedTypeInRange(unit);
                        }
                        else if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
                        {
                            UnitSelector.UnSelectedTypeInRange(unit);
                        }
                        else
                        {
                            UnitSelector.SetSelectedTypeInRange(unit);
                        }
                    }
                    else
                    {
                        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                        {
                            UnitSelector.AddSelected(unit);
                        }
                        else if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
                        {
                            UnitSelector.UnSelected(unit);
                        }
                        else
                        {
                            UnitSelector.SetSelected(unit);
                        }
                    }
                    secondLastClickTime = lastClickTime;
                    lastClickTime = Time.time;
                }
                else if (isEnemyUnit(unit) && unit.isVisible())
                {
                    UnitSelector.ClearDragTrail();
                    UnitSelector.SetDestination(unit);
                }
                else
                {
                    // A left click on the map or on an enemy unit not visible clears the
                    // selection.
                    UnitSelector.UnselectAll();
                }
            }
        }

        // While the left button is up the box stays hidden and any caught units are added without
        // clearing the selection.
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
        {
            for (int i = 0; i < 4; i++)
            {
                selectionBox[i].SetPosition(0, new Vector3(0, 0, 4));
                selectionBox[i].SetPosition(1, new Vector3(0, 0, 4));
            }

            foreach (MobileUnit unit in unitsDragHit)
            {
                UnitSelector.AddSelected(unit);
            }
            unitsDragHit.Clear();
        }

        // Pressing the right button starts a new trail; holding it adds a point each frame the
        // cursor is over something.
        if (Input.GetMouseButtonDown(1))
        {
            UnitSelector.ClearDragTrail();
        }

        if (Input.GetMouseButton(1))
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 10f))
            {
                Transform transform = hit.collider.transform;
                MobileUnit unit = transform.GetComponent<MobileUnit>();
                // A visible enemy under the cursor becomes the attack target instead of a trail
                // point.
                if (isEnemyUnit(unit) && unit.isVisible())
                {
                    UnitSelector.SetDestination(unit);
                }
                else
                {
                    UnitSelector.AddDragTrailPoint(new Vector3(hit.point.x, hit.point.y, 0));
                }
            }
        }
    }

    /// <summary>
    /// Tests only x and y, so unit depth is ignored.
    /// </summary>
    private bool IsWithinSelection(Unit unit)
    {
        Vector2 vec = new Vector2(unit.transform.position.x, unit.transform.position.y);
        return dragRect.Contains(vec, true);
    }

    private bool isMouseOverMap()
    {
        // The production panel covers the bottom of the screen; clicks at or below its height
        // belong to the GUI. Screen y counts up from the bottom.
        return gui == null || Input.mousePosition.y > gui.getHeight();
    }

    private bool isMyUnit(MobileUnit unit)
    {
        return unit != null && unit.getPlayer() == controllingPlayer;
    }

    private bool isEnemyUnit(MobileUnit unit)
    {
        // Any unit with a different owner counts as an enemy, including units with no owner.
        return unit != null && unit.getPlayer() != controllingPlayer;
    }

    /// <summary>
    /// Returns the first match in production order, not the nearest; non-mobile and dead units are
    /// skipped.
    /// </summary>
    private MobileUnit getNearbyUnit(Vector3 point)
    {
        point.z = 0;
        foreach (IUnit unit in controllingPlayer.production.units)
        {
            if (isClose(unit, point))
            {
                return unit as MobileUnit;
            }
        }
        return null;
    }

    private bool isClose(IUnit unit, Vector3 point)
    {
        if (unit == null || !(unit is MobileUnit) || !unit.isAlive())
        {
            return false;
        }
        Vector3 dir = (unit as MobileUnit).transform.position - point;
        // Example: a unit 0.8 units from the point is close, one 1.0 away is not.
        return dir.magnitude < 1;
    }

    private bool isDragging(Vector3 currentPoint)
    {
        // A move of more than 0.5 world units from the press point counts as a drag.
        return Input.GetMouseButton(0) && isMouseOverMap() && (dragStartPoint - currentPoint).magnitude > 0.5;
    }
}
