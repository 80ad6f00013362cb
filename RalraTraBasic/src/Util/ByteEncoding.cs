namespace RalraTra.Basic.Util
{
	/// <summary>
	/// How bytes are written as text.
	/// </summary>
	public enum ByteEncoding
	{
		Base64
	}
}
