/*
 * Builds the request for reading analog input parameters from a module, and parses the module's
 * reply into parameter records, on top of NscAnalogInputRead. The constructor captures the command
 * parameters and the read request type once, and that type later decides which reply layout
 * ParseResponseApdu expects. CreateApdu turns the caller's list of parameter IDs into one byte per
 * ID. ParseResponseApdu either reads a short acknowledgement carrying a wait time, or checks a
 * CRC32 and walks a run of ID-then-value records, decoding each by a fixed width and kind, and
 * writes the outcome into the shared responseData provider. IDs with no case of their own are
 * handed to the base class parser.
 */
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System;
using System.Collections.Generic;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Extends the base analog input read with decoders for the IDs in the switch below. Both
    /// overrides depend on the two fields set in the constructor, so one instance serves one
    /// request type for its whole life.
    /// </summary>
    public class NscAim4_20mARead : NscAnalogInputRead
    {
        /// <summary>
        /// DataProvider view of the constructor argument, used to look up the READEREQTYPE and
        /// PARAMETER_IDs entries by key.
        /// </summary>
        DataProvider cmdDetails;

        /// <summary>
        /// Read once at construction; ParseResponseApdu compares it with GETPARAMETERIDS to choose
        /// between the acknowledgement layout and the CRC-checked record layout.
        /// </summary>
        ReadRequestType readReqType;
        public NscAim4_20mARead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {

            // The cast throws InvalidCastException if the caller passes any other IDataProvider
            // implementation, and nothing here catches it, so construction fails.
            cmdDetails = (DataProvider)cmdParameters;
            // The READEREQTYPE entry must be castable to ReadRequestType, or construction fails
            // here too.
            readReqType = (ReadRequestType)cmdDetails[CcbCommandParameters.READEREQTYPE];
        }
        public override List<byte> CreateApdu()
        {
            try
            {
                // A fresh list on each call, so calling CreateApdu twice does not append the IDs
                // twice. For example, IDs [0x55, 0x58, 0x5A] give exactly the three bytes 55 58
                // 5A, in the caller's order.
                ccbMessage = new List<byte>();
                List<Int32> paramsIdList = new List<Int32>();
                // The PARAMETER_IDs entry must be a List<int>; any other type throws
                // InvalidCastException, which the handler below logs and rethrows.
                paramsIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
                // An empty ID list yields an empty message and no exception.
                for (int index = 0; index < paramsIdList.Count; index++)
                {
                    // Convert.ToByte throws OverflowException for an ID below 0 or above 255, so
                    // one out-of-range ID aborts the whole message instead of being truncated to a
                    // byte.
                    ccbMessage.Add(Convert.ToByte(paramsIdList[index]));
                }
            }
            catch (Exception ex)
            {
                // The error is logged with its stack trace before it leaves the method.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // The bare throw keeps the original stack trace, so CreateApdu failures reach the
                // caller. ParseResponseApdu, by contrast, turns its failures into a false return.
                throw;
            }
            return ccbMessage;
        }

        /// <summary>
        /// Returns true only on a successful parse, and records the outcome in responseData under
        /// CMD_NAME, CMD_RESULT_TYPE, CMD_RESPONSE_CODE and, for the record layout, PARSED_DATA. A
        /// short or malformed response makes an indexer or GetRange throw; the handler at the end
        /// catches this and returns false with the EXCEPTION code.
        /// </summary>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            Byte[] intArray;
            bool status = false;
            Int32 waitDelayTime;
            Int32 dataOffset;
            Int32 boolEnum;
            Int32 numOfParameters;
            // Starts as INVALID, and the loop resets it for every record. A one-byte flag whose
            // decoded value is neither 0 nor 1 is therefore stored as INVALID.
            BooleanResponseCodes enumValue = BooleanResponseCodes.INVALID;
            try
            {
                // A new list for every response, so records from an earlier call never appear in
                // this one; this is the list later stored under PARSED_DATA.
                ParameterValueList = new List<ParameterIdValue>();
                // Set before any parsing, so the command name is present in responseData even when
                // parsing fails or throws.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.AIM4_20MAREAD;
                // The parameter-ID request gets a short acknowledgement that is not CRC-checked
                // here and carries no parameter values.
                if (readReqType == ReadRequestType.GETPARAMETERIDS)
                {
                    dataOffset = CommandDataOffset;
                    // In this acknowledgement layout the success code is 0x01, whereas the record
                    // layout below treats 0x00 as success.
                    ResponseCode = Convert.ToInt32(spiResponse[dataOffset]);
                    if (ResponseCode == 0x01)
                    {
                        status = true;
                        // The pre-increment moves to the byte after the response code. That byte,
                        // 0 to 255, counts wait cycles; a byte of 3 gives 3 × WAIT_CYCLE.
                        waitDelayTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[++dataOffset]);
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitDelayTime;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                    }
                    else
                    {
                        // On failure only the raw response code is written; this branch leaves
                        // CMD_RESULT_TYPE unset and status false.
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {

                    // No byte of the reply is interpreted unless the CRC32 check on the whole list
                    // passes; on a mismatch the else branch at the end reports
                    // CRC_MISMATCH_AT_SERVER.
                    if (CRC.VerifyCRC32(spiResponse))
                    {
                        dataOffset = CommandDataOffset;
                        ResponseCode = Convert.ToInt32(spiResponse[dataOffset]);
                        if (ResponseCode == 0x00)
                        {
                            status = true;
                            // The byte after the response code is the number of ID-value records
                            // that follow. A count of 0 skips the loop and still reports success
                            // with an empty list.
                            numOfParameters = Convert.ToInt32(spiResponse[++dataOffset]);
                            // This line and the next only advance dataOffset past two bytes whose
                            // values are not kept. With the response code at k, the count is at
                            // k+1, the skipped bytes are at k+2 and k+3, and the first record's ID
                            // is at k+4. The indexer also throws if the reply is too short to hold
                            // them.
                            Convert.ToInt32(spiResponse[++dataOffset]);
                            Convert.ToInt32(spiResponse[++dataOffset]);
                            // Records have different lengths and are decoded in order, so each
                            // case must advance CurrentParameterOffset by exactly the width it
                            // read. Otherwise every later ID is taken from the wrong byte.
                            // Example, starting at k+4 with ID 0x55 then 0x58: ID at k+4, flag at
                            // k+5, next ID at k+6, four value bytes at k+7 to k+10, leaving the
                            // offset at k+11.
                            for (int index = 0; index < numOfParameters; index++)
                            {
                                ParameterIdValue newValue = new ParameterIdValue();
                                // Resetting here keeps one record's flag value from carrying into
                                // the next record when the new byte is not 0 or 1, or when an
                                // NA-guarded flag reports NA.
                                enumValue = BooleanResponseCodes.INVALID;
                                // CurrentParameterOffset is inherited state seeded only for the
                                // first record; every later record continues from wherever the
                                // previous case left it.
                                if (index == 0)
                                {
                                    CurrentParameterOffset = dataOffset + 1;
                                }
                                // The post-increment leaves CurrentParameterOffset on the first
                                // value byte of this record.
                                newValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                                // The ID is also kept in the inherited ParameterID, which the
                                // switch dispatches on and which holds the last ID read once the
                                // loop ends.
                                ParameterID = newValue.ParameterId;
                                switch (ParameterID)
                                {
                                    #region APPD IDS
                                    //Function Short ID
                                    case 0x55:
                                        {
                                            // One-byte flag: 0 maps to the short-ID-disabled code,
                                            // 1 to the enabled code, and any other value keeps
                                            // INVALID. A record at p uses p+1 for the flag, and
                                            // the next ID is at p+2.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDDISABLED;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDENABLED;
                                            }

                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            // Advances past the single value byte so the next
                                            // iteration reads the next ID.
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Function Fault Output Short ID
                                    case 0x56:
                                        {
                                            // One-byte flag: 0 maps to the not-present code, 1 to
                                            // the present code, and anything else stays INVALID.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDNOTPRESENT;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDPRESENT;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Init4mA
                                    case 0x58:
                                        {
                                            // Four-byte field: the bytes are first tested with
                                            // ExtractBoolEnum against the NA code, and
                                            // ExtractFloat decodes them only when the test differs
                                            // from NA. A record at p uses p+1 to p+4, and the next
                                            // ID is at p+5.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                // On NA this ID falls back to 1.0f, a float, while
                                                // other four-byte IDs fall back to an empty string
                                                // or a double 0.0. Code reading Value must therefore
                                                // handle several runtime types.
                                                newValue.Value = 1.0f;
                                            }
                                            ParameterValueList.Add(newValue);
                                            // Skips all four value bytes whether or not they were
                                            // decoded, keeping the record stream aligned.
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //Init20mA
                                    case 0x57:
                                        {
                                            // Same four-byte NA test and float decode as 0x58, but
                                            // the NA fallback here is string.Empty instead of a
                                            // number.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = string.Empty;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //Init20mASensorType
                                    case 0x59:
                                        {
                                            // One-byte flag with the same not-present/present
                                            // mapping as 0x56, advancing one byte.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDNOTPRESENT;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDPRESENT;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //TestInputEnable
                                    case 0x5D:
                                        {
                                            // One-byte flag: 0 maps to the test-disabled code, 1
                                            // to test-enabled, and anything else keeps INVALID.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISDISABLED;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISENABLED;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //TestInputValue
                                    case 0x5B:
                                        {
                                            // Four-byte value with the NA test; NA is stored as
                                            // string.Empty, and the offset still moves four bytes.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = string.Empty;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //InputValue
                                    case 0x5C:
                                        {
                                            // Four-byte value; on NA the fallback is a boxed
                                            // double 0.0 rather than a float.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //TestInputExpActResult
                                    case 0x5E:
                                        {
                                            // This one-byte field is first compared with the NA
                                            // code. On NA, enumValue keeps the INVALID set at the
                                            // top of the loop; otherwise 0 maps to the explicit
                                            // code and 1 to the implicit code, and other values
                                            // also stay INVALID.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                if (boolEnum == 0x00)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48ANSCSHORTIDEXPLICIT;
                                                }
                                                else if (boolEnum == 0x01)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48NSCSHORTIDIMPLICIT;
                                                }
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Display Text
                                    case 0x5A:
                                        {
                                            // Forty-two-byte text field. The NA test runs on the
                                            // whole 42-byte array before ExtractString decodes it,
                                            // and the offset then moves all 42 bytes whatever the
                                            // text length. A record at p uses p+1 to p+42, and the
                                            // next ID is at p+43.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 42).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractString(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = string.Empty;
                                            }
                                            ParameterValueList.Add(newValue);
                                            // A reply that ends before these 42 bytes makes
                                            // GetRange above throw, and the whole parse ends with
                                            // the EXCEPTION code.
                                            CurrentParameterOffset += 42;
                                        }
                                        break;
                                    //InputScaling
                                    case 0x5F:
                                        {
                                            // One-byte not-present/present flag, advancing one
                                            // byte.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDNOTPRESENT;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDPRESENT;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    // One-byte flag with the test-disabled/test-enabled mapping
                                    // used by 0x5D.
                                    case 0x63:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISDISABLED;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISENABLED;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Norm_Non_Linear_Upper_Limit
                                    case 0x61:
                                        {
                                            // Four-byte value with a double 0.0 fallback on NA.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //Norm_Non_Linear_Lower_Limit
                                    case 0x62:
                                        {
                                            // Same layout and fallback as 0x61: four bytes, NA
                                            // test, then float decode.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //Norm_Non_Linear_Scale_Func_Selection
                                    case 0x64:
                                        {
                                            // Same NA-guarded explicit/implicit mapping as 0x5E,
                                            // one byte wide.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                if (boolEnum == 0x00)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48ANSCSHORTIDEXPLICIT;
                                                }
                                                else if (boolEnum == 0x01)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48NSCSHORTIDIMPLICIT;
                                                }
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Norm_Rating_Data_String
                                    case 0x60:
                                        {
                                            // 42-byte text decoded as for 0x5A, with an
                                            // empty-string fallback on NA.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 42).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractString(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = string.Empty;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 42;
                                        }
                                        break;
                                    // One-byte not-present/present flag.
                                    case 0x65:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDNOTPRESENT;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDPRESENT;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    // One-byte test-disabled/test-enabled flag.
                                    case 0x69:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISDISABLED;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISENABLED;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Dear_Non_Linear_Lower_Limit
                                    case 0x67:
                                        {
                                            // Four-byte value, double 0.0 on NA.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    // Four-byte value laid out like 0x67, with the same NA test
                                    // and double 0.0 fallback.
                                    case 0x68:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //Dear_Non_Linear_Scale_Func_Selection
                                    case 0x6A:
                                        {
                                            // NA-guarded explicit/implicit one-byte mapping, as
                                            // for 0x5E.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                if (boolEnum == 0x00)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48ANSCSHORTIDEXPLICIT;
                                                }
                                                else if (boolEnum == 0x01)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48NSCSHORTIDIMPLICIT;
                                                }
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Dear_Rating_Data_String
                                    case 0x66:
                                        {
                                            // 42-byte text, empty string on NA, advancing 42
                                            // bytes.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 42).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractString(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = string.Empty;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 42;
                                        }
                                        break;
                                    //Din_Range_Upper_Limit
                                    case 0x6B:
                                        {
                                            // Decoded as a one-byte not-present/present flag, so
                                            // only one byte is consumed.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDNOTPRESENT;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDPRESENT;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    // One-byte test-disabled/test-enabled flag.
                                    case 0x6F:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISDISABLED;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISENABLED;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;

                                    //Din_Non_Linear_Lower_Limit
                                    case 0x6D:
                                        {
                                            // Four-byte value, double 0.0 on NA.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    // Four-byte value with the same NA test and double 0.0
                                    // fallback as 0x6D.
                                    case 0x6E:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    // NA-guarded explicit/implicit one-byte mapping.
                                    case 0x70:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                if (boolEnum == 0x00)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48ANSCSHORTIDEXPLICIT;
                                                }
                                                else if (boolEnum == 0x01)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48NSCSHORTIDIMPLICIT;
                                                }
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Din_Rating_Data_String
                                    case 0x6C:
                                        {
                                            // 42-byte text, empty string on NA.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 42).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractString(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = string.Empty;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 42;
                                        }
                                        break;
                                    // One-byte not-present/present flag.
                                    case 0x71:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDNOTPRESENT;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTIDPRESENT;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    // One-byte test-disabled/test-enabled flag.
                                    case 0x75:
                                        {
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (boolEnum == 0x00)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISDISABLED;
                                            }
                                            else if (boolEnum == 0x01)
                                            {
                                                enumValue = BooleanResponseCodes.BOOLSHORTTESTISENABLED;
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Armed_Non_Linear_Upper_Limit
                                    case 0x73:
                                        {
                                            // Four-byte value, double 0.0 on NA.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //Armed_Non_Linear_Lower_Limit
                                    case 0x74:
                                        {
                                            // Four-byte value with the same handling as 0x73.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractFloat(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = 0.0d;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 4;
                                        }
                                        break;
                                    //Armed_Non_Linear_Scale_Func_Selection
                                    case 0x76:
                                        {
                                            // NA-guarded explicit/implicit one-byte mapping.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                            boolEnum = ResponseParser.ExtractBoolEnum(intArray);
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                if (boolEnum == 0x00)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48ANSCSHORTIDEXPLICIT;
                                                }
                                                else if (boolEnum == 0x01)
                                                {
                                                    enumValue = BooleanResponseCodes.AIM4ORNSC48NSCSHORTIDIMPLICIT;
                                                }
                                            }
                                            newValue.Value = enumValue;
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 1;
                                        }
                                        break;
                                    //Armed_Rating_Data_String
                                    case 0x72:
                                        {
                                            // 42-byte text, empty string on NA, advancing 42
                                            // bytes.
                                            intArray = spiResponse.GetRange(CurrentParameterOffset, 42).ToArray();
                                            if (ResponseParser.ExtractBoolEnum(intArray) != (int)BooleanResponseCodes.NA)
                                            {
                                                newValue.Value = ResponseParser.ExtractString(intArray);
                                            }
                                            else
                                            {
                                                newValue.Value = string.Empty;
                                            }
                                            ParameterValueList.Add(newValue);
                                            CurrentParameterOffset += 42;
                                        }
                                        break;
                                    #endregion
                                    // Any other ID is handed, with the whole response, to
                                    // NscAnalogInputRead's parser, and status takes that parser's
                                    // result. This branch adds no record and does not move
                                    // CurrentParameterOffset itself.
                                    default:
                                        status = base.ParseResponseApdu(spiResponse, ref responseData);
                                        break;
                                }
                            }
                            // Once the loop finishes, the collected list is stored with a SUCCESS
                            // result type and the NONE response code.
                            responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                            responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                        }
                        else
                        {
                            // A non-zero response code stops parsing before any record is read.
                            // The raw code is stored next to FAILURE_SPI_RESPONSE_CODE, and this
                            // branch writes no PARSED_DATA.
                            status = false;
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.FAILURE_SPI_RESPONSE_CODE;

                        }
                    }
                    else
                    {
                        status = false;
                        // The CRC failure uses the result enum value as the numeric response code
                        // and also puts it in PARSED_DATA, so a caller must check PARSED_DATA's
                        // type before treating it as a list.
                        ResponseCode = (int)CommandResponseResult.CRC_MISMATCH_AT_SERVER;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_MISMATCH_AT_SERVER;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CRC_MISMATCH_AT_SERVER;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an index past the end of a truncated reply, is logged and
                // reported as the EXCEPTION code. Entries already written to responseData, such as
                // CMD_NAME, stay in place.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                status = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (Int32)CommandResponseCode.EXCEPTION;
            }
            return status;
        }
    }
}
