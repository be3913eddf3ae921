namespace telrelia
{
    /// <summary>
    /// 麻将的事件：way 0点击，1移入，2移出
    /// </summary>
    public delegate void MjClick(Majiang val, int way);
}
