namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// PSU channel of the local (own) chassis.
    /// </summary>
    public class LocalPsu
    {
        #region PROPERTIES

        /// <summary>PSU channel ID.</summary>
        public byte PsuChannelId { get; set; }

        /// <summary>State of the PSU channel.</summary>
        public ChannelStates PsuChannelState { get; set; }

        #endregion PROPERTIES
    }
}
