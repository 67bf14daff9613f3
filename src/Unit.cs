/*
 * Base class for scene units. It holds health up to 1.0 and the owning production and player. Each
 * frame Update calls the overridable unitUpdate, which heals the unit a little, and a deactivated
 * unit is spawned again once healed to full. Upgrades go through the owner's upgrade store.
 */
using UnityEngine;

public abstract class Unit : MonoBehaviour, IUnit
{
    /// <summary>
    /// Healing per second. From 0, a unit regains full health after 100 seconds of updates.
    /// </summary>
    private const double HEALINGRATE = 0.01;

    protected double health;
    protected Production production;
    protected Player player;

    protected Unit()
    {
    }

    public UnitType unitType()
    {
        return UnitFactory.typeOf(this);
    }

    public bool isAlive()
    {
        if (this != null && gameObject != null)
            return gameObject.activeSelf;
        else
            return false;
    }

    /// <summary>
    /// Health is clamped to exactly 1.0 so that the equality test below can trigger a respawn. For
    /// example, an inactive unit at 0.995 that receives 0.01 is set to 1.0 and spawned.
    /// </summary>
    public void addHealth(double points)
    {
        health += points;
        if (health > 1.0) {
            health = 1.0;
        }

        if (!gameObject.activeSelf && health == 1.0) {
            spawn();
        }
    }

    public double getHealth()
    {
        return health;
    }

    public Texture getIcon()
    {
        if (this != null && GetComponent<Renderer>() != null) {
            return GetComponent<Renderer>().material.mainTexture;
        }
        else {
            return new Texture();           
        }
    }

    /// <summary>
    /// A player that was set directly takes priority. Otherwise the owner is the production's
    /// player, so one of the two must be set first.
    /// </summary>
    public Player getPlayer()
    {
        if (player != null) {
            return player;
        }
        else {
            return production.player;
        }
    }

    public void upgrade() {
        getPlayer().getUpgrades().spendUpgrade(this);
    }

    public int getUpgradeLevel() {
        return getPlayer().getUpgrades().getUpgradesForUnit(this);
    }

    /// <summary>
    /// Tints the renderer with the owner's colour, which needs a player that can be reached, here
    /// through the production just assigned.
    /// </summary>
    internal void setProduction(Production p)
    {
        production = p;
        Renderer rend = gameObject.GetComponent<Renderer>();
        rend.material.color = getPlayer().color;
    }

    internal void setPlayer(Player player)
    {
        this.player = player;
    }

    internal void Update()
    {
        unitUpdate();
    }

    protected virtual void unitUpdate()
    {
        addHealth(HEALINGRATE * Time.deltaTime);
    }

    protected bool isHostile(Unit otherUnit)
    {
        return getPlayer() != otherUnit.getPlayer();
    }

    public bool isVisible() {
        return gameObject.GetComponent<Renderer>().enabled;
    }

    public virtual void spawn() {
        if (isVisible()) {
            SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.spawnSound, SoundSystem.TrackType.effects);
        }
        gameObject.SetActive(true);
    }

    public void destroy() {
        Object.Destroy(gameObject);
    }
}
