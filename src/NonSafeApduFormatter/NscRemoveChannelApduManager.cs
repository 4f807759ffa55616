/*
 * Builds and parses the two exchanges of a remove-channel operation. The first is an action
 * request naming a module by UDID, module id and channel id; the second is a status request that
 * fetches the outcome. The request type read in the constructor selects the branch in both
 * CreateApdu and ParseResponseApdu, so a reply is parsed according to the type the instance was
 * built with. Before the base parse, ParseResponseApdu changes CommandCode from the request code
 * to the matching response code, and VerifyCommandCode compares the reply against that value. Both
 * directions run with CRC checking turned off in the base.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    class NscRemoveChannelApduManager : NscCommandApduBase
    {
        /// <summary>
        ///     Request Enumerator
        /// </summary>
        private const ushort COMMAND_ANSC_REMOVE_CHANNEL_REQ = 31;
        /// <summary>
        ///     Response Enumerator
        /// </summary>
        private const ushort COMMAND_ANSC_REMOVE_CHANNEL_RESP = 32799;
        /// <summary>
        /// request enumerator
        /// </summary>
        private const ushort COMMAND_ANSC_REMOVE_CHANNEL_FETCH_REQ = 32;
        /// <summary>
        ///     Response Enumerator
        /// </summary>
        private const ushort COMMAND_ANSC_REMOVE_CHANNEL_FETCH_RESP = 32800;
        /// <summary>
        /// These three fields are filled from the command parameters for an action request and are
        /// overwritten with the values read from a status reply.
        /// </summary>
        List<byte> lstUdid;
        byte bModuleID;
        byte bChannelID;
        ReadRequestType readReqType;
        IDataProvider dataProvider;
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="parameter"></param>
        public NscRemoveChannelApduManager(IDataProvider parameter)
            : base(parameter)
        {
            dataProvider = parameter;

            // Read once here; it decides both the request layout and the reply format that
            // ParseResponseApdu accepts.
            readReqType = (ReadRequestType)parameter[CcbCommandParameters.READEREQTYPE];

            
        }
        /// <summary>
        ///     Creates the NSC Remove Transaction request command
        /// </summary>
        /// <returns> NSC Remove Transaction request command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                if (readReqType == ReadRequestType.ChannelActionRequest)
                {

                    // Action request layout: two command-code bytes in BitConverter's platform
                    // byte order, the module UDID bytes as given, then one byte each for the
                    // module id and the channel id.
                    lstUdid =(List<byte>) dataProvider[CcbCommandParameters.MODULE_UDID];
                    // Convert.ToByte throws for a value outside 0 to 255, and the catch below
                    // absorbs it.
                    bModuleID = Convert.ToByte(dataProvider[CcbCommandParameters.MODULE_ID]);
                    bChannelID = Convert.ToByte(dataProvider[CcbCommandParameters.OBJECT_IDENTIFIER]);

                    CommandCode = COMMAND_ANSC_REMOVE_CHANNEL_REQ;
                    this.apdu.AddRange(BitConverter.GetBytes(CommandCode));
                    apdu.AddRange(lstUdid);
                    apdu.Add(bModuleID);
                    apdu.Add(bChannelID);
                }
                else if (readReqType == ReadRequestType.ChannelStatusRequest)
                {
                    // The status request consists of the command code alone.
                    CommandCode = COMMAND_ANSC_REMOVE_CHANNEL_FETCH_REQ;
                    apdu.AddRange(BitConverter.GetBytes(CommandCode));
                }

                // CRC is switched off before the base builds the message.
                base.CrcRequired = RequiredCrc.None;
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so the base still builds from whatever bytes
                // were appended before the failure. A request type other than the two handled
                // appends nothing here.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }

            return base.CreateApdu(formationType);
        }

        /// <summary>
        ///     Parses the NSC Remove Transaction response command
        /// </summary>
        /// <param name="responseApdu">NSC Remove Transaction response command</param>
        /// <param name="parsedResponse"> Parsed NSC Remove Transaction response</param>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
            ref IDataProvider parsedResponse)
        {
            bool CompleteResponseSuccesful = false;
            int iResultIndex = 0;
            int delay = 0;
            try
            {
                // Set again for parsing so that the base does not expect a CRC on the reply.
                base.CrcRequired = RequiredCrc.None;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_REMOVE_CHANNEL;
 
                  if (readReqType == ReadRequestType.ChannelActionRequest)
                {
                    // VerifyCommandCode compares against CommandCode, so CommandCode must be
                    // switched before the check. The expected value 32799 is 0x801F, which is the
                    // request code 31 with the top bit set.
                    CommandCode = COMMAND_ANSC_REMOVE_CHANNEL_RESP;
                    // If the base parse fails, this method returns false without storing a
                    // response code of its own.
                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                    {
                        
                        if (VerifyCommandCode(responseApdu))
                        {
                            CompleteResponseSuccesful = false;

                            iResultIndex = COMMAND_CODE_RESP_OFFSET;

                             // The result code is the single byte at COMMAND_CODE_RESP_OFFSET.
                             ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(iResultIndex, 1).ToArray());

                            if (ResponseCode == Convert.ToInt32(EnumApduResults.WAIT_REPLY))
                            {
                                // A wait reply counts only if the reply is longer than
                                // OFFSET_FIELD4. A shorter one returns false with no response code
                                // stored.
                                if (responseApdu.Count > FieldOffsetValues.OFFSET_FIELD4)
                                {
                                   
                                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] =
                                        CommandResponseCode.NO_ERROR;
                                    // The wait time is the byte after the result code multiplied
                                    // by WAIT_CYCLE; a byte of 4 gives 4 × WAIT_CYCLE.
                                    parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = CcbCommandParameters.WAIT_CYCLE
                                                                                             * Convert.ToInt32(responseApdu[++iResultIndex]);
                                    CompleteResponseSuccesful = true;
                                }
                            }


                            else if (ResponseCode == Convert.ToInt32(EnumApduResults.SUCCESS_NSC))
                            {
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;
                                // A direct success reports a wait of zero.
                                parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] =
                                    delay; 
                                CompleteResponseSuccesful = true;
                            }

                            else if (ResponseCode == Convert.ToInt32(EnumApduResults.LIST_MULTIPLE))
                            {
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                                // A list reply is treated as handled: the device code is passed
                                // on, and the module and channel ids are parsed from the bytes
                                // after the result byte.
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = GetChannelList(responseApdu, parsedResponse, iResultIndex);
                                CompleteResponseSuccesful = true;
                            }

                            else
                            {
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                                CompleteResponseSuccesful = false;
                            }
                        }
                        else
                        {
                            CompleteResponseSuccesful = false;
                            // A command code that does not match is reported as CCB_READ_FAILED.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CCB_READ_FAILED;
                        }
                    }
                    else
                    {
                        CompleteResponseSuccesful = false;
                    }
                }

                else if (readReqType == ReadRequestType.ChannelStatusRequest)
                {
                    // 32800 is 0x8020, which is the request code 32 with the top bit set.
                    CommandCode = COMMAND_ANSC_REMOVE_CHANNEL_FETCH_RESP;
                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                    {
                        
                        // Set to true up front and cleared on each failure path below.
                        CompleteResponseSuccesful = true;
                        if (VerifyCommandCode(responseApdu))
                        {
                            ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                            if (ResponseCode == Convert.ToInt32(EnumApduResults.SUCCESS_NSC))
                            {
                                iResultIndex = COMMAND_CODE_RESP_OFFSET;

                                // The status byte is read at COMMAND_CODE_RESP_OFFSET, the same
                                // byte that ResponseCode came from, and the UDID follows it.
                                byte achannelStatus = responseApdu[iResultIndex++];

                                // With the result at offset R and a UDID of N bytes, the UDID is
                                // at R+1 to R+N, the module id at R+N+1 and the channel id at
                                // R+N+2. A shorter reply throws and ends in GENERAL_ERROR.
                                lstUdid = responseApdu.GetRange(iResultIndex, LinkConstants.MODULE_UDID_BYTE_COUNT);
                                iResultIndex += LinkConstants.MODULE_UDID_BYTE_COUNT;

                                bModuleID = responseApdu[iResultIndex++];
                                bChannelID = responseApdu[iResultIndex++];
                                // Status, UDID, module id and channel id are returned together in
                                // PARSED_DATA.
                                ObjectDetailsForRemoveChannel objChannelDetails = new ObjectDetailsForRemoveChannel();
                                objChannelDetails.ResponseResult = achannelStatus;
                                objChannelDetails.ModuleUdId = lstUdid;
                                objChannelDetails.ChannelID = bChannelID;
                                objChannelDetails.ModuleID = bModuleID;
   
                          
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = objChannelDetails;
                               
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;

                            }
                            else
                            {
                                CompleteResponseSuccesful = false;

                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;

                            }

                        }
                        else
                        {
                            CompleteResponseSuccesful = false;

                             parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CCB_READ_FAILED;
                        }
                    }
                    else
                    {
                        CompleteResponseSuccesful = false;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception becomes false with GENERAL_ERROR.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                CompleteResponseSuccesful = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.GENERAL_ERROR;
            }
            // A request type other than the two handled returns false with only CMD_NAME set.
            return (CompleteResponseSuccesful);
        }


        #region getChannelList
        /// <summary>
        ///     Extracts the module ids and channel ids listed in the response
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <param name="parsedResponse"></param>
        /// <param name="iCurrentOffset"></param>
        private List<List<int>> GetChannelList(List<byte> responseApdu, IDataProvider parsedResponse, int iCurrentOffset)
        {

            int numOfModules;
            List<int> moduleIds = null;

            // Offsets are pre-incremented from the result byte: module count, that many module id
            // bytes, channel count, then that many channel id bytes. For bytes 2, 5, 7, 1, 3 after
            // the result, the lists are [5, 7] and [3]. A count of 0 gives an empty list.
            numOfModules = Convert.ToInt32(responseApdu[++iCurrentOffset]);
            moduleIds = null;
            moduleIds = new List<int>();
            for (int modcount = 0; modcount < numOfModules; modcount++)
            {
                moduleIds.Add((int)responseApdu[++iCurrentOffset]);
            }

            int noofchannels;
            List<int> channelIdList;
            channelIdList = new List<int>();
            noofchannels = Convert.ToInt32(responseApdu[++iCurrentOffset]);
            for (int ChannelCount = 0; ChannelCount < noofchannels; ChannelCount++)
            {
                channelIdList.Add((int)responseApdu[++iCurrentOffset]);
            }

           
            // The two lists come back in a fixed order: index 0 holds the module ids and index 1
            // the channel ids.
            List<List<int>> lstListChannelIds = new List<List<int>>(2);
            lstListChannelIds.Add(moduleIds);
            lstListChannelIds.Add(channelIdList);
            return lstListChannelIds;

        }
        #endregion


        /// <summary>
        ///     Verify the command id in the response and the one sent
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            var retType = false;

            // Reads COMMAND_CODE_SIZE bytes at COMMAND_CODE_OFFSET as a UInt16 in platform byte
            // order, matching how CreateApdu wrote the code, and compares the result with the
            // current CommandCode.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
            {
                retType = true;
            }

            return retType;
        }
    }
}
