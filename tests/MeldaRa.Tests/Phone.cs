using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace MeldaRa.Tests
{
	/// <summary>
	/// Starts the app as the README does, in the AndroidHost launcher (its own process, so every start
	/// is a fresh start of the app), and drives its screen by visible text.
	/// </summary>
	public sealed class Phone : IDisposable
	{
		private readonly Process _Process;
		private readonly List<string> _Log = new List<string>();
		private bool _OwnsData;

		public string Screen { get; private set; }
		public string DataDir { get; private set; }

		private Phone(Process process, string dataDir)
		{
			_Process = process;
			DataDir = dataDir;
			Screen = Read();
		}

		/// <summary>Starts the app; dataDir keeps the phone's settings across starts.</summary>
		public static Phone Start(string backend = null, string dataDir = null, bool offline = false)
		{
			bool lOwnsData = dataDir == null;
			dataDir = dataDir ?? Directory.CreateTempSubdirectory("meldara-phone").FullName;
			string lHost = Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll");
			var lInfo = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			lInfo.ArgumentList.Add(lHost);
			if (offline)
				lInfo.ArgumentList.Add("--offline");
			lInfo.Environment["MELDARA_DATA"] = dataDir;
			lInfo.Environment["MELDARA_BACKEND"] = backend ?? "http://127.0.0.1:9/";
			// Tests wait for what they need to see, so a shorter quiet time will do.
			lInfo.Environment["ANDROIDHOST_SETTLE_MS"] = "800";
			var lProcess = Process.Start(lInfo);
			var lPhone = new Phone(lProcess, dataDir) { _OwnsData = lOwnsData };
			lProcess.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (lPhone._Log) lPhone._Log.Add(e.Data); };
			lProcess.BeginErrorReadLine();
			return lPhone;
		}

		/// <summary>What the app wrote to its log (standard error).</summary>
		public string Log { get { lock (_Log) return string.Join("\n", _Log); } }

		/// <summary>Waits until the app's log holds the text; it is read as the app writes it.</summary>
		public void WaitForLog(string text, int seconds = 10)
		{
			for (int i = 0; i < seconds * 10 && !Log.Contains(text); i++)
				System.Threading.Thread.Sleep(100);
			Assert.Contains(text, Log);
		}

		private string Read()
		{
			var lLines = new List<string>();
			string lLine;
			while ((lLine = _Process.StandardOutput.ReadLine()) != null && lLine.Length > 0)
				if (!lLine.StartsWith("> "))
					lLines.Add(lLine);
			if (lLine == null)
				throw new InvalidOperationException("the app ended:\n" + string.Join("\n", lLines) + "\n" + Log);
			return string.Join("\n", lLines);
		}

		public string Do(string command)
		{
			_Process.StandardInput.WriteLine(command);
			_Process.StandardInput.Flush();
			Screen = Read();
			return Screen;
		}

		/// <summary>Waits, a second at a time, until the screen shows the text.</summary>
		public string WaitFor(string text, int seconds = 30)
		{
			for (int i = 0; i < seconds && !Screen.Contains(text); i++)
				Do("wait 1");
			Assert.True(Screen.Contains(text), "the screen does not show \"" + text + "\":\n" + Screen);
			return Screen;
		}

		/// <summary>The number of the first line that shows the text.</summary>
		public int Line(string text, int skip = 0)
		{
			var lNumbers = Screen.Split('\n')
				.Select(l => Regex.Match(l, @"^\s*(\d+)\. (.*)$"))
				.Where(m => m.Success && m.Groups[2].Value.Contains(text))
				.Select(m => int.Parse(m.Groups[1].Value))
				.ToList();
			Assert.True(lNumbers.Count > skip, "no line shows \"" + text + "\":\n" + Screen);
			return lNumbers[skip];
		}

		public string Tap(string text, int skip = 0) { return Do("tap " + Line(text, skip)); }

		/// <summary>From a first start to the sign-in page: language page, introduction, next.</summary>
		public string ToSignIn()
		{
			WaitFor("== LanguagePage");
			Tap("GET STARTED");
			WaitFor("Welcome to MeldaRa");
			Tap("Next");
			return WaitFor("== SignInPage");
		}

		/// <summary>Starts the app and signs in as ann, the account of the backend's seed.</summary>
		public static Phone SignedIn(string backend)
		{
			var lPhone = Start(backend);
			lPhone.ToSignIn();
			lPhone.SignIn("ann", "welcome123");
			return lPhone;
		}

		/// <summary>Opens an item of the side menu, closing the icon legend first when it shows.</summary>
		public string Menu(string item)
		{
			if (Screen.Contains("Got it"))
				Tap("Got it");
			// Some items leave the menu open.
			if (!Regex.IsMatch(Screen, @"\d+\. (Sign out|Abmelden|Se déconnecter)$", RegexOptions.Multiline))
				Tap("[img menu]");
			return Tap(item);
		}

		/// <summary>Signs in from the sign-in page and waits for the main page.</summary>
		public string SignIn(string user, string password)
		{
			Type("[entry: Username or e-mail address]", user);
			Type("[entry: Password]", password);
			Tap("SIGN IN");
			return WaitFor("== MainPage");
		}
		public string Type(string text, string value) { return Do("type " + Line(text) + " " + value); }

		public void Dispose()
		{
			try
			{
				if (!_Process.HasExited)
				{
					_Process.StandardInput.WriteLine("quit");
					_Process.StandardInput.Close();
					if (!_Process.WaitForExit(10000))
						_Process.Kill(true);
				}
			}
			catch (Exception)
			{
			}
			_Process.Dispose();
			if (_OwnsData)
				Directory.Delete(DataDir, true);
			// What escaped the app's main thread would have ended it on a phone.
			int lCrash = Log.IndexOf("FATAL EXCEPTION");
			if (lCrash >= 0)
				throw new InvalidOperationException("the app crashed:\n" + Log.Substring(lCrash, Math.Min(2000, Log.Length - lCrash)));
		}
	}
}
