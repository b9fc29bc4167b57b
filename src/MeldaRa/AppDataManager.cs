/*
 * Provides one shared access point to the mobile backend's tables and turns query results into
 * lists and dictionaries for the app. Manager creates the single instance on first use, and its
 * constructor builds one MobileServiceClient and takes every table handle from it. Most readers
 * page through a table with Skip until a page holds fewer than 50 rows, and dictionary readers key
 * each row by a field, so a later duplicate replaces an earlier one. Save methods insert when the
 * item has no Id and update otherwise. Exceptions are caught inside the readers, which then return
 * an empty, partial or null result rather than throwing.
 */
using MeldaRa;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MeldaRa
{
	public class AppDataManager
	{
		/// <summary>
		/// Set lazily by the Manager getter; the private setter is the only other writer.
		/// </summary>
		static AppDataManager defaultInstance;

		/// <summary>
		/// Created once from Constants.ApplicationURL; each table field below is obtained from this
		/// same client.
		/// </summary>
		MobileServiceClient client;

		IMobileServiceTable<TodoItem> todoTable;
		IMobileServiceTable<Profiles> profilesTable;
		IMobileServiceTable<ExtraLanguage> extraLanguageTable;
		IMobileServiceTable<Buff> buffTable;
		IMobileServiceTable<Category> categoryTable;
		IMobileServiceTable<Userlog> userlogTable;
		IMobileServiceTable<UserBuff> userbuffTable;
		IMobileServiceTable<Research> researchTable;
		IMobileServiceTable<Trophy> trophyTable;
		IMobileServiceTable<UserTrophy> userTrophyTable;
		IMobileServiceTable<News> newsTable;

		const string offlineDbPath = @"localstore.db";

		/// <summary>
		/// Private, so code outside the class gets an instance only through Manager; all table
		/// handles are fetched here before any query runs.
		/// </summary>
		private AppDataManager()
		{
			this.client = new MobileServiceClient(Constants.ApplicationURL);

			this.todoTable = client.GetTable<TodoItem>();
			this.profilesTable = client.GetTable<Profiles>();
			this.extraLanguageTable = client.GetTable<ExtraLanguage>();
			this.buffTable = client.GetTable<Buff>();
			this.categoryTable = client.GetTable<Category>();
			this.userlogTable = client.GetTable<Userlog>();
			this.userbuffTable = client.GetTable<UserBuff>();
			this.researchTable = client.GetTable<Research>();
			this.trophyTable = client.GetTable<Trophy>();
			this.userTrophyTable = client.GetTable<UserTrophy>();
			this.newsTable = client.GetTable<News>();
			
		}

		public static AppDataManager Manager
		{
			get
			{
				if (defaultInstance == null)
					defaultInstance = new AppDataManager ();
				return defaultInstance;
			}
			private set
			{
				defaultInstance = value;
			}
		}

		public MobileServiceClient CurrentClient
		{
			get { return client; }
		}

		public void Init ()
		{
		}

		/// <summary>
		/// With params, a call with no arguments passes an empty array, not null, so it still
		/// builds a new client; only an explicit null returns the shared client.
		/// </summary>
		public MobileServiceClient CreateClient (params HttpMessageHandler [] handlers)
		{
			if (handlers == null)
				return this.CurrentClient;
			
			return new MobileServiceClient (Constants.ApplicationURL, handlers);
		}
		public bool IsOfflineEnabled
		{
			get { return todoTable is Microsoft.WindowsAzure.MobileServices.Sync.IMobileServiceSyncTable<TodoItem>; }
		}

		/// <summary>
		/// Returns only items whose Done is false; on any exception the result is null, which
		/// callers must tell apart from an empty collection.
		/// </summary>
		public async Task<ObservableCollection<TodoItem>> GetTodoItemsAsync (bool syncItems = false)
		{
			try {
				IEnumerable<TodoItem> items = await todoTable
					.Where (todoItem => todoItem.Done == false)
					.ToEnumerableAsync ();

				return new ObservableCollection<TodoItem> (items);
			} catch (MobileServiceInvalidOperationException msioe) {
			} catch (Exception e) {
			}
			return null;
		}

		public async Task SaveTaskAsync (TodoItem item)
		{
			// Only a null Id leads to InsertAsync; an empty-string Id goes to UpdateAsync, unlike
			// SaveUserTrophyAsync and SaveUserBuffAsync.
			if (item.Id == null) {
				await todoTable.InsertAsync (item);
			} else {
				await todoTable.UpdateAsync (item);
			}
		}

		/// <summary>
		/// A single query with no Skip paging; profiles are keyed by Key. On
		/// MobileServiceInvalidOperationException the dictionary is cleared, while other exceptions
		/// return the rows added so far.
		/// </summary>
		public async Task<Dictionary<string, Profiles>> GetProfilesAsync (bool syncItems = false)
		{
			Dictionary<string, Profiles> lResult = new Dictionary<string, Profiles> ();
			try {
				List<Profiles> lProfilesTable = await profilesTable.Where (item => item.Key != null).ToListAsync ();
				foreach (Profiles p in lProfilesTable) {
					lResult [p.Key] = p;
				}
			} catch (MobileServiceInvalidOperationException msioe) {
				lResult.Clear ();
			} catch (Exception e) {
			}
			return lResult;
		}
		public async Task<Dictionary<string, Category>> GetCategoryAsync (bool syncItems = false)
		{
			Dictionary<string, Category> lResult = new Dictionary<string, Category> ();
			try {
				// The five category keys are seeded with null so callers can look them up even
				// when no row exists; a row with one of these keys replaces its null, and a row
				// with any other key is added.
				lResult ["ct_physical"] = null;
				lResult ["ct_social"] = null;
				lResult ["ct_mental"] = null;
				lResult ["ct_attitude"] = null;
				lResult ["ct_lifestyle"] = null;
				List<Category> lCategoryTable = await categoryTable.Where (item => item.Id != null).ToListAsync ();
				foreach (Category c in lCategoryTable) {
					lResult [c.Key] = c;
				}
			} catch (MobileServiceInvalidOperationException msioe) {
				// Clearing also removes the seeded keys, so this failure yields an empty
				// dictionary.
				lResult.Clear ();
			} catch (Exception e) {
			}
			return lResult;
		}

		public async Task<Dictionary<string, Buff>> GetBuffsAsync (string pFilter, bool syncItems = false)
		{
			Dictionary<string, Buff> lResult = new Dictionary<string, Buff> ();
			List<Buff> totalItems = new List<Buff>();

			try {
				int lTotal = 0;
				List<Buff> buffTableList;

				// Each pass skips the rows already read. For example, 120 rows come back as pages
				// of 50, 50 and 20, giving lTotal 50, 100 and 120, and the page of 20 ends the
				// loop. With exactly 100 rows, a third request returns none.
				do {
					buffTableList = await buffTable.Where (item => item.Id != null).Skip(lTotal).ToListAsync ();
					if (buffTableList != null) {
						lTotal += buffTableList.Count;

						foreach (Buff c in buffTableList) {
							   totalItems.Add(c);
						 }

					}
				} while ((buffTableList != null) && (buffTableList.Count >= 50));

				//Sorting behaviours 08-11-2018
				totalItems.Sort((t1, t2) => {
					if (t1.ReleaseOrder < t2.ReleaseOrder)
						return -1;
					else if (t1.ReleaseOrder > t2.ReleaseOrder)
						return 1;
					else
						return 0;
				});

				foreach (Buff c in totalItems) {
					// Keyed by Id, so duplicate Ids keep the buff that comes last after sorting.
					lResult[c.Id] = c;
				}

			} catch (MobileServiceInvalidOperationException msioe) {
				lResult.Clear ();
			} catch (Exception e) {
			}
			return lResult;
		}

		public async Task<Dictionary<string, ExtraLanguage>> GetExtraLanguageAsync (bool syncItems = false)
		{
			Dictionary<string, ExtraLanguage> lResult = new Dictionary<string, ExtraLanguage> ();
			try {
				int lTotal = 0;
				List<ExtraLanguage> extraLanguageTableList;
				do {
					// Uses the same 50-row paging as GetBuffsAsync and keys each entry by Key.
					extraLanguageTableList = await extraLanguageTable.Where (item => item.Key != null).Skip(lTotal).ToListAsync ();
					if (extraLanguageTableList != null) 
					{
						lTotal += extraLanguageTableList.Count;
						foreach (ExtraLanguage e in extraLanguageTableList) {
							lResult [e.Key] = e;
						}
					}
				} while ((extraLanguageTableList != null) && (extraLanguageTableList.Count >= 50));

			} catch (MobileServiceInvalidOperationException msioe) {
				lResult.Clear ();
			} catch (Exception e) {
			}
			return lResult;
		}

		public async Task<Dictionary<string, Trophy>> GetTrophyAsync (bool syncItems = false)
		{
			Dictionary<string, Trophy> lResult = new Dictionary<string, Trophy> ();
			try {
				int lTotal = 0;
				List<Trophy> trophyTableList;
				do {
					trophyTableList = await trophyTable.Where (item => item.Id != null).Skip(lTotal).ToListAsync ();
					if (trophyTableList != null) 
					{
						lTotal += trophyTableList.Count;
						foreach (Trophy e in trophyTableList) {
							// Trophies are keyed by Title, not Id, so two trophies with the same
							// Title leave only the later one.
							lResult [e.Title] = e;
						}
					}
				} while ((trophyTableList != null) && (trophyTableList.Count >= 50));
			} catch (MobileServiceInvalidOperationException msioe) {
				lResult.Clear ();
			} catch (Exception e) {
			}
			return lResult;
		}

		public async Task<Dictionary<string, UserTrophy>> GetUserTrophyAsync (bool syncItems = false)
		{
			Dictionary<string, UserTrophy> lResult = new Dictionary<string, UserTrophy> ();
			try {
				// Without an account, an empty dictionary is returned and no query is sent.
				if ((AccountService.Instance == null) || (AccountService.Instance.Account == null)) {
					return lResult;
				}
				int lTotal = 0;
				List<UserTrophy> userTrophyTableList;
				do {
					// Checked on every page. With no active research, the query matches rows whose
					// Research is empty or null; otherwise Research must equal the active research
					// exactly.
					if (string.IsNullOrEmpty (AccountService.Instance.Account.CurrentActiveResearch)) {
						userTrophyTableList = await userTrophyTable.Where (item => (item.AccountId == AccountService.Instance.Account.Id && (item.Research == "" || item.Research == null))).Skip(lTotal).ToListAsync ();
					} else {
						userTrophyTableList = await userTrophyTable.Where (item => (item.AccountId == AccountService.Instance.Account.Id && item.Research == AccountService.Instance.Account.CurrentActiveResearch)).Skip(lTotal).ToListAsync ();
					}
					if (userTrophyTableList != null) 
					{
						lTotal += userTrophyTableList.Count;
						foreach (UserTrophy e in userTrophyTableList) {
							lResult [e.Title] = e;
						}
					}
				} while ((userTrophyTableList != null) && (userTrophyTableList.Count >= 50));
			} catch (MobileServiceInvalidOperationException msioe) {
				lResult.Clear ();
			} catch (Exception e) {
			}
			return lResult;
		}
		public async Task SaveUserTrophyAsync (UserTrophy item)
		{
			// An empty or null Id inserts; any other Id updates.
			if (string.IsNullOrEmpty (item.Id)) {
				await userTrophyTable.InsertAsync (item);
			} else {
				await userTrophyTable.UpdateAsync (item);
			}
		}

		public async Task<List<Userlog>> GetUserLogAsync (string pType, string lResearch, bool syncItems = false)
		{
			List<Userlog> lResult = new List<Userlog> ();
			List<Userlog> userlogList=null;
			// Read before the try block, so an exception here is not caught by the handlers below.
			Account lUserAccount = MeldaRa.AccountService.Instance.Account;
			if (lUserAccount == null) {
				return lResult;
			}

			try {

				int lTotal = 0;

				do {
					// An empty or null lResearch selects rows with empty or null Research, as in
					// GetUserTrophyAsync.
					if (string.IsNullOrEmpty (lResearch)) {
						userlogList = await userlogTable.Where (item => (item.AccountId == lUserAccount.Id) && item.Type == pType && (item.Research == "" || item.Research == null)).Skip(lTotal).ToListAsync ();
					} else {
						userlogList = await userlogTable.Where (item => (item.AccountId == lUserAccount.Id) && item.Type == pType && item.Research == lResearch).Skip(lTotal).ToListAsync ();
					}
					if (userlogList != null) {
						lTotal += userlogList.Count;
						foreach (Userlog s in userlogList) {
							lResult.Add (s);
						}
					}
				} while ((userlogList != null) && (userlogList.Count >= 50));

                //Sorting behaviours 08-11-2018
                lResult.Sort((t1, t2) => {

                    if (t1.Date < t2.Date)
                        return 1;
                    else if (t1.Date > t2.Date)
                        return -1;
                    else
                        return 0;
                });
            } catch (MobileServiceInvalidOperationException msioe) {
			} catch (Exception e) {
			}
			return lResult;
		}

		public async Task<List<Userlog>> GetUserTimelineLogAsync (string lResearch, bool syncItems = false)
		{
			// A thin wrapper that fixes the log type to "timeline".
			return await this.GetUserLogAsync ("timeline", lResearch, syncItems);
		}
		public async Task<List<Userlog>> GetUserReminderLogAsync (string lResearch, bool syncItems = false)
		{
			// A thin wrapper that fixes the log type to "reminder".
			return await this.GetUserLogAsync ("reminder", lResearch, syncItems);
		}

		public async Task SaveUserlogAsync (Userlog item)
		{
			// Only a null Id inserts, the same rule as SaveTaskAsync.
			if (item.Id == null) {
				await userlogTable.InsertAsync (item);
			} else {
				await userlogTable.UpdateAsync (item);
			}
		}

		public async Task<Dictionary<string, UserBuff>> GetUserBuffAsync (bool syncItems = false)
		{
			Dictionary<string, UserBuff> lResult = new Dictionary<string, UserBuff> ();
			Account lUserAccount = MeldaRa.AccountService.Instance.Account;
			if (lUserAccount == null) {
				return lResult;
			}
			try {
				if ((AccountService.Instance == null) || (AccountService.Instance.Account == null)) {
					return lResult;
				}
				int lTotal = 0;
				List<UserBuff> userBuffList;
				do {
					// Research must equal CurrentActiveResearch exactly, which is read anew on
					// each page; buffs are keyed by Id.
					userBuffList = await userbuffTable.Where (item => ((item.AccountId == lUserAccount.Id) && (item.Research == AccountService.Instance.Account.CurrentActiveResearch))).Skip(lTotal).ToListAsync ();

					if (userBuffList != null) {
						lTotal += userBuffList.Count;

						foreach (UserBuff c in userBuffList) {
							lResult [c.Id] = c;
						}
					}
				} while ((userBuffList != null) && (userBuffList.Count >= 50));
			} catch (MobileServiceInvalidOperationException msioe) {
			} catch (Exception e) {
			}
			return lResult;
		}

		public async Task SaveUserBuffAsync (UserBuff item)
		{
			if (string.IsNullOrEmpty (item.Id)) {
				await userbuffTable.InsertAsync (item);
			} else {
				await userbuffTable.UpdateAsync (item);
			}
		}


		public async Task<Dictionary<string, Research>> GetResearchAsync (bool syncItems = false)
		{
			Dictionary<string, Research> lResult = new Dictionary<string, Research> ();
			try {
				DateTime lToday = DateTime.Now;
				// Selects research whose window contains the current local time, with the start
				// inclusive and the end exclusive. It runs a single query with no paging.
				List<Research> researchTableList = await researchTable.Where (item => (item.StartDate <= lToday && item.EndDate > lToday)).ToListAsync ();
				foreach (Research r in researchTableList) {
					lResult [r.Key] = r;
				}
			} catch (MobileServiceInvalidOperationException msioe) {
			} catch (Exception e) {
			}

			return lResult;
		}

		public async Task<List<News>> GetNewsAsync (bool syncItems = false)
		{
			List<News> lResult = new List<News> ();
			try {
				// Computed once before the loop, so every page uses the same six-month cutoff.
				DateTime lStartDate = DateTime.Now.AddMonths(-6);

				int lTotal = 0;
				List<News> newsTableList;
				do {
					// Language is compared case-insensitively by lowercasing both sides inside the
					// query.
					newsTableList = await newsTable.Where (item => (item.Date > lStartDate && item.Language.ToLower()==App.Instance.Language.ToLower())).Skip(lTotal).ToListAsync ();
					if (newsTableList != null) {
						lTotal += newsTableList.Count;
						foreach (News n in newsTableList) {
							lResult.Add(n);
						}
					}
				} while ((newsTableList != null) && (newsTableList.Count >= 50));

				// Sorted newest first, the same way as the user logs.
				lResult.Sort((t1, t2) => {

					if (t1.Date < t2.Date)
						return 1;
					else if (t1.Date > t2.Date)
						return -1;
					else
						return 0;
				});
			} catch (MobileServiceInvalidOperationException msioe) {
			} catch (Exception e) {
			}

			return lResult;
		}

		public async Task LoadAllAsync ()
		{
			// Completes after a 10 ms delay without reading any table.
			await Task.Delay(10);     
		}
		public async Task SaveAllAsync ()
		{
			await Task.Delay(10);     
		}

	}
}
