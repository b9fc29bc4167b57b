/*
 * Keeps one shared account and its stored session for the app, and talks to an Azure Mobile
 * Services backend to register, sign in, update, refresh and delete accounts. The constructor
 * loads the saved session. The parameterless Login reads the stored credentials from that session
 * and hands them to Login(Account), which inserts a login record and fetches the matching account
 * row. It then loads profiles, language, buffs, trophies, user logs and news before marking the
 * user signed in. Table operations go through a client built per call around an
 * AuthenticationHandler, while confirmation, reset, existence and subscription requests go through
 * RxWebFileReader calls to the userapi or subscriptionapi endpoints. Those request methods share
 * the static ErrorCode, so after a call it holds the outcome of whichever request ran last.
 */
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using MeldaRa.AzureCustomAuth.Handlers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelmeTix;

namespace MeldaRa
{
    public class AccountService
    {
        /// <summary>
        /// Created lazily on the first read of Instance; that first read runs the private
        /// constructor and so loads the stored session.
        /// </summary>
        private static AccountService instance = null;
        public static AccountService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AccountService();
                }
                return instance;
            }
        }

        private AccountService()
        {
            FetchAuthenticationToken();
        }

        /// <summary>
        /// Static, so it is shared by every caller: 0 means success, 1 marks a failed load or an
        /// unparsable reply in the Request* methods, -1 marks an unparsable reply in the Account*
        /// checks, and any other value comes from the server's "error" field.
        /// </summary>
        public static int ErrorCode = 0;

        public bool _IsSignedIn = false;
        public bool _IsAccountCreated = false;
        public bool _IsBusy = false;

        /// <summary>
        /// The getter yields "" whenever there is no session, which is what ReadyToSignIn tests.
        /// The setter only changes the in-memory session and never calls Save, so SaveSession must
        /// run for the change to persist.
        /// </summary>
        public string AuthenticationToken
        {
            get
            {
                if (ActiveSession == null)
                {
                    return "";
                }
                else
                {
                    return ActiveSession.Token;
                }
            }
            set
            {
                //If session has not been created, create it.
                if (ActiveSession == null)
                {
                    // A freshly created session already holds the new token, so the out-of-sync
                    // check below finds the tokens equal and leaves the expiry alone.
                    ActiveSession = new AccountAuthentication()
                    {
                        Date = DateTime.Now.AddDays(30),
                        Token = value,
                        Language = App.Instance.Language
                    };
                }

                //If session has been created, but tokens are out of sync, store it.
                if(ActiveSession != null && ActiveSession.Token != value)
                {
                    ActiveSession.Token = value;
                    // Any token change, including clearing it to "", pushes the expiry 30 days
                    // past now.
                    ActiveSession.Date = DateTime.Now.AddDays(30);
                    ActiveSession.Language = App.Instance.Language;
                }
            }
        }

        public Account Account { get; set; }

        public event EventHandler OnAccountChanged;

        public bool ReadyToSignIn
        {
            get { return !string.IsNullOrEmpty(AuthenticationToken); }
        }

        /// <summary>
        /// Set by the field initializer before the constructor body runs, so
        /// FetchAuthenticationToken normally finds a session to load into; it becomes null only
        /// when loading throws.
        /// </summary>
        public AccountAuthentication ActiveSession = new AccountAuthentication();

        /// <summary>
        /// Loads the stored session and drops the token once its expiry has passed. Example: a
        /// token set 31 days ago has a Date one day in the past, Compare returns a negative value,
        /// and the token becomes "", so ReadyToSignIn turns false. On any exception the session is
        /// discarded and the getter then returns "".
        /// </summary>
        private void FetchAuthenticationToken()
        {

            try
            {
                if (ActiveSession == null)
                {
                    ActiveSession = new AccountAuthentication();
                }
                ActiveSession.Load();

                //If the token is set, and date is passed, reset token.
                if (ActiveSession != null && DateTime.Compare(ActiveSession.Date, DateTime.Now) < 0)
                {
                    AuthenticationToken = "";
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(this.GetType() + "FetchAuthenticationToken.Exception: " + ex.ToString());
                if(ActiveSession != null)
                {
                    ActiveSession = null;
                }
            }
        }

        public void SaveSession()
        {
            ActiveSession.Save();
        }

        /// <summary>
        /// Inserts with isLogin false, so the new row gets LoginCount -1 and Lastlogin
        /// DateTime.MinValue. Returns true only when Insert succeeds, and any exception is logged
        /// and yields false.
        /// </summary>
        public async Task<bool> Register(Account account)
        {
            var result = false;
            try
            {
                if (await Insert(account, false))
                {
                    Console.WriteLine("finished account.UserId:" + account.Id);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("AccountService.Register:" + ex.ToString());
                result = false;
            }

            return result;
        }

        public void RegisterTags()
        {
        }

        /// <summary>
        /// Signs in from the stored session: if the token is empty or the session is null it
        /// returns false without contacting the server. Otherwise it copies the saved username and
        /// password into AppSettings and a new Account, then delegates to Login(Account).
        /// </summary>
        public async Task<bool> Login()
        {
            bool lreturn = false;

            try
            {
                Console.WriteLine("Start Login ():" + App.ApplicationName);
                if (!string.IsNullOrEmpty(AuthenticationToken))
                {
                    if(ActiveSession != null)
                    {
						Console.WriteLine("Task<bool> Login ()");
						Account login = new Account()
						{
							Username = ActiveSession.Username,
							Password = ActiveSession.Password
						};
						AppSettings.LastLoginName = ActiveSession.Username;
						AppSettings.LastLoginWW = ActiveSession.Password;
                        lreturn = await Login(login);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Task<bool> Login (): exception:" + ex.ToString());
                lreturn = false;
            }
                
            return lreturn;
        }

        /// <summary>
        /// _IsBusy is checked and set before the first await, so a call that starts while another
        /// sign-in is awaiting skips straight to the final return false. The flag is cleared on
        /// both the success path and the failure path.
        /// </summary>
        public async Task<bool> Login(Account account)
        {
            if (!_IsBusy)
            {
                _IsBusy = true;
                //Account data will automatically be loaded after the sign in.
                if (await Insert(account, true))
                {
                    try
                    { 
						//Load login account
						Account = await GetCurrentAccount(account);

						//Check if the load was succesfull
						if (Account != null)
						{
							//Save the session
							ActiveSession.SaveLogin(account.Username, account.Password);

							await Profiles.Load();
							await ExtraLanguage.Load();

                            // BuffIsValid returns true for every buff, so the predicate passed
                            // here filters nothing out.
                            BuffService.GetNewValidBuffs(BuffIsValid);

							//Download profiles
							Account.LoadProfiles();

							//Load App language
							string langTmp = App.Instance.Language;
							App.Instance.Language = Account.GetLanguage();
							// The comparison ignores case, so "en" and "EN" count as equal and the
							// extra strings are replaced only when the account's language really
							// differs from the previous app language.
							if (String.Compare(langTmp, Account.GetLanguage(), true) != 0)
							{
								ExtraLanguage.AddAndReplaceStrings(App.Instance.Language);
							}

							//Handle Buffs
							await UserBuffService.Load();

							//Load Trophies
							await UserTrophyService.Load();

							// The timeline and reminders are loaded for the account's current
							// research before UserlogService.Start runs.
							await UserlogService.LoadTimeLine(Account.CurrentActiveResearch);
							await UserlogService.LoadReminder(Account.CurrentActiveResearch);
							await NewsService.Load();
							UserlogService.Start();
							Dictionary<string, string> info = new Dictionary<string, string>() { { "Name", Account.GetName() }, { "Email", Account.Email } };

							RxInsights.Identify(Account.Username, info);
							// Reached only after every load step succeeded. If a step throws after
							// Account was assigned, Account stays set while _IsSignedIn remains
							// false.
							_IsSignedIn = true;
							_IsBusy = false;
							RxStats.LogAction("login");
							return true;
                        }
					}
					catch (Exception ex)
					{
						RxInsights.Report(ex);
					}
                }
            }
            _IsBusy = false;
            return false;
        }

        /// <summary>
        /// Saves all app data through AppDataManager before the session and Account are cleared,
        /// stops the user log, and writes the cleared session back to storage. Always returns true.
        /// </summary>
        public async Task<bool> SignOut()
        {
            await AppDataManager.Manager.SaveAllAsync();
            RxStats.LogAction("logoff");
            UserlogService.Stop();
            ActiveSession.Clear();
			ActiveSession.Save(); 
            _IsSignedIn = false;
            this.Account = null;
            return true;
        }

        /// <summary>
        /// Deletes the row of the current Account on the server and returns false on any exception.
        /// The local session and Account are left as they are.
        /// </summary>
        public async Task<bool> DeleteAccount()
        {
            try
            {
                using (var lHandler = new AuthenticationHandler())
                using (var lClient = AppDataManager.Manager.CreateClient(lHandler))
                {

                    await lClient.GetTable<Account>().DeleteAsync(Account);
                }
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Pairs the current account's username with the given password in the stored session, so
        /// Account must already be loaded.
        /// </summary>
        public void SaveNewLoginSessionPassword(string password)
        {
            ActiveSession.SaveLogin(Account.Username, password);
        }

		/// <summary>
		/// Profiles are saved into pUser before the upload. OnAccountChanged fires only when pUser
		/// is the same object as the signed-in Account and pForceUpdate is true, with the account
		/// as sender. An exception returns false and raises no event.
		/// </summary>
		public async Task<bool> Update(Account pUser, bool pForceUpdate = true)
        {
			try
			{
                if (pUser != null)
                {
                    pUser.SaveProfiles();
                }
                using (var handler = new AuthenticationHandler())
                using (var client = AppDataManager.Manager.CreateClient(handler))
                {
                    await client.GetTable<Account>().UpdateAsync(pUser);
                }

				if (pUser == Account)
				{
					if (OnAccountChanged != null && pForceUpdate)
					{
						OnAccountChanged(pUser, new EventArgs());
					}
				}
				return true;
			}
  
			catch (Exception ex)
			{
				Console.WriteLine("exception in update user:" + ex.ToString());
				return false;
			}
        }

        /// <summary>
        /// Stamps the login fields according to isLogin, inserts the account and succeeds only when
        /// handler.error is empty. handler.error is read after the client is disposed but while the
        /// handler is still alive.
        /// </summary>
        async Task<bool> Insert(Account account, bool isLogin)
        {
            try
            {
                using (var handler = new AuthenticationHandler())
                {
                    if (isLogin)
                    {
                        account.Lastlogin = DateTime.Now;
                        account.LoginCount = 1;
                    }
                    else
                    {
                        account.LoginCount = -1;
                        account.Lastlogin = DateTime.MinValue;
                    }

                    using (var client = AppDataManager.Manager.CreateClient(handler))
                    {
                        await client.GetTable<Account>().InsertAsync(account);
                    }

                    if (string.IsNullOrEmpty(handler.error))
                    {
                        return true;
                    }
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }

            return false;
        }

        /// <summary>
        /// Matches the given username against both Username and Email, so signing in with either
        /// works, and returns the first row found.
        /// </summary>
        async Task<Account> GetCurrentAccount(Account account)
        {
            using (var handler = new AuthenticationHandler())
            using (var client = AppDataManager.Manager.CreateClient(handler))
            {
                var user = await client.GetTable<Account>().Where(acct => (acct.Username == account.Username) ||
                (acct.Email == account.Username)).Select(acct => acct).ToListAsync();
                return user[0];
            }
        }

        /// <summary>
        /// A null account is ignored. Otherwise the row is re-read from the server with
        /// RefreshAsync, then Reload runs on the refreshed object.
        /// </summary>
        public async Task RefreshAccount(Account lUser)
        {
            if (lUser != null)
            {
                using (var handler = new AuthenticationHandler())
                using (var client = AppDataManager.Manager.CreateClient(handler))
                {
                    await client.GetTable<Account>().RefreshAsync(lUser);
                    lUser.Reload();
                }
            }
        }

		/// <summary>
		/// Sends the Base64-encoded email and takes the reply's "error" value. A failed load sets
		/// 1, and a reply that cannot be parsed throws out of this method because there is no
		/// catch. Returns "error" for any nonzero code and "" otherwise.
		/// </summary>
		public async Task<string> RequestConfirmcode(string pEmail)
		{
			RxWebFileReader lSendFile = new RxWebFileReader("", false);
		    string lSendStr = "?getConfirmCode=true&" + "email=" + RxConversion.Base64Encode(pEmail);

            ErrorCode = 0;

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/userapi", lSendStr))
			{
				ErrorCode = RxConversion.ExtractIntParam(JObject.Parse(lSendFile._MsgStr)["error"].ToString(), 0);
			}
			else
			{
				ErrorCode = 1;
			}

            return ErrorCode != 0 ? "error" : "";
		}

        /// <summary>
        /// Looks up the user by name and gives the same "error"/"" result as RequestConfirmcode,
        /// but a reply that cannot be parsed sets ErrorCode to 1 instead of throwing.
        /// </summary>
        public async Task<string> RequestUserInfo(string pUsername)
        {
			RxWebFileReader lSendFile = new RxWebFileReader("", false);
            string lSendStr = Constants.AzureMobileServicesUrl + "api/userapi" +
            "?getemail=true&email=" + pUsername + "&token=YOUR_USERAPI_TOKEN";

            ErrorCode = 0;

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/userapi", lSendStr))
            {
				try
				{
					ErrorCode = RxConversion.ExtractIntParam(JObject.Parse(lSendFile._MsgStr)["error"].ToString(), 0);
				}
				catch
				{
                    ErrorCode = 1;
                }
            }
            else
            {
                ErrorCode = 1;
            }

			return ErrorCode != 0 ? "error" : "";
        }

        /// <summary>
        /// Works in two steps: a userapi lookup returns the user's email, name and id, and only
        /// when its error is 0 is a second request sent to the reset page. That second request
        /// carries the app language, the email, the name and the id as userToken.
        /// </summary>
        public async Task<string> RequestResetPassword(string pUsername)
        {
			RxWebFileReader lSendFile = new RxWebFileReader("", false);
			string lSendStr = "?getemail=true&email=" + pUsername + "&token=YOUR_USERAPI_TOKEN";

			string lEmail = "";
			string lName = "";
			string lToken = "";

            ErrorCode = 0;

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/userapi", lSendStr))
			{
				try
				{
					JObject lRoot = JObject.Parse(lSendFile._MsgStr);

					ErrorCode = RxConversion.ExtractIntParam(lRoot["error"].ToString(), 0);

					if (ErrorCode == 0)
					{
						lEmail = lRoot["email"].ToString();
						lName = lRoot["name"].ToString();
						lToken = lRoot["id"].ToString();

						string lSecSendStr =
						"?&lang=" + App.Instance.Language +
						"&email=" + lEmail +
						"&user=" + lName +
						"&userToken=" + lToken +
						"&token=" + "YOUR_RESET_TOKEN";

						// Reuses lSendFile, so _MsgStr now holds the reset page's reply. A missing
						// field in either reply is caught and turned into ErrorCode 1.
						if (await lSendFile.Load(Strings.Get("https://reset.example/online-app/reset-pwd.php"), lSecSendStr))
						{
							lRoot = JObject.Parse(lSendFile._MsgStr);
							ErrorCode = RxConversion.ExtractIntParam(lRoot["error"].ToString(), 0);
						}
						else
						{
							ErrorCode = 1;
						}
					}
				}
				catch
				{
					ErrorCode = 1;
				}
            }
            else
            {
                ErrorCode = 1;
            }

            return ErrorCode != 0 ? "error" : "";
        }

		/// <summary>
		/// Asks the server to encode pStr, keyed by the signed-in account's Base64 email, so
		/// Account must be loaded. It returns "" when the load fails, which the password methods
		/// treat as failure. Unlike the Request* methods, it leaves ErrorCode untouched.
		/// </summary>
		public async Task<string> EncodeString(string pStr)
		{
			RxWebFileReader lSendFile = new RxWebFileReader("", false);
			string lSendStr = "?encodeStr=true&email=" + RxConversion.Base64Encode(Instance.Account.Email) + "&p=" + RxConversion.Base64Encode(pStr);

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/userapi", lSendStr))
			{
				return JObject.Parse(lSendFile._MsgStr)["value"].ToString();
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Both passwords are encoded by the server first, and the row is found by email plus the
		/// encoded current password. The table keeps the encoded new password, while the stored
		/// session gets the plain new password used for the next sign-in.
		/// </summary>
		public async Task<string> RequestChangePassword(string pEmail, string pCurrentPassword, string pNewPassword)
		{

			//Encode Password
			string lPassword = await EncodeString(pCurrentPassword);
			string lNewPassword = await EncodeString(pNewPassword);

			if (!String.IsNullOrEmpty(lPassword) && !String.IsNullOrEmpty(lNewPassword))
			{
                using (var lHandler = new AuthenticationHandler())
                using (var lClient = AppDataManager.Manager.CreateClient(lHandler))
                {
					var lUser = await lClient.GetTable<Account>().Where(acct => (acct.Email == pEmail) &&
                    (acct.Password == lPassword)).Select(acct => acct).ToListAsync();
					if (lUser.Count > 0)
					{
						ErrorCode = 0;
						// When the matched row is the signed-in account, the in-memory Account is
						// updated so the change event and the session follow. Any other matching
						// row is updated on its own.
						if (Instance.Account.Id == lUser[0].Id)
						{
							Instance.Account.Password = lNewPassword;
							await Instance.Update(Instance.Account);
							Instance.SaveNewLoginSessionPassword(pNewPassword);
						}
						else
						{
							lUser[0].Password = lNewPassword;
							await Instance.Update(lUser[0]);
						}
					}
					else
					{
						ErrorCode = 1;
					}
                }
            }
			else
			{
				ErrorCode = 1;
			}

			return ErrorCode != 0 ? "error" : "";
		}

		/// <summary>
		/// Finds an account whose Username or Email equals pEmail and whose stored password equals
		/// the encoded one, then deletes only the first match. The local session is left unchanged.
		/// </summary>
		public async Task<string> RequestDeleteAccount(string pEmail, string pPassword)
		{
			ErrorCode = 0;

			//Encode Password
			string lPassword = await EncodeString(pPassword);

            using (var lHandler = new AuthenticationHandler())
            using (var lClient = AppDataManager.Manager.CreateClient(lHandler))
            {
				var lUser = await lClient.GetTable<Account>().Where(acct => ((acct.Username == pEmail) || (acct.Email == pEmail)) &&
                (acct.Password == lPassword)).Select(acct => acct).ToListAsync();
				if (lUser.Count > 0)
				{
					await lClient.GetTable<Account>().DeleteAsync(lUser[0]);
				}
				else
				{
					ErrorCode = 1;
				}
            }

			return ErrorCode != 0 ? "error" : "";
		}

		/// <summary>
		/// Returns true when the server reports error 0, and also when the request itself fails to
		/// load. A reply that cannot be parsed sets -1 and returns false.
		/// </summary>
		public async Task<bool> AccountNameExists(string pUsername)
		{
			ErrorCode = 0;

			RxWebFileReader lSendFile = new RxWebFileReader("", false);
			string lSendStr = "?getConfirmUsername=true&username=" + RxConversion.Base64Encode(pUsername);

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/userapi", lSendStr))
            {
				try
				{
					ErrorCode = AzureAPIResult.FromJSON(lSendFile._MsgStr).Error;
				}
				catch (Exception ex)
				{
					Console.WriteLine(this.GetType() + ".AccountExists.Exception: " + ex.ToString());
					ErrorCode = -1;
				}
            
				return ErrorCode == 0;
            }
            else
            {
				return true;
            }
		}

        /// <summary>
        /// Same check as AccountNameExists with the same getConfirmUsername flag, but the value is
        /// sent as an email parameter.
        /// </summary>
        public async Task<bool> AccountEmailExists(string pEmail)
        {
            ErrorCode = 0;

            RxWebFileReader lSendFile = new RxWebFileReader("", false);
            string lSendStr = "?getConfirmUsername=true&email=" + RxConversion.Base64Encode(pEmail);

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/userapi", lSendStr))
            {
				try
				{
						ErrorCode = AzureAPIResult.FromJSON(lSendFile._MsgStr).Error;
				}
				catch (Exception ex)
				{
					Console.WriteLine(this.GetType() + ".AccountExists.Exception: " + ex.ToString());
					ErrorCode = -1;
				}

                return ErrorCode == 0;
            }
            else
            {
				return true;
            }
        }

        /// <summary>
        /// Sends the Base64-encoded email, new password and confirmation code. Unlike the two
        /// exists checks, a failed load returns false here.
        /// </summary>
        public async Task<bool> AccountChangePassword(string pEmail, string pPassword, string pConfirmCode)
        {
            ErrorCode = 0;
            RxWebFileReader lSendFile = new RxWebFileReader("", false);
			string lSendStr = "?getConfirmNewPwd=true&email=" + RxConversion.Base64Encode(pEmail) + "&pwd=" + RxConversion.Base64Encode(pPassword) + "&code=" + RxConversion.Base64Encode(pConfirmCode);

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/userapi", lSendStr))
            {
				try
				{
						ErrorCode = AzureAPIResult.FromJSON(lSendFile._MsgStr).Error;
				}
				catch (Exception ex)
				{
					Console.WriteLine(this.GetType() + ".AccountExists.Exception: " + ex.ToString());
					ErrorCode = -1;
				}

                return ErrorCode == 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Calls the "register" API with a GET request. On an OK result the email and password are
        /// saved as the session login. Returns true only when a result came back and its parsed
        /// error is 0.
        /// </summary>
        public async Task<bool> AccountRegister(string pID, string pEmail, string pPassword)
        { 
			Console.WriteLine("AccountRegister: result:" + pID + "," + pEmail);
			using (var lHandler = new AuthenticationHandler())
			using (var lClient = AppDataManager.Manager.CreateClient(lHandler))
			{
				var lParams = new Dictionary<string, string> {
					{"email", pEmail},
					{"aid", pID},
					{"pwd", pPassword}
				};

				RxApiResult lResult = await lClient.InvokeApiAsync<RxApiResult>("register", HttpMethod.Get, lParams);

				if (lResult != null)
				{
					lResult.Get();
					if (lResult.IsOk())
					{
						Console.WriteLine("AccountRegister:lResult.IsOk ()");
						ActiveSession.SaveLogin(pEmail, pPassword);

						Console.WriteLine("AccountRegister:GetLoginInfo");
					}
				}

				Console.WriteLine("AccountRegister: result:" + lResult?._Error + ":" + lResult?.GetStr("str", ""));
				return (lResult != null && lResult._Error == 0);
			}
		}

		/// <summary>
		/// Returns the reply's Date field only when the server reports a nonzero error; success and
		/// load failures both return "", so callers must read ErrorCode to tell them apart.
		/// </summary>
		public async Task<string> RequestUseSubscriptionCode(string pUserId, string pCode)
        {
			RxWebFileReader lSendFile = new RxWebFileReader("", false);
			string lSendStr = "?useCode=true" + "&userid=" + RxConversion.Base64Encode(pUserId) + "&code=" + RxConversion.Base64Encode(pCode);
			string lReturnStr = "";

            ErrorCode = 0;

			if (await lSendFile.Load(Constants.AzureMobileServicesUrl + "api/subscriptionapi", lSendStr))
			{
				try
				{
					AzureAPIResult lResult = AzureAPIResult.FromJSON(lSendFile._MsgStr);
					ErrorCode = lResult.Error;
					if (ErrorCode != 0)
					{
						lReturnStr = lResult.Date;
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine(this.GetType() + ".AccountExists.Exception: " + ex.ToString());
					ErrorCode = -1;
				}
			}
			else
			{
				ErrorCode = 1;
			}

            return lReturnStr;
        }

		static public bool BuffIsValid(Buff pBuff)
		{
			return true;
		}

		/// <summary>
		/// Wraps the raw string reply of InvokeApiAsync; _Error starts at -1, so IsOk stays false
		/// until Get has parsed an "error" value of 0.
		/// </summary>
		public class RxApiResult
		{
			public string Result { get; set; }
			private Dictionary<string, object> _Params = new Dictionary<string, object>();
			public int _Error = -1;

			/// <summary>
			/// Replaces the parameter map with the parsed Result string, and an absent "error"
			/// entry leaves _Error at -1.
			/// </summary>
			public void Get()
			{
				_Params = RxConversion.StringToParams(this.Result);
                _Error = GetInt("error", -1);
			}

			public bool IsOk()
			{
				return _Error == 0;
			}

			/// <summary>
			/// Returns pValue when pVar is not among the parsed parameters.
			/// </summary>
			public int GetInt(string pVar, int pValue = 0)
			{
				return RxConversion.ExtractIntParam(_Params, pVar, pValue);
			}

			public string GetStr(string pVar, string pValue = "")
			{
				return RxConversion.ExtractStringParam(_Params, pVar, pValue);
			}
		}
    }
}
