namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Offsets of the fields of a response frame:
    /// [0] session, [1] transaction, [2..3] command code, [4] result code, data from [5].
    /// </summary>
    public static class FieldOffsetValues
    {
        #region CONSTANTS

        /// <summary>Offset of the command code (UINT16).</summary>
        public const int OFFSET_FIELD2 = 2;

        /// <summary>Offset of the result code.</summary>
        public const int OFFSET_RESPONSE_CODE = 4;

        /// <summary>Offset of the first data byte after the result code.</summary>
        public const int OFFSET_FIELD4 = 5;

        #endregion CONSTANTS
    }
}
