/*
 * Turns statistics strings raised by BelmeTix.RxStats into Userlog records and saves them through
 * the app's data manager. Start sets whether logging is enabled from the account's research state
 * and subscribes OnSendString; Stop disables and unsubscribes. OnSendString parses the string,
 * builds a record with account, research, device and application info, and saves it on the main
 * thread; timeline entries are also prepended to TimeLineTable and announced through
 * OnTimeLineChanged. LoadTimeLine and LoadReminder fill the two lists per research, falling back
 * to empty lists on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace MeldaRa
{
	public class Userlog
	{
		/// <summary>
		/// The first two match the action names UserBuffService logs through RxStats.
		/// </summary>
		public const string MSGBUFFCOMPLETE = "buffcomplete";
		public const string MSGBUFFPASSED = "buffpassed";
		public const string MSGTROPHYOBTAINED = "trophyobtained";
		public const string MSGFIRSTLOGIN = "firstlogin";

		public string Id { get; set; }

		[JsonProperty("accountid")]
		public string AccountId { get; set; }
		[JsonProperty("type")]
		public string Type { get; set; }
		[JsonProperty("research")]
		public string Research { get; set; }
		//timeline object
		[JsonProperty("action")]
		public string ActionStr { get; set; }
		[JsonProperty("message")]
		public string MessageStr { get; set; }

		[JsonProperty("deviceinfo")]
		public string DeviceInfo { get; set; }
		[JsonProperty("applicationinfo")]
		public string ApplicationInfo { get; set; }

		[JsonProperty ("date")]
		public DateTime Date {get;set;}
	}

	public class UserlogService
	{
		/// <summary>
		/// Null until the matching Load runs; OnSendString inserts into TimeLineTable, so it needs
		/// LoadTimeLine first.
		/// </summary>
		public static List<Userlog> TimeLineTable;
		public static List<Userlog> ReminderTable;

		public static EventHandler OnTimeLineChanged;

		public static void Start()
		{
			// Non-timeline entries are only saved while this flag is on, so it follows whether the
			// account takes part in an active research.
			if (AccountService.Instance.Account != null)
				BelmeTix.RxStats.IsEnabled = AccountService.Instance.Account.IsInActiveResearch;
			else
				BelmeTix.RxStats.IsEnabled = false;

			BelmeTix.RxStats.OnSendString += OnSendString;
		}

		public static async Task<bool> LoadTimeLine(string pResearch)
		{
			try
			{
				TimeLineTable = await AppDataManager.Manager.GetUserTimelineLogAsync(pResearch);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Profiles.LoadProfiles exception: " + ex);
				TimeLineTable = new List<Userlog>();
			}
			return true;
		}

		public static async Task<bool> LoadReminder(string pResearch)
		{
			try
			{
				ReminderTable = await AppDataManager.Manager.GetUserReminderLogAsync(pResearch);
			}
			catch (Exception ex)
			{
				Console.WriteLine("Profiles.LoadProfiles exception: " + ex);
				ReminderTable = new List<Userlog>();
			}
			return true;
		} 

		public static bool IsValidTimeLine(string pTypeStr)
		{
			return (string.Compare(pTypeStr, "timeline", true) == 0);
		}

		public static void Stop()
		{
			BelmeTix.RxStats.IsEnabled = false;
			BelmeTix.RxStats.OnSendString -= OnSendString;
		}

		private static void OnSendString(string pType, string pStr)
		{
			var lAccount = AccountService.Instance.Account;

			if (!string.IsNullOrEmpty(pStr) && lAccount != null)
			{
				var lType = pType;
				var lAction = "";
				var lMsg = "";
				// Expects type&msg=...&f1=...: e.g. "logaction&msg=buffstart&f1=ct_social.3" gives
				// action buffstart and message ct_social.3.
				var lParams = pStr.Split('&');
				var lResearch = lAccount.CurrentActiveResearch;

				if (lParams[0].Contains("logpage"))
				{
					// Page visits get the fixed action visitpage and keep the page name from msg=
					// as the message.
					var lValues = lParams[1].Split('=');
					lAction = "visitpage";
					lMsg = lParams[1].Replace("msg=", "");
				}
				else if (lParams[0].Contains("logaction"))
				{
					lAction = lParams[1].Replace("msg=", "");
					lMsg = (lParams.Length > 2) ? lParams[2].Replace("f1=", "") : "";
				}
				else if (lParams[0].Contains("logtimeline"))
				{
					// Timeline strings are parsed like actions; the entry's Type, not this prefix,
					// decides whether it goes into TimeLineTable.
					lAction = lParams[1].Replace("msg=", "");
					lMsg = (lParams.Length > 2) ? lParams[2].Replace("f1=", "") : "";
				}

				// A string with none of the three prefixes is still recorded, with empty action
				// and message.
				var lNewlog = new Userlog()
				{
					AccountId = lAccount.Id,
					Type = lType,
					Research = lResearch,
					ActionStr = lAction,
					MessageStr = lMsg,
					DeviceInfo = GetDeviceInfoJSONStr(),
					ApplicationInfo = GetApplicationInfoJSONStr(),
					Date = DateTime.Now
				};
						
				// The list insertion and the event are run on the main thread, since the UI
				// observes TimeLineTable. A failed save is only logged; the entry stays in
				// TimeLineTable.
				Device.BeginInvokeOnMainThread(async() =>
				{
					try
					{
						// Type is compared case-insensitively with "timeline"; these entries are
						// saved even when RxStats is disabled.
						if (IsValidTimeLine(lNewlog.Type))
						{
							// Inserting at index 0 keeps the newest entry first.
							TimeLineTable.Insert(0, lNewlog);
							await AppDataManager.Manager.SaveUserlogAsync(lNewlog);
							if (OnTimeLineChanged != null)
								OnTimeLineChanged(null, new EventArgs());
						}
						else if (BelmeTix.RxStats.IsEnabled) // we do not log if user has not given permission
						{
							await AppDataManager.Manager.SaveUserlogAsync(lNewlog);
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine("UserlogService.OnSendString exception: " + ex);
					}
				});
			}
		}

		/// <summary>
		/// Device and application details are stored as JSON strings with the lowercase keys set by
		/// JsonProperty.
		/// </summary>
		private static string GetDeviceInfoJSONStr()
		{
			var lDeviceInfo = new DeviceInfo()
			{
				Platform = Device.Idiom.ToString(),
				OS = Device.RuntimePlatform,
				Hardware = BelmeTix.ModelSettings.HardwareVersion,
				Firmware = BelmeTix.ModelSettings.FirmwareVersion,
				Language = AppSettings.LanguageCode
			};
			return lDeviceInfo.ToJSONString();
		}

		private static string GetApplicationInfoJSONStr()
		{
			var lApplicationInfo = new ApplicationInfo()
			{
				Version = App.VersionNumber,
				Build = App.BuildNumber
			};
			return lApplicationInfo.ToJSONString();
		}
	}

	public class ApplicationInfo
	{
		[JsonProperty("version")]
		public string Version;
		[JsonProperty("build")]
		public string Build;

		/// <summary>
		/// FromJSON and ToJSONString round-trip the JSON stored in Userlog.ApplicationInfo.
		/// </summary>
		public static ApplicationInfo FromJSON(string pStr)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<ApplicationInfo>(pStr);
		}

		public string ToJSONString()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this);
		}
	}

	public class DeviceInfo
	{
		[JsonProperty("platform")]
		public string Platform;
		[JsonProperty("os")]
		public string OS;
		[JsonProperty("hardware")]
		public string Hardware;
		[JsonProperty("firmware")]
		public string Firmware;
		[JsonProperty("language")]
		public string Language;

		/// <summary>
		/// Reads back the JSON written into Userlog.DeviceInfo.
		/// </summary>
		public static DeviceInfo FromJSON(string pStr)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<DeviceInfo>(pStr);
		}

		public string ToJSONString()
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(this);
		}
	}
}
