// The start: plays the phone that runs MeldaRa. Commands come from standard input, one a line, so a
// file of them can be piped in; after each the screen is printed, then an empty line. With --offline
// the phone starts without a network, as in flight mode.
using System;
using System.IO;

namespace AndroidHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.Error.WriteLine("AndroidHost: starting MeldaRa on the stand-in phone (backend " +
				(Environment.GetEnvironmentVariable("MELDARA_BACKEND") ?? "not set") + ")");
			TextWriter lOut = Console.Out;
			// The app writes its own log to the console: it goes to standard error, as logcat
			// would, and the screen alone to standard output.
			Console.SetOut(Console.Error);
			if (Array.IndexOf(args, "--offline") >= 0)
				Plugin.Connectivity.CrossConnectivity.SetConnected(false);
			Phone lPhone = Phone.Start(typeof(MeldaRa.App).Assembly);
			lOut.WriteLine(lPhone.Screen.Render());
			lOut.WriteLine();
			lOut.Flush();
			string lLine;
			while ((lLine = Console.In.ReadLine()) != null)
			{
				if (lLine.Trim().StartsWith("#"))
					continue;
				lOut.WriteLine("> " + lLine.Trim());
				if (lLine.Trim() == "quit")
					break;
				lOut.WriteLine(lPhone.Execute(lLine));
				lOut.WriteLine();
				lOut.Flush();
			}
			lPhone.Quit();
			return 0;
		}
	}
}
