namespace RalraTra.ClientRest.Component
{
	/// <summary>
	/// An activation request: the serial entered for a component on one PC.
	/// </summary>
	public class SetupRequestDto
	{
		public string PcId { get; set; }

		public string CompVersion { get; set; }

		public string MinVersion { get; set; }

		public string Stats { get; set; }

		public int CompId { get; set; }

		public string Serial { get; set; }
	}
}
