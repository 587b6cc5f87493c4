// Stand-in for Unity's AudioSource: plays its clip in game time from the frame after Play (or
// enabling), handing each frame's samples, after volume and at the mixer's 48000 Hz, to
// OnAudioFilterRead(data, channels) of the scripts beside it; stops at the end unless loop, on a clip
// change and when disabled.
using System;
using UnityEngine.Internal;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        const int OutputRate = 48000;

        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;

        bool playing;
        bool paused;
        double framePosition;
        int playFrame = -1;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set
            {
                if (ReferenceEquals(m_audioClip, value)) return;
                Stop();
                m_audioClip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop { set { m_Loop = value; } }
        public bool isPlaying { get { return playing && !paused; } }
        public float time { get { return HasAudio() ? (float)(framePosition / m_audioClip.frequency) : 0f; } }

        public void Play()
        {
            if (!CanPlay()) return;
            if (playing && paused)
            {
                paused = false;
                playFrame = Time.frameCount;
                return;
            }
            Begin();
        }

        public void Pause()
        {
            if (playing) paused = true;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            framePosition = 0.0;
        }

        void OnEnable()
        {
            // Starts whenever it is enabled with a loaded clip, as if playOnAwake were always on;
            // Unity plays on enable only with playOnAwake set.
            if (HasAudio()) Begin();
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            if (!playing || paused || !HasAudio() || Time.frameCount == playFrame) return;
            var source = m_audioClip;
            long total = source.samples;
            int channels = source.channels;
            double next = framePosition + (double)Time.deltaTime * source.frequency;
            bool ended = !m_Loop && next >= total;
            if (ended) next = total;
            // Each output frame takes the clip frame under it.
            double step = (double)source.frequency / OutputRate;
            int frames = (int)Math.Round((next - framePosition) / step);
            if (frames > 0)
            {
                float[] samples = source.ReadBuffer();
                var block = new float[frames * channels];
                for (int f = 0; f < frames; f++)
                {
                    long at = (long)(framePosition + f * step) % total * channels;
                    for (int c = 0; c < channels; c++) block[f * channels + c] = samples[at + c] * m_Volume;
                }
                foreach (var script in GetComponents<MonoBehaviour>())
                {
                    // Unity hands filters blocks in the output's channel count and plays back what
                    // they write; here the clip's own channel count is used and changes to the
                    // block go nowhere.
                    if (script != null && script.isActiveAndEnabled) Messages.Invoke(script, "OnAudioFilterRead", block, channels);
                }
            }
            if (ended) Stop();
            else framePosition = next % total;
        }

        bool HasAudio()
        {
            return m_audioClip != null && m_audioClip.loadState == AudioDataLoadState.Loaded && m_audioClip.samples > 0;
        }

        bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return HasAudio();
        }

        void Begin()
        {
            if (playing && !paused) framePosition = 0.0;
            playing = true;
            paused = false;
            playFrame = Time.frameCount;
        }
    }
}
