// Stand-in for Unity's engine: AudioClip and AudioSource. Nothing is heard; a source plays for its clip's length.
namespace UnityEngine
{
    /// <summary>
    /// Only timing is modelled, so volume, spatialBlend and PlayOneShot's volumeScale change
    /// nothing.
    /// </summary>
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float spatialBlend;
        bool playing_;
        double playStart_;
        double oneShotsEnd_;

        // A one-shot counts as playing too, as it does in Unity.
        public bool isPlaying
        {
            get
            {
                double now = Time.timeAsDouble;
                bool clipPlaying = playing_ && clip != null && (loop || now < playStart_ + clip.length);
                return isActiveAndEnabled && (clipPlaying || now < oneShotsEnd_);
            }
        }

        public void Play()
        {
            playing_ = isActiveAndEnabled && clip != null;
            playStart_ = Time.timeAsDouble;
        }

        public void Stop()
        {
            playing_ = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (isActiveAndEnabled && clip != null)
                oneShotsEnd_ = System.Math.Max(oneShotsEnd_, Time.timeAsDouble + clip.length);
        }

        internal override void OnEngineEnabled(bool enabled)
        {
            playing_ = false;
            oneShotsEnd_ = 0;
            if (enabled && playOnAwake)
                Play();
        }
    }
}
