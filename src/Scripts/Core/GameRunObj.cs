/*
 * Holds the 3D scene's root. The first read of Self builds the only instance, which finds the
 * scene object named GameRunObj and its child root and keeps both transforms in public fields.
 */
using UnityEngine;

namespace telrelia
{
    /// <summary>
    /// 3D场景的根物体，root转向自己的座位
    /// </summary>
    public class GameRunObj
    {
        #region Singleton
        private GameRunObj()
        {
            Tranself = GameObject.Find("GameRunObj").transform;
            root = Tranself.Find("root");
        }

        static GameRunObj self = null;
        public static GameRunObj Self
        {
            get
            {
                if (self == null)
                {
                    self = new GameRunObj();
                }
                return self;
            }
        }
        #endregion

        public Transform Tranself;
        public Transform root;
    }
}
