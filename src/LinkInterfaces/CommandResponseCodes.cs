namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Response codes a parser reports when it fails on its own side.
    /// </summary>
    public enum CommandResponseCodes
    {
        /// <summary>Parsing the response failed with an exception.</summary>
        ApduParsingFailed = 117
    }
}
