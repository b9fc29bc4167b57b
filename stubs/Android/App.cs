// Stand-in for Android.App, Android.Content (+ .PM, .Res) of Mono.Android (not served by any
// registry): the activity and its context with what the app reads of them. The package's version
// and label come from the app assembly and the [Activity] attribute, as an APK's manifest would
// give them; assets are the files of the app's Assets folder (there are none, so fonts fail to
// load as a missing asset does).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public string Theme { get; set; }
	}

	public class Application : Context
	{
		/// <summary>The application's context; set when the first activity is created.</summary>
		public static Context Context { get; internal set; }
	}

	public class Activity : Context
	{
		private readonly Window _Window = new Window();

		public Activity()
		{
			if (Application.Context == null)
				Application.Context = new Application { _Activity = this };
			_Activity = this;
		}

		public virtual Window Window { get { return _Window; } }

		public virtual ScreenOrientation RequestedOrientation { get; set; }

		public override Context ApplicationContext { get { return Application.Context; } }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnResume()
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		/// <summary>With no other activity below it, Back finishes this one.</summary>
		public virtual void OnBackPressed()
		{
			Finish();
		}

		public bool IsFinishing { get; private set; }

		public virtual void Finish()
		{
			IsFinishing = true;
		}

		// What the system calls; AndroidHost plays the system.
		public void PerformCreate(Bundle bundle) { OnCreate(bundle); }
		public void PerformPause() { OnPause(); }
		public void PerformResume() { OnResume(); }
		public void PerformDestroy() { OnDestroy(); }
	}
}

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		internal Android.App.Activity _Activity;

		public virtual void StartActivity(Intent intent)
		{
			Intent.Start(intent);
		}

		public virtual Context ApplicationContext { get { return Android.App.Application.Context; } }

		public virtual PackageManager PackageManager { get { return new PackageManager(_Activity); } }

		public virtual string PackageName
		{
			get { return _Activity == null ? "" : _Activity.GetType().Assembly.GetName().Name.ToLowerInvariant(); }
		}

		public virtual AssetManager Assets { get { return new AssetManager(_Activity); } }

		public virtual Resources Resources { get; } = new Resources();
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128,
		ScreenSize = 1024,
	}

	public enum ScreenOrientation
	{
		Landscape = 0,
		Portrait = 1,
	}

	[Flags]
	public enum PackageInfoFlags
	{
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string Label { get; set; }

		public string LoadLabel(PackageManager pm)
		{
			return Label;
		}
	}

	/// <summary>Answers for the installed package: the app assembly and its launcher activity.</summary>
	public class PackageManager : Java.Lang.Object
	{
		private readonly Android.App.Activity _Activity;

		public PackageManager(Android.App.Activity activity)
		{
			_Activity = activity;
		}

		private void Check(string packageName)
		{
			if (_Activity == null || packageName != _Activity.PackageName)
				throw new NameNotFoundException(packageName);
		}

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			Check(packageName);
			Version lVersion = _Activity.GetType().Assembly.GetName().Version;
			return new PackageInfo
			{
				VersionName = lVersion.Major + "." + lVersion.Minor + "." + lVersion.Build,
				VersionCode = Math.Max(0, lVersion.Revision),
			};
		}

		public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
		{
			Check(packageName);
			var lActivity = _Activity.GetType().GetCustomAttribute<Android.App.ActivityAttribute>();
			return new ApplicationInfo { Label = lActivity != null ? lActivity.Label : packageName };
		}

		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; }
	}

	public enum Orientation
	{
		Portrait = 1,
		Landscape = 2,
	}

	/// <summary>The app's assets: files under Assets/ beside the app assembly.</summary>
	public class AssetManager : Java.Lang.Object
	{
		private readonly Android.App.Activity _Activity;

		public AssetManager(Android.App.Activity activity)
		{
			_Activity = activity;
		}

		public Stream Open(string fileName)
		{
			string lDir = _Activity == null ? AppContext.BaseDirectory : Path.GetDirectoryName(_Activity.GetType().Assembly.Location);
			string lPath = Path.Combine(lDir, "Assets", fileName);
			if (!File.Exists(lPath))
				throw new Java.IO.FileNotFoundException(fileName);
			return File.OpenRead(lPath);
		}
	}

	public class Resources : Java.Lang.Object
	{
		/// <summary>The stand-in phone's screen has density 2.0.</summary>
		public virtual Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { Density = 2.0f };
	}
}

namespace Java.IO
{
	public class FileNotFoundException : System.IO.IOException
	{
		public FileNotFoundException(string name) : base(name)
		{
		}
	}
}
