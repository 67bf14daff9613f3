/*
 * Declares two int-backed enums, one naming individual sound tracks and one naming track
 * categories.
 */
namespace SoundSystem
{
    public enum TrackName : int
    {
        /// <summary>
        /// Values count up from zero in declaration order, so mainMenuMusicSound is 0 and
        /// levelMusicSound6 is 14.
        /// </summary>
        mainMenuMusicSound,
        menuButtonPressSound,
        laserSound,
        deathSound,
        spawnSound,
        upgraderSound,
        unitCollisionSound,
        captureBaseSound,
        unitSwapButtonSound,
        levelMusicSound1,
        levelMusicSound2,
        levelMusicSound3,
        levelMusicSound4,
        levelMusicSound5,
        levelMusicSound6
    }

    public enum TrackType : int
    {
        effects,
        music,
        /// <summary>
        /// all comes after music, so it has the value 2.
        /// </summary>
        all
    }
}
