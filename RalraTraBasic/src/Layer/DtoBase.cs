namespace RalraTra.Basic.Layer
{
	/// <summary>
	/// Base of the data transfer objects that presenters list and services read and write.
	/// </summary>
	public abstract class DtoBase
	{
	}
}
