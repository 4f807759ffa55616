/*
 * Builds and parses NSC dimming configuration messages on top of the digital-input writer it
 * derives from. The constructor reads the request type and keeps one of two lists: id/value pairs
 * for a write, or bare ids for a read. CreateApdu turns that list into a flat byte list: id bytes,
 * each followed by its value bytes for a write. Ids it does not handle go to the base class.
 * ParseResponseApdu checks the CRC and reports busy, success or failure. On success it walks an
 * id/value list, decoding each dimming value into an enum, a raw number or a channel bitfield, and
 * hands unknown ids to the base parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// ParameterID, ccbMessage, ParameterValueList and CurrentParameterOffset are inherited members
    /// that both methods overwrite on every call, so their values only reflect the most recent
    /// build or parse.
    /// </summary>
    public class NscDimWrite : NscDigitalInputWrite
    {
        /// <summary>
        /// Concrete view of the constructor argument; the cast throws InvalidCastException if the
        /// IDataProvider passed in is not a DataProvider.
        /// </summary>
        private DataProvider cmdDetails;
        /// <summary>
        /// Id/value pairs to encode; assigned only when the request type is WRITE and left null
        /// otherwise.
        /// </summary>
        private List<ParameterIdValue> paramValues;
        /// <summary>
        /// Chooses which list the constructor fills and which branch CreateApdu takes; it is fixed
        /// once construction ends.
        /// </summary>
        private WriteRequestType writeReqType;
        /// <summary>
        /// Parameter ids to request; assigned only when the request type is not WRITE, so it stays
        /// null for writes.
        /// </summary>
        private List<int> lstParamIdList;

        public NscDimWrite(IDataProvider cmdParameters) : base(cmdParameters)
        {
            cmdDetails = (DataProvider)cmdParameters;
            // The entry is unboxed straight to the enum, so a null entry makes this cast throw.
            writeReqType = (WriteRequestType)cmdDetails[CcbCommandParameters.WRITEREQTYPE];

            // Anything other than WRITE, including READ, takes the else branch and loads the id
            // list.
            if (writeReqType == WriteRequestType.WRITE)
            {
                this.paramValues = new List<ParameterIdValue>();
                this.paramValues = (List<ParameterIdValue>)cmdDetails[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                 this.lstParamIdList = new List<int>();
                 this.lstParamIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
            }
        }

        /// <summary>
        /// This method form the NSC dimming write command.
        /// </summary>
        /// <returns>List of bytes of NSC dimming write command.</returns>
        public override List<byte> CreateApdu()
        {
            try
            {
                // A fresh list on every call, so repeated calls do not accumulate bytes from
                // earlier builds.
                this.ccbMessage = new List<byte>();
                if (writeReqType == WriteRequestType.WRITE)
                {
                    // Entries are encoded in list order with no count or separator. For example,
                    // [DIM_DELAY=5, DIM_ON=1] becomes four bytes: DIM_DELAY's id, 5, DIM_ON's id,
                    // 1.
                    for (int i = 0; i < this.paramValues.Count; i++)
                    {
                        // Setting the inherited ParameterID before the switch also leaves it in
                        // place for the base call in the default case.
                        ParameterID = this.paramValues[i].ParameterId;
                        // Cases differ only by value size: one byte for simple settings, 24 bytes
                        // for the two mask settings and 8 bytes for the switch priorities.
                        switch (this.ParameterID)
                        {
                            // Single-byte settings: the id byte, then the value byte.
                            // Convert.ToByte throws OverflowException for values above 255 or
                            // below 0, and the catch below logs and rethrows it.
                            case CcbCommandParameters.DIM_HI_AC_LOW_THRESHOLD:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                ccbMessage.Add(Convert.ToByte(this.paramValues[i].Value));
                                break;
                            case CcbCommandParameters.DIM_HI_AC_OFF_DELAY:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                ccbMessage.Add(Convert.ToByte(this.paramValues[i].Value));
                                break;
                            case CcbCommandParameters.DIM_HI_AC_ON_DELAY:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                ccbMessage.Add(Convert.ToByte(this.paramValues[i].Value));
                                break;
                            case CcbCommandParameters.DIM_LOW_ENABLED:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                ccbMessage.Add(Convert.ToByte(this.paramValues[i].Value));
                                break;
                            case CcbCommandParameters.DIM_DELAY:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                ccbMessage.Add(Convert.ToByte(this.paramValues[i].Value));
                                break;
                            // Mask settings: the id byte, then six 32-bit words, 24 bytes in all,
                            // the same width the parser reads back for this id. Value must be a
                            // uint[] of at least six elements; another type fails the cast and a
                            // shorter array makes the indexer throw.
                            case CcbCommandParameters.DIM_HI_AC_PRIOR_MASKS:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                List<uint> dimHiACPriorMasks = new List<uint>();
                                dimHiACPriorMasks.AddRange((uint[])this.paramValues[i].Value);
                                // BitConverter.GetBytes writes each word in the machine's byte
                                // order, so on a little-endian host a word of 1 becomes 01 00 00
                                // 00.
                                ccbMessage.AddRange(BitConverter.GetBytes(dimHiACPriorMasks[0]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimHiACPriorMasks[1]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimHiACPriorMasks[2]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimHiACPriorMasks[3]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimHiACPriorMasks[4]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimHiACPriorMasks[5]));
                                break;
                            case CcbCommandParameters.DIM_ON:                           
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));                              
                                ccbMessage.Add(Convert.ToByte(this.paramValues[i].Value));
                                break;
                            case CcbCommandParameters.DIM_EXCEPTION:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                List<uint> dimException = new List<uint>();
                                dimException.AddRange((uint[])this.paramValues[i].Value);
                                ccbMessage.AddRange(BitConverter.GetBytes(dimException[0]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimException[1]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimException[2]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimException[3]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimException[4]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimException[5]));
                                break;

                            case CcbCommandParameters.DIM_MASTER:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                ccbMessage.Add(Convert.ToByte(this.paramValues[i].Value));
                                break;
                            // Two 32-bit words, 8 bytes after the id. For example, {1, 0} on a
                            // little-endian host gives 01 00 00 00 00 00 00 00. A shorter array
                            // throws at the indexer.
                            case CcbCommandParameters.DIM_SW_PRIORITIES:
                                ccbMessage.Add(Convert.ToByte(this.ParameterID));
                                List<uint> dimSwPriority = new List<uint>();
                                dimSwPriority.AddRange((uint[])this.paramValues[i].Value);
                                ccbMessage.AddRange(BitConverter.GetBytes(dimSwPriority[0]));
                                ccbMessage.AddRange(BitConverter.GetBytes(dimSwPriority[1]));
                                break;
                            default:
                                // The returned list is discarded, so the base call can only
                                // contribute to the message through side effects on inherited
                                // state such as ccbMessage.
                                base.CreateApdu();
                                break;
                        }
                    }
                }
                else if (writeReqType == WriteRequestType.READ)
                {
                    // Read requests carry only ids, one byte each; ids [3, 7] produce 03 07. A
                    // request type that is neither WRITE nor READ leaves the message empty.
                    for (int i = 0; i < this.lstParamIdList.Count; i++)
                    {
                        ccbMessage.Add(Convert.ToByte(this.lstParamIdList[i]));
                    }                    
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // throw; rethrows the original exception with its stack trace, so callers still
                // see the failure after it is logged.
                throw;
            }
            return this.ccbMessage;
        }

        /// <summary>
        /// Returns true only when the CRC holds and the response code is busy or success; outcome
        /// details are written into responseData on every path.
        /// </summary>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            byte[] responseBytes;
            int responseValue;
            // Running byte offset: it starts at the response-code byte, and the header fields
            // after it are read by pre-incrementing it.
            int i = 0;
            bool isParsed = false;
            try
            {
                // Default-constructed enum value that the 0/1 branches below overwrite; one
                // variable serves all entries of a response.
                BooleanResponseCodes booleanValue = new BooleanResponseCodes();
                // The command name is recorded as an NSC configuration write for both read and
                // write requests.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_CONFIG_WRITE;
                // Fresh list each call, so entries from an earlier parse are not carried over.
                this.ParameterValueList = new List<ParameterIdValue>();

                // VERIFY CRC BEFORE PARSING
                if (CRC.VerifyCRC32(spiResponse))
                {             
                    // The response code is the byte at COMMAND_CODE_RESP_OFFSET of the raw,
                    // untransformed response.
                    i = COMMAND_CODE_RESP_OFFSET;
                    this.ResponseCode = Convert.ToInt32(spiResponse[i]);
                    // Busy counts as a passed request: the caller gets a success code and a wait
                    // time instead of a failure.
                    if (this.ResponseCode == (int)CommandResponseCode.BUSY)
                    {
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.REQUEST_PASSED;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED;
                        // The byte after the response code counts wait cycles; a byte of 3 gives a
                        // delay of 3 × WAIT_CYCLE.
                        int delay = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[++i]);
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = delay;
                        isParsed = true;
                    }
                    else if (this.ResponseCode == (int)CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED)
                    {      
                        // The payload runs from COMMAND_CODE_OFFSET up to, but not including, the
                        // trailing CRC_SIZE bytes. It is passed through exculsiveOR and then
                        // reverseByteArray, in that order, before any field is read.
                        IList<byte> ccbMsgResponse = spiResponse.GetRange(DataIndex.COMMAND_CODE_OFFSET, spiResponse.Count - (DataIndex.COMMAND_CODE_OFFSET + CcbCommandParameters.CRC_SIZE));
                        ccbMsgResponse = DiverseUtility.exculsiveOR(ccbMsgResponse.ToArray());
                        ccbMsgResponse = DiverseUtility.reverseByteArray(ccbMsgResponse.ToArray());

                        // CCB RESPONSE MESSAGE ON PARSING
                        List<byte> packetMessage = spiResponse.GetRange(0, DataIndex.COMMAND_CODE_OFFSET);
                        // The original header plus the transformed payload keeps every offset in
                        // packetMessage aligned with spiResponse. Each `i = ++i` below steps one
                        // byte and reads there, so the count, version and digital-inputs bytes
                        // follow the response code in that order.
                        packetMessage.AddRange(ccbMsgResponse);

                        //GET THE NUMBER PARAMETER ID VALUES FROM THE RESPONSE
                        int parameterCount = Convert.ToInt32(packetMessage[i = ++i]);
                        int VersionOffset = Convert.ToInt32(packetMessage[i = ++i]); //nsc_config_version not being used so skipping
                        int DigitalInputsOffset = Convert.ToInt32(packetMessage[i = ++i]);  //nsc_digital_inputs_version not being used so skipping

                        // A count of zero leaves ParameterValueList empty, yet the response is
                        // still reported as a success.
                        for (int j = 0; j < parameterCount; j++)
                        {
                            ParameterIdValue paramValue = new ParameterIdValue();
                            if (j == 0)
                            {
                                // Entries start right after the digital-inputs byte. With the
                                // response code at offset k, the first id is at k+4 and a one-byte
                                // value at k+5, so the next id is at k+6. A 24-byte mask in its
                                // place would move the next id to k+29.
                                this.CurrentParameterOffset = ++i;
                            }

                            // Reads the id and steps past it, so each case below starts with
                            // CurrentParameterOffset on its value bytes and must advance by the
                            // value size.
                            paramValue.ParameterId = Convert.ToInt32(packetMessage[this.CurrentParameterOffset++]);

                            this.ParameterID = paramValue.ParameterId;
                            switch (this.ParameterID)
                            {
                                // Values 0 to 3 map to the four PsuEventType members; any other
                                // result is stored as the number itself, e.g. 9 stays the int 9.
                                case CcbCommandParameters.DIM_HI_AC_LOW_THRESHOLD:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                    responseValue = ResponseParser.ExtractInt32(responseBytes);
                                    if (responseValue == 0)
                                    {
                                        paramValue.Value = PsuEventType.INCREMENT;
                                    }
                                    else if (responseValue == 1)
                                    {
                                        paramValue.Value = PsuEventType.DECREMENT;
                                    }
                                    else if (responseValue == 2)
                                    {
                                        paramValue.Value = PsuEventType.SET_TO_ZERO;
                                    }
                                    else if (responseValue == 3)
                                    {
                                        paramValue.Value = PsuEventType.SET_TO_ONE;
                                    }
                                    else
                                    {
                                        paramValue.Value = responseValue;
                                    }
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 1;
                                    break;
                                case CcbCommandParameters.DIM_HI_AC_OFF_DELAY:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                    // This setting is decoded with ExtractBoolEnum, while the
                                    // other one-byte settings use ExtractInt32; 0 and 1 select the
                                    // two ACLOW codes.
                                    responseValue = ResponseParser.ExtractBoolEnum(responseBytes);
                                    if (responseValue == 0)
                                    {
                                        booleanValue = BooleanResponseCodes.ACLOW_VALUE_ABOVE_SPECIAL;
                                    }
                                    else if (responseValue == 1)
                                    {
                                        booleanValue = BooleanResponseCodes.ACLOW_VALUE_BELOW_SPECIAL;
                                    }
                                    paramValue.Value = booleanValue;
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 1;
                                    break;
                                // Three delay codes: 0, 1 and 2 select the 100 ms, 500 ms and 4 s
                                // settings.
                                case CcbCommandParameters.DIM_HI_AC_ON_DELAY:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                    responseValue = ResponseParser.ExtractInt32(responseBytes);
                                    if (responseValue == 0)
                                    {
                                        booleanValue = BooleanResponseCodes.PSU_CONFIG_ON_DELAY_100MSEC;
                                    }
                                    else if (responseValue == 1)
                                    {
                                        booleanValue = BooleanResponseCodes.PSU_CONFIG_ON_DELAY_500MSEC;
                                    }
                                    else if (responseValue == 2)
                                    {
                                        booleanValue = BooleanResponseCodes.PSU_CONFIG_ON_DELAY_4SEC;
                                    }
                                    
                                    paramValue.Value = booleanValue;
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 1;
                                    break;
                                case CcbCommandParameters.DIM_LOW_ENABLED:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                    responseValue = ResponseParser.ExtractInt32(responseBytes);
                                    if (responseValue == 0)
                                    {
                                        booleanValue = BooleanResponseCodes.NSC_DIMMING_DISABLED;
                                    }
                                    else if (responseValue == 1)
                                    {
                                        booleanValue = BooleanResponseCodes.NSC_DIMMING_ENABLED;
                                    }
                                    paramValue.Value = booleanValue;
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 1;
                                    break;
                                // This case, DIM_ON and DIM_MASTER all map 0 and 1 onto the same
                                // AC_SWITCH disabled/enabled pair.
                                case CcbCommandParameters.DIM_DELAY:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                    responseValue = ResponseParser.ExtractInt32(responseBytes);
                                    if (responseValue == 0)
                                    {
                                        booleanValue = BooleanResponseCodes.AC_SWITCH_DISABLED;
                                    }
                                    else if (responseValue == 1)
                                    {
                                        booleanValue = BooleanResponseCodes.AC_SWITCH_ENABLED;
                                    }
                                    paramValue.Value = booleanValue;
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 1;
                                    break;
                              
                                case CcbCommandParameters.DIM_HI_AC_PRIOR_MASKS:
                                    // The mask field is 24 bytes (192 bits), matching the six
                                    // 32-bit words CreateApdu writes; DIM_EXCEPTION below uses the
                                    // same width. A packet too short for the range makes GetRange
                                    // throw.
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 24).ToArray();
                                    paramValue.Value = ResponseParser.Extract192ChannelArray(responseBytes);                                   
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 24;
                                    break;                                
                                case CcbCommandParameters.DIM_ON:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                    responseValue = ResponseParser.ExtractInt32(responseBytes);
                                    if (responseValue == 0)
                                    {
                                        booleanValue = BooleanResponseCodes.AC_SWITCH_DISABLED;
                                    }
                                    else if (responseValue == 1)
                                    {
                                        booleanValue = BooleanResponseCodes.AC_SWITCH_ENABLED;
                                    }
                                    paramValue.Value = booleanValue;
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 1;
                                    break;
                                case CcbCommandParameters.DIM_EXCEPTION:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 24).ToArray();
                                    paramValue.Value = ResponseParser.Extract192ChannelArray(responseBytes);                           
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 24;
                                    break;

                                case CcbCommandParameters.DIM_MASTER:
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                    responseValue = ResponseParser.ExtractInt32(responseBytes);
                                    if (responseValue == 0)
                                    {
                                        booleanValue = BooleanResponseCodes.AC_SWITCH_DISABLED;
                                    }
                                    else if (responseValue == 1)
                                    {
                                        booleanValue = BooleanResponseCodes.AC_SWITCH_ENABLED;
                                    }
                                    paramValue.Value = booleanValue;
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += 1;
                                    break;
                                case CcbCommandParameters.DIM_SW_PRIORITIES:
                                    // Field width comes from SIXTY_FOUR_CHANNEL_BITFIELD_SIZE, and
                                    // the offset is advanced by that same amount so the next id
                                    // lines up.
                                    responseBytes = packetMessage.GetRange(this.CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                    paramValue.Value = ResponseParser.Extract64ChannelArray(responseBytes);                       
                                    ParameterValueList.Add(paramValue);
                                    this.CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;
                                default:
                                    // Unknown ids go to the base parser with the
                                    // already-transformed packet. This method does not move
                                    // CurrentParameterOffset here, so the next entry is read from
                                    // wherever the offset stands after the base call.
                                    isParsed = base.ParseResponseApdu(packetMessage, ref responseData);
                                    break;
                            }
                        }

                        isParsed = true;
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.REQUEST_PASSED;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED;
                    }
                    // CCB RESPONSE STATUS ON HALT OPERATION
                    else
                    {
                        // Any other response code is a failure: the raw code is returned, and
                        // PARSED_DATA holds REQUEST_FAILED instead of a list.
                        isParsed = false;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.REQUEST_FAILED;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.REQUEST_FAILED;
                    }
                }
                else
                {
                    isParsed = false;                    
                    // On a CRC mismatch nothing is parsed, and ResponseCode is overwritten with
                    // CRC_FAILED so the instance reflects this outcome.
                    this.ResponseCode = (int)CommandResponseResult.CRC_FAILED;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_FAILED;
                    responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CRC_FAILED;
                }
            }
            catch (Exception ex)
            {
                // Short or malformed packets end up here, for example through an out-of-range
                // GetRange or indexer. Only the response code is set; CMD_RESULT_TYPE keeps
                // whatever it held.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                isParsed = false;
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.UNSPECIFIED_ERROR;
            }
            return isParsed;
        }
    }
}
