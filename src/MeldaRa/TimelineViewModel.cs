/*
 * Turns one user log entry into the title, description and trophy flag that a timeline cell shows.
 * All text is worked out once in the constructor from the log's action and its dot-separated
 * message, using lookups in the localized string table. Setting Data later does not recompute it.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using BelmeTix;

namespace MeldaRa
{
    public class TimelineViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public Userlog Data { get; set; }

		public Color BackgroundColor { get; set; }

        public bool IsTrophy { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        /// <summary>
        /// Falls back to DateTime.MinValue when no log is attached.
        /// </summary>
        public DateTime Date
        {
            get
            {
                if (Data == null) return DateTime.MinValue;
                return Data.Date;
            }
        }

        #region Startup
        public TimelineViewModel(Userlog pLog)
        {
            Data = pLog;

            IsTrophy = false;
            if(Data != null)
            {
                // MessageStr is split on dots, and the branches below use the parts by position:
                // part 0 as a category or string key, part 2 as a buff id, and part 3 as a
                // "custom" marker.
                var words = Data.MessageStr.Split('.');

                if (string.Compare(Data.ActionStr, "trophyobtained", true) == 0)
                {
                    IsTrophy = true;

                    // If no trophy matches, Description stays null while the title is still set.
                    Trophy lTrophy = TrophyService.GetTrophy(Data.MessageStr);
                    if (lTrophy != null)
                    {
                        Description = Strings.Get(TrophyService.Convert(lTrophy.Description));
                    }

                    Title = Strings.Get("timeline.achievement");
                }
                else if (string.Compare(Data.ActionStr, "buffcomplete", true) == 0)
                {
                    // Custom buffs get only a title. Other buffs also look up the buff by part 2:
                    // for "ct_focus.x.b7" the lookup uses "b7", and if it finds a buff, the
                    // description is the string for "buff.<BuffId>.title".
                    if (words.Length > 3 && string.Compare(words[3], "custom", true) == 0)
                    {
                        Title = Strings.Get(words[0]) + " " + Strings.Get("timeline.buffcompleted");
                    }
                    else
                    {
                        Title = Strings.Get(words[0]) + " " + Strings.Get("timeline.buffcompleted");
                        var buffout = BuffService.Get(words[2]);
                        if (buffout != null)
                        {
                            Description = " " + Strings.Get("buff." + buffout.BuffId + ".title");
                        }
                    }
                }
                else if (string.Compare(Data.ActionStr, "buffpassed", true) == 0)
                {
                    // The title key is part 0 plus "buffpassed", for example "ct_focusbuffpassed".
                    Title = Strings.Get(words[0] + "buffpassed");

                    var buffout = BuffService.Get(words[2]);
                    if (buffout != null)
                    {
                        Description = " " + Strings.Get("buff." + buffout.BuffId + ".title");
                    }
                }
                else if (string.Compare(Data.ActionStr, "firstlogin", true) == 0)
                {
                    Title = Strings.Get("ctfirstlogin");
                    Description = Strings.Get("ctfirstlogindesc");
                }
                else
                {
                    // Any other action uses the action itself as the title key and part 0 of the
                    // message as the description key.
                    Title = Strings.Get(Data.ActionStr);
                    Description = Strings.Get(words[0]);
                }
            }
        }
        #endregion
    }
}
