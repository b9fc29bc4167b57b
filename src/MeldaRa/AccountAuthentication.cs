/*
 * Keeps a login session as JSON under the "session" key of the cross-platform settings store. Save
 * copies the current token and language from app-wide services, serialises the whole object
 * through ToString and writes it. Load reads that string back, copies each field onto this
 * instance and hands the language on to the app. SaveLogin sets the credentials and an expiry
 * date, then calls Save.
 */
using System;
using Newtonsoft.Json;
using BelmeTix;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace MeldaRa
{
    public class AccountAuthentication
    {
        public AccountAuthentication()
        {
        }

        [JsonProperty("Password")]
        public string Password { get; private set; }

        [JsonProperty("Username")]
        public string Username { get; private set; }

        [JsonProperty("Date")]
        public DateTime Date = DateTime.MinValue;

        [JsonProperty("Token")]
        public string Token = "";

        [JsonProperty("Language")]
        public string Language = "";

        public void Clear()
        {
            Date = DateTime.MinValue;
            Token = "";
            Language = "";
            Password = "";
            Username = "";
        }

        public void Save()
        {
            Token = AccountService.Instance.AuthenticationToken;
            Language = App.Instance.Language;

            string lStr = this.ToString();
            CrossSettings.Current.AddOrUpdateValue<string>("session", lStr);
        }

        public AccountAuthentication Load()
        {
            // If no session was ever stored, the default is this object's own JSON, so the fields
            // below are copied from an equal copy of themselves.
            string lStr = CrossSettings.Current.GetValueOrDefault<string>("session", this.ToString());
            AccountAuthentication lAuthentication = FromJSON(lStr);

            Language = App.Instance.Language;

            Date = lAuthentication.Date;
            Token = lAuthentication.Token;
            Language = lAuthentication.Language;
            Password = lAuthentication.Password;
            Username = lAuthentication.Username;

            // An empty stored language falls back to Preferences.DefaultLanguage, so the app is
            // never given an empty language.
            App.Instance.Language = (!String.IsNullOrEmpty(Language) ? Language : Preferences.DefaultLanguage);
            return this;
        }

        public void SaveLogin(string pName = "", string pPassword = "")
        {
            if (!String.IsNullOrEmpty(pName))
                Username = pName;
            if (!String.IsNullOrEmpty(pPassword))
                Password = pPassword;

            // The date is set to 30 days after the moment of login.
            Date = DateTime.Now.AddDays(30);

            // AppSettings gets the raw arguments, so an empty name or password is written here
            // even though the fields above kept their old values.
            AppSettings.LastLoginName = pName;
            AppSettings.LastLoginWW = pPassword;
            Save();
        }

        private AccountAuthentication FromJSON(string pStr)
        {
            return JsonConvert.DeserializeObject<AccountAuthentication>(pStr);
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

    }
}
