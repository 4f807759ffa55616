using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Module ID assigned to a module, with the module's UD_ID.
    /// </summary>
    public class ModuleDetails
    {
        #region PROPERTIES

        /// <summary>Module ID.</summary>
        public byte ID { get; set; }

        /// <summary>UD_ID of the module (6 bytes).</summary>
        public List<byte> UDID { get; set; }

        #endregion PROPERTIES
    }
}
