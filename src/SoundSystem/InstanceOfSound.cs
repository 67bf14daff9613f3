/*
 * Wraps one playing sound. AddInfo adds an AudioSource to the SoundManager's GameObject, sets its
 * clip and looping, and starts it playing, and it records the track name and volume. Destroying
 * this object also destroys that AudioSource, which ties the source's lifetime to this instance.
 */
using UnityEngine;

namespace SoundSystem
{
    public class InstanceOfSound:ScriptableObject
    {
        public AudioSource source;
        public TrackName sName;
        public float volume;
    
        public void AddInfo(TrackName input , bool repeat, float _volume , AudioClip track)
        {
            source =SoundManager.soundManager.gameObject.AddComponent<AudioSource>();
            source.clip =track;
            sName = input;
            volume = _volume;
            source.loop = repeat;
            source.Play();
        }
        void OnDestroy()
        {
            // The source lives on the SoundManager's GameObject, so it must be removed here
            // explicitly.
            Destroy(source);
        }


    }
}
