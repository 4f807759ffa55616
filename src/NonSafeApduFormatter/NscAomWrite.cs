/*
 * Encodes writes of AOM parameters into a CCB message and decodes the matching reply into a list
 * of parameter id and value pairs. The constructor uses the write request type to pick either
 * id/value pairs (normal write) or a bare id list (massive download). CreateApdu emits each AOM
 * parameter it knows itself. For any other id it leaves ParameterID set and calls
 * NscChannelParameterWrite.CreateApdu, which appends to the same ccbMessage. ParseResponseApdu
 * checks the CRC and response code, then walks the records and hands unknown ids to the base
 * parser, which shares CurrentParameterOffset and ParameterValueList with it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Inherits the channel-detail encoding and decoding, which serves as the fallback for every id
    /// not listed in this class's switches.
    /// </summary>
    public class NscAomWrite : NscChannelParameterWrite
    {
        #region Variables

        /// <summary>
        /// The id/value pairs to write; set only for NormalWrite.
        /// </summary>
        private List<ParameterIdValue> paramValues;
        private WriteRequestType writeReqType;
        /// <summary>
        /// The ids to send without values; set for every write type other than NormalWrite.
        /// </summary>
        private List<int> paramIdList;
        #endregion

        #region Constructor
        public NscAomWrite(IDataProvider cmdParameters)
            : base(cmdParameters) {
            DataProvider cmdDataProvider = (DataProvider)cmdParameters;
            // The base constructor has already read the same provider entries into its own private
            // fields, so both levels work from the same lists.
            writeReqType = (WriteRequestType)cmdDataProvider[CcbCommandParameters.WRITEREQTYPE];

            if (writeReqType == WriteRequestType.NormalWrite) {
                paramValues = new List<ParameterIdValue>();
                paramValues = (List<ParameterIdValue>)cmdDataProvider[CcbCommandParameters.PARAMETER_ID_INFO];
            } else {
                paramIdList = new List<Int32>();
                paramIdList =
                     (List<Int32>)cmdDataProvider[CcbCommandParameters.PARAMETER_IDs];

            }
        }
        #endregion

        #region Public Methods
        public override List<byte> CreateApdu() {
            int count;
            try {

                // A fresh message is created on each call; the base CreateApdu appends to this
                // same list rather than creating its own, so it must exist before the loop.
                ccbMessage = new List<byte>();
                if (writeReqType == WriteRequestType.NormalWrite) {
                for (count = 0; count < paramValues.Count; count++) {
                    // ParameterID is the shared member the base methods switch on, so it must be
                    // set before the fallback call in the default case.
                    ParameterID = paramValues[count].ParameterId;


                    switch (ParameterID) {
                        // One-byte values are written as the id byte, then the value through
                        // Convert.ToByte, which throws OverflowException outside 0 to 255.
                        case (int)DataElementIDs.AomZeroConstMonitorEnabled:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.Add(Convert.ToByte(paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomZeroConstPauseMonitoring:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.Add(Convert.ToByte(paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomZeroConstPauseMonitoringValue:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            // Four-byte values are written as floats. The cast succeeds only when
                            // the stored object is a boxed float; for example, 1.5f is emitted as
                            // the id followed by 00 00 C0 3F on little-endian hardware.
                            ccbMessage.AddRange(BitConverter.GetBytes((float)paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomZeroConstDirectionValue:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.AddRange(BitConverter.GetBytes((float)paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomZeroConstDirectionEnable:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.Add(Convert.ToByte(paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomFilterStatus:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.Add(Convert.ToByte(paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomFilterUnstableCount:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.AddRange(BitConverter.GetBytes((float)paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomFilterDirectCount:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.AddRange(BitConverter.GetBytes((float)paramValues[count].Value));
                            break;

                        case (int)DataElementIDs.AomZeroVarTimeOffsetMonitoringError:
                            ccbMessage.Add(Convert.ToByte(ParameterID));
                            ccbMessage.Add(Convert.ToByte(paramValues[count].Value));
                            break;


                        default:
                            // The base looks up the current ParameterID in its own copy of the
                            // list and appends that record; ids it does not know either pass on to
                            // NonSafeConfigApduBase.
                            base.CreateApdu();
                            break;
                    }


                    }
                }else if(writeReqType == WriteRequestType.MassiveDownLoad) {
                    for(int i = 0; i < paramIdList.Count; i++) {
                        ccbMessage.Add(Convert.ToByte(paramIdList[i]));
                    }
                } 
            } catch (Exception e) {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                // The exception is logged and rethrown, so the caller sees the failure rather than
                // receiving a partial message.
                throw;
            }

            return ccbMessage;

        }

        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData) {
            Byte[] BytesBuffer;
            int byteIndex;
            int paramcount, responseDataLength, resDataIndex;
            bool retValue = false;

            try {
                // Recreated for each reply; the base parser adds its decoded records to this same
                // list.
                ParameterValueList = new List<ParameterIdValue>();
                BooleanResponseCodes bcode = BooleanResponseCodes.None;

                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.AomWrite;
                // The CRC check covers the whole response, and a mismatch skips all decoding.
                if (CRC.VerifyCRC32(spiResponse)) {
                     // Verifies response code associated with Command No SPI Error
                    byteIndex = COMMAND_CODE_RESP_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse[byteIndex]);
                    // Response code 0x01 carries no parameters, only a wait count in the next
                    // byte.
                    if (ResponseCode == 0x01) {
                        retValue = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandOk;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.OK;

                        // The byte after the response code is scaled by WAIT_CYCLE; for example, a
                        // byte of 3 yields 3 × WAIT_CYCLE.
                        var delayVal = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[++byteIndex]);
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = delayVal;
                        
                    } else if (ResponseCode == 0x00) {
                        retValue = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandOk;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.OK;

                        // Verifies number of valid parameterID and data length(2bytes)
                        paramcount = Convert.ToInt32(spiResponse[++byteIndex]);

                        // Verfies response data length
                        responseDataLength = Convert.ToInt32(spiResponse[++byteIndex]);

                        resDataIndex = Convert.ToInt32(spiResponse[++byteIndex]);
                        // Only the parameter count drives the loop. Records begin on the byte
                        // after the third header byte, which the first pass stores in
                        // CurrentParameterOffset.
                        for (int i = 0; i < paramcount; i++) {
                            ParameterIdValue singleParamValue = new ParameterIdValue();

                            if (i == 0) {
                                // From here on, each case, and the base parser in the default
                                // case, carries the offset forward from one record to the next.
                                CurrentParameterOffset = byteIndex = byteIndex + 1;
                            }
                            // Each record is a one-byte id followed by its value; the
                            // post-increment leaves the offset on the value.
                            singleParamValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                            ParameterID = singleParamValue.ParameterId;


                            switch (ParameterID) {

                                // For this id, 0 maps to High and 1 to Low.
                                case (int)DataElementIDs.AomZeroVarTimeOffsetMonitoringError:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    int boolValue = ResponseParser.ExtractBoolEnum(BytesBuffer);
                                    // Because bcode is declared outside the loop, any other byte
                                    // leaves it as an earlier record in this reply set it, or None
                                    // if there was none.
                                    if (boolValue == 0) {
                                        bcode = BooleanResponseCodes.High;
                                    } else if (boolValue == 1) {
                                        bcode=BooleanResponseCodes.Low;
                                    }
                                    singleParamValue.Value = bcode;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 1;
                                    break;

                                    // For the enable and pause flags, 0 maps to True and 1 to
                                    // False, the reverse of the channel ENABLED mapping in the
                                    // base parser.
                                    case (int)DataElementIDs.AomZeroConstMonitorEnabled:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    boolValue = ResponseParser.ExtractBoolEnum(BytesBuffer);
                                    if (boolValue == 0) {
                                        bcode = BooleanResponseCodes.True;
                                    } else if (boolValue == 1) {
                                        bcode=BooleanResponseCodes.False;
                                    }
                                    singleParamValue.Value = bcode;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 1;
                                    break;

                                    case (int)DataElementIDs.AomZeroConstDirectionEnable:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    boolValue = ResponseParser.ExtractBoolEnum(BytesBuffer);
                                    if (boolValue == 0) {
                                        bcode = BooleanResponseCodes.True;
                                    } else if (boolValue == 1) {
                                        bcode=BooleanResponseCodes.False;
                                    }
                                    singleParamValue.Value = bcode;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 1;
                                    break;

                                    case (int)DataElementIDs.AomZeroConstPauseMonitoring:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    boolValue = ResponseParser.ExtractBoolEnum(BytesBuffer);
                                    if (boolValue == 0) {
                                        bcode=BooleanResponseCodes.True;
                                    } else if (boolValue == 1) {
                                        bcode=BooleanResponseCodes.False;
                                    }
                                    singleParamValue.Value = bcode;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 1;
                                    break;

                                    // Four-byte values are decoded by ExtractFloat, and the offset
                                    // moves past all four bytes.
                                    case (int)DataElementIDs.AomZeroConstPauseMonitoringValue:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                    float value = ResponseParser.ExtractFloat(BytesBuffer);
                                    singleParamValue.Value = value;
                                    ParameterValueList.Add(singleParamValue);

                                   CurrentParameterOffset += 4;
                                    break;

                                    case (int)DataElementIDs.AomZeroConstDirectionValue:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                    value = ResponseParser.ExtractFloat(BytesBuffer);
                                    singleParamValue.Value = value;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 4;
                                    break;

                                    case (int)DataElementIDs.AomFilterUnstableCount:
                                   BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                    value = ResponseParser.ExtractFloat(BytesBuffer);
                                    singleParamValue.Value = value;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 4;
                                    break;

                                    case (int)DataElementIDs.AomFilterDirectCount:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                    value = ResponseParser.ExtractFloat(BytesBuffer);
                                    singleParamValue.Value = value;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 4;
                                    break;

                                    // Filter status is a single byte, decoded through ExtractInt32
                                    // into an int.
                                    case (int)DataElementIDs.AomFilterStatus:
                                    BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    int value1 = ResponseParser.ExtractInt32(BytesBuffer);
                                    singleParamValue.Value = value1;
                                    ParameterValueList.Add(singleParamValue);

                                    CurrentParameterOffset += 1;
                                    break;

                                default:
                                    // The base reads the value at CurrentParameterOffset for the
                                    // current ParameterID, adds it to ParameterValueList and
                                    // advances the offset; its return value does not change
                                    // retValue here.
                                    base.ParseResponseApdu(spiResponse, ref responseData);
                                    break;




                            }
                        }
                        // The list is stored even when empty, as with a parameter count of zero.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                    } else {
						// Any response code other than 0x00 and 0x01 counts as a failure, and the
						// raw code is kept.
						retValue = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE]= ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CommandFailure;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandFailure;
                    }
                } else {
                    retValue = false;
                    // Error_CHECKSUM is stored both on the instance's ResponseCode and in the
                    // reply data.
                    ResponseCode = ErrorValue.Error_CHECKSUM;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE]= ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CrcMismatch;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CrcMismatch;
                }




            } catch (Exception e) {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                // Any exception, including GetRange running past a short reply, ends as
                // CommandFailure with an EXCEPTION response code. Records decoded before it stay
                // in ParameterValueList but are not published as PARSED_DATA.
                retValue = false;
                responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandFailure;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.EXCEPTION;
            }
            return retValue;
        }
        #endregion
    }
}
