/*
 * Static reporting hooks that record or send nothing with their arguments. Most of them return at
 * once unless Init has set the shared isReady flag, and they do no other work after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;


namespace BelmeTix
{

	

	public class RxInsights
	{

		static bool isReady = false;

		public static void Init ( Exception pE )
		{
			// The exception passed to Init is ignored. Setting the flag is the only effect, and
			// nothing in this class clears it again.
			isReady = true;
		}

		public static void Identify (string pIdStr , Dictionary<string , string> pInfo)
		{
			if (!isReady)
				return;
		}

		public static void Report (Exception pE)
		{
			if (!isReady)
				return;

		}

		public static void Report ( Exception pE , IDictionary pData )
		{
			if (!isReady)
				return;

			
						
			
		}

		/// <summary>
		/// Unlike the other hooks, this overload has no readiness check.
		/// </summary>
		public static void Report (Exception exception,string key,string value) 
		{		
		}

		public static void ReportWarning (Exception pE ,string pStr="")
		{
			if (!isReady)
				return;
		}
		public static void ReportError (Exception pE, string pStr = "")
		{
			if (!isReady)
				return;
		}

		public static void TrackTime ( string pStr )
		{
			if (!isReady)
				return;

		}
	}
}
