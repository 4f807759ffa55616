namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Constants of the link protocol.
    /// </summary>
    public static class LinkConstants
    {
        #region CONSTANTS

        /// <summary>Number of bytes of a module UD_ID.</summary>
        public const int MODULE_UDID_BYTE_COUNT = 6;

        #endregion CONSTANTS
    }
}
