namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Numbers of bytes taken by a field.
    /// </summary>
    public enum ByteCount
    {
        /// <summary>Two bytes (a UINT16 such as the command code).</summary>
        TWO = 2
    }
}
