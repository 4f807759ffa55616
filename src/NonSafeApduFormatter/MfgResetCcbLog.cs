/*
 * Builds the request frame for the manufacturing CCB log reset command and interprets the reply.
 * CreateApdu emits two zero bytes followed by the command code. ParseResponseApdu first switches
 * the shared CommandCode field to the response code, so VerifyCommandCode checks the reply's
 * command-code field against 0xBC04; only then is the one-byte response code read. Results go into
 * the caller's IDataProvider under CommandResponseDesc keys, and the bool return is true only when
 * the code matches and an ACK came back.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Stands alone without a base class, so it keeps its own apdu list and command code rather
    /// than inheriting them.
    /// </summary>
    public class MfgResetCcbLog
    {
        #region constant and variable declaration
        /// <summary>
        /// Command code
        /// </summary>
        private const ushort COMMAND_CODE_AFMGI_RESET_CCB_LOG_REQ = 0x3C04;

        /// <summary>
        /// Reponse code
        /// </summary>
        private const ushort COMMAND_CODE_AFMGI_RESET_CCB_LOG_RESP = 0xBC04;

        /// <summary>
        /// holds the command code of the command
        /// </summary>
        private ushort CommandCode;

        /// <summary>
        /// holds the command string which will be sent on SPI
        /// </summary>
        private List<byte> apdu;
        #endregion

        #region Constructor and Init
        public MfgResetCcbLog()
        {
            // Holds the request code until ParseResponseApdu replaces it with the response code;
            // nothing here sets it back.
            this.CommandCode = COMMAND_CODE_AFMGI_RESET_CCB_LOG_REQ;
        }
        #endregion

        #region Creating Apdu
        public List<Byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                // A new list on every call, so repeated calls do not accumulate bytes; the frame
                // is four bytes, two zeros and then the command code.
                this.apdu = new List<byte>();
                this.apdu.Add(0x00);
                this.apdu.Add(0x00);
                // BitConverter writes the ushort in host byte order, so on a little-endian machine
                // 0x3C04 becomes 0x04 then 0x3C, giving 00 00 04 3C.
                this.apdu.AddRange(BitConverter.GetBytes(this.CommandCode));
            }
            catch (Exception ex)
            {
                // Errors are only logged; the method still returns the list.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            return this.apdu;
        }
        #endregion

        #region Parsin response
        public bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean ret = false;
            int responseCode = 0;
            try
            {
                // Must precede VerifyCommandCode, which compares the reply against this field.
                this.CommandCode = COMMAND_CODE_AFMGI_RESET_CCB_LOG_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscCcbLogReset;
                // Success is assumed from here; each failure branch below sets it back to false.
                ret = true;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscCcbLogReset;
                if (VerifyCommandCode(responseApdu))
                {
                    // Reads the single byte at OFFSET_RESPONSE_CODE; a reply too short for that
                    // offset throws and lands in the catch block.
                    responseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(FieldOffsetValues.OFFSET_RESPONSE_CODE, 1).ToArray());
                    if (responseCode == (int)BooleanResponseCodes.ACK)
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.ACK;
                        parsedResponse[CommandResponseDesc.PARSED_DATA] = true;
                    }
                    else
                    {
                        // Non-ACK reply: the raw response code is passed on and the result is
                        // marked CMD_FAILURE.
                        parsedResponse[CommandResponseDesc.PARSED_DATA] = false;

                        ret = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = responseCode;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_FAILURE;
                    }
                }
                else
                {

                    // Command-code mismatch: both the response code and the result type carry
                    // CMD_COMM_CMDCODE_FAILURE.
                    parsedResponse[CommandResponseDesc.PARSED_DATA] = false;
                    ret = false;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CMD_COMM_CMDCODE_FAILURE;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_COMM_CMDCODE_FAILURE;
                }
            }
            catch (Exception ex)
            {
                // Reached, for example, when the reply is shorter than the offsets read above;
                // RESULT_EXCEPTION is stored as an int.
                parsedResponse[CommandResponseDesc.PARSED_DATA] = false;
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
            // Takes PARAM_COMMAND_CODE bytes from OFFSET_FIELD2 and decodes the first two in host
            // byte order, matching how CreateApdu encoded the code.
            if (BitConverter.ToUInt16(responseApdu.GetRange(FieldOffsetValues.OFFSET_FIELD2, (int)ParameterLength.PARAM_COMMAND_CODE).ToArray(), 0) == CommandCode)
                ret = true;
            return ret;
        }
        #endregion
    }
}
