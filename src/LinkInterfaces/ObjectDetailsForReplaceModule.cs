using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Result of replacing a module.
    /// </summary>
    public class ObjectDetailsForReplaceModule
    {
        #region PROPERTIES

        /// <summary>Result reported for the replaced module.</summary>
        public byte ResponseResult { get; set; }

        /// <summary>UD_ID of the module being replaced (6 bytes).</summary>
        public List<byte> CurrentModuleUdId { get; set; }

        /// <summary>UD_ID of the replacing module (6 bytes).</summary>
        public List<byte> NewModuleUdID { get; set; }

        /// <summary>Module ID.</summary>
        public byte ModuleID { get; set; }

        #endregion PROPERTIES
    }
}
