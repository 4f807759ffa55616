namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// General purpose constants.
    /// </summary>
    public static class GeneralConstants
    {
        #region CONSTANTS

        /// <summary>Null character used to pad strings.</summary>
        public const char NULL_CHARACTER = '\0';

        /// <summary>Zero.</summary>
        public const int ZERO = 0;

        #endregion CONSTANTS
    }
}
