namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Kinds of channel whose parameters are read and written through the channel configuration commands.
    /// </summary>
    public enum ChannelTypes
    {
        eAIM_4_20mA,
        eAIM_mVBridge,
        eAO,
        eDI,
        eDO,
        eRelayOutput,
        eCCB
    }
}
