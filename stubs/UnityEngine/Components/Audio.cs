/*
 * Stand-ins for Unity's AudioClip and AudioSource. Nothing is heard: a clip is only its length,
 * and a source keeps its settings.
 */
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float _length;

        /// <summary>
        /// The stand-in's entry for the host: a clip of the given length in seconds.
        /// </summary>
        public AudioClip(float length)
        {
            _length = length;
        }

        public float length
        {
            get { return _length; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private bool _mute;
        private float _pitch = 1f;
        private float _volume = 1f;

        internal AudioSource()
        {
        }

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public bool mute
        {
            get { return _mute; }
            set { _mute = value; }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        // Kept within 0..1, as in Unity.
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp(value, 0f, 1f); }
        }

        // Nothing is heard here.
        public void Play()
        {
        }
    }
}
