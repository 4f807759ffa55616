namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Lengths in bytes of data fields in ANSC command responses.
    /// </summary>
    public enum AnscCommandDataLength
    {
        /// <summary>Four-byte field (state flags, firmware version, counters).</summary>
        FOUR = 4,

        /// <summary>Size of a UD_ID.</summary>
        UD_ID_SIZE = 6
    }
}
