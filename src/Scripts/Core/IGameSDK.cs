namespace telrelia
{
    /// <summary>
    /// 游戏的入口，启动时加载
    /// </summary>
    public interface IGameSDK
    {
        /// <summary>
        /// Entry point each game implementation exposes for loading itself.
        /// </summary>
        void LoadGame();
    }
}
