/*
 * Holds process-wide boolean flags keyed by string in a static dictionary that lasts for the app's
 * lifetime.
 */
using System.Collections.Generic;

namespace Core
{
    public static class GameFlags
    {
        private static Dictionary<string, bool> flags = new Dictionary<string, bool>();

        /// <summary>
        /// A missing key and a cleared key both read as false. Clear keeps the entry while Remove
        /// deletes it.
        /// </summary>
        public static bool Has(string key) => flags.TryGetValue(key, out bool val) && val;
        
        public static void Set(string key) => flags[key] = true;
        
        public static void Clear(string key) => flags[key] = false;

        public static void Remove(string key) => flags.Remove(key);
    }
}
