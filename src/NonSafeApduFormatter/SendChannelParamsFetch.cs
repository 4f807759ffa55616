/*
 * Builds the request for the flash fetch of a written channel parameter set and checks its reply,
 * on top of NscCommandApduBase. CreateApdu appends the request command code 0x0009 to the
 * inherited apdu, turns CRC off and hands over to the base. ParseResponseApdu sets CrcRequired,
 * and sets the inherited CommandCode to the response code 0x8009, before calling the base parser.
 * VerifyCommandCode then matches the reply's command code against that value, and a single
 * response byte decides between ACK and failure.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class SendChannelParamsFetch : NscCommandApduBase
    {
        /// <summary>
        /// Command code
        /// </summary>
        private const ushort COMMAND_ANSC_WRITE_PARAMSET_FLASH_FETCH_REQ = 0x0009;

        /// <summary>
        /// Response code
        /// </summary>
        private const ushort COMMAND_ANSC_WRITE_PARAMSET_FLASH_FETCH_RESP = 0x8009;

        public SendChannelParamsFetch(Link.Cob.LinkInterfaces.IDataProvider parameter)
            : base(parameter)
        {
            // Stays at the request code until ParseResponseApdu replaces it with 0x8009.
            this.CommandCode = COMMAND_ANSC_WRITE_PARAMSET_FLASH_FETCH_REQ;
        }

        #region creating Apdu
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // Host byte order: on a little-endian machine 0x0009 is appended as 0x09, 0x00.
            apdu.AddRange(BitConverter.GetBytes(this.CommandCode));
            CrcRequired = RequiredCrc.None;
            return base.CreateApdu(formationType);
        }
        #endregion
        #region Parsing Response apdu
        public override Boolean ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean ret = false;
            try
            {
                // Both fields are set before the base parser and VerifyCommandCode run;
                // VerifyCommandCode compares against CommandCode, so this order is required.
                this.CrcRequired = RequiredCrc.None;
                this.CommandCode = COMMAND_ANSC_WRITE_PARAMSET_FLASH_FETCH_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.SendChannelParamsFetch;
                // A false base result makes this method return false without writing a response
                // code of its own.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    ret = true;
                    if (VerifyCommandCode(responseApdu))
                    {
                        // One byte at COMMAND_CODE_RESP_OFFSET; any value other than ACK is
                        // returned to the caller as the raw code.
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        if (ResponseCode == (int)BooleanResponseCodes.ACK)
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.ACK;
                        }
                        else
                        {
                            ret = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        ret = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CMD_COMM_CMDCODE_FAILURE;
                    }
                }
                else ret = false;
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                ret = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseIndex.RESULT_EXCEPTION;
            }
            return ret;
        }

        /// <summary>
        /// This method verifies the command code of the response apdu
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns>true/false</returns>
        private Boolean VerifyCommandCode(List<byte> responseApdu)
        {
            Boolean ret = false;
            // Decodes COMMAND_CODE_SIZE bytes from COMMAND_CODE_OFFSET in host byte order,
            // mirroring how CreateApdu wrote the code.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode) ret = true;
            return ret;
        }
        #endregion
    }
}
