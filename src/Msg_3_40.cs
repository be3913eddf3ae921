/// <summary>
/// Plain data holder in which opt starts at -1 and stateArr is created with four zeroed entries.
/// </summary>
public class Msg_3_40
{
	public int BF_id;

	public int BF_index;

	public sbyte resite;

	public sbyte optSite;

	public byte time;

	public sbyte opt = -1;

	public sbyte[] stateArr = new sbyte[4];
}
