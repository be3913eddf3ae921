/// <summary>
/// Plain data holder of an int upstate and four strings; none has an initializer, so they start as
/// 0 and null.
/// </summary>
public class HttpUpdateRet
{
	public int upstate;

	public string url;

	public string md5code;

	public string des;

	public string title;
}
