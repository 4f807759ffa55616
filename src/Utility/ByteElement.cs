namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Zero-based positions of bytes in a byte list.
    /// </summary>
    public enum ByteElement
    {
        /// <summary>First byte.</summary>
        ZERO = 0,

        /// <summary>Second byte.</summary>
        ONE = 1,

        /// <summary>Third byte (start of the command code in a response frame).</summary>
        TWO = 2
    }
}
