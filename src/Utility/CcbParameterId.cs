namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of a 4-20 mA analog input channel (AIM 4-20 mA).
    /// </summary>
    public enum CcbParameterId
    {
        #region INPUT

        /// <summary>Enable device (1 byte, boolean).</summary>
        ENABLE_DEVICE = 0x55,

        /// <summary>Input sensor range, source or sink (1 byte).</summary>
        AIM_4_20MA_INPUT_SENSOR_RANGE = 0x56,

        /// <summary>Sensor high limit, value at 20 mA (float).</summary>
        SENSOR_HIGH_LIMIT = 0x57,

        /// <summary>Sensor low limit, value at 4 mA (float).</summary>
        SENSOR_LOW_LIMIT = 0x58,

        #endregion INPUT

        #region ALGORITHM

        /// <summary>Algorithm delayed (1 byte, boolean).</summary>
        ALGORITHM_DELAY = 0x59,

        /// <summary>Algorithm title (21 UTF-16 characters).</summary>
        ALGORITHM_TITLE = 0x5A,

        /// <summary>High set point (float).</summary>
        HIGH_SET_POINT = 0x5B,

        /// <summary>Low set point (float).</summary>
        LOW_SET_POINT = 0x5C,

        /// <summary>Enable algorithm (1 byte, boolean).</summary>
        ENABLE_ALGORITHM = 0x5D,

        /// <summary>Trigger time delay (1 byte).</summary>
        TRIGGER_TIME_DELAY = 0x5E,

        #endregion ALGORITHM

        #region ALARM MAX

        /// <summary>Alarm max delayed (1 byte, boolean).</summary>
        DELAYED_ALARM_MAX = 0x5F,

        /// <summary>Alarm max title (21 UTF-16 characters).</summary>
        ALARM_MAX_TITLE = 0x60,

        /// <summary>Alarm max set level, the upper limit (float).</summary>
        ALARM_MAX_SET_LEVEL = 0x61,

        /// <summary>Alarm max reset level, the lower limit (float).</summary>
        ALARM_MAX_RESET_LEVEL = 0x62,

        /// <summary>Enable alarm max (1 byte, boolean).</summary>
        ENABLE_ALARM_MAX = 0x63,

        /// <summary>Alarm max delay (1 byte).</summary>
        ALARM_MAX_DELAY = 0x64,

        #endregion ALARM MAX

        #region ALARM MIN

        /// <summary>Alarm min delayed (1 byte, boolean).</summary>
        DELAYED_ALARM_MIN = 0x65,

        /// <summary>Alarm min title (21 UTF-16 characters).</summary>
        ALARM_MIN_TITLE = 0x66,

        /// <summary>Alarm min set level, the lower limit (float).</summary>
        ALARM_MIN_SET_LEVEL = 0x67,

        /// <summary>Alarm min reset level, the upper limit (float).</summary>
        ALARM_MIN_RESET_LEVEL = 0x68,

        /// <summary>Enable alarm min (1 byte, boolean).</summary>
        ENABLE_ALARM_MIN = 0x69,

        /// <summary>Alarm min delay (1 byte).</summary>
        ALARM_MIN_DELAY = 0x6A,

        #endregion ALARM MIN

        #region HIGH TOLERANCE 1

        /// <summary>High tolerance 1 delayed (1 byte, boolean).</summary>
        DELAYED_HIGH_TOLERANCE_1 = 0x6B,

        /// <summary>High tolerance 1 title (21 UTF-16 characters).</summary>
        HIGH_TOLERANCE_1_TITLE = 0x6C,

        /// <summary>High tolerance 1 reset level, the lower limit (float).</summary>
        HIGH_TOLERANCE_1_RESET_LEVEL = 0x6D,

        /// <summary>High tolerance 1 set level, the upper limit (float).</summary>
        HIGH_TOLERANCE_1_SET_LEVEL = 0x6E,

        /// <summary>Enable high tolerance 1 (1 byte, boolean).</summary>
        ENABLE_HIGH_TOLERANCE_1 = 0x6F,

        /// <summary>High tolerance 1 delay (1 byte).</summary>
        HIGH_TOLERANCE_1_DELAY = 0x70,

        #endregion HIGH TOLERANCE 1

        #region HIGH TOLERANCE 2

        /// <summary>High tolerance 2 delayed (1 byte, boolean).</summary>
        DELAYED_HIGH_TOLERANCE_2 = 0x71,

        /// <summary>High tolerance 2 title (21 UTF-16 characters).</summary>
        HIGH_TOLERANCE_2_TITLE = 0x72,

        /// <summary>High tolerance 2 set level, the upper limit (float).</summary>
        HIGH_TOLERANCE_2_SET_LEVEL = 0x73,

        /// <summary>High tolerance 2 reset level, the lower limit (float).</summary>
        HIGH_TOLERANCE_2_RESET_LEVEL = 0x74,

        /// <summary>Enable high tolerance 2 (1 byte, boolean).</summary>
        ENABLE_HIGH_TOLERANCE_2 = 0x75,

        /// <summary>High tolerance 2 delay (1 byte).</summary>
        HIGH_TOLERANCE_2_DELAY = 0x76

        #endregion HIGH TOLERANCE 2
    }
}
