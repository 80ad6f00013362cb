namespace RalraTra.Basic.Layer
{
	/// <summary>
	/// What a command is executed with.
	/// </summary>
	public class CommandInformation
	{
		public object Parameter { get; set; }
	}
}
