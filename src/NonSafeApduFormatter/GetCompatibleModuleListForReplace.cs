using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Class to Create APDU for AnscCompatibleModuleListForReplace  
    /// </summary>
    public class GetCompatibleModuleListForReplace : NscCommandApduBase
    {
        #region private members
        /// <summary>
        /// ASNC compatible module list command code for request (0x005B)
        /// </summary>
        const ushort ANSC_COMPATIBLE_MODULE_LIST_FOR_REPLACE_REQ = 0x5B;
        /// <summary>
        /// ASNC compatible module list command code for response (0x805B)
        /// </summary>
        const ushort ANSC_COMPATIBLE_MODULE_LIST_FOR_REPLACE_RESP = 0x805B;
        /// <summary>
        /// Valid error response received in response APDU
        /// </summary>
        const int VALID_ERROR_RESP = 0x60;
       
        /// <summary>
        /// Constant value for UDID field count
        /// </summary>
        const int UDID_FIELD_COUNT = 0x06;
        /// <summary>
        /// Response code received when there are no errors
        /// </summary>
        const int NO_ERRORS = 0;
        /// <summary>
        /// Current Module UDID
        /// </summary>
        byte[] CurrentModuleUDID;
        #endregion   private member
        /// <summary>
        /// Initializes a new instance of the <see cref="GetCompatibleModuleListForReplace"/> class.
        /// </summary>
        /// <param name="cmdParameters">The Command parameters.</param>
        public GetCompatibleModuleListForReplace(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            CommandCode = ANSC_COMPATIBLE_MODULE_LIST_FOR_REPLACE_REQ;
            // Throws if MODULE_UDID is missing or not a List<byte>, and nothing here catches it.
            // ToArray takes a copy, so later changes to the caller's list do not reach the
            // request.
            CurrentModuleUDID = ((List<byte>)cmdParameters[CcbCommandParameters.MODULE_UDID]).ToArray();
        }
        /// <summary>
        /// Create APDU that can be sent to the target device after serialization. 
        /// </summary>
        /// <param name="formationType">The Apdu type.</param>
        /// <returns>List of bytes which contains APDU to be sent.</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            apdu.AddRange(BitConverter.GetBytes(this.CommandCode));
            // The UDID bytes are sent as given with no length check, while the response format
            // uses six-byte UDIDs.
            apdu.AddRange(CurrentModuleUDID);
            // No CRC is used; ParseResponseApdu sets the same before calling the base parser.
            CrcRequired = RequiredCrc.None;
            return base.CreateApdu(formationType);
        }
        /// <summary>
        /// Parses the response data from NonSafe controller.
        /// </summary>
        /// <param name="formationType">The Apdu type</param>
        /// <param name="responseApdu">The Response packet values.</param>
        /// <param name="parsedResponse">Returns the parsed response as Idataprovider.</param>
        /// <returns>Returns true if the parsing is succeeded.</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool retVal = false;
            List<IoModule> ioModules;
            List<byte> udid = null;
            try
            {
                CrcRequired = RequiredCrc.None;
                // Must precede VerifyCommandCode, which compares against CommandCode. After this,
                // CreateApdu on this instance would emit the response code.
                this.CommandCode = ANSC_COMPATIBLE_MODULE_LIST_FOR_REPLACE_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.COMMAND_GET_COMPATIBLE_MODULE_FOR_REPLACE;

                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    retVal = true;

                    // Verify if the command code of response APDU matches with request code
                    if (VerifyCommandCode(responseApdu))
                    {
                        // Command code and response match
                        // Extract response code
                        int index = COMMAND_CODE_RESP_OFFSET;

                        // Response layout: response code at byte 4, module count at byte 5, then
                        // six-byte UDIDs back to back from byte 6.
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index, 1).ToArray());
                        if (ResponseCode == NO_ERRORS)
                        {
                            // Extract No of modules found
                            int iModulesFound = Convert.ToInt32(responseApdu[++index]);
                            ioModules = new List<IoModule>();
                            // Zero modules is still a success here and yields an empty list,
                            // unlike FetchModules.
                            if (iModulesFound > (int)ByteElement.ZERO)
                            {
                                index++;
                                for (int iIndex = 0; iIndex < iModulesFound; iIndex++)
                                {
                                    IoModule ioModule = new IoModule();
                                    udid = new List<byte>();
                                    // Example: with two modules the UDIDs are bytes 6-11 and
                                    // 12-17. A count beyond the bytes present makes GetRange
                                    // throw, which is reported as IncorrectDataReceived.
                                    udid = responseApdu.GetRange(index, UDID_FIELD_COUNT);
                                    index += UDID_FIELD_COUNT;
                                    // Only UDID is filled; other IoModule members keep their
                                    // defaults.
                                    ioModule.UDID = udid;
                                    ioModules.Add(ioModule);
                                }
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = ioModules;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                            }
                            else
                            {
                                retVal = true;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = ioModules;
                            }
                        }
                        else
                        {
                            retVal = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        retVal = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.SYSTEM_IMAGE_WRONG;

                    }
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                retVal = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.IncorrectDataReceived;
            }

            return retVal;
        }
        /// <summary>
        /// Verifies the command code present in Response apdu
        /// </summary>
        /// <param name="responseApdu">List of byte APDU response.</param>
        /// <returns>If the CommandCode is verified, returns true.</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retStatus = false;
            // Compares the two bytes starting at ByteElement.TWO, read in host byte order, against
            // CommandCode.
            if (BitConverter.ToUInt16(responseApdu.GetRange((int)ByteElement.TWO , (int)ByteCount.TWO).ToArray(), (int)ByteElement.ZERO) == this.CommandCode)
            {
                retStatus = true;
            }

            return retStatus;
        }

    }
}
