/*
 * Lists the effect indices used to look up effect names. None is -1, so CurrPai is 0 and each
 * later entry counts up by one; inserting or reordering entries shifts every index after that
 * point.
 */
namespace telrelia
{
    /// <summary>
    /// 特效序号，与_EffectHelper.indexToName同序
    /// </summary>
    public enum EffectNameIndex
    {
        None = -1,
        CurrPai,
        Zimo,
        Fangpao,
        Chi,
        Peng,
        Gang,
        Hu,
        Huang,
        HuangPai,
        LaoPai,
        Ting,
        liu,
        Caigang,
        Jiahu,
        Piaohu
    }
}
