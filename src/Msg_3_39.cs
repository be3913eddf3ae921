/// <summary>
/// Holds a signed-byte flag that starts at -1 and a description that starts empty.
/// </summary>
public class Msg_3_39
{
	public sbyte flag = -1;

	public string desc = string.Empty;
}
