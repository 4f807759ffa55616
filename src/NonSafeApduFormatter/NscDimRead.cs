/*
 * Builds and decodes a digital-input read of power supply, battery, fault and channel-bitfield
 * status values. CreateApdu turns the PARAMETER_IDs list into one byte per ID. ParseResponseApdu
 * works in two modes fixed by READEREQTYPE at construction. In Request mode it reads only the
 * response code and, for PENDING, a wait delay. In any other mode it checks CRC32 and walks a list
 * of ID-plus-value records, decoding known IDs itself and handing unknown ones to
 * NscDigitalInputRead. Results go into the caller's responseData, with PARSED_DATA holding the
 * ParameterIdValue list.
 */
using System;
using System.Collections.Generic;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Overrides both CreateApdu and ParseResponseApdu of NscDigitalInputRead. The base parser is
    /// reached only for parameter IDs this class does not decode.
    /// </summary>
    class NscDimRead : NscDigitalInputRead
    {
        DataProvider cmdDetails;
        /// <summary>
        /// Fixed at construction. It decides whether ParseResponseApdu treats the reply as the
        /// first request reply, with no CRC check, or as the reply that carries data.
        /// </summary>
        ReadRequestType readReqType;

        public NscDimRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // Casts to the concrete DataProvider, which throws InvalidCastException if another
            // IDataProvider implementation is passed.
            cmdDetails = (DataProvider)cmdParameters;
            // Unboxed at construction, so READEREQTYPE must already be present as a
            // ReadRequestType before this object is built.
            readReqType = (ReadRequestType)cmdParameters[CcbCommandParameters.READEREQTYPE];
        }

        /// <summary>
        /// To create the APDU
        /// </summary>
        /// <returns></returns>
        public override List<byte> CreateApdu()
        {
            try
            {
                // Replaces the inherited ccbMessage on every call, so repeated calls do not
                // accumulate bytes. This method produces only the ID bytes and adds no command
                // code or CRC.
                ccbMessage = new List<byte>();
                List<int> paramIdList = new List<int>();
                paramIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];

                // One byte per parameter ID, in list order; for example, IDs [5, 12] give bytes
                // 0x05, 0x0C. An empty list gives an empty message, and a null list throws at
                // Count.
                for (int count = 0; count < paramIdList.Count; count++)
                {
                    // Convert.ToByte throws OverflowException for an ID below 0 or above 255, and
                    // the catch below logs it.
                    ccbMessage.Add(Convert.ToByte(paramIdList[count]));
                }
            }
            catch (System.Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // Rethrown after logging, so the caller still sees the failure; ParseResponseApdu,
                // by contrast, swallows its exceptions.
                throw;

            }
            return ccbMessage;
        }

        /// <summary>
        /// To Parse the response APDU
        /// </summary>
        /// <param name="spiResponse"></param>
        /// <param name="responseData"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {

            byte[] extractedParameter;
            int offset, getParameterID, value, delay;

            bool status = false;

            try
            {
                // Reset on every parse, so records from an earlier response do not carry over into
                // this one.
                ParameterValueList = new List<ParameterIdValue>();
                List<ParameterIdValue> readParameterList = new List<ParameterIdValue>();

                // Shared by all the one-byte status cases below. A status byte outside the listed
                // values leaves it unchanged, so it keeps the value set for an earlier parameter
                // in this response, or SUCCESS for the first.
                BooleanResponseCodes responseInputCode = BooleanResponseCodes.SUCCESS;
                // Reports ReadDigitalInput as the command name in both modes.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.ReadDigitalInput;


                // Request mode reads only the response code and an optional delay, and does no CRC
                // check on this reply.
                if (readReqType == ReadRequestType.Request)
                {
                    offset = COMMAND_CODE_RESP_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse[offset]);

                    if (ResponseCode == Convert.ToInt32(BooleanResponseCodes.PENDING))
                    {
                        status = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS_SEQUENCE_NONSAFE;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                        // The pre-increment moves to the byte just after the response code. The
                        // delay is WAIT_CYCLE times that byte; for example, a byte of 4 gives 4 *
                        // WAIT_CYCLE.
                        delay = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[++offset]);  
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = delay;

                    }

                    else
                    {
                        // In Request mode any code other than PENDING, SUCCESS included, is
                        // treated as a failure, and the raw code is passed back.
                        status = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;

                    }
                }
                else if (CRC.VerifyCRC32(spiResponse))
                {
                    // Any mode other than Request reaches this point only after a CRC32 check over
                    // the whole response succeeds; a failed check goes to the final else.
                    offset = COMMAND_CODE_RESP_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse[offset]);
                    if (ResponseCode == Convert.ToInt32(BooleanResponseCodes.SUCCESS))
                    {
                        status = true;

                        // After the response code come one count byte, then two bytes that are
                        // read and discarded, then the records. With the response code at index R,
                        // the count is at R+1, the skipped bytes at R+2 and R+3, and the first
                        // record ID at R+4.
                        int parameterCount = Convert.ToInt32(spiResponse[++offset]);
                        Convert.ToInt32(spiResponse[++offset]);
                        Convert.ToInt32(spiResponse[++offset]);

                        // A count of zero skips the loop and yields an empty PARSED_DATA list. The
                        // loop trusts the count; if an index runs past the end of the response,
                        // the catch below turns it into ERROR_NOT_KNOWN.
                        for (int count = 0; count < parameterCount; count++)
                        {
                            ParameterIdValue paramIdValue = new ParameterIdValue();
                            // CurrentParameterOffset is set only for the first record. After that,
                            // each decoded case advances it past its own value, leaving it on the
                            // next record's ID byte.
                            if (count == 0){
                                CurrentParameterOffset = ++offset;
                            }
                            // Each record is one ID byte followed by a value whose length depends
                            // on the ID.
                            paramIdValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                            ParameterID = paramIdValue.ParameterId;

                            switch (ParameterID)
                            {
                                case (int)IODefinitions.READ_DIM:
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    value = ResponseParser.ExtractBoolEnum(extractedParameter);
                                    // Only four PSU event values are recognised. Any other byte
                                    // leaves Value as a new ParameterIdValue holds it, but the
                                    // record is still added.
                                    if (value == (int)PsuEventType.SYSTEM_WARMSTART)
                                    {
                                        paramIdValue.Value = PsuEventType.SYSTEM_WARMSTART;
                                    }
                                    else if (value == (int)PsuEventType.SYSTEM_COLDSTART)
                                    {
                                        paramIdValue.Value = PsuEventType.SYSTEM_COLDSTART;
                                    }
                                    else if (value == (int)PsuEventType.PSU_BACKUP_POWER_RECOVERED)
                                    {
                                        paramIdValue.Value = PsuEventType.PSU_BACKUP_POWER_RECOVERED;
                                    }
                                    else if (value == (int)PsuEventType.PSU_POWER_FAILED)
                                    {
                                        paramIdValue.Value = PsuEventType.PSU_POWER_FAILED;
                                    }

                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                // One-byte status where 0 maps to NORMAL and 1 maps to FAILURE.
                                case (int)IODefinitions.AC_IN_STATUS:
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    value = ResponseParser.ExtractBoolEnum(extractedParameter);
                                    if (value == 0)
                                    {
                                        responseInputCode = BooleanResponseCodes.NORMAL;
                                    }
                                    else if (value == 1)
                                    {
                                        responseInputCode = BooleanResponseCodes.FAILURE;
                                    }
                                    paramIdValue.Value = responseInputCode;
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                // One-byte status where 0 maps to BATTERY_NORMAL and 1 maps to
                                // BATTERY_LOW.
                                case (int)IODefinitions.BACKUP_BATTERY_STATUS:
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    value = ResponseParser.ExtractBoolEnum(extractedParameter);
                                    if (value == 0)
                                    {
                                        responseInputCode = BooleanResponseCodes.BATTERY_NORMAL;
                                    }
                                    else if (value == 1)
                                    {
                                        responseInputCode = BooleanResponseCodes.BATTERY_LOW;
                                    }
                                    paramIdValue.Value = responseInputCode;
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                // The voltage alarm has three states: 0 is OUTSIDE_RANGE, 1 is
                                // IN_RANGE and 2 is POWER_SUPPLY_NOT_DETECTED.
                                case (int)IODefinitions.VOLTAGE_ALARM:
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    value = ResponseParser.ExtractBoolEnum(extractedParameter);
                                    if (value == 0)
                                    {
                                        responseInputCode = BooleanResponseCodes.OUTSIDE_RANGE;
                                    }
                                    else if (value == 1)
                                    {
                                        responseInputCode = BooleanResponseCodes.IN_RANGE;
                                    }
                                    else if (value == 2)
                                    {
                                        responseInputCode = BooleanResponseCodes.POWER_SUPPLY_NOT_DETECTED;
                                    }
                                    paramIdValue.Value = responseInputCode;
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case (int)IODefinitions.MODULE_FAULT:                                    
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    value = ResponseParser.ExtractBoolEnum(extractedParameter);
                                    if (value == 0)
                                    {
                                        responseInputCode = BooleanResponseCodes.OPERATIONAL;
                                    }
                                    else if (value == 1)
                                    {
                                        responseInputCode = BooleanResponseCodes.MODULE_FAULT;
                                    }
                                    paramIdValue.Value = responseInputCode;
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                // RING_FAULT and TAMPER use the same OPERATIONAL / MODULE_FAULT
                                // mapping as MODULE_FAULT.
                                case (int)IODefinitions.RING_FAULT:
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    value = ResponseParser.ExtractBoolEnum(extractedParameter);
                                    if (value == 0)
                                    {
                                        responseInputCode = BooleanResponseCodes.OPERATIONAL;
                                    }
                                    else if (value == 1)
                                    {
                                        responseInputCode = BooleanResponseCodes.MODULE_FAULT;
                                    }
                                    paramIdValue.Value = responseInputCode;
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case (int)IODefinitions.TAMPER:
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    value = ResponseParser.ExtractBoolEnum(extractedParameter);
                                    if (value == 0)
                                    {
                                        responseInputCode = BooleanResponseCodes.OPERATIONAL;
                                    }
                                    else if (value == 1)
                                    {
                                        responseInputCode = BooleanResponseCodes.MODULE_FAULT;
                                    }
                                    paramIdValue.Value = responseInputCode;
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case (int)IODefinitions.SYSTEM_CH_SUPERVISION_FAULT:
                                    // The value is a SIXTY_FOUR_CHANNEL_BITFIELD_SIZE-byte field
                                    // decoded by Extract64ChannelArray, and the offset then skips
                                    // the whole field.
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                    paramIdValue.Value = ResponseParser.Extract64ChannelArray(extractedParameter);
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;

                                case (int)IODefinitions.CH_DISABLED:
                                    // 24 bytes is 192 bits, matching Extract192ChannelArray;
                                    // CH_FAULT below uses the same width.
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 24).ToArray();
                                    paramIdValue.Value = ResponseParser.Extract192ChannelArray(extractedParameter);
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 24;
                                    break;

                                case (int)IODefinitions.CH_FAULT:
                                    extractedParameter = spiResponse.GetRange(CurrentParameterOffset, 24).ToArray();
                                    paramIdValue.Value = ResponseParser.Extract192ChannelArray(extractedParameter);
                                    ParameterValueList.Add(paramIdValue);
                                    CurrentParameterOffset += 24;
                                    break;

                                default:
                                    // Unknown IDs go to the base parser with the whole response
                                    // and the shared responseData. This branch does not move
                                    // CurrentParameterOffset itself. Where the next record is read
                                    // from therefore depends on the base class using and advancing
                                    // that same inherited offset.
                                    base.ParseResponseApdu(spiResponse, ref responseData);
                                    break;

                            }
                        }
                        // Written after the loop, so these keys override anything the base parser
                        // stored for unknown IDs.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS_SEQUENCE_NONSAFE;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;

                    }
                    else
                    {                        
                        // The CRC is valid but the code is not SUCCESS. The raw code goes into
                        // CMD_RESPONSE_CODE, and ERROR_INVALID_RESPONSE goes into both the result
                        // type and the parsed data.
                        status = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.ERROR_INVALID_RESPONSE;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.ERROR_INVALID_RESPONSE;

                    }
                }
                else
                {
                    status = false;
                    // ResponseCode is overwritten with the ERROR_CRC_FAILED value, so the reported
                    // code reflects the failed check rather than the byte in the reply.
                    ResponseCode = Convert.ToInt32(CommandResponseResult.ERROR_CRC_FAILED);
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.ERROR_CRC_FAILED;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.ERROR_CRC_FAILED;

                }
            }
            catch (System.Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);

                // Any exception is logged, and the method reports ERROR_NOT_KNOWN and returns
                // false without rethrowing. Keys written before the exception stay in
                // responseData.
                status = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.ERROR_NOT_KNOWN;

            }
            return status;
        }
    }
}
