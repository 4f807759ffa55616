namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Identifier of a communication ring of the I/O network.
    /// </summary>
    public enum RingID
    {
    }
}
