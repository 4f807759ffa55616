namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Which request or response of a command a formatter forms or parses.
    /// </summary>
    public enum CommandFormationType
    {
        None,
        GENERAL,
        APDU,
        CreateAPDU,
        NextAPDU,
        COMPLETE_APDU,
        FETCH_RESPONSE_APDU,
        MODULE_CREATION_REQ,
        MODULE_CONFIRMATION_REQ,
        SpiAndRadioFormation,
        eRequest,
        eTimedResponse,
        eFetchRequest,
        eFetchResponse
    }
}
