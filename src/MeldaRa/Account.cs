/*
 * Holds one user account that Newtonsoft.Json reads and writes under the lowercase names given in
 * the attributes, plus helpers kept only in memory. Profile answers travel as the comma-separated
 * Preferences string: LoadProfiles parses it into a private dictionary and adds missing default
 * keys, GetProfile and SetProfile work on that dictionary, and SaveProfiles writes it back into
 * Preferences. LoadProfiles must therefore run before profile reads such as IsSmoker, and
 * SaveProfiles must run before serializing if the changes are to persist. ResearchTags is a comma
 * list filtered through ResearchService.IsValid, and the temporary email and password fields stage
 * a registration change that UpdateFromTmp applies.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using System.Collections.Generic;
using System.Net.Http.Headers;
using Xamarin.Forms;
using BelmeTix;

namespace MeldaRa
{
	public class Account
	{
		public string Id { get; set; }

		[JsonProperty(PropertyName = "username")]
		public string Username { get; set; }
		[JsonProperty(PropertyName = "password")]
		public string Password { get; set; }
		[JsonProperty(PropertyName = "email")]
		public string Email { get; set; }
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set;}
		[JsonProperty(PropertyName = "surname")]
		public string SurName { get; set;}
		[JsonProperty(PropertyName = "platform")]
		public string Platform { get; set;}
		[JsonProperty(PropertyName = "culture")]
		public string Culture { get; set;}
		[JsonProperty(PropertyName = "lastlogin")]
		public DateTime Lastlogin { get; set;}
		[JsonProperty(PropertyName = "logincount")]
		public int LoginCount { get; set;}
		[JsonProperty(PropertyName = "preferences")]
		public string Preferences { get; set;}
        [JsonProperty(PropertyName = "newpreferences")]
        public string NewPreferences { get; set; }
        [JsonProperty(PropertyName = "currentbuffid")]
		public string CurrentUserBuffId { get; set;}
		[JsonProperty(PropertyName = "researchtags")]
		public string ResearchTags { get; set;}
		[JsonProperty(PropertyName = "hideicons")]
		public bool HideIcons { get; set;}
		[JsonProperty(PropertyName = "language")]
		public string Language { get; set;}
		/// <summary>
		/// A public field rather than a property, which Newtonsoft still serializes; it starts at
		/// construction time and is replaced when the JSON carries a value.
		/// </summary>
		[JsonProperty(PropertyName = "lastnewsdate")]
		public DateTime LastNewsDate = DateTime.Now;


		[JsonIgnore]
        public DateTime Birthday = DateTime.Now;
		[JsonIgnore]
		bool _Dirty = false;

		/// <summary>
		/// When Name or SurName is null, concatenation treats it as empty, so Name "Ann" with no
		/// surname gives "Ann " with a trailing space.
		/// </summary>
		public string GetName()
		{
			return Name + " " + SurName;
		}


		public void ResetDirty()
		{
			_Dirty = false;
		}
		public bool IsDirty()
		{
			if( _Dirty )
				return true;
			return false;
		}

		/// <summary>
		/// Only the exact option string counts, so the empty default that LoadProfiles adds for a
		/// question never asked reads as false.
		/// </summary>
		public bool IsSmoker {
			get{ return GetProfile( "pfk_smokereu" ) == "register.option.yes"; }
		}

		public bool IsDrinker {
			get { return GetProfile ("pfk_drinkereu") == "register.option.yes"; }
		}

		//##############################################################################
		// Register managment
		//##############################################################################
		[JsonIgnore]
		public string _TmpEmailStr = "";
        [JsonIgnore]
        public string _TmpPwdStr = "";
        /// <summary>
        /// Clears both staged registration values; UpdateFromTmp calls it after applying them.
        /// </summary>
        public void Reset()
        {
            _TmpEmailStr = "";
            _TmpPwdStr = "";
        }

        /// <summary>
        /// When the staged values pass MustUpdate, it copies the staged email into Email and then
        /// clears the staged values and the dirty flag; otherwise it changes nothing.
        /// </summary>
        public void UpdateFromTmp()
        {
            if ( MustUpdate() )
            {
                Email = _TmpEmailStr;
                Reset();
                ResetDirty();
            }
        }


        public bool MustUpdate()
        {
            // The password needs at least seven characters, so "abcdef" (six) fails, and the email
            // only needs to be non-empty.
            return _TmpPwdStr.Length > 6 && _TmpEmailStr.Length > 0;
        }

        public void Reload()
        {
        }


		//##############################################################################
		// Research managment
		//##############################################################################
		public bool IsInActiveResearch {
			
			// Returns true at the first valid tag; tags are not trimmed, so in "r1, r2" the second
			// token is " r2" with a leading space.
			get{
				bool lRes = false;
				if (!string.IsNullOrEmpty( ResearchTags ))
				{
					string[] lTags = ResearchTags.Split(',');
					foreach (string lTag in lTags)
					{
						if (ResearchService.IsValid(lTag))
						{
							lRes = true;
							break;
						}
					}
				}
                return lRes; 
			}

		}

		/// <summary>
		/// Keeps valid tags in their stored order, so "r1,x,r2" with r1 and r2 valid gives "r1,r2".
		/// </summary>
		public string GetActiveResearchList()
		{
			string lRes = "";
			string lSeparator = "";
			if (!string.IsNullOrEmpty( ResearchTags ))
			{
				string[] lTags = ResearchTags.Split(',');
				foreach( string lTag in lTags )
				{
					if( ResearchService.IsValid( lTag ) )
					{
						lRes = lRes + lSeparator + lTag;
						lSeparator = ",";
					}
				}
			}
			return lRes;
		}

		/// <summary>
		/// With no break, the last valid tag wins: "r1,x,r2" with both r-tags valid gives "r2", and
		/// none valid gives "".
		/// </summary>
		public string CurrentActiveResearch { 
			get
			{ 
				string lRes = "";
				if ( ! string.IsNullOrEmpty( ResearchTags ))
				{
					string[] lTags  = ResearchTags.Split(',');
					foreach( string lTag in lTags )
					{
						if( ResearchService.IsValid( lTag ) )
						{
							lRes = lTag;
						}
					}
				}
				return lRes;
			}
		}


		//##############################################################################
		// Profile managment
		// Preferences         : contains a dictionary to manage all dynamic preferences
        // NewPreferences    : contains the keys to add to current profile
		//==========================================================================
        [JsonIgnore]
        private Dictionary<string, object> _CurrentProfile = new Dictionary<string, object>();
        [JsonIgnore]
        private Dictionary<string, object> _ExtraProfile = new Dictionary<string, object>();


		//--------------------------------------
		// load the preferences dictionnary
		//--------------------------------------
        public void LoadProfiles()
        {
            //-------------------------
            // Parse all preferences
            //-------------------------
            try
            {
				// set default value if empty
				if (string.IsNullOrEmpty (Preferences)) {
					// This default string lists the five profile keys that the checks below also
					// ensure exist.
					Preferences = "pfk_languageeu,pfk_smokereu,pfk_drinkereu,pfk_gendereu,pfk_ageeu";
				}
                //-------------------
                // Parse all tokens
                //-------------------
                // build the dictionnary
                _CurrentProfile = BelmeTix.RxConversion.StringToParams(Preferences);
                //-------------------
                // Check each keys
                //-------------------
                // check language
				if (String.IsNullOrEmpty( GetLanguage()) && !_CurrentProfile.ContainsKey ( "pfk_languageeu") )
                {
					// use the app language settings
					SetProfile ("pfk_languageeu", App.Instance.Language);
                }

                // check smoker
                if (!_CurrentProfile.ContainsKey("pfk_smokereu"))
                {
					// never asked => add default
					SetProfile ("pfk_smokereu", "");
                }

                // check drinker
				if (!_CurrentProfile.ContainsKey("pfk_drinkereu"))
                {
					// never asked => add default
					SetProfile ("pfk_drinkereu", "");
                }

				// check gender
				if (!_CurrentProfile.ContainsKey("pfk_gendereu"))
				{
					// never asked => add default
					SetProfile ("pfk_gendereu", "");
				}

				// check age
				if (!_CurrentProfile.ContainsKey("pfk_ageeu"))
				{
					// never asked => add default
					SetProfile ("pfk_ageeu", "");
				}
            }
            catch (Exception e)
            {
                // Any failure in parsing or in the key checks lands here.
                Console.WriteLine(GetType() + ".LoadProfiles: Error building 'Profile' " + e.ToString());
                // After a failure the dictionary starts empty, so only the language fallback below
                // refills it, and the smoker, drinker, gender and age keys stay absent.
                _CurrentProfile = new Dictionary<string, object>();
            }
			// Save language in the default profile
			if (String.IsNullOrEmpty( GetLanguage()) && ! _CurrentProfile.ContainsKey ( "pfk_languageeu") )
			{
				// use the app language settings
				SetProfile ("pfk_languageeu", App.Instance.Language);
			}

        } // load profile


		//-------------------------------------------------------------
		// Save all tokens in the Preferences new string (JSON save)
		//-------------------------------------------------------------
        public string SaveProfiles()
        {
            // Assigns and returns the same string, so the serialized Preferences matches the
            // dictionary only after this call.
            return Preferences = BelmeTix.RxConversion.ParamsToString(_CurrentProfile);
        }

        // api to manipulate the dictionnary
        public string GetProfile(string pKey)
        {
            // Passes "" as the fallback argument for a missing key.
            return RxConversion.ExtractStringParam(_CurrentProfile, pKey, "");
        }
        public void SetProfile(string pKey, string pValue)
        {
            // The indexer overwrites an existing key or adds a new one; nothing persists until
            // SaveProfiles.
            _CurrentProfile[pKey] = pValue;
        }
        public Dictionary<string, Object> GetProfiles()
        {
            // Returns the live dictionary itself, so a caller's edits change this account's
            // profile directly.
            return _CurrentProfile;
        }
        public string GetPreferencesString()
        {
            // Builds the text by hand rather than through RxConversion: entries a="1" and b=""
            // become "a=1,b=".
            string lRes = "";
            string lSep = "";
            foreach (KeyValuePair<string, Object> lPair in _CurrentProfile)
            {
                lRes = lRes + lSep + lPair.Key + "=" + lPair.Value;
                lSep = ",";
            }
            return lRes;
        }

		//-----------------------------------------------------------------
		// This function is used to check if profiles were added by server
		//-----------------------------------------------------------------
        public List<String> GetNewProfiles()
        {
            // Collects keys named in NewPreferences that are missing from the current profile and
            // present in Profiles.Table; with "a,,b" the empty token is skipped.
            List<string> lRes = new List<string>();
            if (!string.IsNullOrEmpty(NewPreferences))
            {
                string[] lTokens = NewPreferences.Split(new char[] { ',' });
                try
                {
                    foreach (string lToken in lTokens)
                    {
                        if (!string.IsNullOrEmpty(lToken))
                        {
                            if (!_CurrentProfile.ContainsKey(lToken))
                            {
                                if (Profiles.Table.ContainsKey(lToken))
                                {
                                    lRes.Add(lToken);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(GetType() + ".GetNewProfiles: Error building string " + e.ToString());
                    // On any exception the caller gets an empty list rather than a partial one.
                    lRes.Clear();
                }
            }
            return lRes;
        }


        //-------------------------------------------------------
        // Return the current langugae used in profile (or ""
        //-------------------------------------------------------
        public string GetLanguage()
        {
            // Reads the language key from the loaded profile, so it returns "" until LoadProfiles
            // or SetProfile has supplied it.
            return GetProfile("pfk_languageeu");
        }

	}
}
