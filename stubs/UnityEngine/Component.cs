// Stand-in for part of the Unity engine: Component, Behaviour, and the two engine behaviours the
// game drives (Animator triggers, AudioSource playback state).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    // No animation plays and no animation event fires.
    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }
    }

    // Nothing sounds. A clip counts as playing from Play until Stop, so a track never ends by itself.
    public class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get { return playing && clip != null; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
