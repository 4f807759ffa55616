/*
 * Builds the request body for reading digital output settings and status, and turns the reply into
 * parameter id/value pairs. CreateApdu writes one byte for each id in the PARAMETER_IDs command
 * parameter. ParseResponseApdu takes one of two paths, fixed by the request type captured in the
 * constructor: a status-only reply with a response code and wait delay, or a full CRC32-checked
 * reply walked as a series of id-plus-value records. Record widths vary by id, from one-byte flags
 * through two-byte minute/second pairs to channel masks of MASK_SIZE_IN_2x32_BITS bytes. The
 * inherited CurrentParameterOffset carries the position from each record to the next, including
 * after ids passed to the base parser, and any exception becomes a false return with the Exception
 * response code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.MessagingCE;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Class for Non-safe and Non-Secure Digital Outputs Read
    /// </summary>
    public class NscRomRead : NscDigitalOutputRead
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
        /// Constructor of NscRomRead
        /// </summary>
        /// <param name="cmdParameters">IDataProvider Instance</param>
        public NscRomRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The cast needs the concrete DataProvider type and throws InvalidCastException for
            // any other IDataProvider. The kept reference means PARAMETER_IDs is read when
            // CreateApdu runs, not at construction.
            cmdDetails = (DataProvider)cmdParameters;
            // The request type is read once here, so later changes to READEREQTYPE in the provider
            // do not change the parse path. The value must unbox to ReadRequestType or
            // construction fails.
            readReqType = (ReadRequestType)cmdParameters[CcbCommandParameters.READEREQTYPE];
        }

        /// <summary>
        /// Create Apdu for  ENSC edges read
        /// </summary>
        /// <returns></returns>
        public override List<byte> CreateApdu()
        {
            try
            {
                // The inherited buffer is replaced on each call, so ids from a previous request
                // are never resent.
                ccbMessage = new List<byte>();

                #region ParameterIds
                List<int> parameterIds = new List<int>();
                // The entry must be a List<int>; any other type, or a null list reaching Count
                // below, throws, and the catch logs and rethrows it.
                parameterIds = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
                for (int i = 0; i < parameterIds.Count; i++)
                {
                    // Each id becomes one byte in list order, so ids 7 and 200 give 0x07, 0xC8. An
                    // id above 255 or below 0 makes Convert.ToByte throw OverflowException.
                    ccbMessage.Add(Convert.ToByte(parameterIds[i]));
                }
                #endregion
            }
            catch (Exception e)
            {
                // The exception is logged and then rethrown with its original stack, so the caller
                // sees the failure and no partial message is returned.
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
            try
            {
                // The list reset and every responseData write sit inside the try, so a failure
                // anywhere is caught. With a null responseData, though, the write in the catch
                // throws again and the exception reaches the caller.
                ParameterValueList = new List<ParameterIdValue>();
                // One variable serves every bool record in this reply and starts at 0. A byte
                // matching neither the TRUE nor the FALSE code leaves it unchanged, so that record
                // repeats the value set by an earlier record, or 0 if none.
                BooleanResponseCodes globalParamValue = 0;
                // The command name is written first, so it is present on every outcome, including
                // failures.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.CMD_ROM_READ;
             
                //check the Response Read Type
                if (readReqType == ReadRequestType.Status_Only)
                {
                    //Start after Header Length=4
                    offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                    //verify the Response OK or ERROR
                    ResponseCode = Convert.ToInt32(spiResponse[offset]);
                    // Status-only replies skip the CRC check and count response code 1 as success.
                    // Full replies below count 0 as success.
                    if (ResponseCode == 1)
                    {
                        //Return Value 
                        returnValue = true;
                        #region TakeActionResponse

                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                        //Get Actual Response Wait Timer
                        waitDelayTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[++offset]);
                        // The byte after the response code counts wait cycles, so 5 gives 5 ×
                        // WAIT_CYCLE. A reply that ends at the response code makes the index
                        // throw, and the catch returns false.
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitDelayTime;

                        #endregion
                    }
                    else
                    {
                        //Return Value 
                        returnValue = false;
                        // A rejected status-only reply records only the raw response code.
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {
                    // The CRC32 check covers the whole reply and runs before any payload byte is
                    // trusted; a mismatch goes to the CRC error branch at the end.
                    if (CRC.VerifyCRC32(spiResponse))
                    {
                        //Start after Header Length=4
                        offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                        //verify the Response OK or ERROR
                        ResponseCode = Convert.ToInt32(spiResponse[offset]);
                        if (ResponseCode == 0)
                        {
                            //Return Value 
                            returnValue = true;
                            //Parameter Count
                            repeatCount = Convert.ToInt32(spiResponse[++offset]);

                            // The two bytes after the record count are read only to move the
                            // offset past them; their values are not kept.
                            Convert.ToInt32(spiResponse[++offset]); //WaitDelayTimeMoreFollows
                            Convert.ToInt32(spiResponse[++offset]);
                            #region Loop for Multiple Response
                            // A count of 0 skips the loop and stores an empty list as the parsed
                            // data.
                            for (int paramCount = 0; paramCount < repeatCount; paramCount++)
                            {
                                ParameterIdValue paramIdValue = new ParameterIdValue();
                                //Set OffSet after Repeat count
                                if (paramCount == 0)
                                {
                                    // Only for the first record, the cursor moves one past the
                                    // last header byte. With the response code at O, the count is
                                    // at O+1, the skipped bytes at O+2 and O+3, and the first id
                                    // at O+4. Later records continue from where the previous
                                    // record left CurrentParameterOffset.
                                    ++offset;
                                    CurrentParameterOffset = offset;
                                }
                                //from last offset extract ParameterId
                                paramIdValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);

                                // The id is mirrored into the inherited ParameterID field, so that
                                // field holds the current id when the default case calls the base
                                // parser.
                                ParameterID = paramIdValue.ParameterId;
                                switch (ParameterID)
                                {
                                    #region DigoutIsolatedLegacyTamperStateMask
                                    case (int)DataElementIDs.DigoutIsolatedLegacyTamperStateMask:
                                        // A true code maps to Digout_out_of_Tamper and a false
                                        // code to Digout_is_in_Tamper, so true here means the
                                        // output is out of tamper.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digout_out_of_Tamper;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digout_is_in_Tamper;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);
                                        // One byte was read, and the cursor advances by
                                        // PARAM_BYTE_ONE. These must match, or every later id is
                                        // read from the wrong position.
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region DigoutIsolatedSecureTamperStateMask
                                    case (int)DataElementIDs.DigoutIsolatedSecureTamperStateMask:
                                        // This mask uses the combined input-and-output values:
                                        // true means both are out of tamper, false means either is
                                        // in tamper.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digin_and_Digout_Secure_are_out_of_Tamper;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digin_or_Digout_Secure_are_in_Tamper;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region DigoutIsolatedNonSecureTamperStateMask
                                    case (int)DataElementIDs.DigoutIsolatedNonSecureTamperStateMask:
                                        // The non-secure tamper mask decodes to plain Yes and No.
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
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region DigoutIsolatedSafeTamperStateMask
                                    case (int)DataElementIDs.DigoutIsolatedSafeTamperStateMask:
                                        // The safe tamper mask decodes to plain Yes and No as
                                        // well.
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
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region DigoutIsolatedExpirationCounterValue
                                    case (int)DataElementIDs.DigoutIsolatedExpirationCounterValue:
                                        // countValue is declared in this case, but as a
                                        // switch-block local it is also the variable reused by the
                                        // expiration time limit case below. Removing or moving
                                        // this declaration breaks that case.
                                        DelayHoldTime countValue = new DelayHoldTime();
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 2).ToArray();
                                        // The two bytes come in order minute then second, so bytes
                                        // 0x02, 0x1E give Minute 2 and Second 30. The cursor then
                                        // moves by 2 × PARAM_BYTE_ONE to reach the next id.
                                        countValue.Minute = Convert.ToInt32(limitBytes[0]);

                                        countValue.Second = Convert.ToInt32(limitBytes[1]);
                                        paramIdValue.Value = countValue;
                                        ParameterValueList.Add(paramIdValue);

                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (2 * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutIsolatedExpirationTimeLimit
                                    case (int)DataElementIDs.DigoutIsolatedExpirationTimeLimit:
                                         // This uses the same minute/second layout as the counter
                                         // value. A fresh DelayHoldTime is created, so the object
                                         // already stored for an earlier record is not changed.
                                         countValue = new DelayHoldTime();
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 2).ToArray();
                                        countValue.Minute = Convert.ToInt32(limitBytes[0]);

                                        countValue.Second = Convert.ToInt32(limitBytes[1]);
                                        paramIdValue.Value = countValue;
                                        ParameterValueList.Add(paramIdValue);

                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (2 * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutStateChangeToPreviousStatus
                                    case (int)DataElementIDs.DigoutStateChangeToPreviousStatus:
                                        // True maps to restoring the previous output status, and
                                        // false to setting the fault status.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digout_SetTo_PreviousStatus;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digout_SetTo_FaultStatus;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);

                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region DigoutStateStatusMonitorAlarm
                                    case (int)DataElementIDs.DigoutStateStatusMonitorAlarm:
                                        // The monitor alarm flag decodes to plain Yes and No.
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
                                    #region DigoutMonitorHighChannelEnableMask
                                    case (int)DataElementIDs.DigoutMonitorHighChannelEnableMask:
                                        // A channel mask takes MASK_SIZE_IN_2x32_BITS bytes and is
                                        // expanded by Extract64ChannelArray. The cursor then moves
                                        // by that size times PARAM_BYTE_ONE, so changing the mask
                                        // size shifts every record after it.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        paramIdValue.Value = ResponseParser.Extract64ChannelArray(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (AckArdData.MASK_SIZE_IN_2x32_BITS * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutMonitorLowChannelEnableMask
                                    case (int)DataElementIDs.DigoutMonitorLowChannelEnableMask:
                                        // Uses the same fixed-width mask layout as the
                                        // high-channel enable mask.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        paramIdValue.Value = ResponseParser.Extract64ChannelArray(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (AckArdData.MASK_SIZE_IN_2x32_BITS * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutMonitorState_UnAckAlarm
                                    case (int)DataElementIDs.DigoutMonitorState_UnAckAlarm:
                                        // The unacknowledged alarm state is a channel mask of the
                                        // same width as the enable masks.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        paramIdValue.Value = ResponseParser.Extract64ChannelArray(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (AckArdData.MASK_SIZE_IN_2x32_BITS * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutMonitorState_UnAckFault
                                    case (int)DataElementIDs.DigoutMonitorState_UnAckFault:
                                        // The unacknowledged fault state uses the same mask width
                                        // and decoding.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        paramIdValue.Value = ResponseParser.Extract64ChannelArray(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (AckArdData.MASK_SIZE_IN_2x32_BITS * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutMonitorState_UnAckAcknowledged
                                    case (int)DataElementIDs.DigoutMonitorState_UnAckAcknowledged:
                                        // The acknowledged state uses the same mask width and
                                        // decoding.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        paramIdValue.Value = ResponseParser.Extract64ChannelArray(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (AckArdData.MASK_SIZE_IN_2x32_BITS * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutMonitorState_UnAckReset
                                    case (int)DataElementIDs.DigoutMonitorState_UnAckReset:
                                        // The reset state is the last of the mask records and uses
                                        // the same width.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, AckArdData.MASK_SIZE_IN_2x32_BITS).ToArray();
                                        paramIdValue.Value = ResponseParser.Extract64ChannelArray(limitBytes);
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + (AckArdData.MASK_SIZE_IN_2x32_BITS * CcbCommandParameters.PARAM_BYTE_ONE);
                                        break;
                                    #endregion
                                    #region DigoutStateMaskAlarmEnable
                                    case (int)DataElementIDs.DigoutStateMaskAlarmEnable:
                                        // This alarm-enable record is decoded with the same
                                        // previous-status and fault-status values as the
                                        // state-change record above.
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        //Convert Byte values to Integer
                                        paramValueInt = ResponseParser.ExtractBoolEnum(limitBytes);
                                        if (paramValueInt == (int)BooleanResponseCodesFromCMP.TRUE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digout_SetTo_PreviousStatus;
                                        }
                                        else if (paramValueInt == (int)BooleanResponseCodesFromCMP.FALSE_Ref_Code)
                                        {
                                            globalParamValue = BooleanResponseCodes.Digout_SetTo_FaultStatus;
                                        }
                                        paramIdValue.Value = globalParamValue;
                                        ParameterValueList.Add(paramIdValue);

                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    #region DigoutStateStatusFlags
                                    case (int)DataElementIDs.DigoutStateStatusFlags:
                                        limitBytes = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        // The status flag byte is stored raw as a byte, with no
                                        // bool mapping, so callers get the bits unchanged.
                                        paramIdValue.Value = Convert.ToByte(limitBytes[0]);
                                        ParameterValueList.Add(paramIdValue);
                                        //Update the offset
                                        CurrentParameterOffset = CurrentParameterOffset + CcbCommandParameters.PARAM_BYTE_ONE;
                                        break;
                                    #endregion
                                    default:
                                        // Ids not listed here go to the base parser with the whole
                                        // reply and the same responseData, and its bool result is
                                        // ignored. The next id is read from CurrentParameterOffset
                                        // as it stands after that call, so alignment depends on
                                        // the cursor having moved past this value.
                                        base.ParseResponseApdu(spiResponse, ref responseData);
                                        break;
                                }
                            }
                            #endregion

                            // PARSED_DATA holds the decoded list in reply order. On the failure
                            // branches below it holds a CommandResponseResult instead, so readers
                            // must check its type.
                            responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;

                            // The success keys are written only after the loop finishes. An
                            // exception in any record therefore leaves the result type unset, and
                            // the catch records the Exception code.
                            responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                        }
                        else
                        {
                            //Return Value 
                            returnValue = false;
                            // A nonzero response code is a rejection: the code is stored as it
                            // came, and both PARSED_DATA and the result type become FAIL.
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
                        // reported as CRC with result type ERROR.
                        ResponseCode = (int)CommandResponseCode.CRC;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.ERROR;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.ERROR;
                    }
                }
            }
            catch (Exception e)
            {
                // Short replies surface here, since an index or GetRange past the end throws. The
                // error is logged, the return becomes false, and the response code is set to
                // Exception.
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                //Return Value 
                returnValue = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Exception;
            }
            #endregion
            return returnValue;
        }
    }
}
