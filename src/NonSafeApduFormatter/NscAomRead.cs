/*
 * Builds the request body for reading analog output channel settings and turns the reply into a
 * list of parameter id/value pairs. CreateApdu writes one byte for each id in the PARAMETER_IDs
 * command parameter. ParseResponseApdu takes one of two paths, chosen by the request type fixed in
 * the constructor. A status-only reply carries just a response code and a wait delay. A full reply
 * is CRC32-checked and then walked record by record, each record being an id byte followed by a
 * value whose width depends on the id. The walk keeps its position in the inherited
 * CurrentParameterOffset, which is also where the loop resumes after an id is passed to the base
 * parser; results land in responseData under CommandResponseDesc keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Class for Non-Safe channel Parameter read
    /// </summary>
    public class NscAomRead : NscChannelParameterRead
    {
        /// <summary>
        /// Data Holder for Command Parameters from User
        /// </summary>
        DataProvider cmdDetails = null;

        /// <summary>
        /// Multi-Read Or Single Read
        /// </summary>
        ReadRequestType readReqType;
        
        /// <summary>
        /// Constructor of NscAomRead
        /// </summary>
        /// <param name="cmdParameters">IDataProvider Instance</param>
        public NscAomRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The cast needs the concrete DataProvider type, so any other IDataProvider
            // implementation throws InvalidCastException here. Only the reference is kept, so
            // PARAMETER_IDs is read later, when CreateApdu runs, not now.
            cmdDetails = (DataProvider)cmdParameters;
            // The request type is captured once, so changing READEREQTYPE in the provider after
            // construction does not change how ParseResponseApdu reads the reply. The stored value
            // must unbox to ReadRequestType or this line throws.
            readReqType = (ReadRequestType)cmdParameters[CcbCommandParameters.READEREQTYPE];
        }

        /// <summary>
        /// Create Apdu for Analog Output channel zero offset Reads
        /// </summary>
        /// <returns></returns>
        public override List<byte> CreateApdu()
        {
            try
            {
                // ccbMessage is the inherited message buffer and is replaced on every call, so the
                // returned list holds only the ids from this call.
                ccbMessage = new List<byte>();

                #region Parameters
                List<int> parameterIds = new List<int>();
                // The stored value must be a List<int>; a different type throws
                // InvalidCastException, and a null entry makes the Count below throw. Both are
                // logged and rethrown by the catch.
                parameterIds = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
                for (int i = 0; i < parameterIds.Count; i++)
                {
                    // Each id becomes exactly one byte, in list order: ids 12 and 40 give 0x0C,
                    // 0x28. An id outside 0..255 makes Convert.ToByte throw OverflowException, so
                    // no partly built message is returned.
                    ccbMessage.Add(Convert.ToByte(parameterIds[i]));
                }
                #endregion
            }
            catch (Exception e)
            {
                // The exception is logged with its stack trace and then rethrown unchanged, so the
                // caller still receives the original exception.
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                throw;
            }
            return ccbMessage;
        }

        /// <summary>
        /// Parse the Response Apdu from CMP
        /// </summary>
        /// <param name="spiResponse"></param>
        /// <param name="responseData"></param>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)

        {
            int paramValueInt, offset, repeatCount, waitDelayTime;
            byte[] limitBytes;
            bool returnValue = false;
            #region Parameters
            // The list is recreated on every parse, so values from an earlier reply never carry
            // over into this one.
            ParameterValueList = new List<ParameterIdValue>();
            // One variable serves every bool record in the reply and starts at 0. A value byte
            // that matches neither the TRUE nor the FALSE code leaves it unchanged, so that record
            // gets the value set by an earlier record, or 0 if none came before.
            BooleanResponseCodes globalParamValue = 0;
            // This write sits outside the try, so a null responseData throws to the caller instead
            // of giving a false return.
            responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.CMD_ROM_READ;
            #endregion
            try
            {
                // Status-only replies are not CRC-checked and treat response code 1 as success.
                // Full replies, handled below, are CRC-checked and treat 0 as success.
                if (readReqType == ReadRequestType.Status_Only)
                {
                    //Start after Header Length=4
                    offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                    //verify the Response OK or ERROR
                    ResponseCode = Convert.ToInt32(spiResponse[offset]);
                    if (ResponseCode == 1)
                    {
                        //Return Value 
                        returnValue = true;
                        #region TakeActionResponse
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                        //Get Actual Response Wait Timer
                        waitDelayTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[++offset]);
                        // The byte after the response code is a count of wait cycles, so a value
                        // of 5 yields 5 × WAIT_CYCLE. If the reply ends at the response code, the
                        // index throws and the catch turns the result back to false.
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitDelayTime;

                        #endregion
                    }
                    else
                    {
                        //Return Value 
                        returnValue = false;
                        // On rejection only the raw response code is written to responseData on
                        // this path.
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {
                    // The whole reply, header and trailing CRC included, is CRC32-checked before
                    // any byte is read; a mismatch goes to the CRC error branch at the end.
                    if (CRC.VerifyCRC32(spiResponse))
                    {
                        //Start after Header Length=4
                        offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                        //verify the Response OK or ERROR
                        ResponseCode = Convert.ToInt32(spiResponse[offset]);
                        if (ResponseCode == 0)
                        {
                            // The success keys are written before the records are decoded. If a
                            // record read then throws, the method returns false while responseData
                            // still holds SUCCESS and NONE.
                            responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] =  CommandResponseCode.NONE;
                            //Return Value 
                            returnValue = true;
                            //Parameter Count
                            repeatCount = Convert.ToInt32(spiResponse[++offset]);
                            // The two bytes after the record count are read only to step the
                            // offset past them; their values are thrown away.
                            Convert.ToInt32(spiResponse[++offset]); //WaitDelayTimeMoreFollows
                            Convert.ToInt32(spiResponse[++offset]);
                            #region Loop for Multiple Response
                            // A record count of 0 skips the loop, and an empty list is stored as
                            // the parsed data.
                            for (int paramCount = 0; paramCount < repeatCount; paramCount++)
                            {
                                ParameterIdValue paramIdValue = new ParameterIdValue();
                                //Set OffSet after Repeat count
                                if (paramCount == 0)
                                {
                                    // Only for the first record, the cursor is placed one past the
                                    // last header byte. Later records continue from wherever the
                                    // previous record left CurrentParameterOffset. With the
                                    // response code at position O, the count sits at O+1, the
                                    // skipped bytes at O+2 and O+3, and the first id at O+4.
                                    ++offset;
                                    CurrentParameterOffset = offset;
                                }
                                //from last offset extract ParameterId
                                paramIdValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);

                                // The id is also copied into the inherited ParameterID field, so
                                // that field holds the id being decoded when the base parser is
                                // called in the default case.
                                ParameterID = paramIdValue.ParameterId;
                                switch (ParameterID)
                                {
                                    #region AomZeroConstMonitorEnabled
                                    case (int)DataElementIDs.AomZeroConstMonitorEnabled:
                                        // This is a single-byte bool record: the byte after the id
                                        // is mapped to Yes or No through the TRUE and FALSE
                                        // reference codes.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Yes;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.No;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);
                                        // The read takes one byte but the cursor moves by
                                        // PARAM_BYTE_ONE. The two must agree, or every later id in
                                        // the reply is read from the wrong position.
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region AomZeroConstPauseMonitoring
                                    case (int)DataElementIDs.AomZeroConstPauseMonitoring:
                                        // Uses the same one-byte Yes/No decoding as the
                                        // monitor-enabled record.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Yes;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.No;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region AomZeroConstPauseMonitoringValue
                                    case (int)DataElementIDs.AomZeroConstPauseMonitoringValue:
                                        // This is a four-byte float value. With the id at position
                                        // P, the value fills P+1 to P+4 and the next id is read at
                                        // P+5.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                        paramIdValue.Value = ResponseParser.ExtractFloat(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        CurrentParameterOffset = CurrentParameterOffset + (1 * 4);
                                        break;
                                    #endregion
                                    #region AomZeroConstDirectionEnable
                                    case (int)DataElementIDs.AomZeroConstDirectionEnable:
                                        // Uses the same one-byte Yes/No decoding as the other
                                        // enable flags.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Yes;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.No;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region AomZeroConstDirectionValue
                                    case (int)DataElementIDs.AomZeroConstDirectionValue:
                                        // Uses the same four-byte float layout as the pause
                                        // monitoring value.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                        paramIdValue.Value = ResponseParser.ExtractFloat(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        CurrentParameterOffset = CurrentParameterOffset + (1 * 4);
                                        break;
                                    #endregion
                                    #region AomZeroVarTimeOffsetMonitoringError
                                    case (int)DataElementIDs.AomZeroVarTimeOffsetMonitoringError:
                                        // This record maps the same TRUE and FALSE codes to Done
                                        // and NotDone rather than Yes and No.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Done;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.NotDone;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region AomFilterStatus
                                    case (int)DataElementIDs.AomFilterStatus:
                                        // Here a single byte is passed to ExtractInt32, unlike the
                                        // four-byte counts that follow, and the cursor moves on by
                                        // PARAM_BYTE_ONE.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        paramIdValue.Value = ResponseParser.ExtractInt32(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region AomFilterDirectCount
                                    case (int)DataElementIDs.AomFilterDirectCount:
                                        // Four bytes are read for this count. The advance of 4 ×
                                        // PARAM_BYTE_ONE matches that width only when
                                        // PARAM_BYTE_ONE is 1.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                        paramIdValue.Value = ResponseParser.ExtractInt32(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        CurrentParameterOffset = CurrentParameterOffset + (4 * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region AomFilterUnstableCount
                                    case (int)DataElementIDs.AomFilterUnstableCount:
                                        // Uses the same four-byte integer layout as the direct
                                        // count.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
                                        paramIdValue.Value = ResponseParser.ExtractInt32(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        CurrentParameterOffset = CurrentParameterOffset + (4 * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    default:
                                        // Ids not listed here go to the base parser with the whole
                                        // reply and the same responseData, and its bool result is
                                        // not used. The loop reads the next id from
                                        // CurrentParameterOffset as it stands after this call, so
                                        // later records line up only if the cursor has moved past
                                        // this value by then.
                                        base.ParseResponseApdu(spiResponse, ref responseData);
                                        break;
                                }
                            }
                            #endregion

                            // PARSED_DATA holds the decoded id/value list in reply order. On the
                            // failure branches below it holds a CommandResponseResult instead, so
                            // readers must check its type.
                            responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;

                        }
                        else
                        {
                            //Return Value 
                            returnValue = false;
                            // A nonzero response code counts as a rejection: the code is stored as
                            // it came, and both PARSED_DATA and the result type are set to FAIL.
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.FAIL;
                            responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.FAIL;
                        }
                    }
                    else
                    {
                        //Return Value 
                        returnValue = false;
                        // ResponseCode is overwritten with the CRC code, so a corrupted reply is
                        // reported as CRC with result type ERROR rather than with a code read from
                        // the reply.
                        ResponseCode = (int)CommandResponseCode.CRC;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.ERROR;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.ERROR;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as an index or GetRange running past the end of a short
                // reply, is logged and turned into a false return. Keys already written to
                // responseData stay as they are.
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                //Return Value 
                returnValue = false;
            }
            return returnValue;
        }
    }
}
