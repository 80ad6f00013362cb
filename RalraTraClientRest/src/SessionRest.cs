using System.Net.Http;

namespace RalraTra.ClientRest
{
	/// <summary>
	/// One connection to a REST service: the root URL that service paths are added to, and the
	/// client that sends them.
	/// </summary>
	public class SessionRest
	{
		public SessionRest()
		{
			Client = new HttpClient();
		}

		public string UrlRoot { get; set; }

		public HttpClient Client { get; private set; }
	}
}
