namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Response codes a parser reports when it fails on its own side.
    /// </summary>
    public static class ErrorValue
    {
        #region CONSTANTS

        /// <summary>Parsing the response failed with an exception.</summary>
        public const int Error = 117;

        /// <summary>The response failed its CRC check (0x6A).</summary>
        public const int Error_CHECKSUM = 106;

        #endregion CONSTANTS
    }
}
