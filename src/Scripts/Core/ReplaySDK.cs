/*
 * Creates its host object lazily. The first read of Self makes a GameObject named ReplaySDK with
 * this component and returns the stored instance on later reads.
 */
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 运行回放的协程，隐藏即停止回放
    /// </summary>
    public class ReplaySDK : MonoBehaviour
    {
        static ReplaySDK self = null;
        public static ReplaySDK Self
        {
            get
            {
                if (self == null)
                {
                    self = new GameObject("ReplaySDK").AddComponent<ReplaySDK>();
                }
                return self;
            }
        }
    }
}
