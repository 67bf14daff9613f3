using UnityEngine;

/// <summary>
/// A moving supply object that heads to its target and gives it 0.01 health on contact.
/// </summary>
public class SupplyUnit : MonoBehaviour
{
    public Unit supplyTarget;

    private bool returningHome = false;
    private float SUPPLY_MOVE_SPEED = 0.01F;
    private float HEALTH_PER_SUPPLY = 0.01F;

    // Use this for initialization
    void Start()
    {

    }

    // What happens on a collision
    void OnTriggerEnter(Collider other)
    {
        // Take the game object from the collider and turn it into a unit
        Unit otherUnit = other.gameObject.GetComponent<Unit>();

        if(otherUnit != null) {
            // Touching the target, or any unit not owned by the local player, uses up the supply
            // on that unit.
            if (otherUnit == supplyTarget || !otherUnit.getPlayer().isLocalPlayer()) {
                otherUnit.addHealth(HEALTH_PER_SUPPLY);
                Object.Destroy(this.gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The supply is thrown away once its target is gone or has no health left.
        if (supplyTarget == null || supplyTarget.getHealth() <= 0 || returningHome) {
            Object.Destroy(this.gameObject);
        }
        else if(transform != null) {

            // The step is a fixed 0.01 per frame, so the speed depends on the frame rate.
            transform.position = Vector3.MoveTowards(transform.position, supplyTarget.transform.position, SUPPLY_MOVE_SPEED);
        }
    }
}
