/*
 * Builds the request frame for reading the manufacturing CCB log and decodes its reply. CreateApdu
 * emits two zero bytes followed by the request command code. ParseResponseApdu first switches the
 * stored command code to the response code, then has VerifyCommandCode compare it with the code in
 * the reply. It then reads a one-byte response code, a two-byte data length and that many data
 * bytes into the caller's data provider.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class MfgGetCcbLogRequest
    {
        /// <summary>
        /// The request and response codes differ only in the top bit: 0x3C05 + 0x8000 = 0xBC05.
        /// </summary>
        private const ushort COMMAND_CODE_AFMGI_GET_CCB_LOG_REQ = 0x3C05;
        private const ushort COMMAND_CODE_AFMGI_GET_CCB_LOG_RESP = 0xBC05;
        /// <summary>
        /// Holds the code that VerifyCommandCode compares against; it starts as the request code
        /// and becomes the response code once ParseResponseApdu runs.
        /// </summary>
        private UInt16 CommandCode;
        private List<Byte> apdu;
        public MfgGetCcbLogRequest() {
            CommandCode = COMMAND_CODE_AFMGI_GET_CCB_LOG_REQ;
        }

        public List<Byte> CreateApdu(CommandFormationType formationType) {
            try {
                apdu = new List<Byte>();
                apdu.Add(0x00);
                apdu.Add(0x00);
                // BitConverter writes in the platform byte order, so on little-endian hardware the
                // frame is the four bytes 00 00 05 3C.
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
            }catch(Exception e){
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);

            }
            return apdu;
        }

        public Boolean ParseResponseApdu(CommandFormationType formationType, List<Byte> responseApdu, ref IDataProvider parsedResponse) {
            Boolean ret = false;
            int responseCode = 0;
            int byteIndex = FieldOffsetValues.OFFSET_RESPONSE_CODE;
            try {
                // This must come before VerifyCommandCode, which compares the reply against this
                // field; left at the request code, every reply would fail the comparison.
                CommandCode = COMMAND_CODE_AFMGI_GET_CCB_LOG_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.AfmgiGetCcbLogs;      
                ret = true;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.AfmgiGetCcbLogs;
                if (VerifyCommandCode(responseApdu)) {
                    // The post-increment leaves byteIndex on the first of the two length bytes.
                    responseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(byteIndex++, 1).ToArray());

                    if (responseCode == 0x00) {
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.OK;

                        // Data length
                        parsedResponse[CommandResponseDesc.DATA_LENGTH] = BitConverter.ToInt16(responseApdu.GetRange(byteIndex, 2).ToArray(), 0);
                        byteIndex += 2;

                        // Example: length bytes 0x10 0x00 decode to 16, so the next 16 bytes
                        // become FILE_DATA_BYTES. A shorter reply or a negative length makes
                        // GetRange throw, which ends in the catch with RESULT_EXCEPTION.
                        Byte[] Data = responseApdu.GetRange(byteIndex, Convert.ToInt32(parsedResponse[CommandResponseDesc.DATA_LENGTH])).ToArray();
                        parsedResponse[CommandResponseDesc.FILE_DATA_BYTES] = Data;
                    } else {

                        ret = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = responseCode;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandFailure;
                    }
                } else {
                    ret = false;
                    // A wrong command code stores CommandCodeMismatch as both the response code
                    // and the result type.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CommandCodeMismatch;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandCodeMismatch;
                }
            }catch(Exception e){
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                ret = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseIndex.RESULT_EXCEPTION;
            }
            return ret;
        }

        private Boolean VerifyCommandCode(List<Byte> responseApdu) {
            Boolean ret = false;
            UInt16 commandCode = 0;
            // ToUInt16 decodes only the first two bytes of the range taken at OFFSET_FIELD2.
            commandCode = BitConverter.ToUInt16(responseApdu.GetRange(FieldOffsetValues.OFFSET_FIELD2, (int)ParameterLength.PARAM_COMMAND_CODE).ToArray(), 0);

            if (commandCode == this.CommandCode) {
                ret = true;
            }

            return ret;
        }
    }
}
