namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs, result codes and flag values of the NSC digital output module (DOM) write.
    /// </summary>
    public static class NscConstants
    {
        #region RESULT CODES

        /// <summary>
        /// Result code of a write the module accepted; the next byte is the number of wait cycles
        /// before the result can be fetched.
        /// </summary>
        public const int RESPONSE_COMMAND_SUCCESSFUL = 1;

        /// <summary>
        /// Result code of a write whose result follows: parameter count, two bytes, then the parameters.
        /// </summary>
        public const int RESPONSE_COMMAND_INPROGRESS = 0;

        #endregion RESULT CODES

        #region FLAG VALUES

        /// <summary>Value of a one byte flag that is set.</summary>
        public const int TRUE_VALUE = 1;

        /// <summary>Value of a one byte flag that is cleared.</summary>
        public const int FALSE_VALUE = 0;

        #endregion FLAG VALUES

        #region PARAMETER IDS

        /// <summary>Thermal overload check enabled (one byte flag).</summary>
        public const int PARAM_ENABLE_THERMAL_OVERLOAD = 1;

        /// <summary>Out of range check enabled (one byte flag).</summary>
        public const int PARAM_ENABLE_OUT_OF_RANGE = 2;

        /// <summary>Channel enable state (one byte).</summary>
        public const int PARAM_CHANNEL_ENABLE_STATE = 3;

        /// <summary>On delay time (one byte).</summary>
        public const int PARAM_ON_TO_DELAY_TIME = 4;

        /// <summary>Off delay time (one byte).</summary>
        public const int PARAM_OFF_TO_DELAY_TIME = 5;

        /// <summary>Channel mode (one byte).</summary>
        public const int PARAM_CHANNEL_MODE = 6;

        /// <summary>Minimum hold time (one byte).</summary>
        public const int PARAM_MIN_HOLD_TIME = 7;

        /// <summary>Diagnostic on delay time (one byte).</summary>
        public const int PARAM_DIAGNOSTIC_ON_TO_DELAY_TIME = 8;

        /// <summary>Diagnostic off delay time (one byte).</summary>
        public const int PARAM_DIAGNOSTIC_OFF_DELAY_TIME = 9;

        /// <summary>Channels switched on for the ground fault test (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_ON_FOR_GROUND_FAULT_TEST = 10;

        /// <summary>Channels switched on for the out of range test (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_ON_FOR_OUTOFRANGE_TEST = 11;

        /// <summary>Channels switched on for the overload test (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_ON_FOR_OVERLOAD_TEST = 12;

        /// <summary>Channels switched on for the open load test (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_ON_FOR_OPEN_LOAD_TEST = 13;

        /// <summary>Channels checked for voltage drop (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_FOR_VOLTAGE_DROP = 14;

        /// <summary>Channels switched on for the over temperature test (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_ON_FOR_OVERTEMP_TEST = 15;

        /// <summary>Channels switched on when a fuse adapter is present (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_ON_FOR_FUSE_ADAPTER_PRESENT = 16;

        /// <summary>Channels checked for short circuit (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_FOR_SHORTCIRCUIT = 17;

        /// <summary>Channels checked for inrush current (64 channel bit field).</summary>
        public const int PARAM_CHANNELS_FOR_INRUSH = 18;

        /// <summary>Maximum output current of the channel (one byte).</summary>
        public const int PARAM_CHANNEL_OUTPUT_MAX_CURRENT = 19;

        /// <summary>Hold time (minutes, seconds).</summary>
        public const int PARAM_HOLD_TIME = 20;

        /// <summary>Requested delay (minutes, seconds).</summary>
        public const int PARAM_DELAY_REQ = 21;

        #endregion PARAMETER IDS
    }
}
