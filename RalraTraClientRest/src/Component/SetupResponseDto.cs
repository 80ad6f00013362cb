namespace RalraTra.ClientRest.Component
{
	/// <summary>
	/// The licence server's answer: a return code and text, and for a grant the signed key with
	/// its date and serial version.
	/// </summary>
	public class SetupResponseDto
	{
		/// <summary>
		/// Below -99 the server refused.
		/// </summary>
		public int ReturnCode { get; set; }

		public string ReturnText { get; set; }

		public string DateString { get; set; }

		public string SerialVersion { get; set; }

		public string ValidKey { get; set; }

		public string ValidSign { get; set; }
	}
}
