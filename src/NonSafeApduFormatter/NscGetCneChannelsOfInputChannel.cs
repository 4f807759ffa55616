/*
 * Requests, for one object given by a type byte and an ID byte, a list of one-byte channel
 * numbers, and decodes the reply. CreateApdu appends a two-byte request code and the two object
 * bytes, and the base class then frames the message without a CRC. ParseResponseApdu switches
 * CommandCode to the response code, lets the base parser check the frame, confirms that the reply
 * echoes that code, and reads a count followed by that many channel bytes into PARSED_DATA.
 * CommandCode is shared between both methods and VerifyCommandCode, so its value depends on which
 * method ran last.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    internal class NscGetCneChannelsOfInputChannel: NscCommandApduBase
    {
        #region Fields

        // Command Codes
        private const UInt16 COMMAND_ANSC_GET_CNE_CHANNELS_OF_INPUT_CH_REQ = 0x0034;  //52
        /// <summary>
        /// The response code is the request code with the top bit set: 0x0034 + 0x8000 = 0x8034.
        /// </summary>
        private const UInt16 COMMAND_ANSC_GET_CNE_CHANNELS_OF_INPUT_CH_RESP = 0x8034;

        /// <summary>
        /// Object type and ID as single bytes, filled from the parameters on every CreateApdu call.
        /// </summary>
        byte bObjectType;
        byte bObjectId;
        IDataProvider dataProvider;

        #endregion Fields


        public NscGetCneChannelsOfInputChannel(IDataProvider parameter) : base(parameter) 
        {
            dataProvider = parameter;
        }

        /// <summary>
        /// Convert.ToByte throws for values outside 0 to 255. That failure is only logged, so
        /// base.CreateApdu still runs on whatever was appended before the throw.
        /// </summary>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                bObjectType = Convert.ToByte(dataProvider[CcbCommandParameters.OBJECT_TYPE]);
                bObjectId = Convert.ToByte(dataProvider[CcbCommandParameters.OBJECT_IDENTIFIER]);
                CommandCode = COMMAND_ANSC_GET_CNE_CHANNELS_OF_INPUT_CH_REQ;
                // BitConverter writes the code in the platform byte order: 34 00 on little-endian
                // hardware.
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
                apdu.Add(bObjectType);
                apdu.Add(bObjectId);
                CrcRequired = RequiredCrc.None;
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean status = false;
            Int32 dataOffset = 0;
            Int32 numberOfChannels = 0;
            List<Int32> InputChannelDataList = new List<Int32>();
            try
            {
                CrcRequired = RequiredCrc.None;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_GET_CNE__CHANNELS_OF_INPUT_CHANNEL;
                // Set before the base parse so that VerifyCommandCode compares the reply with
                // 0x8034 rather than the request code.
                CommandCode = COMMAND_ANSC_GET_CNE_CHANNELS_OF_INPUT_CH_RESP;
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    if (VerifyCommandCode(responseApdu))
                    {
                        dataOffset = CommandDataOffset;
                        // One byte at the data offset; only the NONE value counts as success.
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(dataOffset, 1).ToArray());
                        if (ResponseCode == (Int32)CommandResponseCode.NONE)
                        {
                            // A count byte, then one byte per channel. A count of 3 reads
                            // dataOffset+2, +3 and +4 as channel numbers; a count larger than the
                            // bytes present throws and ends with the EXCEPTION code.
                            numberOfChannels = Convert.ToInt32(responseApdu[++dataOffset]);
                            for (int i = 0; i < numberOfChannels; i++)
                            {
                                InputChannelDataList.Add(Convert.ToInt32(responseApdu[++dataOffset]));
                            }

                            parsedResponse[CommandResponseDesc.PARSED_DATA] = InputChannelDataList;
                            status = true;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        }
                        else
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            status = false;
                        }
                    }
                    else
                    {
                        status = false;
                        // A reply carrying another command code is rejected before any data byte
                        // is read.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.INVALID_COMMANDCODE;
                    }
                }
                else
                {
                    status = false;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                status = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (Int32)CommandResponseCode.EXCEPTION;
            }
            return status;
        }

        /// <summary>
        /// Reads COMMAND_CODE_SIZE bytes at COMMAND_CODE_OFFSET as a UInt16 in platform byte order
        /// and compares them with the current CommandCode.
        /// </summary>
        private Boolean VerifyCommandCode(List<byte> responseApdu)
        {
            Boolean status = false;
            //Verify that the returned command code is the same as the one sent in the apdu 
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
            {
                status = true;
            }
            return status;
        }
    }
}
