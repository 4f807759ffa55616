namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Bytes the CCB sends for its enumerated two-state parameters.
    /// </summary>
    public static class ConstantValue
    {
        #region CONSTANTS

        /// <summary>Door status byte: open.</summary>
        public const int CCB_ENUM_OPEN = 1;

        /// <summary>Door status byte: closed.</summary>
        public const int CCB_ENUM_CLOSED = 0;

        /// <summary>Ready status byte: yes.</summary>
        public const int CCB_ENUM_YES = 1;

        /// <summary>Ready status byte: no.</summary>
        public const int CCB_ENUM_NO = 0;

        #endregion CONSTANTS
    }
}
