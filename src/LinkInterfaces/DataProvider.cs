using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Dictionary based implementation of <see cref="IDataProvider"/>.
    /// </summary>
    public class DataProvider : IDataProvider
    {
        #region VARIABLES
        private readonly Dictionary<string, object> dataStore = new Dictionary<string, object>();
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets or sets the value stored under a key; a key never set reads as null.
        /// </summary>
        /// <param name="key">Name of the parameter or response field.</param>
        public object this[string key]
        {
            get
            {
                object value;
                dataStore.TryGetValue(key, out value);
                return value;
            }
            set
            {
                dataStore[key] = value;
            }
        }
        #endregion
    }
}
