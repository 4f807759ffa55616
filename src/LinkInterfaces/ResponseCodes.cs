namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result byte of a response frame (offset 4) for user and channel parameter commands.
    /// </summary>
    public enum ResponseCodes
    {
        /// <summary>Result byte 0: command done, data follows.</summary>
        SUCCESS = 0,

        /// <summary>Result byte 1: request accepted, send the fetch again after the reported wait cycles.</summary>
        RETRY_REQUIRED = 1
    }
}
