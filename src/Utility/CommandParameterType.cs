namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of the channel parameters common to all channels and of the digital output
    /// (DO) channel parameters.
    /// </summary>
    public enum CommandParameterType
    {
        #region CHANNEL PARAMETERS

        /// <summary>Device name (62 bytes, 31 UTF-16 characters).</summary>
        DEVICE_NAME,

        /// <summary>Device UUID (42 bytes, 21 UTF-16 characters).</summary>
        DEVICE_UUID,

        /// <summary>Brightness level of the LED display (one byte).</summary>
        DISPLAY_BRIGHTNESS_LEVEL_LED,

        /// <summary>Expiry time of the override mode (two bytes).</summary>
        OVERRIDE_MODE_EXPIRE_TIME,

        /// <summary>Maximum number of fault logs in override mode (one byte).</summary>
        OVERRIDE_MAX_FAULT_LOGS,

        /// <summary>Override state on startup (one byte flag).</summary>
        OVERRIDE_STATE_ON_STARTUP,

        /// <summary>Fault logging enabled (one byte flag).</summary>
        FAULT_LOGGING_ENABLED,

        #endregion

        #region DIGITAL OUTPUT PARAMETERS

        /// <summary>Channels of the SCOM (64 channel bit field).</summary>
        SCOM_CHANNEL_ID_DO,

        /// <summary>Number of SCOM channels.</summary>
        SCOM_NUM_OF_CHANNELS_DO,

        /// <summary>SCOM channels of the module (64 channel bit field).</summary>
        SCOM_CHANNEL_ID_MODULE_DO,

        /// <summary>Number of SCOM channels of the module.</summary>
        SCOM_NUM_OF_CHANNELS_MODULE_DO,

        /// <summary>Safety channels of the module (64 channel bit field).</summary>
        SAFETY_CHANNEL_ID_MODULE_DO,

        /// <summary>Number of safety channels of the module.</summary>
        SAFETY_NUM_OF_CHANNELS_MODULE_DO,

        /// <summary>Safe timeout value.</summary>
        SAFE_TIMEOUT_VALUE_DO,

        /// <summary>Safety channels under pulse test (64 channel bit field).</summary>
        SAFETY_CHANNEL_ID_PULSE_TEST_DO,

        /// <summary>Number of safety channels under pulse test.</summary>
        SAFETY_NUM_OF_CHANNELS_PULSE_TEST_DO,

        /// <summary>Pulse test interval.</summary>
        PULSE_TEST_INTERVAL_DO,

        /// <summary>Safety channels with a pulse error (64 channel bit field).</summary>
        SAFETY_CHANNEL_ID_PULSE_ERROR_DO,

        /// <summary>Safety FR enabled (one byte flag).</summary>
        DO_SAFETY_FR_ENABLED_DO,

        /// <summary>Safety FR channels (64 channel bit field).</summary>
        SAFETY_CHANNEL_ID_FR_DO,

        /// <summary>Number of safety FR channels.</summary>
        SAFETY_NUM_OF_CHANNELS_FR_DO,

        /// <summary>Safe timeout enabled (one byte flag).</summary>
        SAFE_TIMEOUT_ENABLED_DO,

        /// <summary>Safety channels with a timeout (64 channel bit field).</summary>
        SAFETY_CHANNEL_ID_TIMEOUT_DO,

        /// <summary>Number of safety channels with a timeout.</summary>
        SAFETY_NUM_OF_CHANNELS_TIMEOUT_DO,

        /// <summary>Safety R channels (64 channel bit field).</summary>
        SAFETY_CHANNEL_ID_R_DO,

        /// <summary>Number of safety R channels.</summary>
        SAFETY_NUM_OF_CHANNELS_R_DO

        #endregion
    }
}
