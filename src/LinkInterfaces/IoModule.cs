using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// I/O module known to the controller.
    /// </summary>
    public class IoModule
    {
        #region PROPERTIES

        /// <summary>Module ID.</summary>
        public int ModuleID { get; set; }

        /// <summary>UD_ID of the module (6 bytes).</summary>
        public List<byte> UDID { get; set; }

        /// <summary>State of the module.</summary>
        public ModuleState State { get; set; }

        /// <summary>Physical channels of the module.</summary>
        public List<PhysicalChannel> PhysicalChannels { get; set; }

        #endregion PROPERTIES
    }
}
