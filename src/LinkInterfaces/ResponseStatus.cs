namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result byte of a response frame (offset 4) for user and firmware commands.
    /// </summary>
    public enum ResponseStatus
    {
        /// <summary>Result byte 0: command done.</summary>
        Success = 0,

        /// <summary>Result byte 1: request accepted, executed after the reported wait cycles.</summary>
        IsDelayInExecution = 1
    }
}
