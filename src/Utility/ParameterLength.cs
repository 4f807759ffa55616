namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Lengths in bytes of the fields and parameter values in a response.
    /// </summary>
    public enum ParameterLength
    {
        #region FRAME FIELDS

        /// <summary>Command code (UINT16).</summary>
        PARAM_COMMAND_CODE = 2,

        #endregion

        #region CONFIGURATION VERSION

        /// <summary>Configuration version counter.</summary>
        PARAM_CONFIG_VERSION_COUNTER = 2,

        /// <summary>Channel type of the configuration version.</summary>
        PARAM_CHANNEL_TYPE = 1,

        /// <summary>Channel ID of the configuration version.</summary>
        PARAM_CHANNEL_ID = 1,

        /// <summary>Firmware version: one byte per version part.</summary>
        PARAM_FIRMWARE_VERSION = 4,

        #endregion

        #region CCB PARAMETERS

        /// <summary>Audible alarm status.</summary>
        PARAM_AUDIBLE_ALARM_STATUS = 1,

        /// <summary>End door 1 active.</summary>
        PARAM_END_DOOR_01_ACTIVE = 1,

        /// <summary>End door 2 active.</summary>
        PARAM_END_DOOR_02_ACTIVE = 1,

        /// <summary>End devices.</summary>
        PARAM_END_DEVICES = 1,

        /// <summary>CCB timers.</summary>
        PARAM_CCB_TIMERS = 1,

        #endregion

        #region INTER MODULE RING PARAMETERS

        /// <summary>Ring initialisation status (also the length of the ring communication status).</summary>
        PARAM_INTER_MODULE_RING_INT_STATUS = 1,

        /// <summary>Number of initialised modules on the ring.</summary>
        PARAM_INTER_MODULE_RING_INT_NO_OF_MODULES = 1

        #endregion
    }
}
