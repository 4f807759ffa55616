namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Link.Cob.NonSafe.Utility;
    using Link.Cob.LinkInterfaces;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// This class is to make operation about get free channel
    /// </summary>
    public class ChannelFreeList : NscCommandApduBase
    {
        /// <summary>
        /// Ansc get Free channel Request
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_FREE_CHAN_IDS_REQ = 0x0011;

        /// <summary>
        /// Ansc Free channel Response
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_FREE_CHAN_IDS_RESP = 0x8011;

        /// <summary>
        /// Number of channel count field
        /// </summary>
        private const int CHANNEL_COUNT_FIELD_COUNT = 1;

        /// <summary>
        /// Object Type
        /// </summary>
        private byte bObjectType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelFreeList"/> class.
        /// </summary>
        /// <param name="cmdParameters">Command parameter</param>
        public ChannelFreeList(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // CommandCode holds the request code only until ParseResponseApdu replaces it with the
            // response code, so a CreateApdu call after parsing on the same instance would send
            // 0x8011.
            this.CommandCode = COMMAND_CODE_ANSC_FREE_CHAN_IDS_REQ;

            // Get all the free channel
            this.bObjectType = Convert.ToByte(cmdParameters[CcbCommandParameters.OBJECT_TYPE]);
        }

        #region Public Methods

        /// <summary>
        /// Create Apdu for Nsc Free Channel Request
        /// </summary>
        /// <param name="formationType">APDU Formation Type, Safe/NonSafe</param>
        /// <returns>SPI Command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // A failure here is only traced, and base.CreateApdu still runs on whatever bytes were
            // already added.
            try
            {
                //// Add the command code to APDU
                this.apdu.AddRange(BitConverter.GetBytes(this.CommandCode));
                // BitConverter writes the command code in machine byte order, so on a
                // little-endian host 0x0011 becomes 0x11, 0x00, followed by the object type byte.
                this.apdu.Add(this.bObjectType);
                // This must be set before base.CreateApdu, which runs after this block.
                this.CrcRequired = RequiredCrc.NonSafeCrc32;
            }
            catch (Exception exception)
            {
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
            }

            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parses the response from the Safe Layer.
        /// </summary>
        /// <param name="formationType">Formation Type Safe/NonSafe</param>
        /// <param name="responseApdu">Response from Safe Layer</param>
        /// <param name="parsedResponse">Parsed response from Safe Layer</param>
        /// <returns>true if successfully parsed, else false</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool retValue = false;
            int index, channelCount;
            List<int> channelIdList = null;
            try
            {
                // Both values must be set before the base parse and VerifyCommandCode read them;
                // this response is accepted without a CRC check.
                this.CrcRequired = RequiredCrc.None;
                this.CommandCode = COMMAND_CODE_ANSC_FREE_CHAN_IDS_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscFreeChannelIds;

                // Verifying the Crc32 & header
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // This stays true only if the command code and response code also pass; every
                    // later failure branch resets it.
                    retValue = true;
                    if (this.VerifyCommandCode(responseApdu))
                    {
                        this.ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(FieldOffsetValues.OFFSET_RESPONSE_CODE, 1).ToArray());
                        // Only response code zero is treated as success; any other value is passed
                        // to the caller unchanged.
                        if (this.ResponseCode == 0)
                        {
                            index = FieldOffsetValues.OFFSET_FIELD4;

                            // Get the number of channel's
                            channelCount = ResponseParser.ExtractInt32(responseApdu.GetRange(index, CHANNEL_COUNT_FIELD_COUNT).ToArray());
                            index++;

                            channelIdList = new List<int>();
                            if (channelCount > 0)
                            {
                                try
                                {
                                    for (int u = 0; u < channelCount; u++)
                                    {
                                        // GetRange throws if the response is shorter than the
                                        // count claims, and the inner catch reports that as an
                                        // internal error.
                                        int channelId = ResponseParser.ExtractInt32(responseApdu.GetRange(index + u, CHANNEL_COUNT_FIELD_COUNT).ToArray());
                                        // Zero IDs are skipped, so the list can be shorter than
                                        // the count. If every ID is zero, the result is success
                                        // with an empty list but without CmdRespNoData.
                                        if (channelId != 0)
                                        {
                                            channelIdList.Add(channelId);
                                        }
                                    }

                                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_COMPLETE;
                                }
                                catch (Exception exception)
                                {
                                    LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                                    retValue = false;
                                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CmdRespIntError;
                                }
                                finally
                                {
                                    // This runs even after a parse exception, so the caller still
                                    // gets the IDs read before the failure.
                                    parsedResponse[CommandResponseDesc.PARSED_DATA] = channelIdList;
                                }
                            }
                            else
                            {
                                // A count of zero is still a completed command; CmdRespNoData and
                                // an empty list tell the caller there is nothing to use.
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_COMPLETE;

                                // Command code - Not a success case only, hence need to pass the resul to application
                                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespNoData;
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = channelIdList;
                            }
                        }
                        else
                        {
                            retValue = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespError;
                        }
                    }
                    else
                    {
                        retValue = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CmdRespInvalidCmdCode;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespInvalidCmdCode;
                    }
                }
                else
                {
                    // Only CMD_NAME was set here; any other fields come from the base parse.
                    retValue = false;
                }
            }
            catch (Exception exception)
            {
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                retValue = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CmdRespIntError;
            }

            return retValue;
        }
        #endregion Public Methods

        /// <summary>
        /// Verify Command Code
        /// </summary>
        /// <param name="responseApdu">Response Apdu</param>
        /// <returns>true if received correct command code</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retValue = false;
            // The field is read in machine byte order, matching how CreateApdu wrote the command
            // code.
            if (BitConverter.ToUInt16(responseApdu.GetRange(FieldOffsetValues.OFFSET_FIELD2, COMMAND_CODE_SIZE).ToArray(), 0) == this.CommandCode)
            {
                retValue = true;
            }

            return retValue;
        }
    }
}
