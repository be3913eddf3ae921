/*
 * Holds an int status, a LitJson JsonData payload and a message string that starts empty.
 */
using LitJson;

public class HttpRetData
{
	public int status;

	/// <summary>
	/// This field has no initializer, so it stays null until something assigns it.
	/// </summary>
	public JsonData data;

	public string msg = string.Empty;
}
