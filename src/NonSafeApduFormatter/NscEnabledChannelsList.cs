using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Resources;
using Link.Cob.NonSafe.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Requests the enabled input and output channel IDs and types. The constructor fixes which
    /// request and response code pair this instance uses.
    /// </summary>
    public class NscEnabledChannelsList : NscCommandApduBase
    {
        private const ushort ANSC_ENABLED_CHAN_IDS_REQ = 33;
        /// <summary>
        /// Each response code is its request code with the top bit set: 33 + 0x8000 = 32801, and 51
        /// + 0x8000 = 32819.
        /// </summary>
        private const ushort ANSC_ENABLED_CHAN_IDS_RES = 32801;
        private const ushort ANSC_ENABLED_CHAN_IDS_FOR_CNE_REQ = 51;
        private const ushort ANSC_ENABLED_CHAN_IDS_FOR_CNE_RESP = 32819;

        private bool isFromCNEScreen;

       #region constructors

            /// <summary>
            /// Constructor for NscEnabledChannelsList, Retrieves the Active Master channel's
            /// ChannelID Information [ChannelID and Type] from NSC.
            /// Selects the request command code depending on whether the
            /// request originates from the CNE screen.
            /// </summary>
            /// <param name="cmdParameters"></param>
        public NscEnabledChannelsList(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // A null parameter value converts to false, which selects the standard request code.
            if (Convert.ToBoolean(cmdParameters[CcbCommandParameters.IS_FROM_CNE_SCREEN]))
            {
                CommandCode = ANSC_ENABLED_CHAN_IDS_FOR_CNE_REQ;
                // Kept so the parser expects the response code that pairs with the request
                // actually sent.
                isFromCNEScreen = true;
            }
            else
            {
                CommandCode = ANSC_ENABLED_CHAN_IDS_REQ;
                isFromCNEScreen = false;
            }
        }

        #endregion

        #region Create APDU

        /// <summary>
        /// Sets up the command parameters for the CMD=0x0021
        /// { CmdCode[UINT16], CRC[UINT32] }.
        /// </summary>
        /// <param name="formationType">The formation type</param>
        /// <returns>Returns the command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // BitConverter writes in machine byte order, so on little-endian hardware 33 goes out
            // as 0x21, 0x00. VerifyCommandCode reads it back in the same order.
            apdu.AddRange(BitConverter.GetBytes(CommandCode));
               
            this.CrcRequired = RequiredCrc.NonSafeCrc32;

            return base.CreateApdu(formationType);
        }

        #endregion Create APDU

        #region Parse APDU

        /// <summary>
        /// Parses the response APDU for the command CMD=0x0021.
        /// The resultant APDU contains the following data
        /// { CMDCODE, ENABLED_INPUT_CHANNEL_CNT, ENABLED_INPUT_CHANNEL_IDs [CNT], ENABLED_INPUT_CHANNEL_TYPES [CNT],
        /// ENABLED_OUTPUT_CHANNEL_CNT, ENABLED_OUTPUT_CHANNEL_IDs [CNT], ENABLED_OUTPUT_CHANNEL_TYPES [CNT].
        /// The APDU is parsed and split to reveal the CCB ChannelID Information
        /// This information is made available to Channel, which is called
        /// as needed. 
        /// Calls the Base method before parsing to compute the CRC and ensure
        /// a valid APDU. 
        /// </summary>
        /// <param name="formationType">Enum that specifies the formation type</param>
        /// <param name="responseApdu">The APDU for parsing</param>
        /// <param name="parsedResponse">The data object holding the parsed data</param>
        /// <returns>The success/failure of the parsing action</returns>
        public override bool ParseResponseApdu(
                                CommandFormationType formationType,
                                List<byte> responseApdu,
                                ref IDataProvider parsedResponse)
        {
            Boolean bRet = false;
            Int32 iOffset;
            Int32 iInChannelCount, iOutChannelCount;
            List<ChannelIDType> listInputChannelIDInfo = new List<ChannelIDType>();
            List<ChannelIDType> listOutputChannelIDInfo = new List<ChannelIDType>();

            NscUtility.EnabledChannelList channelsList = new NscUtility.EnabledChannelList();
            try
            {

                //build the CRC  
                CrcRequired = RequiredCrc.NonSafeCrc32; //Set before calling base to verify the received CRC
                // This must come before the base call and VerifyCommandCode, which compares the
                // received code against CommandCode. After parsing, CommandCode holds the response
                // value.
                if (isFromCNEScreen)
                {
                    CommandCode = ANSC_ENABLED_CHAN_IDS_FOR_CNE_RESP;
                }
                else
                {
                    CommandCode = ANSC_ENABLED_CHAN_IDS_RES;
                }
                // Set first so the command name is present even when parsing fails.
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_ENABLED_CHAN_IDS;
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {

                    if (VerifyCommandCode(responseApdu.ToList()))
                    {
                        // iOffset starts on the response-code byte. Every later field is read with
                        // a pre-increment, so iOffset always sits on the last byte consumed.
                        iOffset = ResultInfoSize;

                        ResponseCode = ResponseParser.ExtractBoolEnum(
                                        responseApdu.GetRange(iOffset, 1).ToArray());
                        if (ResponseCode == (Int32)CommandResponseCode.CMD_SUCCESS)
                        {
                            // Each channel record is 3 bytes: a 1-byte ID and a 2-byte type. With
                            // ResultInfoSize = R and 2 input channels, the count is at R+1, the
                            // records at R+2..R+7 and the output count at R+8. A count of 0 gives
                            // an empty list.
                            iInChannelCount = (int)responseApdu[++iOffset];
                            for (Int32 i = 0; i < iInChannelCount; i++)
                            {
                                ChannelIDType ChnlInIDType = new ChannelIDType();
                                ChnlInIDType.ChannelID = responseApdu[++iOffset];
                                ChnlInIDType.ChannelType = (ModuleType)ResponseParser.ExtractInt32(
                                                            responseApdu.GetRange(++iOffset, 2).ToArray());
                                listInputChannelIDInfo.Add(ChnlInIDType);
                                // Steps onto the second type byte so the next pre-increment lands
                                // on the next ID.
                                iOffset++;
                            }

                            iOutChannelCount = (int)responseApdu[++iOffset];
                            for (Int32 i = 0; i < iOutChannelCount; i++)
                            {
                                ChannelIDType ChnlOutIDType = new ChannelIDType();
                                ChnlOutIDType.ChannelID = responseApdu[++iOffset];
                                ChnlOutIDType.ChannelType = (ModuleType)ResponseParser.ExtractInt32(
                                                            responseApdu.GetRange(++iOffset, 2).ToArray());
                                listOutputChannelIDInfo.Add(ChnlOutIDType);
                                iOffset++;
                            }
                            channelsList.InputChannels = listInputChannelIDInfo;
                            channelsList.OutputChannels = listOutputChannelIDInfo;
                            parsedResponse[CommandResponseDesc.PARSED_DATA] = channelsList;

                            bRet = true;
                            //populate the channel status message structure            
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_SUCCESS;
                        }
                        else // failure message containing the Failure Code
                        {
                            // Non-success codes are passed through unchanged. No result type or
                            // parsed data is set.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            bRet = false;
                        }
                    }
                    else
                    {
                        bRet = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.COMMAND_WRONG;
                    }
                }
                else
                {
                    bRet = false;
                }

            }
            catch (Exception ex)
            {
                //error exception occurs set the status
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // A response shorter than its counts claim makes GetRange or the indexer throw, so
                // truncated data is reported as CMD_APDU_FORMAT_ERR.
                bRet = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] =
                    (int)CommandResponseCode.CMD_APDU_FORMAT_ERR;
            }

            return bRet;
        }


        #endregion Parse APDU

        /// <summary>
        /// Compares the two bytes at COMMAND_CODE_OFFSET against the expected response code. They
        /// are decoded in the same byte order that CreateApdu wrote.
        /// </summary>
        private Boolean VerifyCommandCode(List<byte> responseApdu)
        {
            Boolean bRes = false;
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
            {
                bRes = true;
            }
            return bRes;
        }
    }
}
