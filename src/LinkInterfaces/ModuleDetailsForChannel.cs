namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Channel ID assigned to a channel, with the module and channel number it belongs to.
    /// </summary>
    public class ModuleDetailsForChannel
    {
        #region PROPERTIES

        /// <summary>Module ID.</summary>
        public byte ModuleId { get; set; }

        /// <summary>Channel number within the module.</summary>
        public byte ChannelNumber { get; set; }

        /// <summary>Channel ID.</summary>
        public byte ChannelId { get; set; }

        #endregion PROPERTIES
    }
}
