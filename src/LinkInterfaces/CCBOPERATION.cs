namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Outcome of a CCB parameter write.
    /// </summary>
    public enum CCBOPERATION
    {
        /// <summary>Result byte 0: write done, parameter report follows.</summary>
        SUCCESS = 0,

        /// <summary>The response failed its CRC check.</summary>
        CRC_ERROR
    }
}
