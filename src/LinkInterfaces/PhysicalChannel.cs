namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Physical channel of an I/O module.
    /// </summary>
    public class PhysicalChannel
    {
        #region PROPERTIES

        /// <summary>Physical channel ID.</summary>
        public byte PhysicalChannelID { get; set; }

        /// <summary>State of the channel.</summary>
        public ChannelStates ChannelState { get; set; }

        #endregion PROPERTIES
    }
}
