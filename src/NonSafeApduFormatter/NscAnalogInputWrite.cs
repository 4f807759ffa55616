/*
 * Turns one channel parameter into request bytes for a device and reads that parameter's value
 * back out of the device's response. The constructor takes the request kind from the command
 * parameters and loads one of two inputs: parameter id/value pairs for a normal write, or bare
 * parameter ids. CreateApdu does its work in two steps. It first converts the loosely typed value
 * for the current ParameterID into a typed property, then appends the id byte and that property's
 * bytes to the shared ccbMessage. ParseResponseApdu slices the same parameter's field from the
 * response at CurrentParameterOffset, moves that cursor past the field and adds the decoded value
 * to ParameterValueList. Ids this class does not handle are passed to the base class in both
 * directions.
 */
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Link.Cob.LinkInterfaces;
    using Link.Cob.NonSafe.Utility;

    /// <summary>
    /// Writer and parser for the analog input parameters of a channel. The typed properties below
    /// are scratch state: CreateApdu fills only the one matching the current ParameterID and reads
    /// it back in the same call. ParseResponseApdu does not use these properties; it builds a fresh
    /// ParameterIdValue for each response.
    /// </summary>
    public class NscAnalogInputWrite : NscChannelParameterWrite
    {
        /// <summary>
        /// Character count the gas name is padded to before UTF-16 encoding. At two bytes per
        /// character this makes a 22-byte field on the wire, plus the id byte in front.
        /// </summary>
        private const int GASNAME_LENGTH = 11;
        /// <summary>
        /// Field device name width in characters. UTF-16 turns this into 62 bytes, the same size
        /// that CcbResponseStructLength.FIELDDEVICENAME must describe for the reply to parse at the
        /// right offset.
        /// </summary>
        private const int FIELD_DEVICE_NAME_LENGTH = 31;
        /// <summary>
        /// Gas unit width in characters, 12 bytes once UTF-16 encoded. ParseResponseApdu reads
        /// exactly 12 bytes for this parameter, so the two sizes must change together.
        /// </summary>
        private const int GASUNIT_LENGTH = 6;
        /// <summary>
        /// Sensor name width in characters, 62 bytes once UTF-16 encoded. ParseResponseApdu reads a
        /// literal 62 bytes for this parameter, so the two must stay equal.
        /// </summary>
        private const int SENSORNAME_lENGTH = 31;
        /// <summary>
        /// Id/value pairs for a WRITE_REQUEST, taken from the command parameters. CreateApdu looks
        /// up the entry whose ParameterId equals ParameterID. It is only assigned when the request
        /// kind is WRITE_REQUEST.
        /// </summary>
        private List<ParameterIdValue> paramValueList;
        /// <summary>
        /// Entry found in paramValueList for the current ParameterID. The triggered and threshold-3
        /// enable cases can overwrite its Value while normalizing "0" and "1" strings.
        /// </summary>
        private ParameterIdValue paramaValue;
        /// <summary>
        /// Request kind read once in the constructor. It decides which list is loaded there and
        /// which branch CreateApdu takes.
        /// </summary>
        private WriteRequestType writeReqType;
        /// <summary>
        /// Bare parameter ids, loaded for every request kind other than WRITE_REQUEST. CreateApdu
        /// writes them out only for WRITE_REQUEST_PARAMETERIDS, as one byte per id.
        /// </summary>
        private List<int> paramIdList;

        #region properties
        /// <summary>
        /// Written as a single raw byte, so the request value must convert to 0 through 255.
        /// Convert.ToByte throws OverflowException for anything larger, and CreateApdu logs that
        /// and rethrows it.
        /// </summary>
        protected byte CalibInterval { get; set; }

        protected bool CalibReminderEnabled { get; set; }

        /// <summary>
        /// This and the other float properties are serialized with BitConverter.GetBytes as four
        /// bytes in the host's byte order. Request values are parsed with the invariant culture, so
        /// "1.5" means one and a half on any machine.
        /// </summary>
        protected float CalibMinSpanGasConc { get; set; }

        protected float CalibMaxSpanGasConc { get; set; }

        protected float CalibDefaultSpanGasConc { get; set; }

        protected float CalibMinSpanSignal { get; set; }

        protected float CalibMaxSpanSignal { get; set; }

        protected float CalibMinZeroOffset { get; set; }

        protected float CalibMaxZeroOffset { get; set; }

        protected float SignalOverRangeLimit { get; set; }

        /// <summary>
        /// This and the other boolean properties go out as one byte, 1 for true and 0 for false,
        /// through Convert.ToByte(bool).
        /// </summary>
        protected bool SignalOverRangeLatched { get; set; }

        protected float SignalUnderRangeLimit { get; set; }

        protected bool SignalUnderRangeLatched { get; set; }

        protected float OverRangeFaultLimit { get; set; }

        protected bool OverRangeFaultLatched { get; set; }

        protected float UnderRangeFaultLimit { get; set; }

        protected bool UnderRangeFaultLatched { get; set; }

        /// <summary>
        /// An unsigned 16-bit value written as two bytes. For example, 300 (0x012C) becomes 2C 01
        /// on a little-endian host. Request values above 65535 make Convert.ToUInt16 throw.
        /// </summary>
        protected ushort FaultInhibitDelay { get; set; }

        protected bool FaultInhibitEnabled { get; set; }

        protected bool LtelAlarmEnabled { get; set; }

        protected float LtelAlarmThresholdLevel { get; set; }

        protected bool LtelAlarmLatched { get; set; }

        protected bool StelAlarmEnabled { get; set; }

        protected bool FullScaleExceededEnabled { get; set; }

        protected float StelAlarmThresholdLevel { get; set; }

        protected bool StelAlarmLatched { get; set; }

        /// <summary>
        /// A one-byte index. Its request value goes through Convert.ToByte, so it must be within 0
        /// through 255.
        /// </summary>
        protected byte StelTimeIntIndex { get; set; }

        protected bool RateAlarmEnabled { get; set; }

        /// <summary>
        /// Two-byte unsigned interval, filled and serialized the same way as FaultInhibitDelay.
        /// </summary>
        protected ushort RateAlarmInterval { get; set; }

        protected float RateAlarmThresholdLevel { get; set; }

        /// <summary>
        /// Filled only after "0" and "1" strings have been turned into integers, so that
        /// Convert.ToBoolean accepts them.
        /// </summary>
        protected bool RateAlarmTriggered { get; set; }

        protected bool RateAlarmLatched { get; set; }

        protected float ThresholdAlarmHysteresis { get; set; }

        protected bool ThresholdAlarm3Enabled { get; set; }

        protected float ThresholdAlarm3ThresholdLevel { get; set; }

        protected bool ThresholdAlarm3Triggered { get; set; }

        protected bool ThresholdAlarm3Latched { get; set; }

        protected bool ThresholdAlarm2Enabled { get; set; }

        protected float ThresholdAlarm2ThresholdLevel { get; set; }

        protected bool ThresholdAlarm2Triggered { get; set; }

        protected bool ThresholdAlarm2Latched { get; set; }

        protected bool ThresholdAlarm1Enabled { get; set; }

        protected float ThresholdAlarm1ThresholdLevel { get; set; }

        protected bool ThresholdAlarm1Triggered { get; set; }

        protected bool ThresholdAlarm1Latched { get; set; }

        protected byte DecimalPlaces { get; set; }

        protected float GasConcZeroSupprMax { get; set; }

        protected float GasConcZeroSupprMin { get; set; }

        /// <summary>
        /// Padded with NUL characters to GASUNIT_LENGTH in place during serialization, so after
        /// CreateApdu it holds the padded text rather than the caller's text.
        /// </summary>
        protected string GasUnit { get; set; }

        /// <summary>
        /// Padded in place to SENSORNAME_lENGTH before encoding. PadRight never shortens a string,
        /// so the 62-byte size holds only for names of at most 31 characters.
        /// </summary>
        protected string SensorName { get; set; }

        /// <summary>
        /// Padded in place to GASNAME_LENGTH before encoding. A name longer than 11 characters
        /// passes through PadRight unchanged and gives more than 22 bytes.
        /// </summary>
        protected string GasName { get; set; }

        /// <summary>
        /// Padded in place to FIELD_DEVICE_NAME_LENGTH before encoding, which gives 62 bytes for
        /// names of at most 31 characters.
        /// </summary>
        protected string FieldDeviceName { get; set; }

        protected float SignalRangeMax { get; set; }

        protected float SignalRangeMin { get; set; }

        protected float GasRangeMax { get; set; }

        protected float GasRangeMin { get; set; }

        protected bool PowerOnDelayEnable { get; set; }

        /// <summary>
        /// Set and written only for the MAXIMUM_ZERO_OFFSET id. CALIBRATION_MAXIMUM_ZERO_OFFSET
        /// uses CalibMaxZeroOffset, and the same split applies to the other uncalibrated and
        /// calibrated span and offset pairs.
        /// </summary>
        protected float MaximumZeroOffset { get; set; }

        protected float MinimumZeroOffset { get; set; }

        protected float MaximumSpanSignal { get; set; }

        protected float MinimumSpanSignal { get; set; }

        /// <summary>
        /// Hour and minute pair rebuilt for every LTEL_CLOCK_OFFSET write. Only the first byte of
        /// each BitConverter conversion is sent, so each part is one byte on the wire.
        /// </summary>
        protected ShiftTime ShiftTime { get; set; }
        #endregion properties

        /// <summary>
        /// Hands the provider to the base class, then reads the request kind and the matching input
        /// list from it. It expects a concrete DataProvider; any other IDataProvider makes the cast
        /// below throw InvalidCastException before any list is loaded.
        /// </summary>
        public NscAnalogInputWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The indexer used below belongs to DataProvider, which is why the interface is cast
            // down here.
            DataProvider data = (DataProvider)cmdParameters;
            // Starts with an empty entry so the field is set even before CreateApdu runs its
            // lookup.
            paramaValue = new ParameterIdValue();
            // The stored object must unbox to WriteRequestType; a value of another type throws
            // InvalidCastException here.
            this.writeReqType = (WriteRequestType)data[CcbCommandParameters.WRITEREQTYPE];

            // Only a plain write needs id/value pairs. Every other kind, including
            // WRITE_REQUEST_PARAMETERIDS, loads the id list instead.
            if (this.writeReqType == WriteRequestType.WRITE_REQUEST)
            {
                this.paramValueList = new List<ParameterIdValue>();
                // The entry under PARAMETER_ID_INFO must be a List<ParameterIdValue>. The list
                // object itself is kept, not a copy.
                this.paramValueList = (List<ParameterIdValue>)data[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                this.paramIdList = new List<int>();
                // The entry under PARAMETER_IDs must be a List<int>. Each int is later narrowed to
                // one byte, so ids must lie within 0 through 255.
                this.paramIdList = (List<int>)data[CcbCommandParameters.PARAMETER_IDs];
            }
        }

        /// <summary>
        /// Builds the request bytes for ParameterID and returns base.ccbMessage. A WRITE_REQUEST
        /// appends one id byte and then a value sized by type: 1 byte for bool or byte, 2 for
        /// ushort, 4 for float, a padded UTF-16 string, or hour and minute bytes. A
        /// WRITE_REQUEST_PARAMETERIDS appends one byte per listed id. Any other kind appends
        /// nothing. Any exception is logged with the parameter id and rethrown.
        /// </summary>
        public override List<byte> CreateApdu()
        {
            byte[] byteData;

            // Set per case from BitConverter or Encoding, then appended. Cases that write a single
            // byte skip it.
            byteData = null;


            // Wraps both the conversion and the serialization, so a bad request value and a bad
            // encoding are logged the same way.
            try
            {
                // Only this branch uses paramValueList. Under the other request kinds the list was
                // never loaded.
                if (this.writeReqType == WriteRequestType.WRITE_REQUEST)
                {
                    // Finds the first pair whose id equals the current ParameterID, so with
                    // duplicate ids the earliest one wins. The cases below read paramaValue.Value
                    // without checking whether a pair was found.
                    this.paramaValue = paramValueList.Find(x => x.ParameterId == this.ParameterID);

                    // First step: turn the untyped Value into the property for this id. A new
                    // parameter needs a case in both switches. Without the one here, the second
                    // switch writes the property's default value; without the one below, the id
                    // goes to the base class.
                    switch (this.ParameterID)
                    {
                        case NscDefines.CALIBRATION_INTERVAL:
                            // No format provider is given, so a string value is parsed with the
                            // current culture. For example, "12" gives 12 and "300" throws
                            // OverflowException.
                            this.CalibInterval = Convert.ToByte(paramaValue.Value);

                            break;
                        case NscDefines.CALIBRATION_MAXIMUM_SPAN:
                            // The invariant culture fixes '.' as the decimal separator, so "2.5"
                            // gives 2.5 even where the local culture uses a comma. A null Value
                            // converts to 0 instead of throwing.
                            this.CalibMaxSpanGasConc = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CALIBRATION_MAXIMUM_SPAN_SIGNAL:
                            this.CalibMaxSpanSignal = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CALIBRATION_MAXIMUM_ZERO_OFFSET:
                            this.CalibMaxZeroOffset = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CALIBRATION_MINIMUM_SPAN:
                            this.CalibMinSpanGasConc = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CALIBRATION_DEFAULT_SPAN:
                            this.CalibDefaultSpanGasConc = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CALIBRATION_MINIMUM_SPAN_SIGNAL:
                            this.CalibMinSpanSignal = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CALIBRATION_MINIMUM_ZERO_OFFSET:
                            this.CalibMinZeroOffset = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CALIBRATION_REMINDER:
                            // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the
                            // strings "True" and "False" in any case. A "0" or "1" string throws
                            // FormatException here, because this case does not normalize it.
                            this.CalibReminderEnabled = Convert.ToBoolean(paramaValue.Value);

                            break;

                        case NscDefines.DECIMAL_PLACES:
                            this.DecimalPlaces = Convert.ToByte(paramaValue.Value);

                            break;
                        case NscDefines.FAULT_INHIBIT_DELAY:
                            // Range 0 through 65535. A string such as "70000" throws
                            // OverflowException, and a null Value becomes 0.
                            this.FaultInhibitDelay = Convert.ToUInt16(paramaValue.Value);

                            break;
                        case NscDefines.FAULT_INHIBIT_ENABLE:
                            this.FaultInhibitEnabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.FIELD_DEVICE_NAME:
                            // ToString is called directly, so a null Value throws
                            // NullReferenceException here, unlike the numeric cases, which turn
                            // null into 0 or false.
                            this.FieldDeviceName = paramaValue.Value.ToString();

                            break;
                        case NscDefines.GAS_CONC_ZERO_SUPPRESS_MAX:
                            this.GasConcZeroSupprMax = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.GAS_CONC_ZERO_SUPPRESS_MIN:
                            this.GasConcZeroSupprMin = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.GAS_NAME:
                            this.GasName = paramaValue.Value.ToString();

                            break;
                        case NscDefines.SENSOR_NAME:
                            this.SensorName = paramaValue.Value.ToString();

                            break;
                        case NscDefines.GAS_UNIT:
                            this.GasUnit = paramaValue.Value.ToString();

                            break;
                        case NscDefines.SIGNAL_RANGE_MAX:
                            this.SignalRangeMax = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.SIGNAL_RANGE_MIN:
                            this.SignalRangeMin = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.GAS_RANGE_MAX:
                            this.GasRangeMax = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.GAS_RANGE_MIN:
                            this.GasRangeMin = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.MAXIMUM_ZERO_OFFSET:
                            this.MaximumZeroOffset = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.MINIMUM_ZERO_OFFSET:
                            this.MinimumZeroOffset = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.MAXIMUM_SPAN_SIGNAL:
                            this.MaximumSpanSignal = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.MINIMUM_SPAN_SIGNAL:
                            this.MinimumSpanSignal = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.CCB_ALARM1TYPE:
                            // The ALARM1 ids drive the Ltel properties: TYPE sets the latch flag,
                            // SETTING the enable flag and LEVEL the threshold.
                            this.LtelAlarmLatched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.CCB_ALARM1SETTING:
                            this.LtelAlarmEnabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.CCB_ALARM1LEVEL:
                            this.LtelAlarmThresholdLevel = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.FAULT_OVER_RANGE_LATCH:
                            this.OverRangeFaultLatched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.FAULT_OVER_RANGE_LIMIT:
                            this.OverRangeFaultLimit = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.RATE_ALARM_ENABLE:
                            this.RateAlarmEnabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.RATE_ALARM_INTERVAL:
                            this.RateAlarmInterval = Convert.ToUInt16(paramaValue.Value);

                            break;
                        case NscDefines.FULL_SCALE_EXCEEDED_STATUS:
                            this.FullScaleExceededEnabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.RATE_ALARM_LATCH:
                            this.RateAlarmLatched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.RATE_ALARM_LEVEL:
                            this.RateAlarmThresholdLevel = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        // The triggered flags may arrive as the strings "0" or "1".
                        case NscDefines.RATE_ALARM_TRIGGERED:

                            // "0" and "1" are replaced by the integers 0 and 1 because
                            // Convert.ToBoolean cannot parse those strings but maps integers by
                            // nonzero. Any other text is left for Convert.ToBoolean, so "True"
                            // still works and "yes" throws FormatException.
                            switch (paramaValue.Value.ToString())
                            {
                                case "0":
                                    paramaValue.Value = 0;
                                    break;
                                case "1":
                                    paramaValue.Value = 1;
                                    break;
                            }

                            // After normalization, "1" gives true and "0" gives false.
                            this.RateAlarmTriggered = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.SIGNAL_OVER_RANGE_LATCHED:
                            this.SignalOverRangeLatched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.SIGNAL_OVER_RANGE_LIMIT:
                            this.SignalOverRangeLimit = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.SIGNAL_UNDER_RANGE_LATCHED:
                            this.SignalUnderRangeLatched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.SIGNAL_UNDER_RANGE_LIMIT:
                            this.SignalUnderRangeLimit = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.STEL_ALARM_ENABLE:
                            this.StelAlarmEnabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.STEL_ALARM_LATCH:
                            this.StelAlarmLatched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.STEL_ALARM_LEVEL:
                            this.StelAlarmThresholdLevel = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.STEL_TIMEINTINDEX:
                            this.StelTimeIntIndex = Convert.ToByte(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_1_ALARM_ENABLE:
                            this.ThresholdAlarm1Enabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_1_ALARM_LATCH:
                            this.ThresholdAlarm1Latched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_1_ALARM_LEVEL:
                            this.ThresholdAlarm1ThresholdLevel = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.THRESHOLD_1_ALARM_TRIGGERED:

                            // Same normalization as for the rate alarm. Without it, a "1" string
                            // for this flag would throw FormatException.
                            switch (paramaValue.Value.ToString())
                            {
                                case "0":
                                    paramaValue.Value = 0;
                                    break;
                                case "1":
                                    paramaValue.Value = 1;
                                    break;
                            }

                            this.ThresholdAlarm1Triggered = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_2_ALARM_ENABLE:
                            this.ThresholdAlarm2Enabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_2_ALARM_LATCH:
                            this.ThresholdAlarm2Latched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_2_ALARM_LEVEL:
                            this.ThresholdAlarm2ThresholdLevel = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.THRESHOLD_2_ALARM_TRIGGERED:
                            switch (paramaValue.Value.ToString())
                            {
                                case "0":
                                    paramaValue.Value = 0;
                                    break;
                                case "1":
                                    paramaValue.Value = 1;
                                    break;
                            }
                            this.ThresholdAlarm2Triggered = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_3_ALARM_ENABLE:
                            // Of the enable flags, only threshold 3 normalizes "0" and "1"
                            // strings. The other enable cases accept bools, numbers, or "True" and
                            // "False".
                            switch (paramaValue.Value.ToString())
                            {
                                case "0":
                                    paramaValue.Value = 0;
                                    break;
                                case "1":
                                    paramaValue.Value = 1;
                                    break;
                            }
                            this.ThresholdAlarm3Enabled = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_3_ALARM_LATCH:
                            this.ThresholdAlarm3Latched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_3_ALARM_LEVEL:
                            this.ThresholdAlarm3ThresholdLevel = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.THRESHOLD_3_ALARM_TRIGGERED:
                            switch (paramaValue.Value.ToString())
                            {
                                case "0":
                                    paramaValue.Value = 0;
                                    break;
                                case "1":
                                    paramaValue.Value = 1;
                                    break;
                            }
                            this.ThresholdAlarm3Triggered = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.THRESHOLD_ALARM_HYSTERESIS:
                            this.ThresholdAlarmHysteresis = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.FAULT_UNDER_RANGE_LATCH:
                            this.UnderRangeFaultLatched = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.FAULT_UNDER_RANGE_LIMIT:
                            this.UnderRangeFaultLimit = Convert.ToSingle(paramaValue.Value, System.Globalization.CultureInfo.InvariantCulture);

                            break;
                        case NscDefines.POWER_ON_DELAY_ENABLE:
                            this.PowerOnDelayEnable = Convert.ToBoolean(paramaValue.Value);

                            break;
                        case NscDefines.LTEL_CLOCK_OFFSET:
                            // A new instance each time, so hour and minute from an earlier write
                            // cannot leak into this one.
                            this.ShiftTime = new ShiftTime();
                            // The type test is exact, so a subclass of ShiftTime falls through to
                            // the 6:00 branch. A null Value throws NullReferenceException on
                            // GetType.
                            if (paramaValue.Value.GetType() == typeof(string))
                            {
                                // Expects "hours:minutes". "07:30" splits into "07" and "30",
                                // giving Hour 7 and Minute 30. Text without a colon has no second
                                // element and throws IndexOutOfRangeException. Any parts after the
                                // second colon are ignored.
                                string[] time = paramaValue.Value.ToString().Split(new char[] { ':' });

                                this.ShiftTime.Hour = Convert.ToInt32(time[0]);
                                this.ShiftTime.Minute = Convert.ToInt32(time[1]);
                            }
                            else if (paramaValue.Value.GetType() == typeof(TimeSpan))
                            {
                                // Only the Hours and Minutes components are taken, so days and
                                // seconds are dropped. For example, a TimeSpan of 31 hours 15
                                // minutes gives Hour 7, Minute 15.
                                this.ShiftTime.Hour = ((TimeSpan)paramaValue.Value).Hours;

                                this.ShiftTime.Minute = ((TimeSpan)paramaValue.Value).Minutes;
                            }
                            else if (paramaValue.Value.GetType() == typeof(ShiftTime))
                            {
                                // Copies the values into the fresh instance rather than keeping
                                // the caller's object.
                                this.ShiftTime.Hour = ((ShiftTime)paramaValue.Value).Hour;

                                this.ShiftTime.Minute = ((ShiftTime)paramaValue.Value).Minute;
                            }
                            else
                            {
                                // Any other value type falls back to 6:00 instead of failing.
                                this.ShiftTime.Hour = 6;
                                this.ShiftTime.Minute = 0; ;
                            }

                            break;
                    }

                    // Second step: serialize. Every case first appends the id byte and then the
                    // payload, so the request for one parameter is id followed by value.
                    switch (this.ParameterID)
                    {
                        case NscDefines.SIGNAL_RANGE_MAX:
                            // Narrows the id to one byte; an id outside 0 through 255 throws
                            // OverflowException.
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // A float gives four bytes in host order. For example, 100.0f is
                            // 0x42C80000, sent as 00 00 C8 42 on a little-endian host, so the
                            // message grows by 5 bytes including the id.
                            byteData = BitConverter.GetBytes(this.SignalRangeMax);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.SIGNAL_RANGE_MIN:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.SignalRangeMin);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.GAS_RANGE_MAX:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.GasRangeMax);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.GAS_RANGE_MIN:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.GasRangeMin);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.MAXIMUM_ZERO_OFFSET:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.MaximumZeroOffset);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.MINIMUM_ZERO_OFFSET:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.MinimumZeroOffset);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.MAXIMUM_SPAN_SIGNAL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.MaximumSpanSignal);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.MINIMUM_SPAN_SIGNAL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.MinimumSpanSignal);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_INTERVAL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Already a byte, so it is appended without BitConverter.
                            this.ccbMessage.Add(this.CalibInterval);
                            break;
                        case NscDefines.CALIBRATION_MAXIMUM_SPAN:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.CalibMaxSpanGasConc);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_MAXIMUM_SPAN_SIGNAL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.CalibMaxSpanSignal);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_MAXIMUM_ZERO_OFFSET:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.CalibMaxZeroOffset);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_MINIMUM_SPAN:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.CalibMinSpanGasConc);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_DEFAULT_SPAN:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.CalibDefaultSpanGasConc);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_MINIMUM_SPAN_SIGNAL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.CalibMinSpanSignal);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_MINIMUM_ZERO_OFFSET:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.CalibMinZeroOffset);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CALIBRATION_REMINDER:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Convert.ToByte(bool) gives 1 for true and 0 for false.
                            this.ccbMessage.Add(Convert.ToByte(this.CalibReminderEnabled));
                            break;
                        case NscDefines.DECIMAL_PLACES:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(this.DecimalPlaces);
                            break;
                        case NscDefines.FAULT_INHIBIT_DELAY:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // GetBytes(ushort) gives two bytes, least significant first on a
                            // little-endian host. For example, 300 gives 2C 01.
                            byteData = BitConverter.GetBytes(this.FaultInhibitDelay);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.FAULT_INHIBIT_ENABLE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.FaultInhibitEnabled));
                            break;
                        case NscDefines.POWER_ON_DELAY_ENABLE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.PowerOnDelayEnable));
                            break;
                        case NscDefines.FIELD_DEVICE_NAME:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Pads with NUL characters up to 31 and stores the result back in the
                            // property. A 5-character name becomes 5 characters plus 26 NULs.
                            this.FieldDeviceName = this.FieldDeviceName.PadRight(NscAnalogInputWrite.FIELD_DEVICE_NAME_LENGTH, '\0');
                            // Encoding.Unicode is UTF-16 little-endian and GetBytes writes no
                            // byte-order mark, so 31 characters give exactly 62 bytes.
                            byteData = Encoding.Unicode.GetBytes(this.FieldDeviceName);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.GAS_CONC_ZERO_SUPPRESS_MAX:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.GasConcZeroSupprMax);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.GAS_CONC_ZERO_SUPPRESS_MIN:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.GasConcZeroSupprMin);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.GAS_NAME:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Example: "CO" becomes 'C','O' plus nine NULs, then the 22 bytes 43
                            // 00 4F 00 followed by 18 zero bytes, so 23 bytes are appended with
                            // the id.
                            this.GasName = this.GasName.PadRight(NscAnalogInputWrite.GASNAME_LENGTH, '\0');
                            byteData = Encoding.Unicode.GetBytes(this.GasName);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.GAS_UNIT:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Six characters give 12 bytes, the length ParseResponseApdu reads
                            // back for this id.
                            this.GasUnit = this.GasUnit.PadRight(NscAnalogInputWrite.GASUNIT_LENGTH, '\0');
                            byteData = Encoding.Unicode.GetBytes(this.GasUnit);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.SENSOR_NAME:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Thirty-one characters give 62 bytes, the length ParseResponseApdu
                            // reads back for this id.
                            this.SensorName = this.SensorName.PadRight(NscAnalogInputWrite.SENSORNAME_lENGTH, '\0');
                            byteData = Encoding.Unicode.GetBytes(this.SensorName);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.CCB_ALARM1TYPE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Sends the latch flag that the CCB_ALARM1TYPE id set in the first
                            // switch.
                            this.ccbMessage.Add(Convert.ToByte(this.LtelAlarmLatched));
                            break;
                        case NscDefines.CCB_ALARM1SETTING:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.LtelAlarmEnabled));
                            break;
                        case NscDefines.CCB_ALARM1LEVEL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.LtelAlarmThresholdLevel);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.FAULT_OVER_RANGE_LATCH:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.OverRangeFaultLatched));
                            break;
                        case NscDefines.FAULT_OVER_RANGE_LIMIT:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.OverRangeFaultLimit);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.RATE_ALARM_INTERVAL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Two bytes, encoded like the fault inhibit delay.
                            byteData = BitConverter.GetBytes(this.RateAlarmInterval);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.RATE_ALARM_ENABLE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.RateAlarmEnabled));
                            break;
                        case NscDefines.RATE_ALARM_LATCH:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.RateAlarmLatched));
                            break;
                        case NscDefines.RATE_ALARM_LEVEL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.RateAlarmThresholdLevel);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.RATE_ALARM_TRIGGERED:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // One byte, from the flag after the "0"/"1" normalization.
                            this.ccbMessage.Add(Convert.ToByte(this.RateAlarmTriggered));
                            break;
                        case NscDefines.SIGNAL_OVER_RANGE_LATCHED:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.SignalOverRangeLatched));
                            break;
                        case NscDefines.SIGNAL_OVER_RANGE_LIMIT:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.SignalOverRangeLimit);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.SIGNAL_UNDER_RANGE_LATCHED:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.SignalUnderRangeLatched));
                            break;
                        case NscDefines.SIGNAL_UNDER_RANGE_LIMIT:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.SignalUnderRangeLimit);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.STEL_ALARM_ENABLE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.StelAlarmEnabled));
                            break;
                        case NscDefines.FULL_SCALE_EXCEEDED_STATUS:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.FullScaleExceededEnabled));
                            break;
                        case NscDefines.STEL_ALARM_LATCH:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.StelAlarmLatched));
                            break;
                        case NscDefines.STEL_ALARM_LEVEL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.StelAlarmThresholdLevel);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.STEL_TIMEINTINDEX:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            // Already a byte; Convert.ToByte passes it through unchanged.
                            this.ccbMessage.Add(Convert.ToByte(this.StelTimeIntIndex));
                            break;
                        case NscDefines.THRESHOLD_1_ALARM_ENABLE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm1Enabled));
                            break;
                        case NscDefines.THRESHOLD_1_ALARM_LATCH:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm1Latched));
                            break;
                        case NscDefines.THRESHOLD_1_ALARM_LEVEL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.ThresholdAlarm1ThresholdLevel);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.THRESHOLD_1_ALARM_TRIGGERED:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm1Triggered));
                            break;
                        case NscDefines.THRESHOLD_2_ALARM_ENABLE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm2Enabled));
                            break;
                        case NscDefines.THRESHOLD_2_ALARM_LATCH:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm2Latched));
                            break;
                        case NscDefines.THRESHOLD_2_ALARM_LEVEL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.ThresholdAlarm2ThresholdLevel);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.THRESHOLD_2_ALARM_TRIGGERED:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm2Triggered));
                            break;
                        case NscDefines.THRESHOLD_3_ALARM_ENABLE:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm3Enabled));
                            break;
                        case NscDefines.THRESHOLD_3_ALARM_LATCH:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm3Latched));
                            break;
                        case NscDefines.THRESHOLD_3_ALARM_LEVEL:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.ThresholdAlarm3ThresholdLevel);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.THRESHOLD_3_ALARM_TRIGGERED:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.ThresholdAlarm3Triggered));
                            break;
                        case NscDefines.THRESHOLD_ALARM_HYSTERESIS:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.ThresholdAlarmHysteresis);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.FAULT_UNDER_RANGE_LATCH:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            this.ccbMessage.Add(Convert.ToByte(this.UnderRangeFaultLatched));
                            break;
                        case NscDefines.FAULT_UNDER_RANGE_LIMIT:
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));
                            byteData = BitConverter.GetBytes(this.UnderRangeFaultLimit);
                            this.ccbMessage.AddRange(byteData);
                            break;
                        case NscDefines.LTEL_CLOCK_OFFSET:
                            // The clock offset takes three bytes: id, hour, minute.
                            this.ccbMessage.Add(Convert.ToByte(this.ParameterID));

                            // Only byte 0 of the hour's bytes is sent, which on a little-endian
                            // host is the low-order byte. Hour 7 sends 0x07, and values above 255
                            // lose their higher bits.
                            byteData = BitConverter.GetBytes(this.ShiftTime.Hour);
                            this.ccbMessage.Add(byteData[0]);

                            // Minute is sent the same way. For example, "07:30" gives the bytes
                            // id, 0x07, 0x1E.
                            byteData = BitConverter.GetBytes(this.ShiftTime.Minute);
                            this.ccbMessage.Add(byteData[0]);
                            break;
                        default:
                            // Lets the base class serialize ids this class does not know. Its
                            // return value is ignored, and this method still returns
                            // base.ccbMessage.
                            base.CreateApdu();
                            break;

                    }

                }
                else if (this.writeReqType == WriteRequestType.WRITE_REQUEST_PARAMETERIDS)
                {
                    // Writes the ids in list order with no values. For example, [5, 12] appends 05
                    // 0C. An empty list appends nothing.
                    for (int count = 0; count < this.paramIdList.Count; count++)
                    {
                        // Convert.ToByte(int) throws OverflowException for negative ids or ids
                        // above 255, which ends the request through the catch below.
                        ccbMessage.Add(Convert.ToByte(this.paramIdList[count]));
                    }
                }

            }
            catch (Exception ex)
            {
                // Logs the failing id before the exception detail, so the trace shows which
                // parameter's value could not be converted.
                LinkTraceLog.WriteLine("Parsing Error!!!! " + this.ParameterID.ToString());
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // A bare throw keeps the original stack trace. The caller receives the exception
                // and gets no partial message back.
                throw;
            }

            // Returns the base class's list, the same one every case appended to, so bytes from
            // earlier calls stay in it unless the base clears them.
            return base.ccbMessage;

        }

        /// <summary>
        /// Decodes this parameter's field from the response starting at CurrentParameterOffset. It
        /// then moves the offset by the field length, valid or not, and adds one ParameterIdValue
        /// to ParameterValueList. A handled id returns true. Unknown ids are passed to the base
        /// class. Any exception, such as a response too short for the field, returns false and
        /// stores STATUS_BUFFER_TOOSMALL as the response code.
        /// </summary>
        public override Boolean ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {

            byte[] byteData;
            int result;

            // Set to true only on the handled paths; it stays false if an exception interrupts a
            // case.
            bool status = false;

            try
            {
                // Created on each call, so every parsed parameter adds its own entry to
                // ParameterValueList.
                var data = new ParameterIdValue();

                // Filled only when ExtractBoolEnum returns 0 or 1. Any other result leaves this
                // enum at its zero value, and that value is stored.
                BooleanResponseCodes responseValue = default(BooleanResponseCodes);
                // Tags the entry with the id being parsed, so callers can match values to
                // parameters in ParameterValueList.
                data.ParameterId = this.ParameterID;
                int intValue;
                ShiftTime shifttime;
                // Each case reads a field of fixed length. The lengths of all parameters in one
                // response must be right, because a wrong length shifts every later field.
                switch (this.ParameterID)
                {
                    case NscDefines.CALIBRATION_INTERVAL:
                        {
                            status = true;
                            // List.GetRange throws ArgumentException when fewer than the requested
                            // bytes remain after the offset. The catch reports that as
                            // STATUS_BUFFER_TOOSMALL.
                            byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBINTERVAL).ToArray();
                            // ExtractBoolEnum screens the raw field. A result equal to
                            // INVALID_PARAMETER_VALUE means the device gave no usable value.
                            if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                            {
                                // The first byte of the field is taken as the interval.
                                data.Value = Convert.ToByte(byteData[0]);
                            }
                            else
                            {
                                // An empty string marks a parameter that has no value, so callers
                                // must handle a string where they would otherwise get a number.
                                data.Value = string.Empty;
                            }
                            // Moved past the field even when it was invalid, so the next parse
                            // starts at the next field rather than inside this one.
                            this.CurrentParameterOffset += CcbResponseStructLength.CALIBINTERVAL;
                            // ParameterValueList keeps collecting across calls; this method only
                            // appends to it.
                            this.ParameterValueList.Add(data);
                        }

                        break;
                    case NscDefines.CALIBRATION_MAXIMUM_SPAN:
                        {
                            status = true;
                            byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBMAXSPANGASCONC).ToArray();
                            if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                            {
                                // ExtractFloat decodes the field's bytes into a float.
                                data.Value = ResponseParser.ExtractFloat(byteData);
                            }
                            else
                            {
                                data.Value = string.Empty;
                            }
                            this.CurrentParameterOffset += CcbResponseStructLength.CALIBMAXSPANGASCONC;
                            this.ParameterValueList.Add(data);
                        }

                        break;
                    case NscDefines.CALIBRATION_MAXIMUM_SPAN_SIGNAL:
                        {
                            status = true;
                            byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBMAXSPANSIGNAL).ToArray();
                            if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                            {
                                data.Value = ResponseParser.ExtractFloat(byteData);
                            }
                            else
                            {
                                data.Value = string.Empty;
                            }
                            this.CurrentParameterOffset += CcbResponseStructLength.CALIBMAXSPANSIGNAL;
                            this.ParameterValueList.Add(data);
                        }

                        break;
                    case NscDefines.CALIBRATION_MAXIMUM_ZERO_OFFSET:
                        {
                            status = true;
                            byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBMAXZEROOFFSET).ToArray();
                            if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                            {
                                data.Value = ResponseParser.ExtractFloat(byteData);
                            }
                            else
                            {
                                data.Value = string.Empty;
                            }
                            this.CurrentParameterOffset += CcbResponseStructLength.CALIBMAXZEROOFFSET;
                            this.ParameterValueList.Add(data);
                        }

                        break;
                    case NscDefines.CALIBRATION_MINIMUM_SPAN:
                        {
                            status = true;
                            byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBMINSPANGASCONC).ToArray();
                            if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                            {
                                data.Value = ResponseParser.ExtractFloat(byteData);
                            }
                            else
                            {
                                data.Value = string.Empty;
                            }
                            this.CurrentParameterOffset += CcbResponseStructLength.CALIBMINSPANGASCONC;
                            this.ParameterValueList.Add(data);
                        }

                        break;
                    case NscDefines.CALIBRATION_DEFAULT_SPAN:
                        {
                            status = true;
                            byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBDEFAULTSPANGASCONC).ToArray();
                            if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                            {
                                data.Value = ResponseParser.ExtractFloat(byteData);
                            }
                            else
                            {
                                data.Value = string.Empty;
                            }
                            this.CurrentParameterOffset += CcbResponseStructLength.CALIBDEFAULTSPANGASCONC;
                            this.ParameterValueList.Add(data);
                        }

                        break;
                    // Same steps as the braced cases above: slice, screen, decode, advance,
                    // record.
                    case NscDefines.CALIBRATION_MINIMUM_SPAN_SIGNAL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBMINSPANSIGNAL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.CALIBMINSPANSIGNAL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.CALIBRATION_REMINDER:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CALIBREMINDER).ToArray();

                        // The raw flag is read first and mapped to a response code below.
                        result = ResponseParser.ExtractBoolEnum(byteData);
                        {
                            // On this enable-style flag, 0 maps to NumericReplyTrue and 1 to
                            // NumericReplyFalse. No check against INVALID_PARAMETER_VALUE happens
                            // here; any other result keeps the default code.
                            if (result == 0)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyTrue;
                            }
                            else if (result == 1)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyFalse;
                            }
                            
                        }                        

                        // The stored value is a BooleanResponseCodes value, not a bool, so callers
                        // read the named reply.
                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.CALIBREMINDER;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.DECIMAL_PLACES:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.DECIMALPLACES).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = Convert.ToByte(byteData[0]);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.DECIMALPLACES;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.MAXIMUM_ZERO_OFFSET:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.MAXIMUMZEROOFFSET).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.MAXIMUMZEROOFFSET;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.MINIMUM_ZERO_OFFSET:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.MINIMUMZEROOFFSET).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.MINIMUMZEROOFFSET;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.MAXIMUM_SPAN_SIGNAL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.MAXIMUMSPANSIGNAL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.MAXIMUMSPANSIGNAL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.MINIMUM_SPAN_SIGNAL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.MINIMUMSPANSIGNAL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.MINIMUMSPANSIGNAL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FAULT_INHIBIT_DELAY:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FAULTINHIBITDELAY).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            // The value is decoded as a 32-bit int and then narrowed.
                            // Convert.ToUInt16 throws OverflowException for negative values or
                            // values above 65535, and the catch reports that as
                            // STATUS_BUFFER_TOOSMALL.
                            intValue = ResponseParser.ExtractInt32(byteData);
                            data.Value = Convert.ToUInt16(intValue);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.FAULTINHIBITDELAY;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FAULT_INHIBIT_ENABLE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FAULTINHIBITENABLE).ToArray();

                        // Mapped like the calibration reminder: 0 gives NumericReplyTrue, 1 gives
                        // NumericReplyFalse.
                        result = ResponseParser.ExtractBoolEnum(byteData);
                    {
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTrue;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyFalse;
                        }
                        
                    }
                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.FAULTINHIBITENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FIELD_DEVICE_NAME:
                        {
                            byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FIELDDEVICENAME).ToArray();
                            if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                            {
                                // ExtractString decodes the name from the field, which must be
                                // FIELDDEVICENAME bytes long to match the 62 bytes the write
                                // sends.
                                data.Value = ResponseParser.ExtractString(byteData);
                            }
                            else
                            {
                                data.Value = string.Empty;
                            }
                            status = true;
                            this.CurrentParameterOffset += CcbResponseStructLength.FIELDDEVICENAME;
                            this.ParameterValueList.Add(data);
                            break;
                        }
                    case NscDefines.GAS_CONC_ZERO_SUPPRESS_MAX:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.GASCONCZEROSUPPRMAX).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.GASCONCZEROSUPPRMAX;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.GAS_CONC_ZERO_SUPPRESS_MIN:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.GASCONCZEROSUPPRMIN).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.GASCONCZEROSUPPRMIN;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.GAS_NAME:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.GASNAME).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            // Gas names are decoded the same way, from a field of GASNAME bytes.
                            data.Value = ResponseParser.ExtractString(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.GASNAME;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.GAS_RANGE_MIN:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.GASRANGEMIN).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.GASRANGEMIN;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.GAS_RANGE_MAX:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.GASRANGEMAX).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.GASRANGEMAX;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.SIGNAL_RANGE_MIN:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.SIGNALRANGEMIN).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.SIGNALRANGEMIN;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.SIGNAL_RANGE_MAX:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.SIGNALRANGEMAX).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.SIGNALRANGEMAX;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.GAS_UNIT:
                        // Twelve bytes, six UTF-16 characters, the same width CreateApdu pads the
                        // unit to. If the field is short, GetRange throws.
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, 12).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractString(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        // Moves the offset by the same literal 12 that was read. For example, an
                        // offset of 4 reads bytes 4 through 15 and ends at 16.
                        this.CurrentParameterOffset += 12;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.CCB_ALARM1TYPE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CCBALARM1TYPE).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        // Latch flags use their own mapping: 0 gives NumericReplyLatched, 1 gives
                        // NumericReplyNonLatched.
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.CCBALARM1TYPE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.CCB_ALARM1SETTING:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CCBALARM1SETTING).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        // The alarm 1 setting is an enable flag, so it uses the true/false mapping
                        // rather than the latch one.
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTrue;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyFalse;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.CCBALARM1SETTING;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.CCB_ALARM1LEVEL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.CCBALARM1LEVEL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.CCBALARM1LEVEL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.STEL_TIMEINTINDEX:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.STELTIMEINTINDEX).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            // A one-byte index, read like the calibration interval.
                            data.Value = Convert.ToByte(byteData[0]);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.STELTIMEINTINDEX;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FAULT_OVER_RANGE_LATCH:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FAULTOVERRANGELATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.FAULTOVERRANGELATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FAULT_OVER_RANGE_LIMIT:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FAULTOVERRANGELIMIT).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.FAULTOVERRANGELIMIT;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.LTEL_CLOCK_OFFSET:
                        
                        // No length constant or validity screen is used here. The two bytes are
                        // read directly from the list.
                        shifttime = new ShiftTime();
                        // The hour is read at the offset, and the post-increment moves the offset
                        // one byte. An offset at or past the end throws
                        // ArgumentOutOfRangeException, which the catch reports.
                        shifttime.Hour = Convert.ToInt32(spiResponse[this.CurrentParameterOffset++]);
                        // The minute is read at the next byte without moving the offset again.
                        shifttime.Minute = Convert.ToInt32(spiResponse[this.CurrentParameterOffset]);

                        data.Value = shifttime;
                        status = true;
                        // Together with the post-increment above, this moves the offset two bytes
                        // in total. For example, an offset of 10 reads hour at 10 and minute at
                        // 11, then ends at 12.
                        this.CurrentParameterOffset += 1;
                        this.ParameterValueList.Add(data);
                        break;
                    // Only parsed here. CreateApdu has no case for this id, so a write of it goes
                    // to the base class.
                    case NscDefines.PRE_ALARM:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.PREALARM).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);

                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.PREALARM;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FULL_SCALE_EXCEEDED_STATUS:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FULLSCALEEXCEEDEDENABLE).ToArray();

                        // The full-scale flag uses the true/false mapping: 0 gives
                        // NumericReplyTrue.
                        result = ResponseParser.ExtractBoolEnum(byteData);
                        {
                            if (result == 0)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyTrue;
                            }
                            else if (result == 1)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyFalse;
                            }
                        }
                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.FULLSCALEEXCEEDEDENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.POWER_ON_DELAY_ENABLE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.POWERONDELAYENABLE).ToArray();

                        // Power-on delay uses the true/false mapping as well.
                        result = ResponseParser.ExtractBoolEnum(byteData);
                        {
                            if (result == 0)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyTrue;
                            }
                            else if (result == 1)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyFalse;
                            }
                        }
                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.POWERONDELAYENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.RATE_ALARM_INTERVAL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.RATEALARMINTERVAL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            // The interval is narrowed from an int to a ushort, like the fault
                            // inhibit delay, with the same overflow path.
                            intValue = ResponseParser.ExtractInt32(byteData);
                            data.Value = Convert.ToUInt16(intValue);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.RATEALARMINTERVAL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.RATE_ALARM_ENABLE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.RATEALARMENABLE).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        {
                            if (result == 0)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyTrue;
                            }
                            else if (result == 1)
                            {
                                responseValue = BooleanResponseCodes.NumericReplyFalse;
                            }
                        }
                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.RATEALARMENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.RATE_ALARM_LATCH:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.RATEALARMLATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.RATEALARMLATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.RATE_ALARM_LEVEL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.RATEALARMLEVEL).ToArray();
                        // This float is stored without the INVALID_PARAMETER_VALUE screen, so an
                        // invalid field is decoded as a number instead of becoming an empty
                        // string.
                        data.Value = ResponseParser.ExtractFloat(byteData);
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.RATEALARMLEVEL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.RATE_ALARM_TRIGGERED:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.RATEALARMTRIGGERED).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        // Triggered flags map 0 to NumericReplyTriggered and 1 to
                        // NumericReplyNotTriggered.
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTriggered;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNotTriggered;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.RATEALARMTRIGGERED;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.SENSOR_NAME:
                        // A literal 62 bytes, the same as the 31 UTF-16 characters written for the
                        // sensor name.
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, 62).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractString(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        // Moves the offset by the same 62 bytes read above.
                        this.CurrentParameterOffset += 62;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.SIGNAL_OVER_RANGE_LATCHED:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.SIGNALOVERRANGELATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        // Latch mapping again: 0 gives Latched and 1 gives NonLatched.
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.SIGNALOVERRANGELATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.SIGNAL_OVER_RANGE_LIMIT:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.SIGNALOVERRANGELIMIT).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.SIGNALOVERRANGELIMIT;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.SIGNAL_UNDER_RANGE_LATCHED:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.SIGNALUNDERRANGELATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.SIGNALUNDERRANGELATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.SIGNAL_UNDER_RANGE_LIMIT:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.SIGNALUNDERRANGELIMIT).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.SIGNALUNDERRANGELIMIT;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.STEL_ALARM_ENABLE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.STELALARMENABLE).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        // STEL enable uses the true/false mapping.
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTrue;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyFalse;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.STELALARMENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.STEL_ALARM_LATCH:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.STELALARMLATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.STELALARMLATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.STEL_ALARM_LEVEL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.STELALARMLEVEL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.STELALARMLEVEL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_1_ALARM_ENABLE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD1ALARMENABLE).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        // Each threshold alarm has three flag fields. Enable uses the true/false
                        // mapping, latch uses latched/non-latched and triggered uses
                        // triggered/not-triggered.
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTrue;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyFalse;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD1ALARMENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_1_ALARM_LATCH:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD1ALARMLATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD1ALARMLATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_1_ALARM_LEVEL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD1ALARMLEVEL).ToArray();
                        // Threshold levels are screened and decoded as floats, like the other
                        // limits.
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD1ALARMLEVEL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_1_ALARM_TRIGGERED:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD1ALARMTRIGGERED).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTriggered;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNotTriggered;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD1ALARMTRIGGERED;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_2_ALARM_ENABLE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD2ALARMENABLE).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTrue;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyFalse;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD2ALARMENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_2_ALARM_LATCH:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD2ALARMLATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD2ALARMLATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_2_ALARM_LEVEL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD2ALARMLEVEL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD2ALARMLEVEL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_2_ALARM_TRIGGERED:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD2ALARMTRIGGERED).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTriggered;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNotTriggered;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD2ALARMTRIGGERED;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_3_ALARM_ENABLE:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD3ALARMENABLE).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTrue;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyFalse;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD3ALARMENABLE;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_3_ALARM_LATCH:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD3ALARMLATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD3ALARMLATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_3_ALARM_LEVEL:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD3ALARMLEVEL).ToArray();
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD3ALARMLEVEL;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_3_ALARM_TRIGGERED:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLD3ALARMTRIGGERED).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyTriggered;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNotTriggered;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLD3ALARMTRIGGERED;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.THRESHOLD_ALARM_HYSTERESIS:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.THRESHOLDALARMHYSTERESIS).ToArray();
                        // Hysteresis is a float with the usual screen; an invalid field gives an
                        // empty string.
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.THRESHOLDALARMHYSTERESIS;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FAULT_UNDER_RANGE_LATCH:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FAULTUNDERRANGELATCH).ToArray();

                        result = ResponseParser.ExtractBoolEnum(byteData);
                        // Under-range fault latch uses the latched/non-latched mapping.
                        if (result == 0)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyLatched;
                        }
                        else if (result == 1)
                        {
                            responseValue = BooleanResponseCodes.NumericReplyNonLatched;
                        }

                        data.Value = responseValue;
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.FAULTUNDERRANGELATCH;
                        this.ParameterValueList.Add(data);
                        break;
                    case NscDefines.FAULT_UNDER_RANGE_LIMIT:
                        byteData = spiResponse.GetRange(this.CurrentParameterOffset, CcbResponseStructLength.FAULTUNDERRANGELIMIT).ToArray();
                        // Under-range fault limit is a float with the usual screen, like the
                        // over-range limit.
                        if (ResponseParser.ExtractBoolEnum(byteData) != AIUConstants.INVALID_PARAMETER_VALUE)
                        {
                            data.Value = ResponseParser.ExtractFloat(byteData);
                        }
                        else
                        {
                            data.Value = string.Empty;
                        }
                        status = true;
                        this.CurrentParameterOffset += CcbResponseStructLength.FAULTUNDERRANGELIMIT;
                        this.ParameterValueList.Add(data);
                        break;
                    default:
                        // Ids this class does not handle go to the base parser, which gets the
                        // same buffer and responseData, and its status is returned.
                        status = base.ParseResponseApdu(spiResponse, ref responseData);

                        break;
                }
            }
            catch (Exception nscEx)
            {

                // Logs only the message and stack trace. Unlike CreateApdu, this does not rethrow,
                // so the failure reaches callers only through the return value and the response
                // code.
                LinkTraceLog.WriteLine(nscEx.Message + nscEx.StackTrace);
                status = false;
                // Every exception, whether a short buffer, an overflow or a bad index, is reported
                // with this one code.
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)BooleanResponseCodes.STATUS_BUFFER_TOOSMALL;
            }

            // True when a case completed, false after an exception, or whatever the base class
            // returned for an unhandled id.
            return status;
        }

    }

}
