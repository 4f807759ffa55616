/*
 * Serialises CCB parameter IDs, or ID/value pairs, into a message and decodes the reply into a
 * list of ParameterIdValue entries. The constructor reads WRITEREQTYPE from the command parameters
 * and keeps either the ID/value list (WriteParam) or a plain ID list (any other type). CreateApdu
 * then walks that list into the inherited ccbMessage. ParseResponseApdu checks the CRC32 and reads
 * the response code, then rebuilds the payload through DiverseUtility and walks it with the
 * inherited CurrentParameterOffset cursor, one ID byte and one value byte per parameter. Outcomes
 * are written to the caller's IDataProvider, while the inherited ResponseCode, ParameterID and
 * ParameterValueList keep the state of the last parse.
 */
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// The fields ccbMessage, ParameterID, ParameterValueList, ResponseCode and
    /// CurrentParameterOffset used below come from the base NscChannelParameterWrite.
    /// </summary>
    public class NscCcbParamWrite : NscChannelParameterWrite
    {
        #region Constructor and Data members

        private DataProvider cmdDetails;
        private List<ParameterIdValue> lstParamValues;
        private WriteRequestType writeReqType;
        private List<int> lstParamIdList;

        /// <summary>
        /// Constructor for NscCcbParamWrite class
        /// </summary>
        /// <param name="cmdParameters"></param>
        public NscCcbParamWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The cast needs the concrete DataProvider; any other IDataProvider implementation
            // throws InvalidCastException here, outside any try block.
            cmdDetails = (DataProvider)cmdParameters;
            // WRITEREQTYPE must be present and hold a WriteRequestType; it decides which of the
            // two lists below is filled, and the other stays null.
            writeReqType = (WriteRequestType)cmdDetails[CcbCommandParameters.WRITEREQTYPE];
            if (writeReqType == WriteRequestType.WriteParam)
            {
                lstParamValues = new List<ParameterIdValue>();
                lstParamValues = (List<ParameterIdValue>)cmdDetails[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                lstParamIdList = new List<int>();
                // Any type other than WriteParam lands here, but CreateApdu serialises this list
                // only for ReadParam, so other types yield an empty message.
                lstParamIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
            }
        }
        #endregion

        #region CRM And CCB message
        public override List<byte> CreateApdu()
        {
            // A fresh ccbMessage on each call, so calling twice does not duplicate bytes.
            ccbMessage = new List<byte>();
            try
            {
                if (writeReqType == WriteRequestType.WriteParam)
                {
                    // Each recognised entry adds two bytes, ID then value: two entries with values
                    // 30 and 3 give [id1, 30, id2, 3]. An ID that matches no case adds nothing.
                    for (int count = 0; count < lstParamValues.Count; count++)
                    {
                        ParameterID = lstParamValues[count].ParameterId;
                        switch (ParameterID)
                        {
                            case (int)NSCCCBWriteParams.Param_nscCcbsRandomTimeoutValue:
                                // Convert.ToByte throws OverflowException for an ID or value
                                // outside 0..255; the catch below logs it and rethrows it, so the
                                // caller sees the failure.
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[count].Value));
                                break;
                            case (int)NSCCCBWriteParams.Param_nscCcbsRandomDelayValue:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[count].Value));
                                break;
                            case (int)NSCCCBWriteParams.Param_nscCcbNoCommActivationToInactiveInterval:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[count].Value));
                                break;
                            case (int)NSCCCBWriteParams.Param_nscCcbFailureCountValue:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[count].Value));
                                break;
                            case (int)NSCCCBWriteParams.Param_nscCcbRepeatedMessageCheck:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[count].Value));
                                break;
                        }
                    }
                }
                else if (writeReqType == WriteRequestType.ReadParam)
                {
                    for (int i = 0; i < lstParamIdList.Count; i++)
                    {
                        // Read requests send only IDs, one byte each, so three IDs give a
                        // three-byte message.
                        ccbMessage.Add(Convert.ToByte(lstParamIdList[i]));
                    }
                }
            }
            catch (Exception ex)
            {
                Utility.LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // Rethrown after logging, whereas ParseResponseApdu logs and returns false
                // instead.
                throw;
            }
            return ccbMessage;
        }
        #endregion

        #region Response parsing
        public override Boolean ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            bool Status = false;
            try
            {
                // Set before anything can fail, so even the catch path reports which command was
                // parsed.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscCcbParamWrite;
                ParameterValueList = new List<ParameterIdValue>();
                Byte[] temp;
                int portBoolValue;
                // Shared by all Boolean-valued cases and never reset per parameter: a byte
                // matching neither expected value keeps the status of the previous Boolean
                // parameter, or ACK if none came before.
                BooleanResponseCodes boolValueStatus = BooleanResponseCodes.ACK;
                // The CRC is checked over the raw response before any field is read.
                if (CRC.VerifyCRC32(spiResponse))
                {
                    int parameterOffset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                    // The response code sits at RESPONSE_DATA_OFFSET, and that same offset is
                    // where the cursor starts for the count and the parameters.
                    ResponseCode = Convert.ToInt32(spiResponse[parameterOffset]);
                    if (ResponseCode == (int)CCBOPERATION.SUCCESS)
                    {
                        // The payload runs from OFFSET_FIELD4 up to, but not including, the
                        // trailing CRC_SIZE bytes. A response shorter than OFFSET_FIELD4 +
                        // CRC_SIZE gives a negative count, GetRange throws, and the catch reports
                        // RESULT_EXCEPTION.
                        IList<byte> ParameterDValue = spiResponse.GetRange(FieldOffsetValues.OFFSET_FIELD4, spiResponse.Count - (FieldOffsetValues.OFFSET_FIELD4 + CcbCommandParameters.CRC_SIZE));
                        ParameterDValue = DiverseUtility.exculsiveOR(ParameterDValue.ToArray());
                        ParameterDValue = DiverseUtility.reverseByteArray(ParameterDValue.ToArray());

                        // success is the untouched header plus the transformed payload, so all
                        // offsets below index the same layout as spiResponse.
                        List<byte> success = spiResponse.GetRange(0, FieldOffsetValues.OFFSET_FIELD4);
                        success.AddRange(ParameterDValue);

                        int NumOfParameters = 0;
                        // The count is the byte after the response code. The two bytes after it
                        // are stepped over without being stored, so the first parameter ID sits
                        // four bytes after RESPONSE_DATA_OFFSET.
                        NumOfParameters = Convert.ToInt32(success[++parameterOffset]);
                        Convert.ToInt32(success[++parameterOffset]);
                        Convert.ToInt32(success[++parameterOffset]);

                        for (int i = 0; i < NumOfParameters; i++)
                        {
                            ParameterIdValue paramIdVal = new ParameterIdValue();
                            if (i == 0)
                                CurrentParameterOffset = ++parameterOffset;

                            // The post-increment leaves the cursor on the value byte; for two
                            // parameters starting at offset p, IDs are read at p and p+2 and
                            // values at p+1 and p+3.
                            paramIdVal.ParameterId = Convert.ToInt32(success[CurrentParameterOffset++]);
                            ParameterID = paramIdVal.ParameterId;
                            switch (ParameterID)
                            {
                                case (int)NSCCCBReadWriteParams.Param_nscCcbsRandomTimeoutValue:
                                    temp = success.GetRange(CurrentParameterOffset, 1).ToArray();
                                    // Numeric parameters keep their single value byte as an
                                    // integer from ResponseParser.ExtractInt32.
                                    paramIdVal.Value = ResponseParser.ExtractInt32(temp);
                                    ParameterValueList.Add(paramIdVal);
                                    ++CurrentParameterOffset;
                                    break;

                                case (int)NSCCCBReadWriteParams.Param_nscCcbsRandomDelayValue:
                                    temp = success.GetRange(CurrentParameterOffset, 1).ToArray();
                                    portBoolValue = ResponseParser.ExtractBoolEnum(temp);
                                    // For this parameter a byte of 1 means SUCCESS and 0 means
                                    // FAILURE.
                                    if (portBoolValue == 0)//False
                                    {
                                        boolValueStatus = BooleanResponseCodes.FAILURE;
                                    }
                                    else if (portBoolValue == 1)
                                    {
                                        boolValueStatus = BooleanResponseCodes.SUCCESS;
                                    }
                                    paramIdVal.Value = boolValueStatus;
                                    ++CurrentParameterOffset;
                                    ParameterValueList.Add(paramIdVal);
                                    Status = true;
                                    break;

                                case (int)NSCCCBReadWriteParams.Param_nscCcbNoCommActivationToInactiveInterval:
                                    temp = success.GetRange(CurrentParameterOffset, 1).ToArray();
                                    portBoolValue = ResponseParser.ExtractBoolEnum(temp);
                                    if (portBoolValue == 0)//False
                                    {
                                        boolValueStatus = BooleanResponseCodes.FAILURE;
                                    }
                                    else if (portBoolValue == 1)
                                    {
                                        boolValueStatus = BooleanResponseCodes.SUCCESS;
                                    }
                                    paramIdVal.Value = boolValueStatus;
                                    ++CurrentParameterOffset;
                                    ParameterValueList.Add(paramIdVal);
                                    Status = true;
                                    break;

                                case (int)NSCCCBReadWriteParams.Param_nscCcbFailureCountValue:
                                    temp = success.GetRange(CurrentParameterOffset, 1).ToArray();
                                    paramIdVal.Value = ResponseParser.ExtractInt32(temp);
                                    ParameterValueList.Add(paramIdVal);
                                    ++CurrentParameterOffset;
                                    break;

                                // Unlike the other Boolean parameters, this one treats 255, not 1,
                                // as SUCCESS; 0 is still FAILURE.
                                case (int)NSCCCBReadWriteParams.Param_nscCcbRepeatedMessageCheck:
                                    temp = success.GetRange(CurrentParameterOffset, 1).ToArray();
                                    portBoolValue = ResponseParser.ExtractBoolEnum(temp);
                                    if (portBoolValue == 0)//False
                                    {
                                        boolValueStatus = BooleanResponseCodes.FAILURE;
                                    }
                                    else if (portBoolValue == 255)
                                    {
                                        boolValueStatus = BooleanResponseCodes.SUCCESS;
                                    }
                                    paramIdVal.Value = boolValueStatus;
                                    ++CurrentParameterOffset;
                                    ParameterValueList.Add(paramIdVal);
                                    Status = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Reached for any count, including zero, which stores an empty list and
                        // still reports SUCCESS and ACK; Status is forced true whatever the cases
                        // set.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        Status = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.ACK;
                    }
                    else
                    {
                        // Device-side failure: the raw response code is returned, and PARSED_DATA
                        // holds CMD_FAILURE instead of a list.
                        Status = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CMD_FAILURE;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_FAILURE;
                    }
                }
                else
                {
                    Status = false;
                    // A CRC mismatch is reported with the CCB CRC_ERROR code, which is also stored
                    // in the inherited ResponseCode.
                    ResponseCode = (int)CCBOPERATION.CRC_ERROR;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_ERROR;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CRC_ERROR;
                }
            }
            catch (Exception ex)
            {
                // Index or conversion errors from a malformed payload end here; they are logged,
                // not rethrown, and the method returns false.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                Status = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseIndex.RESULT_EXCEPTION;
            }
            return Status;
        }
        #endregion
    }
}
