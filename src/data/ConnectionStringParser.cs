using System.Linq;

namespace com.galnotia.sw.core.system.data
{
    /// <summary>
    /// Provides methods to manipulate connection strings
    /// </summary>
    public static class ConnectionStringParser
    {
        #region Get meethods
        /// <summary>
        /// Retrieve a key/value from a connection string
        /// </summary>
        /// <param name="connectionString">Connection string to parse</param>
        /// <param name="key">Key to extract (Will be like Key=Value, so this returns Value)</param>
        /// <returns>The value of requested key. If missing will throw exception</returns>
        public static string GetValue(string connectionString, string key)
        {	   
            // Check input string is null, empty or whitespace
            if (string.IsNullOrWhiteSpace(connectionString) || string.IsNullOrWhiteSpace(key)) throw new System.ArgumentException("Connection string or key are empty.");
            
            // Split at ';' to get array of key/value pairs                            
            string[] pairs = connectionString.Split(';');

            // Search value for key string
            System.Collections.Generic.IEnumerable<string> matches = pairs.Where(x => x.StartsWith(key + "="));

            // Check the key is present
            if (matches == null || !matches.Any()) throw new System.ArgumentException(string.Format("Connection string doesn't contain a {0} property.", key));

            // Extract value string (Split again on '=' and return second string)
            string pair = pairs.SingleOrDefault(x => x.StartsWith(key + "="));
            // This returns all the text after the first '='. For example, key "Database" in
            // "Server=a;Database=b=c" gives "b=c". A key matches only a pair that names it, and
            // the same key given twice makes SingleOrDefault throw InvalidOperationException.
            return pair.Split(new[] { '=' }, 2)[1];
        }
        #endregion            
    }
}
