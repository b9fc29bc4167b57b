/*
 * Fetches image bytes with HttpClient and optionally caches them in a file in the personal folder
 * named by _FileNameStr. With auto-caching on, Load uses that file whenever it exists, with no age
 * check. Otherwise it downloads with GetByteArrayAsync and saves the bytes. There are no progress
 * or completion callbacks, so callers read _Buffer, GetStream, GetCacheStream, or an ImageSource
 * that points at the cached file.
 */
using System;


using System.Threading.Tasks;

using System.Net.Http;



using System.IO;

namespace BelmeTix
{
	public class RxWebImageReader
	{
		public string _FileNameStr="";
		HttpClient _WebClient = null;
		public byte[] _Buffer;
		public bool _AutoCacheFlag = false;

		public bool _ResultIsGood = false;
		public bool _IsLoading = false;

		public RxWebImageReader (string pFileNameStr , bool pAutoCacheFlag=false)
		{
			_AutoCacheFlag = pAutoCacheFlag;

			_FileNameStr = pFileNameStr;
			_WebClient = new HttpClient ();

		}

		public System.IO.Stream GetStream ()
		{
			if ( _ResultIsGood )
			{
				return new System.IO.MemoryStream ( _Buffer  );
			}
			return null;
		}

		public System.IO.Stream GetCacheStream ()
		{
			// Opens the cache file directly, so it throws when the file does not exist. The caller
			// owns the stream and must dispose it.
			return File.OpenRead ( GetFilePath ("GetCacheStream"));
		}

		/// <summary>
		/// Reads the file into _Buffer when it exists, and marks the result good when that worked.
		/// </summary>
		public Xamarin.Forms.ImageSource GetImageSourceFromCache ()
		{
			if ( IsCached())
			{
				_ResultIsGood = LoadFromCache ();
				// The image source points at the file path, not at _Buffer.
				return Xamarin.Forms.ImageSource.FromFile ( GetFilePath("GetImageSourceFromCache"));
			}
			return null;
		}

		public string GetFilePath ( string pOriginStr )
		{
			
			string folder = Environment.GetFolderPath ( Environment.SpecialFolder.Personal);
			Console.WriteLine ( "Filename [" + pOriginStr + "]:" + Path.Combine ( folder , _FileNameStr )+"]");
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
				// There is no expiry check: a cached file is used however old it is.
				_Buffer = File.ReadAllBytes ( lFilePath );
				return true;
			}
			Console.WriteLine ("File:" + lFilePath+"  not found" );
			return false;

		}
		public bool SaveToCache ()
		{

			string lFilePath = GetFilePath ("SaveToCache");
			try
			{
				Console.WriteLine ("SaveToCache:" +lFilePath);
				File.WriteAllBytes ( lFilePath , _Buffer );

			}
			catch ( Exception e)
			{
				Console.WriteLine ("SaveToCache:" +lFilePath  + "("+ _Buffer.Length + " bytes ):" + e.ToString());
				return false;
			}
			return true;
		}
	


		public async Task<bool> Load (string pURLStr , string pParameterStr ="")

		{
			if ( _WebClient == null )
			{
				Console.WriteLine ( "RxWebImageReader: Load : _WebClient==null");
				return false;
			}

			// The try block also covers reading the cache, so a read error makes Load return false
			// instead of throwing.
			try {
				if ( _AutoCacheFlag )
				{
					if ( LoadFromCache () )
					{
						_IsLoading = false;
						_ResultIsGood = true;
						return true;
					}

				}

				_ResultIsGood = false;
				_IsLoading = true;

				Uri lUri =new Uri ( pURLStr+pParameterStr );
				Console.WriteLine ("RxWebImageReader: Load : "+_AutoCacheFlag+","+_FileNameStr+", begin "+pURLStr+":"+pParameterStr);
				// GetByteArrayAsync throws on a non-success HTTP status. The catch below turns
				// that into false and leaves _Buffer unchanged.
				_Buffer = await _WebClient.GetByteArrayAsync (lUri);

				if ( _Buffer != null)
				{
					Console.WriteLine ("RxWebFileReader: Load : done "+ _Buffer.Length	);
				}
				else
					Console.WriteLine ("RxWebFileReader: _Buffer!=null " 	);


				Console.WriteLine ("RxWebFileReader: done "  );

				if (_AutoCacheFlag)
				{
					// Runs inside the try, but SaveToCache catches its own errors, so a failed
					// save still lets Load return true.
					SaveToCache ();
				}

			} catch (Exception e ) {

				Console.WriteLine ("RxWebImageReader: Load : exception :"+pURLStr+pParameterStr+" :"+e.ToString());
				_ResultIsGood = false;
				_IsLoading = false;

				return false;


			}
			_IsLoading = false;
			_ResultIsGood = true;
			Console.WriteLine ( "RxWebImageReader: Load : finished "+_ResultIsGood + ":" + _Buffer.Length   +" bytes :"+ pURLStr+pParameterStr );

			return true;
		}
	}
}
