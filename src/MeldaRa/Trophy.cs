/*
 * Describes one trophy as loaded from JSON. Key names the category it belongs to, Count is the
 * completion number that earns it, and Title is the key used in UserTrophyService.Table.
 */
using System;
using Newtonsoft.Json;

namespace MeldaRa
{
    public class Trophy
    {
        public string Id { get; set; }
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("count")]
        public int Count { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
    
        public Trophy()
        {
        }
    }
}
