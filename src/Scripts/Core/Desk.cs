/*
 * Drives the table's visible state: four seat lights, a countdown label, two dice sprites and a
 * glass cover. LoadGame must run once before Self is used, because it builds the single instance,
 * looks up the scene children under root/desk and subscribes to the SDK's tick event.
 * ShowOperLight starts a 10-step countdown that each tick lowers by one until it reaches zero. The
 * dice roll runs as a coroutine hosted by the live SDK or the replay SDK, and it ends by showing
 * the real values through SetSaiZhi.
 */
using System.Collections;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 3D牌桌：方位灯、倒计时、骰子、玻璃罩和桌子动画
    /// </summary>
    public class Desk
    {
        #region Singleton
        private Desk()
        {
        }

        static Desk self = null;
        /// <summary>
        /// Returns null until LoadGame has run; unlike the other singletons, this getter never
        /// creates the instance.
        /// </summary>
        public static Desk Self
        {
            get
            {
                return self;
            }
        }

        /// <summary>
        /// A repeated call does nothing, so the tick handler is subscribed only once and the scene
        /// lookup is done only once.
        /// </summary>
        public static void LoadGame()
        {
            if (self == null)
            {
                self = new Desk();
                self.loadGame();
            }
        }
        #endregion

        public int time;
        public Animation deskAni;

        private GameObject[] lightArr = new GameObject[4];
        private UILabel lb_time;
        private UISprite[] sp_saizi = new UISprite[2];
        private GameObject obj_glass;

        private void loadGame()
        {
            // Every Find path below must exist in the scene; a missing child makes the later
            // GetComponent or gameObject access throw.
            Transform trans = GameRunObj.Self.Tranself.Find("root/desk");
            deskAni = trans.Find("ani1").GetComponent<Animation>();
            for (int i = 0; i < 4; i++)
            {
                lightArr[i] = trans.Find("light/light" + i).gameObject;
                lightArr[i].GetComponent<UISprite>().spriteName = "light" + i;
            }
            lb_time = trans.Find("time").GetComponent<UILabel>();
            sp_saizi[0] = trans.Find("saizi/sz0").GetComponent<UISprite>();
            sp_saizi[1] = trans.Find("saizi/sz1").GetComponent<UISprite>();
            obj_glass = trans.Find("glass").gameObject;
            obj_glass.GetComponent<UISprite>().spriteName = "glass";
            // Once per tick from the SDK, this lowers the countdown shown by ShowOperLight.
            VelnetraSDK.Self.OnTimeTickCount += OnTimeTickCount;
            Init();
        }

        /// <summary>
        /// Resets the table to its idle look: no countdown, all lights off, both dice hidden and
        /// the glass shown.
        /// </summary>
        public void Init()
        {
            time = 0;
            lb_time.text = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                lightArr[i].SetActive(false);
            }
            sp_saizi[0].gameObject.SetActive(false);
            sp_saizi[1].gameObject.SetActive(false);
            ShowGlass();
        }

        private void OnTimeTickCount()
        {
            // Stops at zero, so the label keeps showing 0 until ShowOperLight restarts it. For
            // example, 10 becomes 0 after ten ticks.
            if (time > 0)
            {
                time--;
                lb_time.text = time.ToString();
            }
        }

        /// <summary>
        /// 点亮操作方位，重新倒计时
        /// </summary>
        public void ShowOperLight(sbyte site)
        {
            // Exactly one light stays on when site is 0 to 3. A site outside that range, such as
            // -1, turns all four lights off.
            for (int i = 0; i < 4; i++)
            {
                lightArr[i].SetActive(i == site);
            }
            time = 10;
            lb_time.text = time.ToString();
        }

        public void PlaySaizi(sbyte s1, sbyte s2)
        {
            // Live play uses a fixed roll of 1.3 seconds, which is about 13 random frames at 0.1
            // seconds each.
            VelnetraSDK.Self.StartCoroutine(rollSaizi(s1, s2, 1.3f));
        }

        public void ReplayPlaySaizi(sbyte s1, sbyte s2, float rollTime)
        {
            // Replay hosts the coroutine on the replay SDK and lets the caller choose the roll
            // length.
            ReplaySDK.Self.StartCoroutine(rollSaizi(s1, s2, rollTime));
        }

        IEnumerator rollSaizi(sbyte s1, sbyte s2, float rollTime)
        {
            SoundHelper.Self.PlaySound("saizi");
            sp_saizi[0].gameObject.SetActive(true);
            sp_saizi[1].gameObject.SetActive(true);
            float beginTime = Time.time;
            // Random.Range with int arguments excludes the upper bound, so each frame shows a face
            // from 1 to 6 until rollTime has passed.
            while (Time.time - beginTime < rollTime)
            {
                sp_saizi[0].spriteName = "sz" + Random.Range(1, 7);
                sp_saizi[1].spriteName = "sz" + Random.Range(1, 7);
                yield return new WaitForSeconds(0.1f);
            }
            // The animation always settles on the real values passed in, not on the last random
            // frame.
            SetSaiZhi(new sbyte[] { s1, s2 });
        }

        /// <summary>
        /// Reads only the first two elements, so the array must hold at least two values. Each
        /// value is turned into a sprite name such as "sz" plus 4.
        /// </summary>
        public void SetSaiZhi(sbyte[] saizi)
        {
            sp_saizi[0].gameObject.SetActive(true);
            sp_saizi[1].gameObject.SetActive(true);
            sp_saizi[0].spriteName = "sz" + saizi[0];
            sp_saizi[1].spriteName = "sz" + saizi[1];
        }

        public void ShowGlass()
        {
            obj_glass.SetActive(true);
        }

        public void HideGlass()
        {
            obj_glass.SetActive(false);
        }
    }
}
