/*
 * Serializable item whose Id, Name and Done properties map to the JSON names id, text and
 * complete.
 */
using System;

namespace MeldaRa
{
    public class TodoItem
    {
        string id;
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        string name;
        [Newtonsoft.Json.JsonProperty(PropertyName = "text")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        bool done;
        [Newtonsoft.Json.JsonProperty(PropertyName = "complete")]
        public bool Done
        {
            get { return done; }
            set { done = value; }
        }

        /// <summary>
        /// The Azure Mobile Services Version attribute marks this property as the record's version
        /// for that client.
        /// </summary>
        [Microsoft.WindowsAzure.MobileServices.Version]
        public string Version { get; set; }
    }
}
