/*
 * Plain data for one frame animation: timing, size, position and a frame list that starts empty,
 * not null.
 */
using System.Collections.Generic;

namespace telrelia
{
    /// <summary>
    /// 一个帧动画：每帧time/100秒，大小、位置和帧序列
    /// </summary>
    public class faceAniItem
    {
        public int time;
        public int w;
        public int h;
        public int x;
        public int y;
        public List<int> list = new List<int>();
    }
}
