namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Response codes a command parser reports when it fails on its own side.
    /// </summary>
    public enum CommandResponseIndex
    {
        /// <summary>Parsing the response failed with an exception.</summary>
        RESULT_EXCEPTION = 117
    }
}
