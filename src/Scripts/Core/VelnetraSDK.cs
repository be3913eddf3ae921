/*
 * Drives the client. Awake registers the instance. Start loads settings.json from the program
 * folder, connects to the server they name and loads the game. Update then handles queued messages
 * each frame and raises OnTimeTickCount about once per second of game time.
 */
using System;
using System.IO;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 启动：读设置，连接游戏服务器，加载游戏；每帧分发消息，每秒一次OnTimeTickCount
    /// </summary>
    public class VelnetraSDK : MonoBehaviour
    {
        static VelnetraSDK self = null;
        public static VelnetraSDK Self
        {
            get
            {
                if (self == null)
                {
                    // AddComponent runs Awake at once, which sets self, so the return below
                    // already sees the new instance.
                    new GameObject("VelnetraSDK").AddComponent<VelnetraSDK>();
                }
                return self;
            }
        }

        public event Action OnTimeTickCount;
        public IGameReplay CurrGameReplay;

        private float lastTickTime;

        void Awake()
        {
            self = this;
        }

        void Start()
        {
            // Settings must load first, because the connect on the next line reads host and port
            // from them.
            GlobalData.Self.LoadSettings(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            MessageManage.Connect(GlobalData.Self.settingConfig.host, GlobalData.Self.settingConfig.port);
            IGameSDK gameSDK = GameSDK.Self;
            gameSDK.LoadGame();
            lastTickTime = Time.time;
        }

        void Update()
        {
            MessageManage.DealMessages();
            if (Time.time - lastTickTime >= 1f)
            {
                // Adding 1, rather than setting the field to Time.time, keeps ticks on whole
                // seconds. After a 2.5 s stall, two ticks fire in consecutive frames until it
                // catches up.
                lastTickTime += 1f;
                if (OnTimeTickCount != null)
                {
                    OnTimeTickCount();
                }
            }
        }
    }
}
