/*
 * Decodes one configuration parameter per call from a response frame, chosen by ParameterID and
 * starting at CurrentParameterOffset. Each handled case slices a fixed-width field and converts it
 * to a string, an Int32 or a BooleanResponseCodes value. It appends the result to
 * ParameterValueList and advances the offset by the field width, so successive calls with
 * different IDs walk consecutive fields. Unhandled IDs defer to the base class, which consumes no
 * bytes.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscChannelParameterRead : NonSafeConfigApduBase
    {
        public NscChannelParameterRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
        }
        public override List<byte> CreateApdu()
        {
            return base.CreateApdu();
        }
        public override bool ParseResponseApdu(System.Collections.Generic.List<byte> spiResponse, ref IDataProvider responseData)
        {
            //Depending on the object type and parameter ID, parsing will be done.
            Byte[] temp;
            ParameterIdValue ParameterIdValue;
            Boolean returnValue;
            Int32 iResult;
            // Stays CONFIGURATION_RSP_ERROR in the two flag cases when the byte is neither 0 nor
            // 1.
            BooleanResponseCodes result = BooleanResponseCodes.CONFIGURATION_RSP_ERROR;           
            returnValue = false;
            try
            {
                ParameterIdValue = new ParameterIdValue();
                // Each list entry records the parameter ID it was decoded for.
                ParameterIdValue.ParameterId = this.ParameterID;               
                switch (ParameterID)
                {
                    case (Int32)CommandParameterType.DEVICE_NAME:
                        {
                            // The device name occupies 62 bytes. If ExtractBoolEnum on that slice
                            // reports NA, the stored value is an empty string instead of the
                            // extracted text. For example, offset 10 reads bytes 10–71 and leaves
                            // the offset at 72.
                            temp = spiResponse.GetRange(this.CurrentParameterOffset, 62).ToArray();
                            if (ResponseParser.ExtractBoolEnum(temp) != (int)BooleanResponseCodes.NA)
                            {
                                ParameterIdValue.Value = ResponseParser.ExtractString(temp);
                            }
                            else
                            {
                                ParameterIdValue.Value = string.Empty;
                            }
                            returnValue = true;
                            this.CurrentParameterOffset += 62;
                            // The offset advances before Add. A null ParameterValueList therefore
                            // throws after the offset has moved, and the catch returns false.
                            ParameterValueList.Add(ParameterIdValue);
                            break;
                        }
                    case (Int32)CommandParameterType.DEVICE_UUID:
                        {
                            // Same NA handling over a 42-byte field, so an offset of 72 advances
                            // to 114.
                            temp = spiResponse.GetRange(this.CurrentParameterOffset, 42).ToArray();
                            if (ResponseParser.ExtractBoolEnum(temp) != (int)BooleanResponseCodes.NA)
                            {
                                ParameterIdValue.Value = ResponseParser.ExtractString(temp);
                            }
                            else
                            {
                                ParameterIdValue.Value = string.Empty;
                            }
                            returnValue = true;
                            this.CurrentParameterOffset += 42;
                            ParameterValueList.Add(ParameterIdValue);
                            break;
                        }
                    case (Int32)CommandParameterType.DISPLAY_BRIGHTNESS_LEVEL_LED:
                        {
                            // A one-byte field. Value is normally an Int32 but string.Empty for
                            // NA, so consumers can see two value types for this parameter.
                            temp = spiResponse.GetRange(this.CurrentParameterOffset, 1).ToArray();
                            if (ResponseParser.ExtractBoolEnum(temp) != (int)BooleanResponseCodes.NA)
                            {
                                ParameterIdValue.Value = ResponseParser.ExtractInt32(temp);
                            }
                            else
                            {
                                ParameterIdValue.Value = string.Empty;
                            }
                            returnValue = true;
                            this.CurrentParameterOffset += 1;
                            ParameterValueList.Add(ParameterIdValue);
                            break;
                        }
                    case (Int32)CommandParameterType.OVERRIDE_MODE_EXPIRE_TIME:
                        {
                            // Two bytes with no NA check; ExtractInt32 decides how they combine.
                            temp = spiResponse.GetRange(this.CurrentParameterOffset, 2).ToArray();
                            ParameterIdValue.Value = ResponseParser.ExtractInt32(temp);
                            returnValue = true;
                            this.CurrentParameterOffset += 2;
                            ParameterValueList.Add(ParameterIdValue);
                            break;
                        }
                    case (Int32)CommandParameterType.OVERRIDE_MAX_FAULT_LOGS:
                        {
                            // A single byte with no NA check, stored as an Int32.
                            temp = spiResponse.GetRange(this.CurrentParameterOffset, 1).ToArray();
                            ParameterIdValue.Value = ResponseParser.ExtractInt32(temp);
                            returnValue = true;
                            this.CurrentParameterOffset += 1;
                            ParameterValueList.Add(ParameterIdValue);
                            break;
                        }
                    case (Int32)CommandParameterType.OVERRIDE_STATE_ON_STARTUP:
                        {
                            temp = spiResponse.GetRange(this.CurrentParameterOffset, 1).ToArray();
                            // 0 maps to FALSE and 1 to TRUE. Any other byte, such as 2, keeps the
                            // CONFIGURATION_RSP_ERROR default, yet the method still returns true
                            // and consumes the byte.
                            iResult = ResponseParser.ExtractBoolEnum(temp);
                            if (iResult == 0)
                            {
                                result = BooleanResponseCodes.FALSE;
                            }
                            else if (iResult == 1)
                            {
                                result = BooleanResponseCodes.TRUE;
                            }
                            ParameterIdValue.Value = result;
                            returnValue = true;
                            this.CurrentParameterOffset += 1;
                            ParameterValueList.Add(ParameterIdValue);
                            break;
                        }
                    case (Int32)CommandParameterType.FAULT_LOGGING_ENABLED:
                        {
                            temp = spiResponse.GetRange(this.CurrentParameterOffset, 1).ToArray();
                            // Same 0/1 rule as above, mapped to DISABLED and ENABLED.
                            iResult = ResponseParser.ExtractBoolEnum(temp);
                            if (iResult == 0)
                            {
                                result = BooleanResponseCodes.DISABLED;
                            }
                            else if (iResult == 1)
                            {
                                result = BooleanResponseCodes.ENABLED;
                            }
                            ParameterIdValue.Value = result;
                            returnValue = true;
                            this.CurrentParameterOffset += 1;
                            ParameterValueList.Add(ParameterIdValue);
                            break;
                        }
                    default:
                        {
                            // The base returns true without reading, so an unknown ID neither
                            // moves the offset nor adds a list entry.
                            returnValue = base.ParseResponseApdu(spiResponse, ref responseData);
                            break;
                        }
                }//end switch
            }//end try
            catch (Exception ex)
            {
                // GetRange throws when the offset plus the field width passes the end of
                // spiResponse. In that case the offset is not advanced and the method returns
                // false.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                returnValue = false;
            }
            return returnValue;
        }//end method ParseResponseApdu
    }
}
