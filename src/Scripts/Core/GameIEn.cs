/*
 * Provides a MonoBehaviour that exists only so coroutines have an object to run on. The first
 * access to Self creates a new scene GameObject and attaches this component to it; later accesses
 * return that same component.
 */
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 运行发牌动画的协程
    /// </summary>
    public class GameIEn : MonoBehaviour
    {
        static GameIEn self = null;
        public static GameIEn Self
        {
            get
            {
                if (self == null)
                {
                    self = new GameObject("GameIEn").AddComponent<GameIEn>();
                }
                return self;
            }
        }
    }
}
