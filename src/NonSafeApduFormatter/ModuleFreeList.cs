/*
 * Requests the list of free module IDs and decodes the reply into a list of integers. CreateApdu
 * writes the two-byte request code from CommandCode with no CRC. ParseResponseApdu replaces
 * CommandCode with 0x800D, runs the base parser, checks the command code bytes itself and reads
 * the response code. On success a one-byte count is followed by one byte per module ID. Because
 * parsing overwrites CommandCode, CreateApdu has to run before ParseResponseApdu on the same
 * instance to send the request code.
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
    public class ModuleFreeList : NscCommandApduBase
    {

        private const ushort COMMAND_CODE_ANSC_FREE_MODULE_IDS_REQ = 0x0D;

        /// <summary>
        /// Response code expected in the reply: the request code with the high bit set.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_FREE_MODULE_IDS_RESP = 0x800D;

        /// <summary>
        /// Width in bytes of both the count and each module ID.
        /// </summary>
        private const int MODULECOUNT_FIELD_COUNT = 1/*Module count*/;

        #region Public Methods
        public ModuleFreeList(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            CommandCode = COMMAND_CODE_ANSC_FREE_MODULE_IDS_REQ;
        }

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
                // No CRC is requested; ParseResponseApdu sets the same None before parsing the
                // reply.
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
            bool isResponseParsed = false;
            try
            {
                int responseParserPtr = 0;
                /*For Parsing the Module Count*/
                int iModuleCount;
                List<int> ModuleIdList = null;
                CrcRequired = RequiredCrc.None;
                // VerifyCommandCode compares the reply against CommandCode, so it must hold the
                // response code before that check.
                CommandCode = COMMAND_CODE_ANSC_FREE_MODULE_IDS_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.LINK_CMD_FREEMODULEIDS;
                /*Validating whether the CommandCode of Command and Response are same
                 *Note this should be called after extracting the CrcRequired 
                 *and CommandCode*/
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // Becomes true once the base parser accepts the reply; the failure branches
                    // below reset it.
                    isResponseParsed = true;
                    if (VerifyCommandCode(responseApdu))
                    {
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                        if (ResponseCode == 0)
                        {
                            responseParserPtr = FieldOffsetValues.OFFSET_FIELD4;
                            {
                                // The count sits at OFFSET_FIELD4 and the IDs start one byte
                                // later.
                                iModuleCount = ResponseParser.ExtractInt32(responseApdu.GetRange(responseParserPtr, MODULECOUNT_FIELD_COUNT).ToArray());
                                responseParserPtr += MODULECOUNT_FIELD_COUNT;
                                ModuleIdList = new List<int>();

                                if (iModuleCount > 0)
                                {
                                    for (int i = 0; i < iModuleCount; i++)
                                    {
                                        // Each ID is the single byte at the pointer plus i.
                                        // Example: a count of 3 reads IDs from OFFSET_FIELD4 + 1,
                                        // + 2 and + 3. A reply shorter than the count makes
                                        // GetRange throw, which ends in the catch.
                                        int moduleId = ResponseParser.ExtractInt32(responseApdu.GetRange(responseParserPtr + i, MODULECOUNT_FIELD_COUNT).ToArray());
                                        ModuleIdList.Add(moduleId);
                                    }
                                    parsedResponse[CommandResponseDesc.PARSED_DATA] = ModuleIdList;
                                }
                                else
                                {
                                    // Zero free modules still counts as success: the empty list is
                                    // stored, the result type says none exist, and the method
                                    // returns true with CMD_SUCCESS.
                                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_NO_FREE_MODULE_EXIST;
                                    parsedResponse[CommandResponseDesc.PARSED_DATA] = ModuleIdList;
                                }
                            }
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                        }
                        else
                        {
                            isResponseParsed = false;
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CMD_RESP_NACK;
                            // A nonzero response code is passed back unchanged and flagged as a
                            // NACK.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        isResponseParsed = false;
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
                // Any exception, such as a short reply, reports an unknown response and returns
                // false.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.CMD_RESP_UNKNOWN;
            }
            return isResponseParsed;
        }
        #endregion

        #region Private Methods
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool isCmdCodeVerified = false;

            // Reads COMMAND_CODE_SIZE bytes at COMMAND_CODE_OFFSET and converts the first two in
            // machine byte order, the same order BitConverter.GetBytes used when CreateApdu wrote
            // the request.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) ==
                CommandCode)
                isCmdCodeVerified = true;

            return isCmdCodeVerified;
        }
        #endregion
    }
}
