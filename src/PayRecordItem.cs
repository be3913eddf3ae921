/// <summary>
/// Holds an int val, two strings that start empty, and a state that starts at -1.
/// </summary>
public class PayRecordItem
{
	public int val;

	public string ckey = string.Empty;

	public string dtime = string.Empty;

	public int state = -1;
}
