using System.Collections.Generic;

namespace WriteBufferDO.Utility
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the entry, or replaces the value of an existing key.
        /// </summary>
        public static void AddOrUpdate(this Dictionary<string, string> dictionary, string key, string value)
        {
            dictionary[key] = value;
        }
    }
}
