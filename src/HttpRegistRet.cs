/// <summary>
/// Plain data holder of five string fields, each starting as an empty string rather than null.
/// </summary>
public class HttpRegistRet
{
	public string uid = string.Empty;

	public string uname = string.Empty;

	public string pwd = string.Empty;

	public string tsex = string.Empty;

	public string thead = string.Empty;
}
