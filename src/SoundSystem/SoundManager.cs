/*
 * Plays music and sound effects through static lists of sound instances that the whole game
 * shares, with one scene object kept alive across scene loads as the singleton. Awake builds
 * name-to-clip and name-to-volume tables from three parallel editor lists. InitSound looks a name
 * up in those tables and adds a new instance to the music or effects list. Update then rescales
 * every playing instance each frame and destroys those that have stopped. The stop and volume
 * methods only stop sources or change multipliers, leaving cleanup to Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SoundSystem
{
    public class SoundManager : MonoBehaviour
    {
        //The singleton
        private static SoundManager _soundManager;
        //Determines the volume of the music through the editor.
        [SerializeField]
        private float _editorMusicVolume = 1.0f;
        //Determines the volume of the sound-effects through the editor.
        [SerializeField]
        private float _editorEffectsVolume = 1.0f;
        //The tracknames, clips, volumes and levelmusic used to add clips in the editor.
        [SerializeField]
        private List<TrackName> trackNames = new List<TrackName>();
        /// <summary>
        /// Entry i of trackNames, trackClips and trackVolumes together describe one track; a null
        /// clip can be assigned, but InitSound then refuses that name.
        /// </summary>
        [SerializeField]
        private List<AudioClip> trackClips = new List<AudioClip>();
        /// <summary>
        /// Per-track multiplier, applied in Update on top of the editor volume and each instance's
        /// own volume.
        /// </summary>
        [SerializeField]
        private List<float> trackVolumes = new List<float>();
        /// <summary>
        /// Names InstantiateLevelMusic picks from at random; leaving it empty means levels start
        /// without music.
        /// </summary>
        [SerializeField]
        private List<TrackName> usableLevelMusic = new List<TrackName>();
        /// <summary>
        /// Static, so these tables outlive scene loads and are shared by every SoundManager object;
        /// only the object that is or becomes the singleton refills them in Awake.
        /// </summary>
        static private Dictionary<TrackName, AudioClip> tracks = new Dictionary<TrackName, AudioClip>();
        static private Dictionary<TrackName, float> volumes = new Dictionary<TrackName, float>();
        /// <summary>
        /// Each InstanceOfSound created by InitSound stays in one of these lists until Update finds
        /// its source no longer playing.
        /// </summary>
        static private List<InstanceOfSound> instantiatedMusic = new List<InstanceOfSound>();
        static private List<InstanceOfSound> instantiatedEffects = new List<InstanceOfSound>();

        //Getters and setters
        static public float editorMusicVolume
        {
            // Reads _soundManager directly instead of going through the soundManager getter, so
            // Awake or the getter must have set the singleton first.
            get { return _soundManager._editorMusicVolume; }
        }
        static public float editorEffectsVolume
        {
            get { return _soundManager._editorEffectsVolume; }
        }
        static public SoundManager soundManager
        {
            get
            {
                // Lazy lookup for callers that run before this object's Awake; the object found is
                // also kept alive across scene loads.
                if (_soundManager == null)
                {
                    _soundManager = FindObjectOfType<SoundManager>();
                    DontDestroyOnLoad(_soundManager);
                }
                return _soundManager;
            }
        }
        //Sets up the singleton and the SoundDictionary.
        private void Awake()
        {
            //Singleton: Don't't destroy on load. Destroy extra singeltons.
            if (_soundManager == null)
            {
                _soundManager = this;
                DontDestroyOnLoad(_soundManager);
            }
            else if (this != _soundManager)
            {
                // Destroy on a component removes only this component, not its GameObject;
                // returning early keeps the duplicate from clearing and refilling the shared
                // static tables.
                Destroy(this);
                return;
            }
            // Camera.main must exist here, otherwise this line throws a NullReferenceException
            // before the track tables are built.
            transform.position = Camera.main.transform.position;
            //Clearing and setting up the Soundlist. Makes sure that the lists correspond otherwise gives error-log.
            tracks.Clear();
            volumes.Clear();
            // Mismatched lengths leave both tables empty, so every later InitSound call logs a
            // warning and returns null.
            if(trackNames.Count == trackClips.Count && trackNames.Count == trackVolumes.Count)
            {
                for(int i = 0; i<trackNames.Count;i++)
                {
                    // Dictionary.Add throws on a repeated key, so each name may appear only once
                    // in trackNames.
                    tracks.Add(trackNames[i], trackClips[i]);
                    volumes.Add(trackNames[i], trackVolumes[i]);
                }
            }
            else
            {
                Debug.LogError("Error: The three lists for tracks in soundManager don't match.");
            }
        }
        //Repositions itself at the camera and stops the music, then instantiates level-music if not in menu.
        private void OnLevelWasLoaded(int Level)
        {
            transform.position = Camera.main.transform.position;
            // Stopping is enough to retire the previous level's music: Update later destroys each
            // stopped instance and drops it from the list.
            StopAllSound(TrackType.music);
            //Do not instantiate levelmusic if in menu.
            if (Level != 0)
            {
                InstantiateLevelMusic();
            }
        }
        //Instantiate levelmusic since onLevelWasLoaded is not called upon game start.
        private void Start()
        {
            // Application.loadedLevel is the build index of the current scene, the same numbering
            // as the Level argument of OnLevelWasLoaded.
            if (Application.loadedLevel != 0)
            {
                InstantiateLevelMusic();
            }
        }
        //Destroys sounds after they are done playing and changes their volume according to their settings and the managers.
        private void Update()
        {
            for (int i = 0; i < instantiatedMusic.Count; i++)
            {
                if (!instantiatedMusic[i].source.isPlaying)
                {
                    // The instance is destroyed and removed from the list together, so the stop
                    // and volume methods cannot reach it afterwards.
                    Destroy(instantiatedMusic[i]);
                    instantiatedMusic.RemoveAt(i);
                }
                else
                {
                    // Final volume is the product of three factors, e.g. editor music volume 0.5,
                    // instance volume 1.0 and track volume 0.8 give 0.4; registered names were
                    // found in tracks, and Awake fills volumes with the same keys.
                    instantiatedMusic[i].source.volume = editorMusicVolume * instantiatedMusic[i].volume * volumes[instantiatedMusic[i].sName];
                }
            }
            for (int i = 0; i < instantiatedEffects.Count; i++)
            {
                if (!instantiatedEffects[i].source.isPlaying)
                {
                    Destroy(instantiatedEffects[i]);
                    instantiatedEffects.RemoveAt(i);
                }
                else
                {
                    // Effects are scaled by the editor effects volume instead, so music and
                    // effects can be balanced separately in the editor.
                    instantiatedEffects[i].source.volume = editorEffectsVolume * instantiatedEffects[i].volume * volumes[instantiatedEffects[i].sName];
                }
            }
        }
        //Returns true if a soundeffect or music with the requested sound exist.
        public bool DoesSoundExist(TrackName sName)
        {
            // Both lists are searched, so an instance that was just stopped still counts until the
            // next Update removes it.
            foreach (InstanceOfSound currentSound in instantiatedEffects)
            {
                if (currentSound.sName == sName)
                {
                    return true;
                }
            }
            foreach (InstanceOfSound currentSound in instantiatedMusic)
            {
                if (currentSound.sName == sName)
                {
                    return true;
                }
            }
            return false;
        }
        //These initialize sounds with having predefined values for parameters.
        static public InstanceOfSound InitSound(TrackName soundToPlay, TrackType type)
        {
           return InitSound(soundToPlay, type, false, 1.0f);
        }
        /// <summary>
        /// Returns null when the name has no clip or the type is TrackType.all, logging a warning
        /// in either case, so callers should check the result.
        /// </summary>
        static public InstanceOfSound InitSound(TrackName soundToPlay, TrackType type, bool repeat, float volume)
        {
 	        InstanceOfSound retVal = null;
            // ContainsKey is checked first so that the indexer cannot throw for a name Awake never
            // added.
            if (tracks.ContainsKey(soundToPlay) && tracks[soundToPlay] != null)
            {
                if (type == TrackType.music)
                {
                    // InstanceOfSound is a ScriptableObject, so it is made with CreateInstance
                    // rather than new; AddInfo receives the name, repeat flag, volume and clip.
                    retVal = (InstanceOfSound)ScriptableObject.CreateInstance(typeof(InstanceOfSound));
                    retVal.AddInfo(soundToPlay, repeat, volume, tracks[soundToPlay]);
                    // Update only scales and cleans up listed instances, so this registration is
                    // what puts the new sound under the manager's control.
                    instantiatedMusic.Add(retVal);                    
                }
                else if (type == TrackType.effects)
                {
                    retVal = (InstanceOfSound)ScriptableObject.CreateInstance(typeof(InstanceOfSound));
                    retVal.AddInfo(soundToPlay, repeat, volume, tracks[soundToPlay]);
                    instantiatedEffects.Add(retVal);
                }
                else
                {
                    Debug.LogWarning("Warning: Sound not instantiated in sound manager. Can't use Tracktype.all to initialize sound. Please use either Tracktype.effects or Tracktype.music");
                }
            }
            else
            {
                Debug.LogWarning("Warning: Sound not instantiated in sound manager. Requested sound either doesn't exists in the track-list, or slot is empty. " + soundToPlay);
            }
            return retVal;
        }
        //Using the singleton to instantiate level-music.
        public void InstantiateLevelMusic()
        {
            // Since usablelevelmusic may be empty, make a random pick
            // with a correct seed.
            if(usableLevelMusic.Count == 0)
            {
                return;
            }
            // A new generator is seeded on each call; Next(n) yields an index from 0 to n-1, e.g.
            // 0, 1 or 2 for three usable tracks.
            System.Random randomPicker = new System.Random((int)System.DateTime.Now.Ticks);
            TrackName toInstantiate = usableLevelMusic[randomPicker.Next(usableLevelMusic.Count)];
            // Level music loops at instance volume 1.0, and its loudness still follows the editor
            // and track volumes.
            InitSound(toInstantiate, TrackType.music, true, 1.0f);
        }
        //These four stop sounds of different types and can stop all or requested. Giving wrong tracktype in one will not stop anything.
        static public void StopSound(TrackName sName)
        {
            // TrackType.all makes the overload below search both lists.
            StopSound(sName, TrackType.all);
        }
        /// <summary>
        /// Stops every instance with the given name, not just the first; removing them from the
        /// lists is left to Update.
        /// </summary>
        static public void StopSound(TrackName sName, TrackType type)
        {
            if (type == TrackType.music || type == TrackType.all)
            {
                int length = instantiatedMusic.Count;
                // The count is read once, and Stop leaves the list unchanged, so it stays accurate
                // for the whole loop.
                for (int i = 0; i < length; i++)
                {
                    if (instantiatedMusic[i].sName == sName)
                    {
                        instantiatedMusic[i].source.Stop();
                    }
                }
            }
            if (type == TrackType.effects || type == TrackType.all)
            {
                int length = instantiatedEffects.Count;
                for (int i = 0; i < length; i++)
                {
                    if (instantiatedEffects[i].sName == sName)
                    {
                        instantiatedEffects[i].source.Stop();
                    }
                }
            }
        }
        /// <summary>
        /// Stops one exact instance, checking music before effects and returning at the first
        /// match; an instance in neither list is ignored.
        /// </summary>
        static public void StopSound(InstanceOfSound instanceToRemove)
        {
            int length = instantiatedMusic.Count;
            for (int i = 0; i < length; i++)
            {
                if (instantiatedMusic[i] == instanceToRemove)
                {
                    instantiatedMusic[i].source.Stop();
                    return;
                }
            }
            length = instantiatedEffects.Count;
            for (int i = 0; i < length; i++)
            {
                // In the effects list, a matching instance whose source is null is passed over
                // rather than stopped.
                if (instantiatedEffects[i] == instanceToRemove && instantiatedEffects[i].source != null)
                {
                    instantiatedEffects[i].source.Stop();
                    return;
                }
            }
        }
        /// <summary>
        /// OnLevelWasLoaded calls this with TrackType.music to end the previous level's track;
        /// TrackType.all stops everything.
        /// </summary>
        static public void StopAllSound(TrackType type)
        {
            if (type == TrackType.music || type == TrackType.all)
            {
                int length = instantiatedMusic.Count;
                for (int i = 0; i < length; i++)
                {
                    instantiatedMusic[i].source.Stop();
                }
            }
            if (type == TrackType.effects || type == TrackType.all)
            {
                int length = instantiatedEffects.Count;
                for (int i = 0; i < length; i++)
                {
                    instantiatedEffects[i].source.Stop();
                }
            }
        }
        //These four change the volume of instances of the sound.
        static public bool SetVolume(TrackName sName, float newVolume, TrackType sType)
        {
            // Sets the multiplier of every instance with the name, and the AudioSource picks it up
            // on the next Update; true is returned even when nothing matched.
            int length;
            if (sType == TrackType.music || sType == TrackType.all)
            {
                length = instantiatedMusic.Count;
                for (int i = 0; i < length; i++)
                {
                    if (instantiatedMusic[i].sName == sName)
                    {
                        instantiatedMusic[i].volume = newVolume;
                    }
                }
            }
            if (sType == TrackType.effects || sType == TrackType.all)
            {
                length = instantiatedEffects.Count;
                for (int i = 0; i < length; i++)
                {
                    if (instantiatedEffects[i].sName == sName)
                    {
                        instantiatedEffects[i].volume = newVolume;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Adds the difference without clamping, e.g. 0.9 plus 0.3 gives an instance volume of 1.2
        /// before the editor and track factors are applied.
        /// </summary>
        static public bool ChangeVolume(TrackName sName, float volumeDifference, TrackType sType)
        {
            int length;
            if (sType == TrackType.music || sType == TrackType.all)
            {
                length = instantiatedMusic.Count;
                for (int i = 0; i < length; i++)
                {
                    if (instantiatedMusic[i].sName == sName)
                    {
                        instantiatedMusic[i].volume += volumeDifference;
                    }
                }
            }
            if (sType == TrackType.effects || sType == TrackType.all)
            {
                length = instantiatedEffects.Count;
                for (int i = 0; i < length; i++)
                {
                    if (instantiatedEffects[i].sName == sName)
                    {
                        instantiatedEffects[i].volume += volumeDifference;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Overwrites the multiplier of every instance of the chosen type regardless of name; e.g.
        /// 0 silences all effects until raised again, yet they keep playing and stay listed.
        /// </summary>
        static public bool SetAllVolumes(float newVolume, TrackType sType)
        {
            int length;
            if (sType == TrackType.music || sType == TrackType.all)
            {
                length = instantiatedMusic.Count;
                for (int i = 0; i < length; i++)
                {
                    instantiatedMusic[i].volume = newVolume;
                }
            }
            if (sType == TrackType.effects || sType == TrackType.all)
            {
                length = instantiatedEffects.Count;
                for (int i = 0; i < length; i++)
                {
                    instantiatedEffects[i].volume = newVolume;
                }
            }
            return true;
        }
        /// <summary>
        /// Shifts every instance's multiplier by the same amount; nothing here bounds the result,
        /// so a negative difference can take it below zero.
        /// </summary>
        static public bool ChangeAllVolumes(float volumeDifference, TrackType sType)
        {
            int length;
            if (sType == TrackType.music || sType == TrackType.all)
            {
                length = instantiatedMusic.Count;
                for (int i = 0; i < length; i++)
                {
                    instantiatedMusic[i].volume += volumeDifference;
                }
            }
            if (sType == TrackType.effects || sType == TrackType.all)
            {
                length = instantiatedEffects.Count;
                for (int i = 0; i < length; i++)
                {
                    instantiatedEffects[i].volume += volumeDifference;
                }
            }
            return true;
        }
    }
}
