// Stand-in for Unity's AudioSource: plays its clip in game time (Time.deltaTime a frame, from the
// frame after Play), handing the samples it plays each frame, after volume and mute, to
// OnAudioFilterRead(float[] data, int channels) of the scripts on its GameObject; stops at the end
// unless loop. Play resumes a paused source; changing the clip or disabling the source stops it.
using System;
using UnityEngine.Internal;

namespace UnityEngine
{
    public class AudioBehaviour : Behaviour
    {
    }

    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_PlayOnAwake = true;

        bool playing;
        bool paused;
        double framePosition;
        double delayLeft;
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

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get { return HasAudio() ? (float)(framePosition / m_audioClip.frequency) : 0f; }
            set
            {
                if (!HasAudio()) return;
                framePosition = Math.Min(Math.Max(0.0, (double)value * m_audioClip.frequency), m_audioClip.samples);
            }
        }

        /// <summary>Playback position in frames of the clip.</summary>
        public int timeSamples
        {
            get { return HasAudio() ? (int)framePosition : 0; }
            set
            {
                if (!HasAudio()) return;
                framePosition = Math.Min(Math.Max(0, value), m_audioClip.samples);
            }
        }

        public void Play()
        {
            if (!CanPlay()) return;
            if (playing && paused)
            {
                paused = false;
                playFrame = Time.frameCount;
                return;
            }
            Begin(0.0);
        }

        public void PlayDelayed(float delay)
        {
            if (!CanPlay()) return;
            Begin(Math.Max(0.0, delay));
        }

        public void Pause()
        {
            if (playing) paused = true;
        }

        public void UnPause()
        {
            if (!playing || !paused) return;
            paused = false;
            playFrame = Time.frameCount;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            delayLeft = 0.0;
            framePosition = 0.0;
        }

        void OnEnable()
        {
            if (m_PlayOnAwake && HasAudio()) Begin(0.0);
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            if (!playing || paused || !HasAudio() || Time.frameCount == playFrame) return;
            double dt = Time.deltaTime;
            if (delayLeft > 0.0)
            {
                double used = Math.Min(delayLeft, dt);
                delayLeft -= used;
                dt -= used;
                if (dt <= 0.0) return;
            }
            var source = m_audioClip;
            long total = source.samples;
            int channels = source.channels;
            double next = framePosition + dt * source.frequency;
            long from = (long)Math.Floor(framePosition);
            long to = (long)Math.Floor(next);
            bool ended = false;
            if (!m_Loop && to >= total)
            {
                to = total;
                ended = true;
            }
            int frames = (int)Math.Max(0, to - from);
            if (frames > 0)
            {
                float[] samples = source.ReadBuffer();
                float gain = m_Mute ? 0f : m_Volume;
                var block = new float[frames * channels];
                for (int f = 0; f < frames; f++)
                {
                    long at = (from + f) % total * channels;
                    for (int c = 0; c < channels; c++) block[f * channels + c] = samples[at + c] * gain;
                }
                foreach (var script in GetComponents<MonoBehaviour>())
                {
                    if (script != null && script.isActiveAndEnabled) Messages.Invoke(script, "OnAudioFilterRead", block, channels);
                }
            }
            if (ended)
            {
                Stop();
            }
            else
            {
                framePosition = next % total;
            }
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

        void Begin(double delay)
        {
            if (playing && !paused) framePosition = 0.0;
            playing = true;
            paused = false;
            delayLeft = delay;
            playFrame = Time.frameCount;
        }
    }
}
