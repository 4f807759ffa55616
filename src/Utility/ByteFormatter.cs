namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Bit masks for testing single bits of a status byte.
    /// </summary>
    public enum ByteFormatter
    {
        /// <summary>Bit 0.</summary>
        FIRST_BIT = 0x01,

        /// <summary>Bit 1.</summary>
        SECOND_BIT = 0x02,

        /// <summary>Bit 2.</summary>
        THIRD_BIT = 0x04,

        /// <summary>Bit 4.</summary>
        BIT_FOUR = 0x10,

        /// <summary>Bit 5.</summary>
        BIT_FIVE = 0x20
    }
}
