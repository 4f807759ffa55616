namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result byte of a response frame (offset 4) for the module and channel ID write confirmations.
    /// </summary>
    public enum CCBSFResponseCodes
    {
        /// <summary>Result byte 1: request accepted, result to be fetched after the reported wait cycles.</summary>
        PENDING_RESPONSE = 1
    }
}
