/*
 * Plays effects and fades background music through two AudioSources on one GameObject, which the
 * private constructor creates on first use of Self. Effects are looked up by name in ResHelper.
 * The background source starts silent, and only SmoothBackSound changes its volume after that.
 */
using DG.Tweening;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 播放音效和背景音乐
    /// </summary>
    public class SoundHelper
    {
        #region Singleton
        private SoundHelper()
        {
            GameObject obj = new GameObject("SoundHelper");
            backSource = obj.AddComponent<AudioSource>();
            // Starting at 0 means the first SmoothBackSound fades the music in from silence.
            backSource.volume = 0;
            effSource = obj.AddComponent<AudioSource>();
        }

        static SoundHelper self = null;
        public static SoundHelper Self
        {
            get
            {
                if (self == null)
                {
                    self = new SoundHelper();
                }
                return self;
            }
        }
        #endregion

        private readonly AudioSource backSource;
        private readonly AudioSource effSource;

        /// <summary>
        /// 背景音乐的音量
        /// </summary>
        public float CurrSoundValBack = 1f;

        public void PlaySound(string name)
        {
            PlaySound(name, 3, 1f, 1f);
        }

        /// <summary>
        /// type 2语音，3音效
        /// </summary>
        public void PlaySound(string name, int type, float volume, float time)
        {
            AudioClip clip = ResHelper.Self.GetSound(name);
            // A missing clip does not stop playback: a blank clip named after the request is
            // played instead, so the name still reaches the audio source.
            if (clip == null)
            {
                clip = new AudioClip();
                clip.name = name;
            }
            effSource.PlayOneShot(clip, volume);
        }

        /// <summary>
        /// 背景音乐在time秒内渐变到CurrSoundValBack * to
        /// </summary>
        public void SmoothBackSound(float time, float to)
        {
            // The fade starts from the current volume. With CurrSoundValBack 0.8 and to 0.5, the
            // volume moves to 0.4 over time seconds.
            DOTween.To(v => backSource.volume = v, backSource.volume, CurrSoundValBack * to, time);
        }
    }
}
