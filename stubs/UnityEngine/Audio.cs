// Stand-in for the engine's audio: named clips and sources that record what they were told to
// play. There is no sound device here.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void PlayDelayed(float delay)
        {
            isPlaying = true;
        }
    }
}
