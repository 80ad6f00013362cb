using System;
using System.Net.Http;
using System.Text;
using System.Web.Script.Serialization;

namespace RalraTra.ClientRest.Component
{
	/// <summary>
	/// Client of the licence server's setup service.
	/// </summary>
	public class SetupService
	{
		private const string ActivatePath = "setup/activate";

		public SetupService()
		{
			SessionRest = new SessionRest();
		}

		public SessionRest SessionRest { get; private set; }

		/// <summary>
		/// Posts the request as JSON and calls back with the answer and the service's text. A call
		/// that fails (no server, time-out, error status) calls back with null and the error's
		/// text.
		/// </summary>
		public async void Activate(SetupRequestDto request, Action<SetupResponseDto, string> callback)
		{
			SetupResponseDto response;
			string text;
			try
			{
				var serializer = new JavaScriptSerializer();
				var content = new StringContent(serializer.Serialize(request), Encoding.UTF8, "application/json");
				using (var answer = await SessionRest.Client.PostAsync(SessionRest.UrlRoot + ActivatePath, content))
				{
					answer.EnsureSuccessStatusCode();
					text = await answer.Content.ReadAsStringAsync();
					response = serializer.Deserialize<SetupResponseDto>(text);
				}
			}
			catch (Exception e)
			{
				response = null;
				text = e.GetBaseException().Message;
			}
			callback(response, text);
		}
	}
}
