/*
 * Keeps the loaded buffs in static tables. Load fills Table by id and regroups it into
 * CategoryTable, and GetValidBuffs builds a filtered, sorted per-category list in
 * ValidCategoryTable that later calls reuse. GetNewValidBuffs clears that cache first, so it is
 * the call that applies a new filter, while GetValidCount only reads the cache. UserBuff is a
 * per-account record that resolves its Buff through BuffService.Get.
 */
using System;
using System.Collections.Generic;
using BelmeTix;
using Xamarin.Forms;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MeldaRa
{
    public class BuffService
    {
        /// <summary>
        /// Filter used when building the valid lists; returning true keeps the buff.
        /// </summary>
        public delegate bool IsValidBuffDelegate(Buff pBuff);

        public static Dictionary<string, Buff> Table = new Dictionary<string, Buff>();
        public static Dictionary<string, List<Buff>> CategoryTable = new Dictionary<string, List<Buff>>();
        /// <summary>
        /// Cache of filtered lists. Load does not clear it, so lists built before a reload stay
        /// until GetNewValidBuffs runs.
        /// </summary>
        public static Dictionary<string, List<Buff>> ValidCategoryTable = new Dictionary<string, List<Buff>>();

        /// <summary>
        /// Replaces Table with the fetched buffs and rebuilds CategoryTable from it. Returns true
        /// even after a failure, in which case Table is left empty.
        /// </summary>
        public static async Task<bool> Load(string pFilter)
        {
            try
            {
                Table = await AppDataManager.Manager.GetBuffsAsync(pFilter, false);
                CategoryTable.Clear();
                foreach (var kvp in Table)
                {
                    if (!CategoryTable.ContainsKey(kvp.Value.Category))
                    {
                        CategoryTable[kvp.Value.Category] = new List<Buff>();
                    }
                    // Covers a key that holds a null list, which can happen because the dictionary
                    // is public.
                    if (CategoryTable[kvp.Value.Category] == null)
                    {
                        CategoryTable[kvp.Value.Category] = new List<Buff>();
                    }
                    CategoryTable[kvp.Value.Category].Add(kvp.Value);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Buff.Load exception: " + e);
                Table.Clear();
            }
            return true;
        }

        public static Buff Get(string pId)
        {
            if (!string.IsNullOrEmpty(pId))
            {
                if (Table.ContainsKey(pId))
                {
                    return Table[pId];
                }
            }
            return null;
        }

        public static Buff GetFirst()
        {
            foreach (var kvp in Table)
            {
                if (kvp.Value != null)
                {
                    return kvp.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks Table in dictionary enumeration order, not sorted by ReleaseOrder. It marks the
        /// first buff whose ReleaseOrder is at least pOrder and returns the entry after it. With
        /// entries enumerated as 1, 2, 3 and pOrder 2, the mark falls on 2 and 3 is returned. With
        /// pOrder 3 the loop ends right after the mark and GetFirst wraps round.
        /// </summary>
        public static Buff GetNext(int pOrder)
        {
            bool lCheck = false;
            foreach (var kvp in Table)
            {
                if (lCheck)
                {
                    return kvp.Value;
                }
                if (kvp.Value.ReleaseOrder >= pOrder)
                {
                    lCheck = true;
                }
            }
            return GetFirst();
        }

        /// <summary>
        /// An empty category gives a fresh list that is not cached. Otherwise a cached non-empty
        /// list is returned as is, so pDelegate only takes effect when the list is empty or was
        /// cleared. Callers get the cached list itself, not a copy.
        /// </summary>
        public static List<Buff> GetValidBuffs(string pCategory, IsValidBuffDelegate pDelegate = null)
        {
            if (string.IsNullOrEmpty(pCategory))
            {
                return new List<Buff>();
            }
            if (!ValidCategoryTable.ContainsKey(pCategory))
            {
                ValidCategoryTable[pCategory] = new List<Buff>();
            }
            if (ValidCategoryTable[pCategory].Count <= 0)
            {
                if (CategoryTable.ContainsKey(pCategory))
                {
                    foreach (var lBuff in CategoryTable[pCategory])
                    {
                        if (lBuff != null)
                        {
                            if (pDelegate == null || pDelegate(lBuff))
                            {
                                ValidCategoryTable[pCategory].Add(lBuff);
                            }
                        }
                    }
                }
                // Ascending by Order. Buffs with equal Order keep no fixed relative order, because
                // List.Sort is not stable.
                ValidCategoryTable[pCategory].Sort((t1, t2) => { return t1.Order == t2.Order ? 0 : (t1.Order > t2.Order ? 1 : -1); });
            }
            return ValidCategoryTable[pCategory];
        }

        /// <summary>
        /// Clears the cache so every category is rebuilt with pDelegate, then joins the five
        /// category lists in this fixed order. Categories outside these five are left out.
        /// </summary>
        public static List<Buff> GetNewValidBuffs(IsValidBuffDelegate pDelegate = null)
        {
            List<Buff> lList = new List<Buff>();
            ValidCategoryTable.Clear();

			lList.AddRange(GetValidBuffs(TCategory.ct_mental.ToString(), pDelegate));
            lList.AddRange(GetValidBuffs(TCategory.ct_physical.ToString(), pDelegate));
			lList.AddRange(GetValidBuffs(TCategory.ct_social.ToString(), pDelegate));
			lList.AddRange(GetValidBuffs(TCategory.ct_attitude.ToString(), pDelegate));
			lList.AddRange(GetValidBuffs(TCategory.ct_lifestyle.ToString(), pDelegate));
			return lList;
        }

        /// <summary>
        /// Reads only the cache, so it returns 0 for a category whose list has not been built yet.
        /// </summary>
        public static int GetValidCount(string pCategory)
        {
            if (!string.IsNullOrEmpty(pCategory))
            {
                if (ValidCategoryTable.ContainsKey(pCategory))
                {
                    return ValidCategoryTable[pCategory].Count;
                }
            }
            return 0;
        }
    }

	//This model object mirrors the object on the server
	public class UserBuff
	{
        [JsonIgnore]
		public static Dictionary<string, UserBuff> Table;

        public string Id { get; set; }
        [JsonProperty("accountid")]
		public string AccountId { get; set; }
		[JsonProperty("buffid")]
		public string BuffId { get; set; }
        [JsonProperty("research")]
        public string Research { get; set; }
        [JsonProperty("startdate")]
		public DateTime StartDate { get; set; }
		[JsonProperty("completiondate")]
		public DateTime CompletionDate { get; set; }
        [JsonProperty("completed")]
		public bool Completed { get; set; }
        [JsonProperty("iscustom")]
		public bool IsCustom { get; set; }
        [JsonProperty("passed")]
        public bool Passed { get; set; }
        [JsonProperty("feedback")]
        public string Feedback { get; set; }
		public string Category { get; set; }
        [JsonProperty("bufforder")]
        public int BuffOrder { get; set; }

        [JsonIgnore]
        private Buff _Buff;
        [JsonIgnore]
        public Buff Buff
        {
            get 
            {
                // Resolved on first read and kept. A missing buff leaves it null, so the lookup
                // repeats on every access.
                if (_Buff == null)
                {
                    _Buff = BuffService.Get (BuffId);
                }
                return _Buff;
            }
        }


	}
}
