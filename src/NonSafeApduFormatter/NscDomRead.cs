/*
 * Builds the request that names which digital-output configuration parameters to read, and decodes
 * the device's reply into a list of parameter ID and value pairs. The constructor keeps the
 * command parameters and the read request type. CreateApdu turns the requested parameter IDs into
 * one byte each. ParseResponseApdu either treats the reply as a write acknowledgment carrying a
 * wait delay or, for other request types, checks its CRC32 and walks the entries. Decoding shares
 * state with the base class through ParameterValueList, ParameterID and CurrentParameterOffset,
 * and hands IDs it does not handle to the base parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Formats the get digital output command
    /// </summary>
    public class NscDomRead : NscDigitalOutputRead
    {
        /// <summary>
        /// Kept as the concrete DataProvider so CreateApdu can read the parameter ID list later;
        /// the cast in the constructor throws if another IDataProvider implementation is passed.
        /// </summary>
        private DataProvider cmdDetails;
        ReadRequestType readReqType;

        /// <summary>
        /// READEREQTYPE is read here, so the path taken when parsing is fixed when the object is
        /// built.
        /// </summary>
        public NscDomRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            cmdDetails = (DataProvider)cmdParameters;
            // Chooses the parse path: SPI_WRITE replies are read as acknowledgments, and every
            // other value goes through the CRC32 check and entry decoding.
            readReqType = (ReadRequestType)
                cmdParameters[CcbCommandParameters.READEREQTYPE];
        }


        /// <summary>
        /// This function retrives Channel DOM object Paramter IDs in the form of List and returns the byte list
        /// which holds the list of Parameter Ids
        /// </summary>
        /// <returns>byte array of DOM-GET-PARAMETER-IDS command</returns>
        public override List<byte> CreateApdu()
        {
            // Only the parameter IDs are placed in the message; this method adds no command code
            // or CRC.
            try
            {
                // A new list on each call, so repeated calls do not stack earlier IDs into the
                // message.
                ccbMessage = new List<byte>();
                List<int> arrParameterId = new List<int>();
                // The stored value must be a List<int>; any other type throws
                // InvalidCastException, which is logged and rethrown.
                arrParameterId = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];

                //fill the byte array with correct values.
                for (int i = 0; i < arrParameterId.Count; i++)
                {
                    // Each ID becomes one byte; Convert.ToByte throws OverflowException for IDs
                    // below 0 or above 255, so a truncated ID never reaches the message.
                    ccbMessage.Add(Convert.ToByte(arrParameterId[i]));
                }
            }
            catch (Exception ex)
            {
                
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // Rethrown after logging, unlike the parse method, so the caller sees the failure
                // instead of receiving a partial message.
                throw;
              
            }
            return ccbMessage;
        }


        /// <summary>
        /// The function takes in byte array containing the response from the Device and
        /// parses the contents to get the DOM Configuration data.
        /// 
        /// Response structure:
        /// 
        /// ResponseResult:1 (byte 4)--> this is a standard non-command specific code
        /// NumberOfParameters: 1         --> this is the number of configuration data that is to be parsed.(byte 5)
        /// Physical CRC: 4   
        /// </summary>
        /// 
        /// <param name="spiResponse"> A Byte array that contains the response from the SPI</param>
        /// <param name="responseData"> A IDataProvider that contains the parsed response from the SPI</param>
        /// <returns> A boolean value which contains the status of the response</returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {

            byte[] arrbResponse;
            int i_Response;
            // offset walks the header bytes; CurrentParameterOffset takes over once the entries
            // begin.
            int offset;
            int i_NoOfConfigData;
            int iWaitCycle;
            // Starts false, so a path that never sets it reports failure.
            bool bRetValue = false;
            try
            {
                // Reset on every parse so entries from an earlier reply do not carry over.
                ParameterValueList = new List<ParameterIdValue>();

                // Declared outside the loop and starting at the enum's zero value; a bool entry
                // whose byte is neither 0 nor 1 keeps whatever value was last set, either by an
                // earlier entry or by this default.
                BooleanResponseCodes booltype = new BooleanResponseCodes();

                // Set before any branch, so failure replies also carry the command name.
                responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.DigitalOutputchannelConfigurationRead;
               

                if (readReqType == ReadRequestType.SPI_WRITE)// checks whether SPI WRITE REQUEST IS FOR READ (i.e a write  & request for response from device) 
                {
                    // Acknowledgment path: here a status of 1 means success, while the decoding
                    // path below treats 0 as success.
                    offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                    ResponseCode = Convert.ToInt32(spiResponse[offset]);
                    // Any status other than 1 on this path, including 0, is reported as a failure.
                    if (ResponseCode == 1)
                    {
                        bRetValue = true;                                               
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SPI_DATA;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                        // The byte after the status is a cycle count; offset moves onto it and the
                        // delay is count times WAIT_CYCLE, so 2 gives 2 × WAIT_CYCLE.
                        iWaitCycle = CcbCommandParameters.WAIT_CYCLE *
                                              (Convert.ToInt32(spiResponse[offset += 1]));
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = iWaitCycle;
                    }
                    else
                    {
                        //for codes like command not recognized or unknown state the calling function will know
                        bRetValue = false;
                        // The raw status is passed through so the caller can tell the failure
                        // apart; CMD_RESULT_TYPE is not set on this branch.
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                //VerifyCRC Before read from Physical Device
                else if( (CRC.VerifyCRC32(spiResponse) == true ))
                {
                    //response code offset is 4 as per DOM-GET-PARAMETER-IDS Response Message     
                     offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                    // Reached only when the whole reply passes CRC32; the status at
                    // RESPONSE_DATA_OFFSET must be 0 for entries to be decoded.
                    ResponseCode = Convert.ToInt32(spiResponse[offset]);
                    // A non-zero status skips decoding entirely.
                    if (ResponseCode == 0)
                    {
                        //Indicates the number of configuration data that is present in the SPI response - (byte 5) 
                        i_NoOfConfigData = Convert.ToInt32(spiResponse[offset += 1]);
                        // These two reads only advance offset past two bytes whose values are not
                        // used, and they throw if the reply is too short.
                        Convert.ToInt32(spiResponse[offset += 1]);
                        Convert.ToInt32(spiResponse[offset += 1]);

                        //based on the number of config data extract the param values and put them in a list.
                        for (int i = 0; i < i_NoOfConfigData; i++)
                        {
                            // A fresh pair per entry, so each list item holds its own ID and
                            // value.
                            ParameterIdValue parameterIdConfigValue = new ParameterIdValue();

                            // Worked through for a status at index 4: the count is at 5, the two
                            // skipped bytes are at 6 and 7, and ++offset puts the first parameter
                            // ID at 8.
                            if (i == 0)
                            {
                                //This member holds the offset value to extract the parameter id for the first channel.
                                //Subsequently, the offset value is kept incremented respectively based on the
                                //processed length of  bytes.
                                CurrentParameterOffset = ++offset;
                            }

                            // Each entry is an ID byte followed by its value; the post-increment
                            // leaves CurrentParameterOffset on the first value byte.
                            parameterIdConfigValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                            // Stored in the shared ParameterID property before the switch, so it
                            // is already set when the default case hands over to the base parser.
                            ParameterID = parameterIdConfigValue.ParameterId;
                            switch (ParameterID)
                            {
                                //Extracting Single byte enum/bool parameter Values
                                case (int)ParameterValue.VALIDATION_ENABLED:
                                    {
                                        // A single byte, where 0 maps to False and 1 maps to True.
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        i_Response = ResponseParser.ExtractBoolEnum(arrbResponse);
                                        if (i_Response == 0)
                                        {
                                            booltype = BooleanResponseCodes.False;
                                        }
                                        else if (i_Response == 1)
                                        {
                                            booltype = BooleanResponseCodes.True;
                                        }

                                        parameterIdConfigValue.Value = booltype;
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        // One byte is consumed, so the next ID is read straight
                                        // after it.
                                        CurrentParameterOffset += 1;          //increment the start offset by one byte
                                        break;
                                    }


                                // Same single-byte layout as VALIDATION_ENABLED, but 0 and 1 map
                                // to Disabled and Enabled.
                                case (int)ParameterValue.TEST_ENABLED:
                                    {
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        i_Response = ResponseParser.ExtractBoolEnum(arrbResponse);

                                        if (i_Response == 0)
                                        {
                                            // Values other than 0 or 1 leave booltype unchanged,
                                            // as in VALIDATION_ENABLED.
                                            booltype = BooleanResponseCodes.Disabled;
                                        }
                                        else if (i_Response == 1)
                                        {
                                            booltype = BooleanResponseCodes.Enabled;
                                        }


                                        parameterIdConfigValue.Value = booltype;

                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += 1;
                                        break;
                                    }

                                case (int)ParameterValue.VALIDATION_DELAY:
                                    {
                                        // Two bytes, minute then second; the post-increment plus
                                        // the += 1 below advance the offset by two in total.
                                        DelayHoldTime delayTime = new DelayHoldTime();
                                        delayTime.Minute
                                            = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                                        delayTime.Second
                                            = Convert.ToInt32(spiResponse[CurrentParameterOffset]);

                                        parameterIdConfigValue.Value = delayTime;
                                        CurrentParameterOffset += 1;
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        break;
                                    }

                                // Same two-byte minute and second layout as VALIDATION_DELAY.
                                case (int)ParameterValue.MINIMUM_HOLD_TIME:
                                    {
                                        DelayHoldTime delayTime = new DelayHoldTime();

                                        delayTime.Minute
                                             = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                                        delayTime.Second
                                             = Convert.ToInt32(spiResponse[CurrentParameterOffset]);

                                        parameterIdConfigValue.Value = delayTime;
                                        CurrentParameterOffset += 1;
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        break;
                                    }

                                //Extracting 64 Channel bitfield32 parameter Values

                                case (int)ParameterValue.STUCK_CHANNELS:
                                    {
                                        // A channel bitfield of SIXTY_FOUR_CHANNEL_BITFIELD_SIZE
                                        // bytes, decoded by Extract64ChannelArray; the offset
                                        // moves past the whole field so the next ID is read from
                                        // the right place.
                                        arrbResponse
                                            = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.Extract64ChannelArray(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                        break;
                                    }

                                // Same bitfield layout and offset step as STUCK_CHANNELS; the
                                // cases through DN_NOT_READY_FOR_CHANNEL differ only in their ID.
                                case (int)ParameterValue.SHORTED_CHANNELS:
                                    {
                                        arrbResponse
                                            = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.Extract64ChannelArray(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                        break;
                                    }

                                case (int)ParameterValue.VALIDATED_CHANNELS:
                                    {
                                        arrbResponse
                                            = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.Extract64ChannelArray(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                        break;
                                    }

                                    
                                // Each bitfield case copies its bytes with GetRange, which throws
                                // if fewer than the full field size remain; the parse then ends in
                                // the catch block.
                                case (int)ParameterValue.CHANNELS_AVAILABLE:
                                    {
                                        arrbResponse
                                            = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.Extract64ChannelArray(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                        break;
                                    }

                                case (int)ParameterValue.COMMANDED_TO_BE_ON_CHANNELS:
                                    {
                                        arrbResponse
                                            = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.Extract64ChannelArray(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                        break;
                                    }

                               
                                case (int)ParameterValue.DN_NOT_READY_FOR_CHANNEL:
                                    {
                                        arrbResponse
                                            = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.Extract64ChannelArray(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                        break;
                                    }


                                //Extracting32 bit integers
                                case (int)ParameterValue.DEVICE_VOLTAGE_LIMIT:
                                    {
                                        // Takes a single byte from the reply, passes it to
                                        // ExtractInt32 and moves one byte on; the five cases after
                                        // this one use the same one-byte step.
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        parameterIdConfigValue.Value= ResponseParser.ExtractInt32(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += 1;
                                        break;
                                    }

                                case (int)ParameterValue.DEVICE_CURRENT_THRESHOLD:
                                    {
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.ExtractInt32(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += 1;
                                        break;
                                    }
                                case (int)ParameterValue.DEVICE_TEMPERATURE_THRESHOLD:
                                    {
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.ExtractInt32(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += 1;
                                        break;
                                    }

                                case (int)ParameterValue.DN_VOLTAGE_LIMIT:
                                    {
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.ExtractInt32(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += 1;
                                        break;
                                    }

                                case (int)ParameterValue.DN_CURRENT_THRESHOLD:
                                    {
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.ExtractInt32(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += 1;
                                        break;
                                    }
                                case (int)ParameterValue.DN_TEMPERATURE_THRESHOLD:
                                    {
                                        arrbResponse = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                        parameterIdConfigValue.Value = ResponseParser.ExtractInt32(arrbResponse);
                                        ParameterValueList.Add(parameterIdConfigValue);
                                        CurrentParameterOffset += 1;
                                        break;
                                    }

                                //Invoke the common base class, If the Parameter ID is not supported by Derived Class.
                                default:
                                    {
                                        // Unrecognised IDs go to the base class parser with the
                                        // whole reply; this case itself leaves
                                        // CurrentParameterOffset where the post-increment put it.
                                        bRetValue = base.ParseResponseApdu(spiResponse, ref responseData);
                                        break;
                                    }

                            }

                        }
                        // With a count of 0 the loop is skipped, and an empty list is reported as
                        // success.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;

                        // SPI_DATA marks that PARSED_DATA now holds the decoded list.
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SPI_DATA;

                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;

                        // Set after the loop whatever the default case returned, so a reply with
                        // status 0 that decodes without throwing is reported as successful.
                        bRetValue = true;
                    }
                    else
                    {
                        //for codes like command not recognized or unknown state the calling function will know
                        bRetValue = false;
                        // Non-zero status: the raw code goes back, and both the parsed data and
                        // the result type say STATUS_UNKNOWN.
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.STATUS_UNKNOWN;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.STATUS_UNKNOWN;
                    }
                }

                else
                {
                    bRetValue = false;
                    // CRC32 failure: Error_CHECKSUM is used as the response code and, cast, as the
                    // result type and parsed data.
                    ResponseCode = ErrorValue.Error_CHECKSUM;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    responseData[CommandResponseDesc.CMD_RESULT_TYPE] = (CommandResponseResult)ResponseCode;
                    responseData[CommandResponseDesc.PARSED_DATA] = (CommandResponseResult)ResponseCode;
                }
            }//end of try

            catch (Exception ex)
            {
                
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
               
                //Parse library threw exception
                bRetValue = false;
                // A reply too short for any index or range read above lands here; only the
                // response code is set, to PARSE_FAIL, alongside whatever entries were already
                // written.
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.PARSE_FAIL;
            }

            // True only on the acknowledgment path with status 1, or on the decoding path with
            // status 0 and no exception.
            return bRetValue;
        }//ParseResponse() ends
    }
}
