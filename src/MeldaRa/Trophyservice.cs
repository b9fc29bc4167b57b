/*
 * TrophyService loads the trophy catalogue, looks trophies up by key or by category, and maps
 * trophy identifiers to localization keys. UserTrophyService loads the trophies the account has
 * earned, keyed by trophy title. Its GetValidTrophyKey decides whether finishing the current user
 * buff earns a new trophy, records it and returns its title. GetObtainedTrophy links the two
 * tables through the trophy Id.
 */
using System;
using System.Collections.Generic;
using BelmeTix;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace MeldaRa
{
    public class TrophyService
    {
		public static Dictionary<string, Trophy> Table = new Dictionary<string, Trophy>();

        /// <summary>
        /// Always returns true. On failure the previous table is cleared, so callers see an empty
        /// catalogue.
        /// </summary>
        public static async Task<bool> Load()
		{
            try
            {
                Table = await AppDataManager.Manager.GetTrophyAsync(false);
            }
            catch (Exception e)
            {
                Console.WriteLine("Category.Load exception: " + e);
                Table.Clear();
            }
            return true;
        }

        /// <summary>
        /// Looks up by dictionary key, not by the Title property. pTitle must not be null, since
        /// Dictionary.ContainsKey throws on a null key.
        /// </summary>
        public static Trophy GetTrophy(string pTitle)
        {
            if (Table.ContainsKey(pTitle))
            {
                return Table[pTitle];
            }
            return null;
        }

        /// <summary>
        /// Collects the trophies whose Key equals pKey, ignoring case, and sorts them ascending by
        /// Count so the lowest tier comes first.
        /// </summary>
        public static List<Trophy> GetList(string pKey)
        {
            List<Trophy> lList = new List<Trophy>();
            foreach (var kvp in Table)
            {
                if (String.Compare(pKey, kvp.Value.Key, true) == 0)
                {
                    lList.Add(kvp.Value);
                }
            }
            lList.Sort((t1, t2) => { return t1.Count == t2.Count ? 0 : (t1.Count > t2.Count ? 1 : -1); });
            return lList;
        }

        /// <summary>
        /// The checks run in this order and the first match wins; "desc" anywhere in the string
        /// picks description over title. Within a category "20" is tested before "10", so
        /// "ctphysical10desc" gives "achievement.2.description" and "ctsocial20" gives
        /// "achievement.6.title". A string that matches no category returns an empty string.
        /// </summary>
        public static string Convert(string pStr)
        {
            if (pStr.Contains("ctnewbie"))
            {
                 return pStr.Contains("desc") ? "achievement.16.description" : "achievement.16.title";
            }
            if (pStr.Contains("ctmaster"))
            {
                return pStr.Contains("desc") ? "achievement.17.description" : "achievement.17.title";
            }

            if (pStr.Contains("ctmental"))
            {
                var lKey = pStr.Contains("desc") ? "description" : "title";
                if (pStr.Contains("20"))
                {
                    return "achievement.9." + lKey;
                }
                else if (pStr.Contains("10"))
                {
                    return "achievement.8." + lKey;
                }
                else
                {
                    return "achievement.7." + lKey;
                }
            }
            if (pStr.Contains("ctphysical"))
            {
                var lKey = pStr.Contains("desc") ? "description" : "title";
                if (pStr.Contains("20"))
                {
                    return "achievement.3." + lKey;
                }
                else if (pStr.Contains("10"))
                {
                    return "achievement.2." + lKey;
                }
                else
                {
                    return "achievement.1." + lKey;
                }
            }
            if (pStr.Contains("ctsocial"))
            {
                var lKey = pStr.Contains("desc") ? "description" : "title";
                if (pStr.Contains("20"))
                {
                    return "achievement.6." + lKey;
                }
                else if (pStr.Contains("10"))
                {
                    return "achievement.5." + lKey;
                }
                else
                {
                    return "achievement.4." + lKey;
                }
            }
            if (pStr.Contains("ctattitude"))
            {
                var lKey = pStr.Contains("desc") ? "description" : "title";
                if (pStr.Contains("20"))
                {
                    return "achievement.12." + lKey;
                }
                else if (pStr.Contains("10"))
                {
                    return "achievement.11." + lKey;
                }
                else
                {
                    return "achievement.10." + lKey;
                }
            }
            if (pStr.Contains("ctlifestyle"))
            {
                var lKey = pStr.Contains("desc") ? "description" : "title";
                if (pStr.Contains("20"))
                {
                    return "achievement.15." + lKey;
                }
                else if (pStr.Contains("10"))
                {
                    return "achievement.14." + lKey;
                }
                else
                {
                    return "achievement.13." + lKey;
                }
            }

            return "";
        }
    }

    public class UserTrophyService
    {
        /// <summary>
        /// Earned trophies keyed by trophy Title; GetValidTrophyKey reads and writes them under
        /// that key.
        /// </summary>
        public static Dictionary<string, UserTrophy> Table = new Dictionary<string, UserTrophy>();

		/// <summary>
		/// Same contract as TrophyService.Load: it always returns true and leaves an empty table
		/// after a failure.
		/// </summary>
		public static async Task<bool> Load()
		{
            try
            {
                Table = await AppDataManager.Manager.GetUserTrophyAsync(false);
            }
            catch (Exception e)
            {
                Console.WriteLine("Category.Load exception: " + e);
                Table.Clear();
            }
            return true;
        }


		/// <summary>
		/// Returns the title of the trophy earned by completing the account's current user buff, or
		/// an empty string. The count adds one for this completion. At 1 it checks ctnewbie and at
		/// 100 ctmaster. Any other count looks for a trophy whose Key equals the buff's category
		/// exactly and whose Count equals that category's completed count plus one. A trophy
		/// already present in Table yields none.
		/// </summary>
		public static string GetValidTrophyKey()
		{
			string lKey = "";
			Trophy lTrophy = null;


            var lAccount = AccountService.Instance.Account;
            if (lAccount == null)
            {
                return "";
            }
            var lUserBuff = UserBuffService.Get(lAccount.CurrentUserBuffId);
		


			if (lUserBuff != null)
			{
				int lCompletedCount = UserBuffService.GetValidCompletedCount() + 1;
				if (lCompletedCount == 1)
				{
					lKey = "ctnewbie";
					// Already earned: the key is blanked so the newbie trophy is not looked up.
					if (Table.ContainsKey(lKey))
					{
						lKey = "";
					}
					lTrophy = TrophyService.GetTrophy(lKey);
				}
				else if (lCompletedCount == 100)
				{
					lKey = "ctmaster";
					if (Table.ContainsKey(lKey))
					{
						lKey = "";
					}
					lTrophy = TrophyService.GetTrophy(lKey);
				}
			    else
			    {
				    // Example: with 4 valid completed buffs overall the count is 5, so this branch
				    // runs. With 2 completed in the buff's category it then looks for that
				    // category's trophy with Count 3. Counts of 1 and 100 never reach the category
				    // trophies.
				    lCompletedCount = UserBuffService.GetCompletedCount(lUserBuff.Category) + 1;
				    foreach (var lIt in TrophyService.Table)
				    {
					    if (lIt.Value.Key == lUserBuff.Category && lIt.Value.Count == lCompletedCount) 
					    {
						    if (Table.ContainsKey(lIt.Value.Title))
						    {
							    break;
						    }
						    lTrophy = lIt.Value;
						    break;
					    }
				    }
			    }
            }
            if (lTrophy != null)
			{
				UserTrophy lUserTrophy = new UserTrophy 
					{ 
						AccountId = AccountService.Instance.Account.Id, 
						Research = AccountService.Instance.Account.CurrentActiveResearch, 
						Date = DateTime.Now, 
						TrophyId = lTrophy.Id,
						Title = lTrophy.Title
					};
				RxStats.LogTimeline("trophyobtained", lTrophy.Title, "", "", "", "");
				// Saving runs on the UI thread and finishes after this method returns, so the
				// local table updates later than the returned title. A failed save is logged and
				// leaves the table as it was.
				Device.BeginInvokeOnMainThread(async () =>
				{   //run on ui thread
					try
					{
						await AppDataManager.Manager.SaveUserTrophyAsync(lUserTrophy);
						Table[lUserTrophy.Title] = lUserTrophy;
					}
					catch (Exception e)
					{
						Console.WriteLine("UserTrophyService.GetValidTrophyKey exception: " + e);
					}
				});
				return lTrophy.Title;
			}
			return "";
		}

		
		//This function returns whether the user has obtained the given trophy
		public static bool HasObtainedTrophy(Trophy pTrophy)
		{
			return GetObtainedTrophy(pTrophy) != null;
		}

		//This function returns the user trophy object if it has been obtained
		public static UserTrophy GetObtainedTrophy(Trophy pTrophy)
		{
			// Scans the table comparing TrophyId with the trophy's Id, ignoring case, and returns
			// the first match. A null trophy gives null.
			if (pTrophy != null)
			{
				foreach (var kvp in UserTrophyService.Table)
				{
					if (string.Compare(kvp.Value.TrophyId, pTrophy.Id, true) == 0)
					{
						return kvp.Value;
					}
				}
			}
			return null;
		}
    }
}
