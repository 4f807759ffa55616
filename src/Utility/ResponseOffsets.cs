namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Offsets in response frames.
    /// </summary>
    public enum ResponseOffsets
    {
        /// <summary>Offset of the result code in a CCB status response, after session, transaction and command code.</summary>
        CCB_RESPONSE_OFFSET = 4
    }
}
