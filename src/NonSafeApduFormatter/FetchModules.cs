//Namespaces used in the class
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using System;
using Link.Cob.NonSafe.Utility;
using System.Linq;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class FetchModules : NscCommandApduBase
    {
        private const ushort COMMAND_CODE_ANSC_MODULE_LIST_REQ = 0x000C;
        /// <summary>
        /// The response code is the request code with the top bit set: 0x000C | 0x8000 gives
        /// 0x800C, which is what ParseResponseApdu expects in the reply.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_MODULE_LIST_RESP = 0x800C;
        /// <summary>
        /// Field widths in bytes: one module-count byte leads the data, then each module record is
        /// 1 + 6 + 1 = 8 bytes (ID, UDID, state).
        /// </summary>
        private const int MODULECOUNT_FIELD_COUNT = 1;
        private const int MODULEID_FIELD_COUNT = 1;
        private const int UDID_FIELD_COUNT = 6;
        private const int MODULESTATE_FIELD_COUNT = 1;

        public FetchModules(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // CreateApdu writes CommandCode into the request, and ParseResponseApdu overwrites it
            // with 0x800C, so on one instance CreateApdu has to run before ParseResponseApdu.
            this.CommandCode = COMMAND_CODE_ANSC_MODULE_LIST_REQ;
        }

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // BitConverter uses the machine's byte order, so on a little-endian host 0x000C goes
            // out as 0C 00; this command adds no payload after the code.
            apdu.AddRange( BitConverter.GetBytes(CommandCode));

            //Required CRC
            CrcRequired = RequiredCrc.NonSafeCrc32;

            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu
            , ref IDataProvider parsedResponse)
        {
            bool blnSucceed = false;
            byte[] data;
            int offSet = 0;
            int ioModuleCount = 0;
            try
            {
                CrcRequired = RequiredCrc.NonSafeCrc32;
                // CommandCode is switched to the response value here because VerifyCommandCode
                // compares the reply against CommandCode, not against a constant.
                CommandCode = COMMAND_CODE_ANSC_MODULE_LIST_RESP;
                // The command name is stored before any check, so every outcome, including a
                // failed base check or an exception, carries it.
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscGetIocModules;
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // Success is set early and each failure branch below clears it again, so only
                    // the branch with at least one module returns true.
                    blnSucceed = true;
                    if (VerifyCommandCode(responseApdu))
                    {
                        // Response Code
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        // Only a response code of 0 leads into the module data; any other code is
                        // stored as CMD_RESPONSE_CODE and the call returns false.
                        if (ResponseCode == 0)
                        {
                            //get the data bytes
                            data = responseApdu.GetRange(5, responseApdu.Count - 9).ToArray();
                            //start offset to get module count
                            offSet = 0;
                            // data drops five leading and four trailing bytes of the response (a
                            // CRC32 is four bytes long); e.g. a 30-byte response gives 21 data
                            // bytes, and the first of them is the module count.
                            ioModuleCount = ResponseParser.ExtractInt32(data.ToList().GetRange(offSet, MODULECOUNT_FIELD_COUNT).ToArray());
                            offSet++;
                            IoModule ioModule;
                            List<IoModule> lIoModules = new List<IoModule>();
                            if (ioModuleCount > 0)
                            {
                                // Module i starts at data offset 1 + 8 × i, so two modules need 17
                                // data bytes; if the count is larger than the data holds, GetRange
                                // throws and the catch below reports ERR_EXCEPTION_OCCURED.
                                for (int i = 0; i < ioModuleCount; i++)
                                {
                                    ioModule = new IoModule();
                                    // get the module ID
                                    ioModule.ModuleID = ResponseParser.ExtractInt32(data.ToList().GetRange(offSet, MODULEID_FIELD_COUNT).ToArray());
                                    offSet++;
                                    // UDID  is a byte array of 6 bytes
                                    List<byte> udid = new List<byte>();
                                    // The UDID is kept as a six-byte list copied from the data,
                                    // with no conversion.
                                    ioModule.UDID = data.ToList().GetRange(offSet, UDID_FIELD_COUNT);
                                    offSet = offSet + UDID_FIELD_COUNT;
                                    // The single state byte is cast straight to ModuleState, so a
                                    // byte with no matching enum member still produces a value.
                                    ioModule.State = (ModuleState)ResponseParser.ExtractInt32(data.ToList().GetRange(offSet, MODULESTATE_FIELD_COUNT).ToArray());
                                    offSet++;
                                    lIoModules.Add(ioModule);
                                }
                                // PARSED_DATA holds the list in the order the modules appear in
                                // the response.
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = lIoModules;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.ACTION_COMPLETED;
                            }
                            else
                            {
                                // A count of zero counts as a failure: the call returns false with
                                // NoDataReceived, but PARSED_DATA still gets the empty list so
                                // callers can read it.
                                blnSucceed = false;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.NoDataReceived;
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = lIoModules;
                            }
                        }
                        else
                        {
                            blnSucceed = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        // A reply whose code is not 0x800C is reported as a message format error
                        // without reading its data.
                        blnSucceed = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.MessageFormatError;
                    }
                }
                else
                {
                    blnSucceed = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as GetRange running past a short response, is logged and
                // turned into a false return with ERR_EXCEPTION_OCCURED.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                blnSucceed = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.ERR_EXCEPTION_OCCURED;
            }
            return blnSucceed;
        }

        /// <summary>
        /// To verify the commandcode is valid are not at the Response Apdu
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool blnSucceed = false;
            // Reads COMMAND_CODE_SIZE bytes at COMMAND_CODE_OFFSET as a ushort in machine byte
            // order and compares them with the current CommandCode.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
                blnSucceed = true;
            return blnSucceed;
        }
    }
}
