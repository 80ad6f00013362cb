/*
 * Checks that SetupService.Activate hands its outcome to the callback. With the local licence
 * server, which refuses every activation, the refusal DTO arrives. With nothing listening, the DTO
 * is null and the text carries the error.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RalraTra.ClientRest.Component;
using RalraTra.Stubs.LicenceServer;
using Xunit;

namespace RalraTra.Tests
{
	public class SetupServiceTests
	{
		private static int FreePort()
		{
			// Port 0 lets the system pick a free port, which Stop releases for the test to use.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private static SetupResponseDto Activate(int port, out string text)
		{
			var service = new SetupService();
			service.SessionRest.UrlRoot = "http://127.0.0.1:" + port + "/";
			// The callback may run after Activate returns, so the test waits on this event. After
			// 10 seconds Wait returns false and the assertion fails instead of hanging.
			var done = new ManualResetEventSlim();
			SetupResponseDto response = null;
			string answer = null;
			service.Activate(new SetupRequestDto { Serial = "SER-42", CompId = 7 }, (dto, svcText) =>
			{
				response = dto;
				answer = svcText;
				done.Set();
			});
			Assert.True(done.Wait(10000));
			text = answer;
			return response;
		}

		[Fact]
		public void RefusalOfTheServerReachesTheCallback()
		{
			int port = FreePort();
			HttpListener server = Program.Start(port);
			try
			{
				string text;
				var dto = Activate(port, out text);
				// The server answers -100 with the serial and component id in ReturnText, and
				// sends no key.
				Assert.True(dto.ReturnCode < -99);
				Assert.Contains("SER-42", dto.ReturnText);
				Assert.Contains("7", dto.ReturnText);
				Assert.Null(dto.ValidKey);
			}
			finally
			{
				// Stopping the listener ends the server's background loop.
				server.Stop();
			}
		}

		[Fact]
		public void ClosedPortCallsBackWithNullAndTheError()
		{
			string text;
			Assert.Null(Activate(FreePort(), out text));
			Assert.False(string.IsNullOrEmpty(text));
		}
	}
}
