using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Version details of an applied configuration.
    /// </summary>
    public class ObjectDetailsForApplyConfig
    {
        #region PROPERTIES

        /// <summary>Name of the user who wrote the configuration (42 bytes).</summary>
        public List<byte> ConfigVersionUserName { get; set; }

        /// <summary>Time stamp of the configuration (7 bytes).</summary>
        public List<byte> ConfigVersionTimeStamp { get; set; }

        /// <summary>Configuration version counter.</summary>
        public List<byte> ConfigVersionCounter { get; set; }

        /// <summary>Channel type of the configuration version.</summary>
        public byte ConfigVersionChannelType { get; set; }

        /// <summary>Channel ID of the configuration version.</summary>
        public byte ConfigVersionChannelId { get; set; }

        /// <summary>Firmware version, dotted ("1.2.3.4").</summary>
        public string ConfigFirmwareVersion { get; set; }

        #endregion PROPERTIES
    }
}
