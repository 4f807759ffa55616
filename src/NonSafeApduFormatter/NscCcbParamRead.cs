/*
 * Builds a parameter read request as one byte per requested parameter ID and decodes the reply
 * into a list of ID/value pairs. The constructor captures the parameter provider and the read
 * request type, and CreateApdu later reads the ID list from that same provider. ParseResponseApdu
 * picks one of two reply layouts by request type. A single-parameter read only checks for an
 * acknowledgement and a wait delay. Other reads must pass a CRC32 check before a counted list of
 * parameter records is walked. Results and status go into the caller's provider under
 * CommandResponseDesc keys.
 */
using System;
using System.Collections.Generic;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Works through ccbMessage, ParameterValueList, CurrentParameterOffset, ParameterID and
    /// ResponseCode inherited from NscDigitalOutputRead; each call of CreateApdu or
    /// ParseResponseApdu replaces the list it fills, so an earlier call's results are not kept.
    /// </summary>
    class NscCcbParamRead : NscDigitalOutputRead
    {
        /// <summary>
        /// Held as the concrete DataProvider because the constructor casts to it; that cast throws
        /// InvalidCastException for any other IDataProvider implementation.
        /// </summary>
        DataProvider cmdDetails = null;
        /// <summary>
        /// Fixed at construction and decides which reply layout ParseResponseApdu expects.
        /// </summary>
        ReadRequestType readReqType;
               

        
        public NscCcbParamRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            cmdDetails = (DataProvider)cmdParameters;
            // The unboxing cast throws when the entry is null or of an incompatible type, so
            // READEREQTYPE has to be set before the command is built.
            readReqType = (ReadRequestType)cmdParameters[CcbCommandParameters.READEREQTYPE];
        }


        /// <summary>
        /// Creates cmmessage packet - overrides from base class
        /// </summary>
        public override List<Byte> CreateApdu()
        {
            try
            {
                // A fresh list on each call, so repeated calls do not pile up IDs; this method
                // puts only ID bytes in it, with no command code or CRC.
                ccbMessage = new List<byte>();

                List<int> paramIDs = new List<int>();

                paramIDs = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];

                for (int i = 0; i < paramIDs.Count; i++)
                {
                    // Convert.ToByte throws OverflowException for IDs outside 0 to 255, and a
                    // PARAMETER_IDs entry that is not a List<int> fails at the cast above; both
                    // are logged and rethrown. For IDs 5 and 9 the message is the two bytes 0x05,
                    // 0x09.
                    ccbMessage.Add(Convert.ToByte(paramIDs[i]));
                }
             }
              catch (Exception ex)
             {
                 LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);            
                 throw;
             }
         
            return ccbMessage;
         }

        /// <summary>
        /// Parses the read response - inherited from base class
        /// </summary>
        /// <param name="spiResponse"></param>
        /// <param name="responseData"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            byte[] bdata;
            int tmpdatalength, waitDelay, ccbParamValue;
            int i;
            bool Status = false;
            try
            {
                ParameterValueList = new List<ParameterIdValue>();
                List<ParameterIdValue> typeCastList = new List<ParameterIdValue>();
                // Shared by all boolean parameters of one response and starts as Invalid; it is
                // overwritten only when a byte matches a recognised true or false value.
                BooleanResponseCodes boolVal = BooleanResponseCodes.Invalid;


                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.DigitalParamRead;
                
                // Single-parameter reads get no CRC check and no parameter data: the reply is
                // treated only as an acknowledgement that carries a wait time.
                if (readReqType == ReadRequestType.Single_Param_Read)
                {
                    i = COMMAND_CODE_RESP_OFFSET;

                    ResponseCode = Convert.ToInt32(spiResponse[i]);
                    // PARAMETER_NOT_SENT is the success case here; any other code returns false
                    // with that code, and no result type is set on that path.
                    if (ResponseCode == (int)CCBResponseCodes.PARAMETER_NOT_SENT)
                    {
                        Status = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.HardResetRqrd;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;

                        // The byte after the response code counts wait cycles: a count of 3 gives
                        // a delay of 3 × WAIT_CYCLE.
                        waitDelay = (CcbCommandParameters.WAIT_CYCLE) * Convert.ToInt32(spiResponse[i + 1]);
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitDelay;

                    }
                    else
                    {
                        Status = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;

                    }


                }
                else if (CRC.VerifyCRC32(spiResponse) == true)
                {
                    // Reached only after the CRC32 check passed; from the response code onward the
                    // layout is code, record count, sequence number, verification byte, then the
                    // records.
                    i = COMMAND_CODE_RESP_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse[i]);
                    if (ResponseCode == (int)CommandResponseCode.Success)
                    {
                        Status = true;
                        // The record count drives the loop below, one ID/value record per pass; a
                        // count of 0 yields an empty list that still reports success.
                        tmpdatalength = Convert.ToInt32(spiResponse[++i]);

                        //Sequence number and verification bit
                        Convert.ToInt32(spiResponse[++i]);
                        // These two conversions throw away their results and only step i past the
                        // sequence and verification bytes; they also throw if the packet ends
                        // early, which lands in the catch.
                        Convert.ToInt32(spiResponse[++i]);


                        for (int j = 0; j < tmpdatalength; j++)
                        {
                            ParameterIdValue typeCastParam = new ParameterIdValue();
                            if (j == 0)
                            {
                                // The first record starts right after the verification byte, and
                                // from here on CurrentParameterOffset, not i, tracks the read
                                // position. With the response code at offset r, a count of 2 puts
                                // the first ID at r + 4.
                                CurrentParameterOffset = ++i;
                            }
                            // Each record is one ID byte followed by a value whose length comes
                            // from ParameterLength for that ID; the ID is also kept in the
                            // inherited ParameterID.
                            typeCastParam.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                            ParameterID = typeCastParam.ParameterId;
                            switch (ParameterID)
                            {
                                case (int)CCBParameterID.PARAM_AUDIBLE_ALARM_STATUS:
                                    bdata = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterLength.PARAM_AUDIBLE_ALARM_STATUS).ToArray();
                                    typeCastParam.Value = ResponseParser.ExtractInt32(bdata);
                                    ParameterValueList.Add(typeCastParam);
                                    CurrentParameterOffset += (int)ParameterLength.PARAM_AUDIBLE_ALARM_STATUS;
                                    break;

                                case (int)CCBParameterID.PARAM_END_DOOR_01_ACTIVE:
                                    bdata = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterLength.PARAM_END_DOOR_01_ACTIVE).ToArray();
                                    ccbParamValue = ResponseParser.ExtractBoolEnum(bdata);
                                    // Door flags map the raw byte to BooleanResponseCodes through
                                    // the CCB true and false constants.
                                    if (ccbParamValue == (int)CCBBooleanResponseType.CCB_PARAM_TRUE)
                                    {
                                        boolVal = BooleanResponseCodes.True;
                                    }
                                    else if (ccbParamValue == (int)CCBBooleanResponseType.CCB_PARAM_FALSE)
                                    {
                                        boolVal = BooleanResponseCodes.False;
                                    }
                                    typeCastParam.Value = boolVal;
                                    Status = true;
                                    CurrentParameterOffset += (int)ParameterLength.PARAM_END_DOOR_01_ACTIVE;
                                    ParameterValueList.Add(typeCastParam);
                                    break;

                                case (int)CCBParameterID.PARAM_END_DOOR_02_ACTIVE:
                                    bdata = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterLength.PARAM_END_DOOR_02_ACTIVE).ToArray();
                                    ccbParamValue = ResponseParser.ExtractBoolEnum(bdata);
                                    if (ccbParamValue == (int)CCBBooleanResponseType.CCB_PARAM_TRUE)
                                    {
                                        boolVal = BooleanResponseCodes.True;
                                    }
                                    else if (ccbParamValue == (int)CCBBooleanResponseType.CCB_PARAM_FALSE)
                                    {
                                        boolVal = BooleanResponseCodes.False;
                                    }
                                    typeCastParam.Value = boolVal;
                                    Status = true;
                                    CurrentParameterOffset += (int)ParameterLength.PARAM_END_DOOR_02_ACTIVE;
                                    ParameterValueList.Add(typeCastParam);
                                    break;

                                case (int)CCBParameterID.PARAM_END_DEVICES:
                                    bdata = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterLength.PARAM_END_DEVICES).ToArray();
                                    typeCastParam.Value = ResponseParser.ExtractInt32(bdata);
                                    ParameterValueList.Add(typeCastParam);
                                    CurrentParameterOffset += (int)ParameterLength.PARAM_END_DEVICES;
                                    break;
                                                                    
                                case (int)CCBParameterID.PARAM_CCB_TIMERS:
                                    bdata = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterLength.PARAM_CCB_TIMERS).ToArray();
                                    // Unlike the door flags, the timer flag's false value is
                                    // matched against the raw byte 0xFF rather than
                                    // CCB_PARAM_FALSE.
                                    ccbParamValue = ResponseParser.ExtractBoolEnum(bdata);
                                    if (ccbParamValue == (int)CCBBooleanResponseType.CCB_PARAM_TRUE)
                                    {
                                        boolVal = BooleanResponseCodes.True;
                                    }
                                    else if (ccbParamValue == 0xFF)
                                    {
                                        boolVal = BooleanResponseCodes.False;
                                    }
                                    typeCastParam.Value = boolVal;
                                    ParameterValueList.Add(typeCastParam);
                                    CurrentParameterOffset += (int)ParameterLength.PARAM_CCB_TIMERS;
                                    break;


                                // An unrecognised ID moves past only its ID byte and adds nothing
                                // to the list.
                                default:
                                    break;
                            }

                        }
                        // The list is stored only after every record is read; an exception
                        // part-way means this method never stores it.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.HardResetRqrd;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;


                    }
                    else
                    {
                        Status = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        // On a non-success code, PARSED_DATA carries the Discard marker instead of
                        // a list.
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.Discard;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.Discard;
                    }

                }
                else
                {
                    Status = false;
                    // A CRC failure is reported through the CRC response code, with the CRC marker
                    // in both result type and parsed data.
                    ResponseCode = (int)CommandResponseCode.CRC;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CRC;
                }
            }
            catch (Exception ex) 
            {
                // Short packets surface here as out-of-range exceptions from indexing or GetRange;
                // only the response code is set, as Indeterminate.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                Status = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Indeterminate;
            }
            return Status;
        }

    }
}
