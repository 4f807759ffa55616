using System.Collections.Generic;

namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Session details returned by the open, kill and close session commands.
    /// </summary>
    public class ObjectDetailsForSessionManager
    {
        #region SESSION PROPERTIES

        /// <summary>Result code of the session command.</summary>
        public int ResponseCode { get; set; }

        /// <summary>Session ID.</summary>
        public byte SessionId { get; set; }

        /// <summary>Application ID (4 bytes).</summary>
        public List<byte> ApplicationId { get; set; }

        /// <summary>UD_ID of the active master CCB (6 bytes).</summary>
        public List<byte> ActiveMasterCcbUdId { get; set; }

        /// <summary>Access level of the logged in user.</summary>
        public byte UserAccessLevel { get; set; }

        /// <summary>Name of the logged in user (UTF-16 bytes).</summary>
        public List<byte> UserName { get; set; }

        /// <summary>Source address.</summary>
        public byte SourceAddress { get; set; }

        #endregion SESSION PROPERTIES

        #region CONFIGURATION VERSION PROPERTIES

        /// <summary>Name of the user who wrote the configuration (UTF-16 bytes).</summary>
        public List<byte> ConfigVersionUserName { get; set; }

        /// <summary>Time stamp of the configuration (7 bytes).</summary>
        public List<byte> ConfigVersionTimeStamp { get; set; }

        /// <summary>Configuration version counter (2 bytes).</summary>
        public List<byte> ConfigVersionCounter { get; set; }

        /// <summary>Channel type of the configuration version.</summary>
        public byte ConfigVersionChannelType { get; set; }

        /// <summary>Channel ID of the configuration version.</summary>
        public byte ConfigVersionChannelId { get; set; }

        #endregion CONFIGURATION VERSION PROPERTIES
    }
}
