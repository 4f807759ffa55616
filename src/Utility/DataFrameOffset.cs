namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Offsets of the fields of a response frame.
    /// </summary>
    public enum DataFrameOffset
    {
        /// <summary>Offset of the result code in a response frame, after session, transaction and the two-byte command code.</summary>
        RESPONSE_CODE_OFFSET = 4
    }
}
