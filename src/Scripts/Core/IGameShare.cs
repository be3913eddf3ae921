/*
 * Defines the hooks a game provides for showing and hiding its share view for a room.
 */
namespace telrelia
{
    /// <summary>
    /// 分享截图前后的界面
    /// </summary>
    public interface IGameShare
    {
        void ShowShare(int currBF_id);
        void HideShare(int currBF_id);
    }
}
