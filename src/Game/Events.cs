/*
 * Kinds of game events sent to observers. Values start at 1, and the tutorial events EnemySpotted
 * and UpgradeButtonClicked come last.
 */
namespace Game
{
    public enum Events {
        LevelLoaded = 1,
        LevelStarted,
        LevelWon,

        UnitProduced,
        UpgradeReady,
        SwitchPanelOpened,
        UnitSwitched,

        BothPlayersLoaded,

        //tutorial
        EnemySpotted,
        UpgradeButtonClicked
    }
}
