/*
 * Represents one tile as a scene component. It tracks the tile's value, whether the face is known
 * or turned over, its 2D or 3D mode, selection and highlight, and forwards click and hover input
 * through eventPai while EventsEnable is set. Position is kept as a home position plus an optional
 * raised offset while the tile is selected. The move helpers either jump at once or tween with
 * DOTween, depending on the time passed. Hiding a tile resets its per-use flags so it can be
 * reused for another tile.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 一张麻将：牌值、显示、位置、颜色和事件
    /// </summary>
    public class Majiang : MonoBehaviour
    {
        /// <summary>
        /// While the tile is selected it sits 0.1 units higher on the local Y axis.
        /// </summary>
        static readonly Vector3 selectOffset = new Vector3(0f, 0.1f, 0f);

        private sbyte paiVal;
        private bool faceKnown;
        private bool turnRound;
        private bool to2D;
        private bool iSelected;
        private Vector3 homePos;

        public sbyte Owner = -1;
        public sbyte From = -1;
        public bool EventsEnable = true;
        public bool IsLaizi;
        public bool IsTingFlag;
        public MjColor Color = MjColor.normal;

        public event MjClick eventPai;

        void Awake()
        {
            // The click is sent as way 0; hover enter is sent as 1 and hover exit as 2.
            UIEventListener.Get(gameObject).onClick = go => OnEvent(0);
            UIEventListener.Get(gameObject).onHover = (go, isOver) => OnEvent(isOver ? 1 : 2);
        }

        void OnEvent(int way)
        {
            if (EventsEnable && eventPai != null)
            {
                eventPai(this, way);
            }
        }

        /// <summary>
        /// 牌值，设置后正面可见
        /// </summary>
        public sbyte PaiVal
        {
            get { return paiVal; }
            set
            {
                paiVal = value;
                // Assigning a value makes the face known, so FaceDown becomes false unless the
                // tile is turned over.
                faceKnown = true;
            }
        }

        /// <summary>
        /// 花色：0字牌，1-3三门，4万能牌
        /// </summary>
        public sbyte Huase
        {
            // Integer division groups the values in blocks of 11. For example, values 0 to 9 give
            // 0, 10 to 20 give 1 and 21 gives 2.
            get { return (sbyte)((paiVal + 1) / 11); }
        }

        public bool Visible
        {
            get { return gameObject.activeSelf; }
            set
            {
                // Hiding the tile clears face, turn, selection and ting flags and re-enables
                // events. Showing it only activates the object and keeps the current flags.
                if (!value)
                {
                    faceKnown = false;
                    turnRound = false;
                    iSelected = false;
                    IsTingFlag = false;
                    EventsEnable = true;
                }
                gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// 背面朝上：扣着的牌，或看不到牌面的牌
        /// </summary>
        public bool FaceDown
        {
            // This is also true for a tile that is visible but has had no value assigned since it
            // was last hidden.
            get { return turnRound || !faceKnown; }
        }

        public bool TurnRound
        {
            get { return turnRound; }
            set { turnRound = value; }
        }

        /// <summary>
        /// 立在自己手里，牌面朝自己
        /// </summary>
        public bool To2D
        {
            get { return to2D; }
            set
            {
                to2D = value;
                // Setting this to true also activates the object; setting it to false does not
                // hide it.
                if (value)
                {
                    gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 回到桌面的3D显示
        /// </summary>
        public bool To3D
        {
            get { return !to2D; }
            set
            {
                to2D = !value;
                if (value)
                {
                    gameObject.SetActive(true);
                }
            }
        }

        public void SetParent(Transform parent, sbyte owner)
        {
            transform.parent = parent;
            Owner = owner;
        }

        /// <summary>
        /// 原位，设置后移到原位
        /// </summary>
        public Vector3 LocalPos
        {
            get { return homePos; }
            set
            {
                homePos = value;
                // The tile jumps to the new home at once and drops any selection raise. iSelected
                // is not cleared, however.
                transform.localPosition = value;
            }
        }

        public void SetLocalPos(Vector3 pos)
        {
            LocalPos = pos;
        }

        public bool ISelected
        {
            get { return iSelected; }
            set
            {
                iSelected = value;
                // Each assignment places the tile from homePos, so setting it twice never stacks
                // the offset.
                transform.localPosition = value ? homePos + selectOffset : homePos;
            }
        }

        #region 移动
        void Move(Vector3 pos, float time)
        {
            // A negative time jumps to the spot at once. A time of zero or more starts a DOTween
            // move.
            if (time < 0)
            {
                transform.localPosition = pos;
            }
            else
            {
                transform.DOLocalMove(pos, time);
            }
        }

        /// <summary>
        /// 移到一个新的原位
        /// </summary>
        public void MoveTo(Vector3 pos, float time)
        {
            homePos = pos;
            // Updates the home position but keeps a selected tile raised at the new spot.
            Move(iSelected ? pos + selectOffset : pos, time);
        }

        /// <summary>
        /// 移到某个物体的位置
        /// </summary>
        public void MoveTo(Transform target, float time)
        {
            MoveTo(null, target, time);
        }

        /// <summary>
        /// 从from（null为当前位置）移到target的位置
        /// </summary>
        public void MoveTo(Transform from, Transform target, float time)
        {
            // These moves use world positions and do not change homePos, so MoveBack later returns
            // the tile to its old home.
            if (from != null)
            {
                transform.position = from.position;
            }
            if (time < 0)
            {
                transform.position = target.position;
            }
            else
            {
                transform.DOMove(target.position, time);
            }
        }

        public void MoveBack(float time)
        {
            // Returns to the home position without the selection offset, even if iSelected is
            // still set.
            Move(homePos, time);
        }

        public void MoveBack(Vector3 pos, float time)
        {
            // The new home is taken as given, without the select offset.
            homePos = pos;
            Move(pos, time);
        }

        public void MoveBack(float delay, float time)
        {
            // An empty DOTween sequence acts as a timer: after the delay, the tile tweens home
            // over time.
            DOTween.Sequence().AppendInterval(delay).OnComplete(() => MoveBack(time));
        }
        #endregion

        public void PlayAni(MjAni ani, bool back = false)
        {
            // Only mjDaopai changes state here, and it only clears the 2D flag; the object is not
            // activated. The other values and the back flag leave the tile as it is.
            if (ani == MjAni.mjDaopai)
            {
                // 倒牌：牌面朝上躺下
                to2D = false;
            }
        }

        public void SetColor(MjColor col)
        {
            Color = col;
        }

        public void ReColor()
        {
            Color = MjColor.normal;
        }

        public void SetLaizi(List<sbyte> laiziArr, List<sbyte> gangArr)
        {
            // The tile counts as laizi if its value appears in either list; both lists must be
            // non-null.
            IsLaizi = laiziArr.Contains(paiVal) || gangArr.Contains(paiVal);
        }

        public void SetTingFlag()
        {
            IsTingFlag = true;
        }

        public void HideTingFlag()
        {
            IsTingFlag = false;
        }

        /// <summary>
        /// 唤醒：停在原位
        /// </summary>
        public void WakeUp()
        {
            // Snaps the tile back to its home position, raised if it is selected, without any
            // tween.
            transform.localPosition = iSelected ? homePos + selectOffset : homePos;
        }
    }
}
