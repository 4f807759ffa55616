namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Response codes an NSC command parser reports when it fails on its own side.
    /// </summary>
    public enum NscCommandResponseCode
    {
        /// <summary>Parsing the response failed with an exception.</summary>
        UNKNOWN_EXCEPTION = 117
    }
}
