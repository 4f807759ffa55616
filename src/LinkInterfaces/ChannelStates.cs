namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// State of a physical or PSU channel, as reported by the system snapshot.
    /// </summary>
    public enum ChannelStates
    {
    }
}
