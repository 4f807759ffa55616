namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// State of a CCB (central control block), as coded in the low nibble of the control block state byte.
    /// </summary>
    public enum CcbState
    {
    }
}
