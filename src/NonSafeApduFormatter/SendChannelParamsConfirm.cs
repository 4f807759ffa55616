/*
 * Sends a one-byte acceptance of a parameter set and decodes the reply. The request is command
 * code 0x0039 plus the confirm byte, framed by base.CreateApdu with CRC32. Parsing runs the base
 * check and matches the response code 0x8039. It then maps the response code: retry gives
 * RETRY_REQUIRED with a wait delay, success gives SUCCESS, and any other code returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class SendChannelParamsConfirm : NscCommandApduBase
    {
        #region Defines
        private const ushort ANSC_ACCEPT_PARAMSET_FLASH_REQ = 0x0039;
        private const ushort ANSC_ACCEPT_PARAMSET_FLASH_RESP = 0x8039;
        #endregion

        #region Variables
        private byte bConfirm;
        #endregion

        #region Constructors
        public SendChannelParamsConfirm(IDataProvider parameter)
            : base(parameter)
        {
            CommandCode = ANSC_ACCEPT_PARAMSET_FLASH_REQ;
            // Convert.ToByte throws OverflowException when DATA exceeds 255, so construction fails
            // for such values.
            bConfirm = Convert.ToByte(parameter[CcbCommandParameters.DATA]);
        }
        #endregion

        #region CreateApdu
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            //Add command code
            apdu.AddRange(BitConverter.GetBytes(CommandCode));
            // The frame body is the two command-code bytes followed by the single confirm byte.
            apdu.Add(bConfirm);
            CrcRequired = RequiredCrc.NonSafeCrc32;

            return base.CreateApdu(formationType);
        }

        #endregion CreateApdu

        #region Parse
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool returnValue = false;
            int apduOffset = 0;
            int waitDelayTime = 0;

            try
            {
                CrcRequired = RequiredCrc.NonSafeCrc32;
                // CommandCode is switched to the response code so VerifyCommandCode compares
                // against 0x8039, and CRC32 is set before the base parse runs.
                CommandCode = ANSC_ACCEPT_PARAMSET_FLASH_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_ACCEPT_PARAMSET_FLASH;

                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // true is set before the checks; only the retry and success branches keep it.
                    returnValue = true;
                    // Verify Command code
                    if (VerifyCommandCode(responseApdu))
                    {
                        // Extract & Verify success
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                        if (ResponseCode == (int)ResponseCodes.RETRY_REQUIRED) //RETRY_REQUIRED
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.RETRY_REQUIRED;

                            // Wait Delay
                            apduOffset = FieldOffsetValues.OFFSET_FIELD4;
                            // The wait byte sits at OFFSET_FIELD4; for example, a byte of 2 gives
                            // a delay of 2 × WAIT_CYCLE.
                            waitDelayTime = CcbCommandParameters.WAIT_CYCLE * ResponseParser.ExtractInt32(responseApdu.GetRange(apduOffset, 1).ToArray());
                            parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitDelayTime;

                        }
                        else if (ResponseCode == (int)ResponseCodes.SUCCESS) //SUCCESS
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                        }
                        else
                        {
                            // Unknown response codes return false along with the raw code.
                            returnValue = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        returnValue = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.INVALID_COMMANDCODE;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                returnValue = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.OPERATION_EXCEPTION;
            }

            return returnValue;
        }


        
        /// <summary>
        /// Compares the bytes at COMMAND_CODE_OFFSET, read as a UInt16 in machine byte order, with
        /// CommandCode. There is no catch here, so a reply shorter than the command-code field
        /// throws, and ParseResponseApdu turns that into OPERATION_EXCEPTION.
        /// </summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool returnValue = false;

            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
            {
                returnValue = true;
            }

            return returnValue;
        }

        #endregion ParseResponseApdu

    }
}
