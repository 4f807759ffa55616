/*
 * Builds a local PSU parameter read request as one byte per requested parameter ID, and parses its
 * reply in one of two ways chosen by the read request type given at construction. A trigger read
 * reply carries only a response code and a wait time. A normal read reply is CRC-checked, then
 * walked as a short header followed by ID/value pairs into ParameterValueList. Door status, system
 * ready and 24 V PSU entries are decoded here; any other ID is passed to the inherited parser,
 * with ParameterID and CurrentParameterOffset as cursor state the two share.
 */
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Link.Cob.LinkInterfaces;
    using Link.Cob.NonSafe.Utility;

    /// <summary>
    /// This class is to prepare APDU for local PSU parameter read.
    /// </summary>
    internal class NscLocalPsuParamRead : NscDigitalOutputRead
    {
        /// <summary>
        /// Response code for a successful read.
        /// </summary>
        private const int RESPONSE_OK = 0;

        /// <summary>
        /// Response code for an accepted trigger read.
        /// </summary>
        private const int RESPONSE_TRIGGER_ACCEPTED = 1;

        /// <summary>
        /// Concrete provider kept from construction; CreateApdu reads the requested parameter ID
        /// list from it.
        /// </summary>
        private DataProvider cmdDetails;
        /// <summary>
        /// Chooses the parse path: READ_REQUEST_TRIGGER_READ takes the short wait-time reply, and
        /// any other value takes the CRC-checked parameter list.
        /// </summary>
        private ReadRequestType readReqType;

        /// <summary>
        /// Initializes a new instance of the <see cref="NscLocalPsuParamRead"/> class.
        /// </summary>
        /// <param name="cmdParameters">Command data provider.</param>
        public NscLocalPsuParamRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The cast needs the passed provider to be a DataProvider; any other IDataProvider
            // implementation throws InvalidCastException here, after the base constructor has
            // already run.
            this.cmdDetails = (DataProvider)cmdParameters;
            // Unboxing cast: the READEREQTYPE entry must hold a ReadRequestType value, otherwise
            // construction throws.
            this.readReqType = (ReadRequestType)cmdParameters[CcbCommandParameters.READEREQTYPE];
        }
        #region Send Command functionality

        /// <summary>
        /// This method creates an APDU for AnscLocalPsuParamRead command according to COP SPI defined in section 4.66.
        /// </summary>
        /// <returns>Created APDU to pass to SPILayer. </returns>
        public override List<byte> CreateApdu()
        {
            // Unlike the sibling formatters, no command code or CRC is added here and base
            // CreateApdu is not called, so the returned list is only the parameter ID bytes.
            try
            {
                    // A fresh list on every call, so repeated calls do not accumulate IDs from
                    // earlier requests.
                    this.ccbMessage = new List<byte>();
                    List<int> psuIdList = new List<int>();

                    // Read list of Ids to read, from input.
                    psuIdList = (List<int>)this.cmdDetails[CcbCommandParameters.PARAMETER_IDs];
                    // An empty ID list yields an empty message; a missing (null) list throws
                    // NullReferenceException, which the catch logs and rethrows.
                    for (int index = 0; index < psuIdList.Count; index++)
                    {
                        // Convert.ToByte throws OverflowException for an ID outside 0 to 255, so
                        // each ID must fit in one byte; for example IDs 3 and 7 give the message
                        // bytes 03 07.
                        this.ccbMessage.Add(Convert.ToByte(psuIdList[index]));
                    }
                
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // Rethrown after logging, so the caller gets the exception rather than a partial
                // message.
                throw;
            }

            return this.ccbMessage;
        }

        #endregion

        #region Receive Command functionality
        /// <summary>
        /// Parses the response received from SPILayer for AnscLocalPsuParamRead Command.
        /// </summary>
        /// <param name="spiResponse">CCB response to parse.</param>
        /// <param name="responseData">Output of ParseResponseApdu method i.e. parsed response for AnscLocalPsuParamRead Command.</param>
        /// <returns>True if parsing success, else false.</returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            byte[] extractBytes;
            int enumInfo, infoLength, paramCount, warmUpDelay;
            bool retVal = false;
            try
            {
                
                    // Reset on each parse, so entries from an earlier response are not reported
                    // again.
                    this.ParameterValueList = new List<ParameterIdValue>();
                    BooleanResponseCodes temp = BooleanResponseCodes.UNKOWN_VALID;
                    responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.AnscLocalPsuParameterRead;
                    if (this.readReqType == ReadRequestType.READ_REQUEST_TRIGGER_READ)
                    {
                        // In both paths the response code sits right after the command/response
                        // tag, at index SPI_APDU_COMMAND_RESPONSE_TAG_LENGTH.
                        infoLength = CcbCommandParameters.SPI_APDU_COMMAND_RESPONSE_TAG_LENGTH;
                        this.ResponseCode = Convert.ToInt32(spiResponse[infoLength]);
                        // Only the trigger-accepted code counts as success here; any other code,
                        // including RESPONSE_OK, is returned as the response code with false.
                        if (this.ResponseCode == RESPONSE_TRIGGER_ACCEPTED)
                        {
                            retVal = true;
                            responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespSuccess;
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_INPROGRESS;
                            // The wait byte directly follows the response code and is scaled by
                            // WAIT_CYCLE; a wait byte of 5 gives 5 × WAIT_CYCLE.
                            int execTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[infoLength + 1]);
                            responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = execTime;
                        }
                        else
                        {
                            retVal = false;
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        // Only the normal read path verifies CRC32; the trigger path reads its two
                        // bytes unchecked.
                        if (CRC.VerifyCRC32(spiResponse))
                        {
                            infoLength = CcbCommandParameters.SPI_APDU_COMMAND_RESPONSE_TAG_LENGTH;

                            // Response code can be of size 8 bits.
                            this.ResponseCode = Convert.ToInt32(spiResponse[infoLength]);
                            if (this.ResponseCode == RESPONSE_OK)
                            {
                                retVal = true;
                                // Header after the response code, in order: parameter count,
                                // warm-up delay, then one more byte that is read only to move past
                                // it. With tag length T, the code is at T, the count at T+1, the
                                // delay at T+2, and the first parameter ID at T+4.
                                paramCount = Convert.ToInt32(spiResponse[++infoLength]);
                                warmUpDelay = Convert.ToInt32(spiResponse[++infoLength]);
                                Convert.ToInt32(spiResponse[++infoLength]);

                                // A count of zero skips the loop and still reports success with an
                                // empty list.
                                for (int index = 0; index < paramCount; index++)
                                {
                                    ParameterIdValue psuParameter = new ParameterIdValue();
                                    temp = BooleanResponseCodes.UNKOWN_VALID;
                                    if (index == 0)
                                    {
                                        // The cursor is set once, on the first entry; later
                                        // entries continue from wherever the previous one left it.
                                        // Example with a count of 2: first ID at T+4 with its
                                        // value at T+5, second ID at T+6 with its value at T+7.
                                        this.CurrentParameterOffset = ++infoLength;
                                    }

                                    // Reading the ID moves the cursor to its value byte; the ID is
                                    // stored in the ParameterID field as well as on the entry.
                                    psuParameter.ParameterId = Convert.ToInt32(spiResponse[this.CurrentParameterOffset++]);
                                    this.ParameterID = psuParameter.ParameterId;
                                    switch (this.ParameterID)
                                    {
                                        case CcbCommandParameters.PARAM_ID_DOOR_STATUS:
                                            {
                                                extractBytes = spiResponse.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                                enumInfo = ResponseParser.ExtractBoolEnum(extractBytes);
                                                // A value matching neither open nor closed still
                                                // adds the entry, with UNKOWN_VALID as its value.
                                                if (enumInfo == ConstantValue.CCB_ENUM_OPEN)
                                                {
                                                    temp = BooleanResponseCodes.DOOR_OPEN;
                                                }
                                                else if (enumInfo == ConstantValue.CCB_ENUM_CLOSED)
                                                {
                                                    temp = BooleanResponseCodes.DOOR_CLOSE;
                                                }

                                                psuParameter.Value = temp;
                                                this.ParameterValueList.Add(psuParameter);
                                                this.CurrentParameterOffset += 1;
                                                break;
                                            }

                                        case CcbCommandParameters.PARAM_ID_SYS_READY_STATUS:
                                            {
                                                extractBytes = spiResponse.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                                enumInfo = ResponseParser.ExtractBoolEnum(extractBytes);
                                                if (enumInfo == ConstantValue.CCB_ENUM_YES)
                                                {
                                                    temp = BooleanResponseCodes.READY_YES;
                                                }
                                                else if (enumInfo == ConstantValue.CCB_ENUM_NO)
                                                {
                                                    temp = BooleanResponseCodes.READY_NO;
                                                }

                                                psuParameter.Value = temp;
                                                this.ParameterValueList.Add(psuParameter);
                                                this.CurrentParameterOffset += 1;
                                                break;
                                            }

                                        case CcbCommandParameters.PARAM_ID_24V_PSU_1:
                                            {
                                                extractBytes = spiResponse.GetRange(this.CurrentParameterOffset, 1).ToArray();
                                                // The NA marker becomes an empty string; any other
                                                // byte is stored as its integer value, so Value
                                                // holds either an int or a string.
                                                if (ResponseParser.ExtractBoolEnum(extractBytes) != (int)BooleanResponseCodes.NA)
                                                {
                                                    psuParameter.Value = ResponseParser.ExtractInt32(extractBytes);
                                                }
                                                else
                                                {
                                                    psuParameter.Value = string.Empty;
                                                }

                                                retVal = true;
                                                this.CurrentParameterOffset += 1;
                                                this.ParameterValueList.Add(psuParameter);
                                                break;
                                            }

                                        default:
                                            {
                                                // For any other ID the whole response goes to the
                                                // inherited parser; this branch neither adds to the
                                                // list nor moves CurrentParameterOffset, so the next
                                                // iteration reads from wherever the offset stands
                                                // after that call. The return value is ignored and
                                                // retVal stays true.
                                                base.ParseResponseApdu(spiResponse, ref responseData);
                                                break;
                                            }
                                    }
                                }

                                // Published even when the list is empty.
                                responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                                responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespSuccess;
                                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_COMPLETE;
                            }
                            else
                            {
                                retVal = false;
                                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                                // On an error code PARSED_DATA carries the error result instead of
                                // a list.
                                responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CmdRespError;
                                responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespError;
                            }
                        }
                        else
                        {
                            retVal = false;
                            // A CRC mismatch is reported as a checksum error and none of the reply
                            // is parsed.
                            this.ResponseCode = ErrorValue.Error_CHECKSUM;
                            responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                            responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespChkSumErr;
                            responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.CmdRespChkSumErr;
                        }
                    }
                
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                retVal = false;
                // Any exception, such as an index past the end of a short response, ends with
                // false and the generic error code; entries already added remain in
                // ParameterValueList.
                responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ErrorValue.Error;
            }

            return retVal;
        }
        #endregion
    }
}
