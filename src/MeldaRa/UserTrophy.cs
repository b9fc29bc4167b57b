/*
 * Records one earned trophy for an account, mapped to JSON fields. GetValidTrophyKey creates it,
 * saves it and stores it in UserTrophyService.Table under Title, and TrophyId links back to
 * Trophy.Id.
 */
using System;
using Newtonsoft.Json;

namespace MeldaRa
{
    public class UserTrophy
    {
        public string Id { get; set; }
        [JsonProperty("accountid")]
        public string AccountId { get; set; }
        [JsonProperty("date")]
        public DateTime Date { get; set; }
        [JsonProperty("trophyid")]
        public string TrophyId { get; set; }
        [JsonProperty("research")]
        public string Research { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }


        public UserTrophy()
        {
        }
    }
}
