namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Enabled channel: its channel ID and channel type.
    /// </summary>
    public class ChannelIDType
    {
        #region PROPERTIES

        /// <summary>Channel ID.</summary>
        public byte ChannelID { get; set; }

        /// <summary>Channel type (UINT16 on the wire).</summary>
        public ModuleType ChannelType { get; set; }

        #endregion PROPERTIES
    }
}
