/*
 * Downloads a URL into a byte buffer with WebClient, optionally through a cache file in the
 * personal folder named by _FileNameStr. When auto-caching, Load first uses a cache file younger
 * than _CacheDurationInDays. Otherwise it downloads, saves the bytes, marks the result good and
 * passes the bytes and their UTF-8 text to the completion actions. WebClient progress reaches
 * _ProgressChangedAction as a fraction. Callers read the result through _Buffer, GetStream or
 * GetUTF8Str after Load returns true.
 */
using System;
using Xamarin.Forms;

using System.Net;

using System.Threading.Tasks;


using System.IO;
using System.Text;

namespace BelmeTix
{
	public class RxWebBlobReader
	{
		public string _FileNameStr="";
		WebClient _WebClient = null;
		public byte[] _Buffer;
		public bool _AutoCacheFlag = false;

		public int _CacheDurationInDays = 7;

		public Action<double> _ProgressChangedAction;

		public Action<byte[]> _DownloadBytesCompleteAction;
		public Action<string> _DownloadStrCompleteAction;

		public string GetUTF8Str ()
		{
			// Returns an empty string when no bytes are loaded.
			if ( _Buffer!= null && _Buffer.Length>0 )
			{
				return Encoding.UTF8.GetString ( _Buffer );

			}
			return "";
		}

		public bool _ResultIsGood = false;
		public bool _IsLoading = false;

		public RxWebBlobReader (string pFileNameStr , bool pAutoCacheFlag=false)
		{
			_AutoCacheFlag = pAutoCacheFlag;

			_FileNameStr = pFileNameStr;
			_WebClient = new WebClient ();
			_WebClient.DownloadProgressChanged += (s , e) => 
			{
				Console.WriteLine("Download percentage:"+e.ProgressPercentage);

				// Turns the percentage into a fraction: 45 becomes 0.45.
				double mProgress = ((double) e.ProgressPercentage/(double) 100.0);

				if (_ProgressChangedAction != null)
				{
					_ProgressChangedAction (mProgress);
				}
			};

		}

		public System.IO.Stream GetStream ()
		{
			if ( _ResultIsGood )
			{
				// Each call returns a new stream over the same array; MemoryStream wraps it
				// without copying.
				return new System.IO.MemoryStream ( _Buffer  );
			}
			return null;
		}


		public string GetFilePath ( string pOriginStr )
		{
			Console.WriteLine ( "Filename [" + pOriginStr + ":" + _FileNameStr + "]");
			string folder = Environment.GetFolderPath ( Environment.SpecialFolder.Personal)	;
			// Path.Combine returns _FileNameStr unchanged when it is already an absolute path.
			return Path.Combine ( folder , _FileNameStr );
		}

		public bool IsCached()
		{
			return File.Exists ( GetFilePath("IsCached"));
		}


		public bool LoadFromCache ()
		{
			string lFilePath = GetFilePath("LoadFromCache");

			if ( File.Exists ( lFilePath  ) )
			{
				Console.WriteLine ("LoadFromCache:" +lFilePath);
				DateTime lDateTime = File.GetCreationTime ( lFilePath );
				// Age is measured from the file's creation time. Because .Days truncates, a file 6
				// days and 23 hours old counts as 6 and is still used under the default of 7. An
				// older file is left on disk, and false is returned.
				if ( ( DateTime.Now - lDateTime ).Days < _CacheDurationInDays )
				{
					_Buffer = File.ReadAllBytes ( lFilePath );
					return true;
				}
			}
			else
			{
				Console.WriteLine ("File:" + lFilePath+"  not found" );
			}
			return false;

		}
		public bool SaveToCache ()
		{
			
			string lFilePath = GetFilePath ("SaveToCache");
			try
			{
				Console.WriteLine ("SaveToCache:" +lFilePath);
				// Write failures are logged and give false. Load ignores this result, so a
				// download still succeeds when saving fails.
				File.WriteAllBytes ( lFilePath , _Buffer );

			}
			catch ( Exception e)
			{
				Console.WriteLine ("SaveToCache:" +lFilePath  + "("+ _Buffer.Length + " bytes ):" + e.ToString());
				return false;
			}
			return true;


		}

		public void Cancel()
		{
			// A cancelled download makes the awaited task throw. Load catches this and returns
			// false without calling the completion actions.
			_WebClient.CancelAsync ();
		}
		public void HandleCompleted()
		{
			// Both actions run if both are set, and the text is empty when the buffer is empty.
			if ( _DownloadBytesCompleteAction!=null)
				_DownloadBytesCompleteAction (_Buffer );
			if ( _DownloadStrCompleteAction!=null)
				_DownloadStrCompleteAction ( GetUTF8Str() );
		}
		public async Task<bool> Load (string pURLStr , string pParameterStr ="")

		{
			
			if ( _WebClient == null )
			{
				Console.WriteLine ( "RxWebBlobReader: Load : _WebClient==null");
				return false;
			}
			if ( _AutoCacheFlag )
			{
				// A cache hit returns before HandleCompleted, so the completion actions are not
				// called for cached results.
				if ( LoadFromCache () )
				{
					_IsLoading = false;
					_ResultIsGood = true;
					return true;
				}
			}

			try
			{
				_ResultIsGood = false;
				_IsLoading = true;
				// The URL and parameter string are joined as they are. A malformed result throws
				// here and is caught below, so Load returns false.
				Uri lUri =new Uri ( pURLStr+pParameterStr );
				Console.WriteLine ("RxWebBlobReader: Load : "+_AutoCacheFlag+","+_FileNameStr+", begin "+pURLStr+":"+pParameterStr);
				_Buffer = await _WebClient.DownloadDataTaskAsync (lUri);

				if ( _Buffer != null)
				{
					Console.WriteLine ("RxWebBlobReader: Load : done "+ _Buffer.Length	);
				}
				else
					Console.WriteLine ("RxWebFileReader: _Buffer!=null " 	);
				
			}
			catch ( Exception e )
			{
				Console.WriteLine ("RxWebBlobReader: Load : exception :"+pURLStr+pParameterStr+" :"+e.ToString());
				_ResultIsGood = false;
				_IsLoading = false;
				return false;
			}

			Console.WriteLine ("RxWebBlobReader: done "  );

			if (_AutoCacheFlag)
			{
				SaveToCache ();
			}

			_IsLoading = false;
			_ResultIsGood = true;
			// The flags are set first, so the completion actions see _ResultIsGood as true.
			HandleCompleted ();
			if (_Buffer!=null)
			Console.WriteLine ( "RxWebBlobReader: Load : finished "+_ResultIsGood + ":" + _Buffer.Length+" bytes :"+ pURLStr+pParameterStr );

			return true;
		}
	}
}
