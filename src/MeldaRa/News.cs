/*
 * Holds news entries fetched from the app's data manager in one static list that every caller
 * shares, and counts how many of them are newer than a given date. Each entry maps JSON fields to
 * properties and can split its comma-separated target accounts into trimmed ids.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;
using BelmeTix;

using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace MeldaRa
{
    public class News
    {
        public string Id { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
        [JsonProperty("image")]
        public string Image { get; set; }
        [JsonProperty("link")]
        public string Link { get; set; }
        [JsonProperty("targetaccounts")]
        public string TargetAccounts { get; set; }
        [JsonProperty("language")]
        public string Language { get; set; }
        [JsonProperty("research")]
        public string research { get; set; }

        /// <summary>
        /// Splits TargetAccounts on commas and trims each piece, so "a, b ,c" gives ["a","b","c"];
        /// empty pieces such as the middle of "a,,b" stay as empty strings.
        /// </summary>
        public List<string> GetAccountIds()
        {
            var tResults = new List<string>();
            foreach(string tInt in TargetAccounts.Split(','))
            {
                tResults.Add(tInt.Trim());
            }
            return tResults;
        }
    }

    public class NewsService
    {
        public static List<News> Table = new List<News>();

        #region Logic
        /// <summary>
        /// Replaces the shared Table with the fetched list. On any exception it logs the error and
        /// empties the current list, and it returns true in both cases.
        /// </summary>
        public static async Task<bool> Load()
        {
            try
            {
                Table = await AppDataManager.Manager.GetNewsAsync(false);
            }
            catch (Exception tEx)
            {
                System.Console.WriteLine("News.Load exception: " + tEx.ToString());
                Table.Clear();
            }
            return true;
        }

        /// <summary>
        /// Assumes Table is sorted by ascending date and counts from the first entry newer than
        /// pDate to the end. For example, dates 1,2,3,4 with pDate 2 stop at index 2 and give 4 - 2
        /// = 2; the result is 0 when no entry is newer or the table is empty.
        /// </summary>
        public int CountNewItemsPer(DateTime pDate)
        {
            for (int i = 0; i < Table.Count; ++i)
            {
                if (Table[i].Date > pDate)
                {
                    return (Table.Count - i);
                }
            }

            return 0;
        }
        #endregion
    }
}
