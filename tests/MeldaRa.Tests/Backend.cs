/*
 * Runs the MobileBackend as a child dotnet process on a free loopback port and collects its output
 * lines into a log, and the constructor returns only once the backend answers. Get and Post read
 * and write through its HTTP API, and Dispose kills the process and its children.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace MeldaRa.Tests
{
	/// <summary>The backend replacement (stubs/MobileBackend), started on 127.0.0.1 with a free port.</summary>
	public sealed class Backend : IDisposable
	{
		private readonly Process _Process;
		private readonly StringBuilder _Log = new StringBuilder();
		private static readonly HttpClient _Http = new HttpClient();

		public string Url { get; private set; }

		public Backend()
		{
			// Binding to port 0 lets the system pick a free port, which is read back before the
			// listener is closed again.
			var lListener = new TcpListener(IPAddress.Loopback, 0);
			lListener.Start();
			int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
			lListener.Stop();
			Url = "http://127.0.0.1:" + lPort;

			// Beside the tests' bin folder: stubs/MobileBackend/bin/<configuration>/net10.0.
			string lBin = AppContext.BaseDirectory.TrimEnd('/');
			// For a base directory of root/tests/MeldaRa.Tests/bin/Debug/net10.0, the parent's
			// name gives Debug, and five levels up lead back to root, so the backend DLL is looked
			// up under stubs/MobileBackend/bin/Debug/net10.0.
			string lConfiguration = new DirectoryInfo(lBin).Parent.Name;
			string lRoot = Path.GetFullPath(Path.Combine(lBin, "../../../../.."));
			string lDll = Path.Combine(lRoot, "stubs/MobileBackend/bin", lConfiguration, "net10.0/MobileBackend.dll");
			var lInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
			// ArgumentList passes each argument on its own, so a path with spaces needs no
			// quoting.
			lInfo.ArgumentList.Add(lDll);
			lInfo.ArgumentList.Add("--urls");
			lInfo.ArgumentList.Add(Url);
			_Process = Process.Start(lInfo);
			// Output and error lines arrive on other threads, so each append takes the same lock
			// as the Log getter.
			_Process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (_Log) _Log.AppendLine(e.Data); };
			_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_Log) _Log.AppendLine(e.Data); };
			_Process.BeginOutputReadLine();
			_Process.BeginErrorReadLine();
			// The loop makes up to 100 attempts 100 ms apart, about ten seconds in all, and any
			// successful read of the Category table counts as started.
			for (int i = 0; i < 100; i++)
			{
				try
				{
					_Http.GetStringAsync(Url + "/tables/Category").Wait();
					return;
				}
				catch (Exception)
				{
					Thread.Sleep(100);
				}
			}
			throw new InvalidOperationException("the backend did not start:\n" + Log);
		}

		/// <summary>What the backend logged: one line a request.</summary>
		public string Log { get { lock (_Log) return _Log.ToString(); } }

		public JToken Get(string path)
		{
			// GetStringAsync throws on a status that is not a success, and .Result wraps that in
			// an AggregateException.
			return JToken.Parse(_Http.GetStringAsync(Url + path).Result);
		}

		public JObject Post(string path, object body)
		{
			var lContent = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
			HttpResponseMessage lResponse = _Http.PostAsync(Url + path, lContent).Result;
			// The response status is not checked: whatever body comes back is parsed as a JSON
			// object.
			return JObject.Parse(lResponse.Content.ReadAsStringAsync().Result);
		}

		public void Dispose()
		{
			// Errors from Kill are swallowed, so Dispose can run twice, as it does when a test
			// disposes the backend itself before its using block ends.
			try { _Process.Kill(true); } catch (Exception) { }
			_Process.Dispose();
		}
	}
}
