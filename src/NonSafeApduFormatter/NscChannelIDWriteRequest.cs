/*
 * Builds the request that writes a module's channel ID and parses the reply, which echoes the
 * module ID, channel number and channel ID. The constructor captures the three values. CreateApdu
 * appends them after the request command code. ParseResponseApdu first switches CommandCode to the
 * response code, then lets the base class and VerifyCommandCode check the frame. On success it
 * stores a ModuleDetailsForChannel in the parsed response.
 */
using System;
using System.Collections.Generic;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;
using System.Linq;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscChannelIDWriteRequest : NscCommandApduBase
    {
        private const UInt16 ANSC_WRITE_CHANNEL_ID_FLASH_REQ = 18;
        /// <summary>
        /// 32786 is 0x8012, the request code 18 with bit 15 set.
        /// </summary>
        private const UInt16 ANSC_WRITE_CHANNEL_ID_FLASH_RESP = 32786;

        private byte bModuleID;
        private byte bChannelId;
        private byte bChannelNumber;

        public NscChannelIDWriteRequest(IDataProvider parameter)
            : base(parameter)
        {
            CommandCode = ANSC_WRITE_CHANNEL_ID_FLASH_REQ;
            // Convert.ToByte throws OverflowException for any of the three values outside 0–255,
            // so construction fails before a frame is built.
            bModuleID = Convert.ToByte(parameter[CcbCommandParameters.MODULE_ID]);
            bChannelId = Convert.ToByte(parameter[CcbCommandParameters.CHANNEL_ID]);
            bChannelNumber = Convert.ToByte(parameter[CcbCommandParameters.CHANNEL_NUMBER]);
        }

        public override System.Collections.Generic.List<byte> CreateApdu(CommandFormationType formationType)
        {
            // BitConverter writes the 16-bit code as two bytes in host byte order. The module ID,
            // channel number and channel ID follow, with the channel number before the ID.
            // ParseResponseApdu reads the echo back in the same order.
            apdu.AddRange(BitConverter.GetBytes(CommandCode));
            apdu.Add(this.bModuleID);
            apdu.Add(this.bChannelNumber);
            apdu.Add(this.bChannelId);
            CrcRequired = RequiredCrc.NonSafeCrc32;
            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<Byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool sucessFlag = false;
            Int32 index = 0;
            try
            {
                CrcRequired = RequiredCrc.NonSafeCrc32;
                
                // VerifyCommandCode compares against this response value. Because parsing replaces
                // CommandCode, CreateApdu has to run before ParseResponseApdu on the same
                // instance.
                CommandCode = ANSC_WRITE_CHANNEL_ID_FLASH_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_WRITE_CHANNEL_ID_FLASH;

                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    sucessFlag = true;
                    // The flag is set as soon as the base checks pass. Every later failure branch
                    // clears it again.
                    bool isResponse = this.VerifyCommandCode(responseApdu);

                    if (isResponse == true)
                    {
                        // A non-SUCCESS code is passed through as CMD_RESPONSE_CODE and the method
                        // returns false.
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        if (ResponseCode == (int)CommandResponseCode.SUCCESS)
                        {
                            // The three echoed bytes go through exculsiveOR and reverseByteArray.
                            // They are then read back in request order: module ID, channel number,
                            // channel ID.
                            IList<byte> returnArr = responseApdu.GetRange(FieldOffsetValues.OFFSET_FIELD4, 3);
                            returnArr = DiverseUtility.exculsiveOR(returnArr.ToArray());
                            returnArr = DiverseUtility.reverseByteArray(returnArr.ToArray());

                            this.bModuleID = returnArr[index++];
                            this.bChannelNumber = returnArr[index++];
                            this.bChannelId = returnArr[index++];
                           

                            ModuleDetailsForChannel objChannelIdDetails = new ModuleDetailsForChannel();
                            objChannelIdDetails.ChannelId = this.bChannelId;
                            objChannelIdDetails.ChannelNumber = this.bChannelNumber;
                            objChannelIdDetails.ModuleId = this.bModuleID;
                            

                            parsedResponse[CommandResponseDesc.PARSED_DATA] = objChannelIdDetails;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;                            
                        }
                        else
                        {
                            sucessFlag = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        sucessFlag = false;
                        // The frame passed the base checks but carries a code other than 0x8012.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.RESPONSE_CODE_MISMATCH;
                    }
                }
                else
                {
                    sucessFlag = false;
                }
            }
            catch (Exception ex)
            {
                // A frame too short for these offsets makes GetRange throw ArgumentException. That
                // ends here as RESPONSE_PARSE_ERROR with a false result.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                sucessFlag = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.RESPONSE_PARSE_ERROR;
            }
            return sucessFlag;
        }

        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool isReponse = false;
            // BitConverter.ToUInt16 decodes the first two bytes of the range in host byte order,
            // the same order CreateApdu writes codes in.
            UInt16 cmdCode = BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0);
            if (cmdCode == this.CommandCode)
                isReponse = true;
            return isReponse;
        }

    }
}
