/*
 * Requests the list of foreign modules and turns the reply into a list of UDID byte lists.
 * ParseResponseApdu switches CommandCode to the response code 0x8038 before handing the reply to
 * the base parser. It then checks the two command code bytes itself, reads the one-byte response
 * code and, on success, reads a module count followed by that many fixed-size UDIDs. CreateApdu
 * depends on CommandCode still holding the request code set by the constructor, so it must run
 * before ParseResponseApdu on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Link.Cob.NonSafe.NonSafeApduFormatter;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    internal class GetForeignModuleList : NscCommandApduBase
    {

        /// <summary>
        /// Request code; the reply carries the same value with the high bit set, 0x8038.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_FOREGIN_MODULE_LIST_REQ = 0x38;

        private const ushort COMMAND_CODE_ANSC_FOREGIN_MODULE_LIST_RESP = 0x8038;

        private const int MODULECOUNT_UDID_BYTE_COUNT =
            LinkConstants.MODULE_UDID_BYTE_COUNT;

        /// <summary>
        /// The module count occupies one byte, so at most 255 UDIDs can be announced.
        /// </summary>
        private const int MODULECOUNT_FIELD_COUNT =
            1/*Module count*/;

        #region Public Methods

        public GetForeignModuleList(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            CommandCode = COMMAND_CODE_ANSC_FOREGIN_MODULE_LIST_REQ;
        }

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
                // A non-safe CRC32 is requested here, and ParseResponseApdu sets the same value
                // again before parsing the reply.
                CrcRequired = RequiredCrc.NonSafeCrc32;
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool isResponseParsed = false;
            try
            {
                int responseParserPtr = 0;
                /*For Parsing the Module Count*/
                int iModuleCount;
                List<List<byte>> UDIDList = null;
                CrcRequired = RequiredCrc.NonSafeCrc32;
                // VerifyCommandCode compares the reply against CommandCode, so it must hold the
                // response code rather than the request code from here on.
                CommandCode = COMMAND_CODE_ANSC_FOREGIN_MODULE_LIST_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.LINK_CMD_FOREIGNMODULE_LIST;
                /*Validating whether the CommandCode of Command and Response are same
                 *Note this should be called after extracting the CrcRequired 
                 *and CommandCode*/
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // Set to true once the base parser accepts the reply; each later failure
                    // branch resets it to false.
                    isResponseParsed = true;
                    if (VerifyCommandCode(responseApdu))
                    {
                        // Byte at COMMAND_CODE_RESP_OFFSET: zero means success, and anything else
                        // is reported as a NACK carrying that code.
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        if (ResponseCode == 0)
                        {
                            responseParserPtr = FieldOffsetValues.OFFSET_FIELD4;
                            {
                                // The count byte sits at OFFSET_FIELD4 and the UDIDs follow back
                                // to back. Example: a count of 2 reads UDIDs starting at
                                // OFFSET_FIELD4 + 1 and at OFFSET_FIELD4 + 1 +
                                // MODULE_UDID_BYTE_COUNT.
                                iModuleCount = ResponseParser.ExtractInt32(responseApdu.GetRange(responseParserPtr, MODULECOUNT_FIELD_COUNT).ToArray());
                                responseParserPtr += MODULECOUNT_FIELD_COUNT;
                                UDIDList = new List<List<byte>>();
                                if (iModuleCount > 0)
                                {
                                    for (int i = 0; i < iModuleCount; i++)
                                    {
                                        List<byte> CCBUDID = new List<byte>();
                                        // GetRange returns a new list, so each stored UDID is
                                        // independent of responseApdu; it throws if the reply
                                        // holds fewer UDIDs than announced, which ends in the
                                        // catch.
                                        CCBUDID = responseApdu.GetRange(responseParserPtr, MODULECOUNT_UDID_BYTE_COUNT);
                                        responseParserPtr += MODULECOUNT_UDID_BYTE_COUNT;
                                        UDIDList.Add(CCBUDID);
                                    }
                                    parsedResponse[CommandResponseDesc.PARSED_DATA] = UDIDList;
                                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                                }
                                else
                                {
                                    // A count of zero is still a successful reply: an empty list
                                    // is stored, the result type flags that no foreign module
                                    // exists, and the method returns true.
                                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_NO_FOREIGN_MODULE_EXIST;
                                    parsedResponse[CommandResponseDesc.PARSED_DATA] = UDIDList;
                                }
                            }
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                        }
                        else
                        {
                            isResponseParsed = false;
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_NACK;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        isResponseParsed = false;
                        // The reply answers a different command, so no data is read from it.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CMD_RESP_CMDCODE_VERFICATION_FAILED;
                    }
                }
                else
                {
                    isResponseParsed = false;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                isResponseParsed = false;
                // Any exception, such as a reply too short for the announced count, reports an
                // unknown response and returns false.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.CMD_RESP_UNKNOWN;
            }
            return isResponseParsed;
        }
        #endregion

        #region Private Methods
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool isCmdCodeVerified = false;

            // Only the first two bytes of the range are converted; BitConverter uses the machine's
            // byte order, the same order GetBytes used when CreateApdu wrote the code.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) ==
                CommandCode)
                isCmdCodeVerified = true;

            return isCmdCodeVerified;
        }
        #endregion
    }
}
