/*
 * Tracks the account's user buffs and picks which buff it works on next. Load fetches them into
 * Table and sorts them into three lists: all created, completed and not completed; CreateNewBuff
 * and the complete and count methods read and update these lists, and the current choice is kept
 * as CurrentUserBuffId on the account. CreateNewBuff walks the buff catalogue by release order,
 * skips completed buffs and full categories, filters buffs aimed at smokers or drinkers, saves the
 * pick and calls itself again when the pick does not fit.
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
	public class UserBuffService
	{
		/// <summary>
		/// User buffs keyed by Id; the dictionary is only replaced by Load and extended by
		/// CreateNewBuff.
		/// </summary>
		static Dictionary<string,UserBuff> Table;

		public static async Task<bool> Load()
		{
			try {
				Table = await AppDataManager.Manager.GetUserBuffAsync();
				// The lists are rebuilt from scratch so a repeated Load does not duplicate
				// entries.
				CompletedTable.Clear ();
				IncompletedTable.Clear ();
				CreatedTable.Clear ();
				foreach (var lUserbuff in Table) {
					CreatedTable.Add (lUserbuff.Value);
					if (lUserbuff.Value.Completed) {
						CompletedTable.Add (lUserbuff.Value);
					} else {
						IncompletedTable.Add (lUserbuff.Value);
					}
				}
			}
			catch (Exception ex) {
				Console.WriteLine ("Profiles.LoadProfiles exception: " + ex);
				// Load always returns true, even when the fetch fails, so callers cannot use the
				// result to detect a failure. The table is left empty, also after a first load.
				Table = new Dictionary<string, UserBuff> ();
			}
			return true;
		}

		/// <summary>
		/// Returns true once a buff is chosen and saved as current; false when everything or the
		/// preferred category is done, nothing fits, or there is no table or account.
		/// </summary>
		public static async Task<bool> CreateNewBuff(string pPreferredCategory="")
		{
			var lAccount = AccountService.Instance.Account;

			int lBuffStartId = 0;
			if (Table != null && lAccount != null) {
				// A stale id pointing at an unknown user buff is dropped and the completion checks
				// are skipped, so the search below starts from release order 0.
				if (!string.IsNullOrEmpty (lAccount.CurrentUserBuffId) && !Table.ContainsKey(lAccount.CurrentUserBuffId))
				{
					lAccount.CurrentUserBuffId = ""; // mark that there is no user buff selected, just to be secure
				}
				else {
					// Nothing to do, all done
					if (IsCompleted ()) { // all buffs are completed
						lAccount.CurrentUserBuffId = "";
						return false;
					}

					if (!string.IsNullOrEmpty (pPreferredCategory)) {
						if (IsCategoryCompleted (pPreferredCategory)) {
							return false;
						}
					}
				}

				// we already a buff, so we can check if it is in sequence as configured, and if not create a new one
				UserBuff lCandidate;
				// Starting from the current buff's ReleaseOrder makes the search continue after
				// it; leaving it unfinished is logged as passed.
				if (!string.IsNullOrEmpty (lAccount.CurrentUserBuffId) && Table.ContainsKey (lAccount.CurrentUserBuffId)) {
					lCandidate = Table[lAccount.CurrentUserBuffId];
					if (lCandidate != null)
					{
						lBuffStartId = lCandidate.Buff.ReleaseOrder;
						if (lCandidate != null && !lCandidate.Completed) {
							BelmeTix.RxStats.LogTimeline ("buffpassed", lCandidate.Category + "." + lCandidate.Buff.Order + "." + lCandidate.Buff.Id);
						}

					}
				}
				// we are here because user buff is not set, or the one is has a wrong sequence
				// lets replace the "lCandidate" with one which is not completed

				if (CreatedTable.Count >= BuffService.Table.Count) {
					// Two passes: the first only takes buffs released after the current one, the
					// second resets the start to 0 and wraps around. E.g. current ReleaseOrder 7
					// with unfinished buffs at 3 and 9: 9 is tried first, 3 only in the second
					// pass.
					for (int j = 0; j < 2; j++) {
						foreach (var lUb in IncompletedTable) {
							if (lBuffStartId < lUb.Buff.ReleaseOrder) {
								if (IsCategoryCompleted (lUb.Buff.Category)) {
									continue;
								}
								if (string.IsNullOrEmpty (pPreferredCategory) || (!string.IsNullOrEmpty (pPreferredCategory) && lUb.Buff.Category == pPreferredCategory)) {
									// A buff whose Target contains pfk_smoker=ja or pfk_drinker=ja
									// is offered only to accounts flagged as smoker or drinker;
									// buffs without a Target fit every account.
									bool lBufIsSmoker = !string.IsNullOrEmpty (lUb.Buff.Target) ? lUb.Buff.Target.Contains ("pfk_smoker=ja") : false;
									bool lBufIsDrinker = !string.IsNullOrEmpty (lUb.Buff.Target) ? lUb.Buff.Target.Contains ("pfk_drinker=ja") : false;
									if ((lBufIsSmoker && lAccount.IsSmoker) || !lBufIsSmoker) {
										if ((lBufIsDrinker && lAccount.IsDrinker) || !lBufIsDrinker) {

											lCandidate = lUb;
											lCandidate.StartDate = DateTime.Now;
											lCandidate.Completed = false;
											lCandidate.Passed = false;
											lAccount.CurrentUserBuffId = lCandidate.Id;

											BelmeTix.RxStats.LogAction ("buffstart", lCandidate.Category + "." + lCandidate.Buff.Order);
											await AppDataManager.Manager.SaveUserBuffAsync (lCandidate);
											await AccountService.Instance.Update (lAccount,true);
											return true;
										}
									}
								}
							}
						}
						//we are here if buff was not found
						lBuffStartId = 0; //retry over all buffs, but only once.
					}
					BelmeTix.DialogService.Alert ( "", BelmeTix.Strings.Get ("dashboard.nobuffsleft"));
					return false;
				}
				// normal case, create a new buff, start ordered
				Buff lBuff;
				// Advances through the catalogue by ReleaseOrder, starting at the first buff when
				// nothing was created yet, until it finds a buff not yet completed in a category
				// that is still open.
				do {
					lBuff = (0 == CreatedTable.Count) ? BuffService.GetFirst () : BuffService.GetNext (lBuffStartId);
					if (lBuff != null) {
						lBuffStartId = lBuff.ReleaseOrder;
					}
				} while (lBuff != null && (IsBuffCompleted (lBuff) || IsCategoryCompleted (lBuff.Category)));

				if (lBuff == null) {
					BelmeTix.DialogService.Alert ("Data inconsistent", "No more buffs for category " + pPreferredCategory + " while not all are completed ");
					return false;
				}
				// An unfinished user buff for this buff is reused; only if none exists is a new
				// one saved and added to Table, CreatedTable and the incomplete list.
				lCandidate = GetInCompletedBuff (lBuff);
				if (lCandidate == null) {
					lCandidate = new UserBuff (){ AccountId = lAccount.Id, BuffId = lBuff.Id, StartDate = DateTime.Now, Completed = false, Passed = false, Research = lAccount.CurrentActiveResearch, Category = lBuff.Category, BuffOrder = lBuff.Order, CompletionDate = DateTime.Now};
					await AppDataManager.Manager.SaveUserBuffAsync (lCandidate);
					Table [lCandidate.Id] = lCandidate;
					CreatedTable.Add (lCandidate);
					AddIncomplete (lCandidate);
				}
				// The id is set before the fit checks, so a recursive call below starts its search
				// after this buff and logs it as passed.
				lAccount.CurrentUserBuffId = lCandidate.Id;

				// once created, check if we have a dedicated preferred category an we are not there
				bool lIsSmoker = !string.IsNullOrEmpty (lBuff.Target) ? lBuff.Target.Contains ("pfk_smoker=ja") : false;
				bool lIsDrinker = !string.IsNullOrEmpty (lBuff.Target) ? lBuff.Target.Contains ("pfk_drinker=ja") : false;
				// The account is only saved here when the buff matches the preferred category (or
				// none is given), fits the smoker and drinker flags and its category is still
				// open.
				if ((lCandidate.Category == pPreferredCategory && !string.IsNullOrEmpty (pPreferredCategory)) || string.IsNullOrEmpty (pPreferredCategory)) {
					if ((lIsSmoker && lAccount.IsSmoker) || !lIsSmoker) {
						if ((lIsDrinker && lAccount.IsDrinker) || !lIsDrinker) {
							if (!IsCategoryCompleted (lBuff.Category)) {
								BelmeTix.RxStats.LogAction ("buffstart", lCandidate.Category + "." + lCandidate.Buff.Order);
								await AccountService.Instance.Update(lAccount,true);
								return true;
							} 
						}
					}
				}
				// When no preference is given and a buff aimed at smokers or drinkers was picked,
				// the next call stays in that buff's category; otherwise the preference is passed
				// on unchanged.
				if (string.IsNullOrEmpty(pPreferredCategory) && (lIsSmoker || lIsDrinker)) {
					return await CreateNewBuff (lBuff.Category);
					
				} else
					return await CreateNewBuff (pPreferredCategory);
			} else {
				//it is possible that now buff is available and the daily can appear to.
				BelmeTix.DialogService.Alert (string.Format (BelmeTix.Strings.Get ("dashboard.completed.welldone"), ""), BelmeTix.Strings.Get ("dashboard.nobuffsleft"));
			}
			return false;
		}

		public static UserBuff Get(string pId)
		{
			if (!string.IsNullOrEmpty(pId) && UserBuffService.Table.ContainsKey(pId))
				return UserBuffService.Table[pId];

			return null;
		}


		/// <summary>
		/// Only buffs still in the incomplete list are completed, so a second call for the same
		/// buff returns false; the lists change before the save.
		/// </summary>
		public static async Task<bool> Complete(UserBuff pUserbuff)
		{
			if (pUserbuff != null && !string.IsNullOrEmpty(pUserbuff.Category) && IncompletedTable.Contains(pUserbuff))
			{
				pUserbuff.Completed = true;
				pUserbuff.CompletionDate = DateTime.Now;

				BelmeTix.RxStats.LogTimeline("buffcomplete", pUserbuff.Category + "." + pUserbuff.Buff.Order + "." + pUserbuff.Buff.Id);

				AddComplete(pUserbuff);
				await AppDataManager.Manager.SaveUserBuffAsync(pUserbuff);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike Complete, the buff need not be in the incomplete list; the timeline entry gets a
		/// .custom suffix when IsCustom is set.
		/// </summary>
		public static async Task<bool> CompleteCustom(UserBuff pUserbuff)
		{
			if (pUserbuff != null && !string.IsNullOrEmpty(pUserbuff.Category))
			{
				pUserbuff.Completed = true;
				pUserbuff.CompletionDate = DateTime.Now;

				BelmeTix.RxStats.LogTimeline("buffcomplete", pUserbuff.Category + "." + pUserbuff.Buff.Order + "." + pUserbuff.Buff.Id + (pUserbuff.IsCustom ? ".custom" : ""));

				AddComplete(pUserbuff);
				await AppDataManager.Manager.SaveUserBuffAsync(pUserbuff);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Completes the account's current buff with the given feedback; returns true once a
		/// current buff is found, whatever the inner Complete returns.
		/// </summary>
		public static async Task<bool> Complete(string pFeedback = "")
		{
			var lAccount = AccountService.Instance.Account;
			if (UserBuffService.Table != null && lAccount != null && !string.IsNullOrEmpty(lAccount.CurrentUserBuffId))
			{
				if (string.IsNullOrEmpty(lAccount.CurrentUserBuffId) || UserBuffService.Table.ContainsKey(lAccount.CurrentUserBuffId))
				{
					if (UserBuffService.Table.ContainsKey(lAccount.CurrentUserBuffId))
						UserBuffService.Table[lAccount.CurrentUserBuffId].Feedback = pFeedback;

					await Complete(UserBuffService.Table[lAccount.CurrentUserBuffId]);
					return true;
				}
			}
			return false;
		}

		public static async Task<bool> CompleteCustom()
		{
			var lAccount = AccountService.Instance.Account;
			if (UserBuffService.Table != null && lAccount != null && !string.IsNullOrEmpty(lAccount.CurrentUserBuffId))
			{
				if (string.IsNullOrEmpty(lAccount.CurrentUserBuffId) || UserBuffService.Table.ContainsKey(lAccount.CurrentUserBuffId))
				{
					if (UserBuffService.Table.ContainsKey(lAccount.CurrentUserBuffId))
						UserBuffService.Table[lAccount.CurrentUserBuffId].Feedback = "";

					UserBuffService.Table [lAccount.CurrentUserBuffId].IsCustom = true;

					await CompleteCustom(UserBuffService.Table[lAccount.CurrentUserBuffId]);
					return true;
				}
			}
			return false;
		}

		public static void AddIncomplete(UserBuff pUserbuff)
		{
			if (pUserbuff != null)
			{
				if (IncompletedTable == null)
					IncompletedTable = new List<UserBuff>();
				IncompletedTable.Add(pUserbuff);
			}
		}

		public static UserBuff GetInCompletedBuff(Buff buff)
		{
			if (buff != null && IncompletedTable != null)
			{
				foreach (var lUserBuff in IncompletedTable)
				{
					if (lUserBuff.Buff == buff)
						return lUserBuff;
				}
			}
			return null;
		}

		public static bool IsBuffCompleted(Buff buff)
		{
			if (buff != null && CompletedTable != null)
			{
				foreach (var lUserBuff in CompletedTable)
				{
					if (lUserBuff.Buff == buff)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Moves a user buff from the incomplete to the completed list; one not in the incomplete
		/// list is still added as completed.
		/// </summary>
		public static void AddComplete(UserBuff pUserbuff)
		{
			if (IncompletedTable != null && IncompletedTable.Contains(pUserbuff))
				IncompletedTable.Remove(pUserbuff);
			if (pUserbuff != null)
			{
				if (CompletedTable == null)
					CompletedTable = new List<UserBuff>();
				CompletedTable.Add(pUserbuff);
			}
		}

		public static int GetCompletedCount(string pCategory)
		{
			int lCompletedCount = 0;
			foreach (var lUserBuff in CompletedTable)
			{
				if (lUserBuff.Category == pCategory)
					++lCompletedCount;
			}
			return lCompletedCount;
		}

		public static int GetCompletedCount() // get back completed buff quantity
		{
			int lCompletedCount = 0;
			if (CompletedTable != null)
			lCompletedCount = CompletedTable.Count;
			return lCompletedCount;
		}

		/// <summary>
		/// Caps each of the five categories at 20, so the result is at most 100: e.g. 25 physical
		/// and 10 social completions give 20 + 10 = 30.
		/// </summary>
		public static int GetValidCompletedCount()
		{
			int lCompletedCount = 0;
			lCompletedCount += Math.Min(20, GetCompletedCount("ct_physical"));
			lCompletedCount += Math.Min(20, GetCompletedCount("ct_social"));
			lCompletedCount += Math.Min(20, GetCompletedCount("ct_mental"));
			lCompletedCount += Math.Min(20, GetCompletedCount("ct_attitude"));
			lCompletedCount += Math.Min(20, GetCompletedCount("ct_lifestyle"));
			return lCompletedCount;
		}

		public static bool IsCompleted(string pCategory = "")
		{
			if (!string.IsNullOrEmpty(pCategory)) // if we give a specific category, what is completed?
			{
				// A category counts as done at 20 completions; the overall check compares the raw
				// total against 100, with no per-category cap.
				return (GetCompletedCount(pCategory) >= 20);
			}
			else { // if not, what is completed in general? Max is 100
				return (GetCompletedCount() >= 100);
			}
		}

		public static bool IsCategoryCompleted(string pCategory)
		{
			if (!string.IsNullOrEmpty(pCategory) && GetCompletedCount(pCategory) >= 20)
				return true;
			else
				return false;
		}
		/// <summary>
		/// CreatedTable holds every user buff known this session; the other two are filled from it
		/// by the Completed flag on Load and updated by the complete methods.
		/// </summary>
		static List<UserBuff> CreatedTable = new List<UserBuff>();
		static List<UserBuff> CompletedTable = new List<UserBuff>();
		static List<UserBuff> IncompletedTable = new List<UserBuff>();
	}
}
