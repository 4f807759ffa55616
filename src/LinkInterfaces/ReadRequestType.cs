namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Kind of read request a formatter forms; tells the first request of a command,
    /// answered with a wait, from the fetch of its result.
    /// </summary>
    public enum ReadRequestType
    {
        /// <summary>Request executed by the controller after a wait it reports.</summary>
        eTimedExecution,

        /// <summary>Fetch of the result of the request executed last.</summary>
        eRecentExecutionResult,
        Request,
        Fetch,
        GETPARAMETERIDS,
        Status_Only,
        Single_Param_Read,
        READ_REQUEST_TRIGGER_READ,
        GetCommandWaitTime,
        SPI_WRITE,
        SPI_READ,
        ChannelActionRequest,
        ChannelStatusRequest,
        READ_WITH_CCBID,
        READ_WITHOUT_CCBID
    }
}
