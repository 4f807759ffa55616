using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscChannelIDFetch : NscCommandApduBase
    {
        #region constructor
        /// <summary>
        /// 19 is 0x13, and the response code 32787 is 0x8013, which is the request code with bit
        /// 0x8000 set. The constructor stores the request code, and ParseResponseApdu replaces it
        /// with the response code, so CreateApdu has to run before a parse on the same instance.
        /// </summary>
        private const ushort ANSC_WRITE_CHANNEL_ID_FLASH_FETCH_REQ = 19;
        private const ushort ANSC_WRITE_CHANNEL_ID_FLASH_FETCH_RESP = 32787;

        /// <summary>
        /// Constructor for NscChannelIDFetch, stores the request command code.
        /// </summary>
        /// <param name="parameter">The command parameters</param>
        public NscChannelIDFetch(IDataProvider parameter) : base(parameter)
        {
            // stores the command code upon instantiation to simplify future code                  
            CommandCode = ANSC_WRITE_CHANNEL_ID_FLASH_FETCH_REQ;
        }
        #endregion constructor

        #region Create APDU
        /// <summary>
        /// Sets up the command parameters for the CMD=0x0013
        /// which has a structure{CmdCode [UINT16], CRC [UINT32]}.
        /// </summary>
        /// <param name="formationType">The formation type</param>
        /// <returns>Returns the command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                // Only the 2-byte command code is appended to the base apdu, in machine byte
                // order. base.CreateApdu then finishes the message.
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
                CrcRequired = RequiredCrc.None;
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            // base.CreateApdu is called even when an exception was logged above.
            return base.CreateApdu(formationType);
        }
        #endregion Create APDU

        #region Parse Response APDU
        /// <summary>
        /// Parses the response APDU for the command CMD=0x0013.
        /// The resultant APDU contains { CmdCode, NSC_Response_Code=0x00}.
        /// Calls the Base method before parsing to compute the CRC 
        /// and ensure a valid APDU.
        /// </summary>
        /// <param name="formationType">Enum that specifies the formation type</param>
        /// <param name="responseApdu">The APDU for parsing</param>
        /// <param name="parsedResponse">The data object holding the parsed data</param>
        /// <returns>The success/failure of the parsing action</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType,
            List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean bRet = false;
            try
            {
                CrcRequired = RequiredCrc.None;
                CommandCode = ANSC_WRITE_CHANNEL_ID_FLASH_FETCH_RESP;
                //make the cmd available in the base class
                parsedResponse[CommandResponseDesc.CMD_NAME] =
                    LinkCommandType.ANSC_WRITE_CHNL_ID_INFO_FLSH_FETCH;

                // Any failure reported by the base parse is recorded here as CMD_APDU_CRC_ERR.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {

                    if (VerifyCommandCode(responseApdu))
                    {
                        // The response code is a single byte read at COMMAND_CODE_RESP_OFFSET.
                        ResponseCode =
                            ResponseParser.ExtractBoolEnum(
                            responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                        if (ResponseCode == (Int32)CommandResponseCode.CMD_SUCCESS)
                        {
                            bRet = true;
                            //populate channel status message structure and pass up                           
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] =
                                CommandResponseCode.CMD_SUCCESS;
                        }
                        else  // if errors occur pass message containing failure code
                        {
                            bRet = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] =
                                ResponseCode;
                        }
                    }
                    else
                    {
                        bRet = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] =
                            CommandResponseResult.COMMAND_WRONG;
                    }
                }
                else
                {
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] =
                         CommandResponseCode.CMD_APDU_CRC_ERR;
                    bRet = false;
                }

            }
            catch (Exception ex)
            {
                //error exception occurs set the status
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                bRet = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] =
                    (int)CommandResponseCode.CMD_APDU_FORMAT_ERR;
            }

            return bRet;
        }

        private Boolean VerifyCommandCode(List<byte> responseApdu)
        {
            Boolean bRes = false;
            // The code is compared in machine byte order, which matches how CreateApdu writes it.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
            {
                bRes = true;
            }
            return bRes;
        }
        #endregion Parse Response APDU
    }
}
