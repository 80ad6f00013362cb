// Stand-in for the licence server that SetupService asks for a key. The real server can't be had
// here. This one listens on a loopback port and refuses every activation: it answers with a
// ReturnCode below -99 and a ReturnText worked out from the request, and never with a key.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using RalraTra.ClientRest.Component;

namespace RalraTra.Stubs.LicenceServer
{
	public static class Program
	{
		public const int Refused = -100;

		/// <summary>
		/// LicenceServer PORT: serves http://127.0.0.1:PORT/ until the process is ended.
		/// </summary>
		public static void Main(string[] args)
		{
			int port = int.Parse(args[0]);
			Start(port);
			Console.WriteLine("Licence server stand-in refusing every activation on http://127.0.0.1:{0}/", port);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Starts listening on the loopback port and answers on a background thread; Stop the
		/// listener to end it.
		/// </summary>
		public static HttpListener Start(int port)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			listener.Start();
			new Thread(() => Serve(listener)) { IsBackground = true }.Start();
			return listener;
		}

		private static void Serve(HttpListener listener)
		{
			var serializer = new JavaScriptSerializer();
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return; // stopped
				}
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				var request = serializer.Deserialize<SetupRequestDto>(body) ?? new SetupRequestDto();
				var response = new SetupResponseDto
				{
					ReturnCode = Refused,
					ReturnText = string.Format("Serial '{0}' is refused for component {1}.", request.Serial, request.CompId)
				};
				byte[] answer = Encoding.UTF8.GetBytes(serializer.Serialize(response));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(answer, 0, answer.Length);
				context.Response.Close();
			}
		}
	}
}
