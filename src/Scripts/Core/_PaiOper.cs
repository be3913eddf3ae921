/*
 * Values follow declaration order, so NULL is 0, CHUPAI is 3 and HU is 16. Inserting or reordering
 * members shifts every later value.
 */
namespace telrelia
{
    /// <summary>
    /// 牌的操作，按序号发给服务器
    /// </summary>
    public enum _PaiOper
    {
        NULL,
        FAPAI_2,
        DAPAI_FIR,
        CHUPAI,
        CHI_L,
        CHI_M,
        CHI_R,
        PENG,
        MGANG,
        BGANG,
        AGANG,
        PIZIG,
        LAIZIG,
        BUHUA,
        TING,
        JIABEI,
        HU,
        ZHAHU,
        HAIDILAO,
        HAIDILAOGUO,
        GUO,
        SUANFEN,
        SUANFEN2,
        CHAHUAZHU
    }
}
