namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result byte of a CCB parameter read response (offset 4).
    /// </summary>
    public enum CCBResponseCodes
    {
        /// <summary>Result byte 1: parameters not sent yet; fetch them after the reported wait cycles.</summary>
        PARAMETER_NOT_SENT = 1
    }
}
