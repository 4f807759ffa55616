namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Lengths, in characters, of the text parameters of a CCB channel.
    /// </summary>
    public enum CcbParameterLength
    {
        /// <summary>Status text (alarm and algorithm titles): 21 UTF-16 characters, 42 bytes on the wire.</summary>
        STATUS_TEXT_LENGTH = 21
    }
}
