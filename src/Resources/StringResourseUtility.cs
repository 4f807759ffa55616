using System.Resources;

namespace Link.Cob.NonSafe.Resources
{
    /// <summary>
    /// Reads the display strings shipped with the library (NonSafeStrings.resx).
    /// </summary>
    public static class StringResourseUtility
    {
        #region VARIABLES
        private static readonly ResourceManager resourceManager =
            new ResourceManager("Link.Cob.NonSafe.Resources.NonSafeStrings", typeof(StringResourseUtility).Assembly);
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Gives the string stored under a name.
        /// </summary>
        /// <param name="resourceName">Name of the string.</param>
        /// <returns>The string, or null when the library has none of that name.</returns>
        public static string GetStringResource(string resourceName)
        {
            return resourceManager.GetString(resourceName);
        }
        #endregion
    }
}
