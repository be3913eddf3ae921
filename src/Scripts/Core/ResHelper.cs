/*
 * Creates blank tile and effect objects on demand and keeps a name-to-clip table of game sounds,
 * made on first use of Self. LoadGameSoundFromCache replaces the whole table and GetSound reads
 * from it, so no sound is found until a load has filled it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 资源：麻将、特效和游戏音效的缓存（美术资源不在这里，特效是同名的空白图）
    /// </summary>
    public class ResHelper
    {
        #region Singleton
        private ResHelper()
        {
        }

        static ResHelper self = null;
        public static ResHelper Self
        {
            get
            {
                if (self == null)
                {
                    self = new ResHelper();
                }
                return self;
            }
        }
        #endregion

        private readonly Dictionary<string, AudioClip> gameSound = new Dictionary<string, AudioClip>();

        public Majiang GetMajiang()
        {
            GameObject obj = new GameObject("majiang");
            return obj.AddComponent<Majiang>();
        }

        public GameObject GetEffect(string name)
        {
            GameObject obj = new GameObject(name);
            // Nothing is looked up or cached here, so each call returns a fresh object whose
            // sprite name equals the requested name.
            obj.AddComponent<UISprite>().spriteName = name;
            return obj;
        }

        /// <summary>
        /// 换掉游戏的音效缓存
        /// </summary>
        public void LoadGameSoundFromCache(Object[] clips)
        {
            gameSound.Clear();
            foreach (Object clip in clips)
            {
                AudioClip audio = clip as AudioClip;
                if (audio != null)
                {
                    // Entries that are not AudioClips are skipped, and clips with the same name
                    // overwrite each other, so the last one in the array wins.
                    gameSound[audio.name] = audio;
                }
            }
        }

        public AudioClip GetSound(string name)
        {
            AudioClip clip;
            // An unknown name leaves clip at its default null, which SoundHelper.PlaySound turns
            // into a blank clip carrying that name.
            gameSound.TryGetValue(name, out clip);
            return clip;
        }
    }
}
