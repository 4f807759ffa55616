namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result byte of a response frame (offset 4) for module, channel and file commands.
    /// </summary>
    public enum EnumApduResults
    {
        /// <summary>Result byte 0: command done, data follows.</summary>
        SUCCESS_NSC = 0,

        /// <summary>Result byte 1: request accepted, result to be fetched after the reported wait cycles.</summary>
        WAIT_REPLY = 1,

        /// <summary>Result byte: a list of module and channel IDs follows.</summary>
        LIST_MULTIPLE
    }
}
