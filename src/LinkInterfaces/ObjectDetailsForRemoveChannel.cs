using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result of removing a channel or a module.
    /// </summary>
    public struct ObjectDetailsForRemoveChannel
    {
        #region PROPERTIES

        /// <summary>Result reported for the removed object.</summary>
        public byte ResponseResult { get; set; }

        /// <summary>UD_ID of the module (6 bytes).</summary>
        public List<byte> ModuleUdId { get; set; }

        /// <summary>Module ID.</summary>
        public byte ModuleID { get; set; }

        /// <summary>Channel ID.</summary>
        public byte ChannelID { get; set; }

        #endregion PROPERTIES
    }
}
