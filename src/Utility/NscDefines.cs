namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs of an analog input (gas detector) channel.
    /// </summary>
    /// <remarks>
    /// The IDs follow the channel details (1-9), the channel objects (10-74) and the
    /// 4-20 mA parameters (0x55-0x76), so no switch of a derived or base formatter
    /// takes one of them for another parameter.
    /// </remarks>
    public static class NscDefines
    {
        #region CALIBRATION

        /// <summary>Calibration interval (byte).</summary>
        public const int CALIBRATION_INTERVAL = 119;

        /// <summary>Calibration maximum span gas concentration (float).</summary>
        public const int CALIBRATION_MAXIMUM_SPAN = 120;

        /// <summary>Calibration maximum span signal (float).</summary>
        public const int CALIBRATION_MAXIMUM_SPAN_SIGNAL = 121;

        /// <summary>Calibration maximum zero offset (float).</summary>
        public const int CALIBRATION_MAXIMUM_ZERO_OFFSET = 122;

        /// <summary>Calibration minimum span gas concentration (float).</summary>
        public const int CALIBRATION_MINIMUM_SPAN = 123;

        /// <summary>Calibration default span gas concentration (float).</summary>
        public const int CALIBRATION_DEFAULT_SPAN = 124;

        /// <summary>Calibration minimum span signal (float).</summary>
        public const int CALIBRATION_MINIMUM_SPAN_SIGNAL = 125;

        /// <summary>Calibration minimum zero offset (float).</summary>
        public const int CALIBRATION_MINIMUM_ZERO_OFFSET = 126;

        /// <summary>Calibration reminder enabled (flag).</summary>
        public const int CALIBRATION_REMINDER = 127;

        #endregion CALIBRATION

        #region DEVICE

        /// <summary>Decimal places (byte).</summary>
        public const int DECIMAL_PLACES = 128;

        /// <summary>Fault inhibit delay (UInt16).</summary>
        public const int FAULT_INHIBIT_DELAY = 129;

        /// <summary>Fault inhibit enabled (flag).</summary>
        public const int FAULT_INHIBIT_ENABLE = 130;

        /// <summary>Field device name (31 UTF-16 characters).</summary>
        public const int FIELD_DEVICE_NAME = 131;

        /// <summary>Gas concentration zero suppression maximum (float).</summary>
        public const int GAS_CONC_ZERO_SUPPRESS_MAX = 132;

        /// <summary>Gas concentration zero suppression minimum (float).</summary>
        public const int GAS_CONC_ZERO_SUPPRESS_MIN = 133;

        /// <summary>Gas name (11 UTF-16 characters).</summary>
        public const int GAS_NAME = 134;

        /// <summary>Sensor name (31 UTF-16 characters).</summary>
        public const int SENSOR_NAME = 135;

        /// <summary>Gas unit (6 UTF-16 characters).</summary>
        public const int GAS_UNIT = 136;

        /// <summary>Signal range maximum (float).</summary>
        public const int SIGNAL_RANGE_MAX = 137;

        /// <summary>Signal range minimum (float).</summary>
        public const int SIGNAL_RANGE_MIN = 138;

        /// <summary>Gas range maximum (float).</summary>
        public const int GAS_RANGE_MAX = 139;

        /// <summary>Gas range minimum (float).</summary>
        public const int GAS_RANGE_MIN = 140;

        /// <summary>Maximum zero offset (float).</summary>
        public const int MAXIMUM_ZERO_OFFSET = 141;

        /// <summary>Minimum zero offset (float).</summary>
        public const int MINIMUM_ZERO_OFFSET = 142;

        /// <summary>Maximum span signal (float).</summary>
        public const int MAXIMUM_SPAN_SIGNAL = 143;

        /// <summary>Minimum span signal (float).</summary>
        public const int MINIMUM_SPAN_SIGNAL = 144;

        #endregion DEVICE

        #region LTEL ALARM

        /// <summary>LTEL alarm latched (flag).</summary>
        public const int CCB_ALARM1TYPE = 145;

        /// <summary>LTEL alarm enabled (flag).</summary>
        public const int CCB_ALARM1SETTING = 146;

        /// <summary>LTEL alarm threshold level (float).</summary>
        public const int CCB_ALARM1LEVEL = 147;

        #endregion LTEL ALARM

        #region FAULTS AND RATE ALARM

        /// <summary>Over range fault latched (flag).</summary>
        public const int FAULT_OVER_RANGE_LATCH = 148;

        /// <summary>Over range fault limit (float).</summary>
        public const int FAULT_OVER_RANGE_LIMIT = 149;

        /// <summary>Rate alarm enabled (flag).</summary>
        public const int RATE_ALARM_ENABLE = 150;

        /// <summary>Rate alarm interval (UInt16).</summary>
        public const int RATE_ALARM_INTERVAL = 151;

        /// <summary>Full scale exceeded enabled (flag).</summary>
        public const int FULL_SCALE_EXCEEDED_STATUS = 152;

        /// <summary>Rate alarm latched (flag).</summary>
        public const int RATE_ALARM_LATCH = 153;

        /// <summary>Rate alarm threshold level (float).</summary>
        public const int RATE_ALARM_LEVEL = 154;

        /// <summary>Rate alarm triggered (flag).</summary>
        public const int RATE_ALARM_TRIGGERED = 155;

        /// <summary>Signal over range latched (flag).</summary>
        public const int SIGNAL_OVER_RANGE_LATCHED = 156;

        /// <summary>Signal over range limit (float).</summary>
        public const int SIGNAL_OVER_RANGE_LIMIT = 157;

        /// <summary>Signal under range latched (flag).</summary>
        public const int SIGNAL_UNDER_RANGE_LATCHED = 158;

        /// <summary>Signal under range limit (float).</summary>
        public const int SIGNAL_UNDER_RANGE_LIMIT = 159;

        #endregion FAULTS AND RATE ALARM

        #region STEL ALARM

        /// <summary>STEL alarm enabled (flag).</summary>
        public const int STEL_ALARM_ENABLE = 160;

        /// <summary>STEL alarm latched (flag).</summary>
        public const int STEL_ALARM_LATCH = 161;

        /// <summary>STEL alarm threshold level (float).</summary>
        public const int STEL_ALARM_LEVEL = 162;

        /// <summary>STEL time interval index (byte).</summary>
        public const int STEL_TIMEINTINDEX = 163;

        #endregion STEL ALARM

        #region THRESHOLD ALARMS

        /// <summary>Threshold alarm 1 enabled (flag).</summary>
        public const int THRESHOLD_1_ALARM_ENABLE = 164;

        /// <summary>Threshold alarm 1 latched (flag).</summary>
        public const int THRESHOLD_1_ALARM_LATCH = 165;

        /// <summary>Threshold alarm 1 level (float).</summary>
        public const int THRESHOLD_1_ALARM_LEVEL = 166;

        /// <summary>Threshold alarm 1 triggered (flag).</summary>
        public const int THRESHOLD_1_ALARM_TRIGGERED = 167;

        /// <summary>Threshold alarm 2 enabled (flag).</summary>
        public const int THRESHOLD_2_ALARM_ENABLE = 168;

        /// <summary>Threshold alarm 2 latched (flag).</summary>
        public const int THRESHOLD_2_ALARM_LATCH = 169;

        /// <summary>Threshold alarm 2 level (float).</summary>
        public const int THRESHOLD_2_ALARM_LEVEL = 170;

        /// <summary>Threshold alarm 2 triggered (flag).</summary>
        public const int THRESHOLD_2_ALARM_TRIGGERED = 171;

        /// <summary>Threshold alarm 3 enabled (flag).</summary>
        public const int THRESHOLD_3_ALARM_ENABLE = 172;

        /// <summary>Threshold alarm 3 latched (flag).</summary>
        public const int THRESHOLD_3_ALARM_LATCH = 173;

        /// <summary>Threshold alarm 3 level (float).</summary>
        public const int THRESHOLD_3_ALARM_LEVEL = 174;

        /// <summary>Threshold alarm 3 triggered (flag).</summary>
        public const int THRESHOLD_3_ALARM_TRIGGERED = 175;

        /// <summary>Threshold alarm hysteresis (float).</summary>
        public const int THRESHOLD_ALARM_HYSTERESIS = 176;

        #endregion THRESHOLD ALARMS

        #region OTHER

        /// <summary>Under range fault latched (flag).</summary>
        public const int FAULT_UNDER_RANGE_LATCH = 177;

        /// <summary>Under range fault limit (float).</summary>
        public const int FAULT_UNDER_RANGE_LIMIT = 178;

        /// <summary>Power-on delay enabled (flag).</summary>
        public const int POWER_ON_DELAY_ENABLE = 179;

        /// <summary>LTEL clock offset, the shift start time (hour byte, minute byte).</summary>
        public const int LTEL_CLOCK_OFFSET = 180;

        /// <summary>Pre-alarm level (float).</summary>
        public const int PRE_ALARM = 181;

        #endregion OTHER
    }
}
