/*
 * Builds and decodes the byte messages that write parameters of a 4–20 mA analog input module,
 * extending NscAnalogInputWrite. The constructor reads the write request type from the command's
 * DataProvider and keeps either a list of ID/value pairs or a bare list of IDs. CreateApdu turns
 * that list, in list order, into an ID byte followed by a value whose encoding depends on the
 * parameter: one byte for flags, the sensor range and delays, four BitConverter bytes for floats,
 * and NUL-padded UTF-16 text for titles. ParseResponseApdu checks the CRC and response code,
 * passes the data section through two DiverseUtility calls, and walks the rebuilt message entry by
 * entry, moving CurrentParameterOffset past each value and collecting ParameterIdValue results
 * into responseData. IDs this class does not handle go to the base class in both directions, with
 * ParameterID set first.
 */
#region DLL imports...
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;
using System.Linq;
using System.Resources;
using System.Globalization;
#endregion DLL imports...
 
 
/// <summary>
/// Namespace declaration...
/// </summary>
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Class for formating  4-20mA Write commands...
    /// </summary>   
    public class NscAim4_20mWrite : NscAnalogInputWrite
    {      
        /// <summary>
        /// Member variable cmdDetails Declaration...
        /// </summary> 
        DataProvider cmdDetails;

        /// <summary>
        /// Member variable ParamValues Declaration...
        /// </summary> 
        List<ParameterIdValue> paramValues;
        
        /// <summary>
        /// Member variable writeReqType Declaration...
        /// </summary> 
        WriteRequestType writeReqType;
 
        /// <summary>
        /// Member variable paramIdList Declaration...
        /// </summary> 
        List<int> paramIdList;

        /// <summary>
        /// Member variable channelSource_Sink Declaration...
        /// </summary> 
        ChannelOrientation channelSource_Sink ;

        /// <summary>
        /// Member variable ChannelSource_Sink Declaration...
        /// </summary> 
        protected ChannelOrientation ChannelSource_Sink
        {
            get { return channelSource_Sink; }
            // In this class the setter is called only from the AIM_4_20MA_INPUT_SENSOR_RANGE case
            // of CreateApdu, so after a build the property holds the sensor range most recently
            // encoded, or its default if no such entry was present.
            set { channelSource_Sink = value; }
        }

        /// <summary>
        /// Construcor for initializing and setting CmdParameter...
        /// </summary>
        /// <param name="cmdParameters"></param>
        public NscAim4_20mWrite(IDataProvider cmdParameters): base(cmdParameters)
        {
            // The base constructor has already run with the same provider by this point. The cast
            // to the concrete DataProvider gives access to its indexer; an IDataProvider of any
            // other class throws InvalidCastException here and no formatter is created.
            cmdDetails = (DataProvider)cmdParameters;
            // The request type is read once and cached, so changing WRITEREQTYPE in the provider
            // after construction does not change which branch CreateApdu takes.
            writeReqType = (WriteRequestType)cmdDetails[CcbCommandParameters.WRITEREQTYPE];
            // Only one of the two lists is loaded. PARAM_WITH_VALUE fills paramValues and leaves
            // paramIdList null; every other request type fills paramIdList and leaves paramValues
            // null. CreateApdu must therefore read the list that matches writeReqType, or it meets
            // a null reference.
            if (writeReqType == WriteRequestType.PARAM_WITH_VALUE)
            {
                paramValues = new List<ParameterIdValue>();
                // The stored object must be a List<ParameterIdValue> or the cast throws
                // InvalidCastException. If the provider holds null under PARAMETER_ID_INFO, the
                // cast succeeds and CreateApdu fails later at paramValues.Count, where the
                // exception is logged and rethrown.
                paramValues = (List<ParameterIdValue>)cmdDetails[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                paramIdList = new List<int>();
                // The stored object must be a List<int>; each integer later becomes exactly one
                // byte of the message, so values outside 0 to 255 fail when the message is built,
                // not here.
                paramIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
            }    
        }

        /// <summary>
        /// This Method is responsible for creating NSC Message of AIM-4-20mWrite...
        /// </summary>
        /// <returns>List of bytes</returns>
        public override List<byte> CreateApdu()
        {
            // Any exception while building, such as an ID or value that does not fit in a byte, a
            // string that cannot be parsed as a number, or a null list, is logged with the current
            // ParameterID and rethrown. The caller therefore never receives a half-built message
            // from this method.
            try
            {
                // Each call starts from an empty list, so calling CreateApdu twice gives two
                // separate messages instead of one with the bytes repeated.
                ccbMessage = new List<byte>();
                // Each pair becomes its ID byte followed at once by its value bytes, with no
                // count, length or separator between entries. For example, a SENSOR_LOW_LIMIT
                // entry with Value "12.5" adds its ID byte and then 00 00 48 41 on a little-endian
                // machine.
                if (writeReqType == WriteRequestType.PARAM_WITH_VALUE)
                {
                    // Bytes are emitted in the order the caller placed the pairs in the list;
                    // nothing here sorts them or removes duplicate IDs, so an ID listed twice is
                    // encoded twice.
                    for (int paramIter = 0; paramIter < paramValues.Count; paramIter++)
                    {
                        // The ID is stored in the shared ParameterID property before encoding, so
                        // the catch block can report which entry failed and the base class has it
                        // when the default case calls NscAnalogInputWrite.CreateApdu.
                        this.ParameterID = paramValues[paramIter].ParameterId;
                        
                        switch (ParameterID)
                        {
                            // The value is converted to int, cast to ChannelOrientation, stored in
                            // ChannelSource_Sink and then emitted as one byte. A Value of "2" thus
                            // becomes byte 02; a number that does not fit in a byte throws
                            // OverflowException in Convert.ToByte.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.AIM_4_20MA_INPUT_SENSOR_RANGE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                this.ChannelSource_Sink = (ChannelOrientation)Convert.ToInt32(paramValues[paramIter].Value); 
                                ccbMessage.Add(Convert.ToByte(this.ChannelSource_Sink));
                                break;
                            
                            // Enable flags take one byte after the ID, 01 for true and 00 for
                            // false.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_DEVICE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                // Convert.ToBoolean accepts the strings "True" and "False" but
                                // throws FormatException on "0" and "1", so those two strings are
                                // first replaced in the entry's Value by the integers 0 and 1,
                                // which it maps to false and true. Other values, such as a bool,
                                // an int or "True", are left as they are.
                                switch(paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                // Convert.ToByte of a bool gives 1 or 0. So "1", 1, true and
                                // "True" all give byte 01, an integer such as 5 also gives 01
                                // because any nonzero number is true, and a string such as "yes"
                                // throws FormatException.
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;
                            
                            // Floats are parsed with the invariant culture, so "12.5" means twelve
                            // and a half whatever the machine's regional settings.
                            // BitConverter.GetBytes writes the four IEEE 754 bytes in the
                            // machine's byte order: 12.5 is 0x41480000 and is sent as 00 00 48 41
                            // on little-endian hardware.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.SENSOR_LOW_LIMIT:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));
                                break;

                            // Uses the same four-byte invariant-culture float encoding as the low
                            // limit. Nothing here checks that the high limit exceeds the low limit
                            // or that both appear in the same message.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.SENSOR_HIGH_LIMIT:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));                                
                                break;

                            // Uses the same "0"/"1" normalisation and single flag byte as
                            // ENABLE_DEVICE.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_ALGORITHM:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;

                            // Although the name reads like a duration, this is encoded as a
                            // one-byte flag, not a count. The response side decodes the same ID as
                            // delayed or not delayed.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALGORITHM_DELAY:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;
                            
                            // Delays take one unsigned byte, so only 0 to 255 fit: 30 becomes 1E,
                            // while 300 or -1 throws OverflowException. A string such as "30" is
                            // parsed as a number first, and a double such as 29.5 is rounded to
                            // the nearest even value, 30.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.TRIGGER_TIME_DELAY:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[paramIter].Value));
                                break;

                            // Set points use the same invariant-culture four-byte float encoding
                            // as the sensor limits; no range check is made against those limits.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_SET_POINT:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                    CultureInfo.InvariantCulture)));
                                break;

                            // Encoded like HIGH_SET_POINT: the ID byte followed by four float
                            // bytes in machine byte order.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.LOW_SET_POINT:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                    CultureInfo.InvariantCulture)));                                
                                break;

                            // Titles are UTF-16 little-endian, two bytes per character, padded
                            // with NUL characters up to STATUS_TEXT_LENGTH characters. For "Hi",
                            // the bytes start 48 00 69 00 and continue with 00 00 pairs. A string
                            // already longer than that length is sent in full rather than cut.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALGORITHM_TITLE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(Encoding.Unicode.GetBytes(
                                    paramValues[paramIter].Value.ToString().PadRight(
                                        (int)CcbParameterLength.STATUS_TEXT_LENGTH, '\0')));
                                break;
                            
                            // One flag byte after the ID, after the same "0"/"1" normalisation
                            // described for ENABLE_DEVICE.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_ALARM_MAX:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));                                
                                break;

                            // Another flag byte; the response side reads this ID back as delayed
                            // or not delayed rather than on or off.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_ALARM_MAX:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));                                
                                break;

                            // One unsigned byte, with the same 0 to 255 limit and
                            // OverflowException outside it as TRIGGER_TIME_DELAY.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_DELAY:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[paramIter].Value));
                                break;

                            // The reset level is four float bytes; nothing here relates it to
                            // ALARM_MAX_SET_LEVEL.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_RESET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));                                
                                break;

                            // Four invariant-culture float bytes, in the same form as the reset
                            // level above.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_SET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));                                
                                break;

                            // Same NUL-padded UTF-16 encoding as ALGORITHM_TITLE.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_TITLE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(Encoding.Unicode.GetBytes(
                                    paramValues[paramIter].Value.ToString().PadRight(
                                        (int)CcbParameterLength.STATUS_TEXT_LENGTH, '\0')));
                                break;

                            // The minimum-alarm group below mirrors the maximum-alarm group: flag
                            // bytes for enable and delayed, one byte for the delay, four bytes for
                            // each level and padded UTF-16 for the title.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_ALARM_MIN:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;

                            // A flag byte, with "0"/"1" turned into integers first so
                            // Convert.ToBoolean accepts them.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_ALARM_MIN:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;

                            // One unsigned byte, so only values from 0 to 255 can be encoded.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_DELAY:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[paramIter].Value));
                                break;

                            // Four float bytes parsed with the invariant culture.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_RESET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));
                                break;

                            // Four float bytes, in the same form as the reset level above.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_SET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));
                                break;

                            // Padded UTF-16 text, two bytes per character.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_TITLE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(Encoding.Unicode.GetBytes(
                                   paramValues[paramIter].Value.ToString().PadRight(
                                        (int)CcbParameterLength.STATUS_TEXT_LENGTH, '\0')));
                                break;

                            // Tolerance band 1 uses the same encodings as the alarm groups: enable
                            // and delayed flags, a one-byte delay, two four-byte levels and a
                            // padded title.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_HIGH_TOLERANCE_1:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;

                            // A flag byte; the stored Value is changed to an integer when it was
                            // the string "0" or "1".
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_HIGH_TOLERANCE_1:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;

                            // One unsigned byte; values outside 0 to 255 end in the rethrow below.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_DELAY:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[paramIter].Value));
                                break;

                            // Four float bytes parsed with the invariant culture.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_RESET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));                                
                                break;

                            // Four float bytes, in the same form as the reset level.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_SET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));                                
                                break;

                            // Padded UTF-16 title, like the other title parameters.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_TITLE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(Encoding.Unicode.GetBytes(
                                    paramValues[paramIter].Value.ToString().PadRight(
                                        (int)CcbParameterLength.STATUS_TEXT_LENGTH, '\0')));                                
                                break;

                            // Tolerance band 2 repeats the band 1 encodings under its own IDs.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_HIGH_TOLERANCE_2:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;

                            // A flag byte after the same "0"/"1" normalisation.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_HIGH_TOLERANCE_2:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                switch (paramValues[paramIter].Value.ToString())
                                {
                                    case "0":
                                        paramValues[paramIter].Value = 0;
                                        break;
                                    case "1":
                                        paramValues[paramIter].Value = 1;
                                        break;
                                    default:
                                        break;
                                }
                                ccbMessage.Add(Convert.ToByte(Convert.ToBoolean(paramValues[paramIter].Value)));
                                break;

                            // One unsigned byte for the delay.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_DELAY:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(paramValues[paramIter].Value));
                                break;

                            // Four float bytes parsed with the invariant culture.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_RESET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));                                
                                break;

                            // Four float bytes, in the same form as the reset level.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_SET_LEVEL:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(
                                    BitConverter.GetBytes(Convert.ToSingle(paramValues[paramIter].Value,
                                        CultureInfo.InvariantCulture)));                                
                                break;

                            // Padded UTF-16 title.
                            case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_TITLE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.AddRange(Encoding.Unicode.GetBytes(
                                    paramValues[paramIter].Value.ToString().PadRight(
                                        (int)CcbParameterLength.STATUS_TEXT_LENGTH, '\0')));
                                break;

                            // For an ID not handled above, NscAnalogInputWrite.CreateApdu is
                            // called with ParameterID already set to that ID. Its returned list is
                            // not used here, and this method itself adds no ID byte for such an
                            // entry.
                            default:
                                base.CreateApdu();
                                break;

                        }

                    }

                }
                else if (writeReqType == WriteRequestType.PARAM_WITH_OUT_VALUE)
                {
                    // Only the IDs are sent, one byte each in list order: IDs 5 and 12 give 05 0C.
                    // An ID above 255 throws OverflowException. A request type that matches
                    // neither branch leaves the message empty.
                    for (int paramIter = 0; paramIter < paramIdList.Count; paramIter++)
                    {
                        ccbMessage.Add(Convert.ToByte(paramIdList[paramIter]));
                    }

                }
                
              }
                catch(Exception ex)
                {
                    // ParameterID names the entry being encoded when the exception occurred. In
                    // the ID-only branch it is not updated by this method, so it may show an ID
                    // from earlier use.
                    LinkTraceLog.WriteLine("Parsing Error Parameter ID - " + ParameterID.ToString());
                    LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                    // A bare throw rethrows the original exception with its stack trace intact, so
                    // callers see the real cause, such as an OverflowException or FormatException.
                    throw;
                }
            // This line is reached only when no exception occurred; the list is returned as built,
            // possibly empty.
            return ccbMessage;
        }


        /// <summary>
        /// This Method is responsible for parsing NSC message
        /// </summary>
        /// <param name="spiResponse">NSC Response</param>
        /// <param name="responseData">Response Data for Requested Command</param>
        /// <returns></returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            //local var 
            byte[] rawData = null;
            // retVal stays false unless the CRC check passes and the response code is zero; after
            // that, a base parse in the default case can still set it to false.
            bool retVal = false;
            int conditionId = 0;
            Int32 parameterCount = 0, offset = 0;
            // One booleanResponse is shared by every entry in the loop. A flag byte that decodes
            // to something other than 0 or 1 therefore keeps the previous flag entry's result, or
            // this initial new BooleanResponseCodes() value for the first one.
            BooleanResponseCodes booleanResponse = new BooleanResponseCodes();
            #region Parsing...
            try
            {
                // The command name is recorded before any check, so it is present in responseData
                // even when the CRC check or parsing fails.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.AIM_4_20mWrite;
                // The result list is replaced on every call, so entries from an earlier response
                // are not mixed into this one.
                ParameterValueList = new List<ParameterIdValue>();
                // The CRC is checked over the whole raw response before any field is read; if it
                // fails, nothing else is parsed.
                if (CRC.VerifyCRC32(spiResponse))
                {
                    // offset starts at the response-code position and is then moved forward with
                    // pre-increments to reach the count and the two header bytes that follow.
                    offset = (int)DataFrameOffset.RESPONSE_CODE_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse.ElementAt(offset));
                    // Zero means the device accepted the request. Any other code is handed back
                    // unchanged as CMD_RESPONSE_CODE.
                    if (ResponseCode == 0)
                    {
                        retVal = true;
                        // This takes the data between field 4 and the trailing CRC; the count is
                        // the total length minus the field-4 offset and CRC_SIZE. A 20-byte
                        // response with a field-4 offset of 4 and a 4-byte CRC gives indices 4 to
                        // 15, which is 12 bytes. A shorter response gives a negative count, and
                        // GetRange throws into the catch below.
                        IList<Byte>  dataWithoutCRCBytes = spiResponse.GetRange(FieldOffsetValues.OFFSET_FIELD4, spiResponse.Count - (FieldOffsetValues.OFFSET_FIELD4 + CcbCommandParameters.CRC_SIZE));

                        // The data bytes go through DiverseUtility.exculsiveOR and then
                        // DiverseUtility.reverseByteArray, in that order. The offsets used in the
                        // loop refer to the bytes after both calls, not to the raw response.
                        dataWithoutCRCBytes = DiverseUtility.exculsiveOR(dataWithoutCRCBytes.ToArray());
                        dataWithoutCRCBytes = DiverseUtility.reverseByteArray(dataWithoutCRCBytes.ToArray());
                        // message holds the unchanged header up to field 4, followed by the
                        // transformed data without the CRC. Header positions keep their original
                        // indices, and every later read uses message rather than spiResponse.
                        List<Byte> message = spiResponse.GetRange(0, FieldOffsetValues.OFFSET_FIELD4);
                        message.AddRange(dataWithoutCRCBytes);
                        // The byte after the response code gives the number of parameter entries.
                        // The loop trusts that count, so a count larger than the data present
                        // makes GetRange throw.
                        parameterCount = Convert.ToInt32(message[++offset]);
                        // The next two header bytes are stepped over; each conversion here only
                        // serves to move offset forward, one byte at a time.
                        Convert.ToInt32(message[++offset]);
                        Convert.ToInt32(message[++offset]);
                        // Each entry is an ID byte followed by a value whose width depends on the
                        // ID: 1 byte for flags and delays, 4 for floats and 42 for titles.
                        for (int ctr = 0; ctr < parameterCount; ctr++)
                        {
                            ParameterIdValue paramValue = new ParameterIdValue();
                            // Only the first entry takes its start from offset. Each later entry
                            // begins wherever the previous case left CurrentParameterOffset, so a
                            // wrong width in one case shifts every entry after it.
                            if (ctr == 0)
                            {
                                CurrentParameterOffset = ++offset;
                            }
                            // The ID is one byte, and the post-increment moves
                            // CurrentParameterOffset onto the first value byte.
                            paramValue.ParameterId = Convert.ToInt32(message[CurrentParameterOffset++]);
                            this.ParameterID = paramValue.ParameterId;
                            switch (this.ParameterID)
                            {
                                // The sensor range is read back as a one-byte sensor-fault state
                                // rather than a ChannelOrientation: 0 maps to
                                // ALARM_SENSOR_FAULT_OFF and 1 to ALARM_SENSOR_FAULT_ON.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.AIM_4_20MA_INPUT_SENSOR_RANGE:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_SENSOR_FAULT_OFF; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_SENSOR_FAULT_ON; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    // Each case moves the offset past exactly the bytes it read,
                                    // one here, so the next ID byte is found; an entry starting at
                                    // index k puts the next ID at k+2.
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // A flag whose 0 maps to ALARM_OFF and 1 to ALARM_ON, matching the
                                // 00/01 byte CreateApdu writes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_DEVICE:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_OFF; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_ON; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // Four bytes go to ResponseParser.ExtractFloat. With the ID, the
                                // entry spans five bytes, so an entry whose ID is at index k puts
                                // the next ID at k+5.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.SENSOR_LOW_LIMIT:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // The same four-byte float read as the low limit; the two are not
                                // compared.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.SENSOR_HIGH_LIMIT:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // Decoded to ALARM_OFF or ALARM_ON like the other enable flags.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_ALGORITHM:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_OFF; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_ON; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // A single byte is given to ResponseParser.ExtractInt32, matching
                                // the one byte written by CreateApdu; the offset then moves on by
                                // one.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.TRIGGER_TIME_DELAY:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    paramValue.Value = ResponseParser.ExtractInt32(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // Four bytes decoded as a float; the offset moves on by four.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_SET_POINT:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // Read like HIGH_SET_POINT, four bytes as a float.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.LOW_SET_POINT:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // Decoded to ALARM_NOT_DELAYED or ALARM_DELAYED, whereas the
                                // enable flags use ALARM_OFF and ALARM_ON.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALGORITHM_DELAY:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_NOT_DELAYED; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_DELAYED; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // Titles take a fixed 42 bytes here, which is 21 UTF-16 code
                                // units, passed to ResponseParser.ExtractString; with the ID byte
                                // the entry spans 43 bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALGORITHM_TITLE:
                                    rawData = message.GetRange(CurrentParameterOffset, 42).ToArray();
                                    paramValue.Value = ResponseParser.ExtractString(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 42;
                                    break;

                                // A one-byte flag decoded to ALARM_OFF or ALARM_ON.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_ALARM_MAX:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_OFF; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_ON; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // One byte passed to ExtractInt32, in the same form as the other
                                // delays.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_DELAY:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    paramValue.Value = ResponseParser.ExtractInt32(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // Four float bytes; the offset moves on by four.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_RESET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // Four float bytes, in the same form as the reset level.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_SET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // A one-byte flag decoded to ALARM_NOT_DELAYED or ALARM_DELAYED.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_ALARM_MAX:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_NOT_DELAYED; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_DELAYED; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // A 42-byte title, in the same form as ALGORITHM_TITLE.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MAX_TITLE:
                                    rawData = message.GetRange(CurrentParameterOffset, 42).ToArray();
                                    paramValue.Value = ResponseParser.ExtractString(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 42;
                                    break;

                                // The minimum-alarm group below is read with the same widths as
                                // the maximum-alarm group.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_ALARM_MIN:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_OFF; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_ON; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // One byte passed to ExtractInt32.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_DELAY:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    paramValue.Value = ResponseParser.ExtractInt32(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // Four float bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_RESET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // Four float bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_SET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // A flag decoded to delayed or not delayed.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_ALARM_MIN:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_NOT_DELAYED; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_DELAYED; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // A 42-byte title.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ALARM_MIN_TITLE:
                                    rawData = message.GetRange(CurrentParameterOffset, 42).ToArray();
                                    paramValue.Value = ResponseParser.ExtractString(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 42;
                                    break;

                                // Tolerance band 1 is read with the same widths as the alarm
                                // groups: 1, 1, 4, 4, 1 and 42 bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_HIGH_TOLERANCE_1:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_OFF; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_ON; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // One byte passed to ExtractInt32.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_DELAY:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    paramValue.Value = ResponseParser.ExtractInt32(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // Four float bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_RESET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // Four float bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_SET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // A flag decoded to delayed or not delayed.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_HIGH_TOLERANCE_1:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_NOT_DELAYED; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_DELAYED; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // A 42-byte title.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_1_TITLE:
                                    rawData = message.GetRange(CurrentParameterOffset, 42).ToArray();
                                    paramValue.Value = ResponseParser.ExtractString(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 42;
                                    break;

                                // Tolerance band 2 repeats the band 1 layout under its own IDs.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.ENABLE_HIGH_TOLERANCE_2:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_OFF; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_ON; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // One byte passed to ExtractInt32.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_DELAY:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    paramValue.Value = ResponseParser.ExtractInt32(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // Four float bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_RESET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // Four float bytes.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_SET_LEVEL:
                                    rawData = message.GetRange(CurrentParameterOffset, 4).ToArray();
                                    paramValue.Value = ResponseParser.ExtractFloat(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 4;
                                    break;

                                // A flag decoded to delayed or not delayed.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.DELAYED_HIGH_TOLERANCE_2:
                                    rawData = message.GetRange(CurrentParameterOffset, 1).ToArray();
                                    conditionId = ResponseParser.ExtractBoolEnum(rawData);
                                    if (conditionId == 0) { booleanResponse = BooleanResponseCodes.ALARM_NOT_DELAYED; }
                                    else if (conditionId == 1) { booleanResponse = BooleanResponseCodes.ALARM_DELAYED; }
                                    paramValue.Value =
                                    booleanResponse;
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 1;
                                    break;

                                // A 42-byte title.
                                case (int)Link.Cob.NonSafe.Utility.CcbParameterId.HIGH_TOLERANCE_2_TITLE:
                                    rawData = message.GetRange(CurrentParameterOffset, 42).ToArray();
                                    paramValue.Value = ResponseParser.ExtractString(rawData);
                                    ParameterValueList.Add(paramValue);
                                    CurrentParameterOffset = CurrentParameterOffset + 42;
                                    break;

                                // For an unlisted ID, parsing is handed to
                                // NscAnalogInputWrite.ParseResponseApdu with the rebuilt message,
                                // and its result replaces retVal. The offset is not moved here, so
                                // where the next entry is read depends on the value
                                // CurrentParameterOffset has after that call.
                                default:
                                    retVal = base.ParseResponseApdu(message, ref responseData);
                                    break;

                            }

                        }

                        // The list is stored even when it is empty, for example when the count
                        // byte is zero.
                        if (ParameterValueList != null)
                        {
                            responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        }
                        // Success is recorded whenever the response code was zero and the loop
                        // finished. retVal reports the outcome of any base parse separately, so
                        // the two can differ.
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_SUCCESSFUL;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;
                    }
                    else
                    {
                        // For a nonzero code, the device's own code is stored and the result is
                        // marked PARSING_ERROR; no PARSED_DATA is written.
                        retVal = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PARSING_ERROR;
                    }
                #endregion Parsing...
                }
                else
                {
                    // When the CRC check fails, no field of the response is trusted, not even the
                    // response code; CHECKSUM_FAILED is stored both as the code and as the result
                    // type.
                    retVal = false;
                    ResponseCode = (int)CommandResponseCode.CHECKSUM_FAILED;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CHECKSUM_FAILED;
                }
            }
            catch (Exception ex)
            {
                // An exception, such as GetRange running past the end of the message, is logged
                // and turned into a false result with PARSING_ERROR as the response code. Unlike
                // CreateApdu, nothing is rethrown, and CMD_RESULT_TYPE is not set here.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                retVal = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.PARSING_ERROR;
            }
            // true only when the CRC check passed, the response code was zero, and no base parse
            // or exception set it back to false.
            return retVal;
        }




   }
}
