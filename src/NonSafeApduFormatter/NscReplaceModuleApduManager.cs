using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Builds and parses the replace-module exchange. SPI_WRITE sends request 29 with both UDIDs
    /// and the module ID, and SPI_READ sends fetch request 30. Each response code is its request
    /// code plus 0x8000, e.g. 29 + 32768 = 32797.
    /// </summary>
    class NscReplaceModuleApduManager : NscCommandApduBase
    {
        private const ushort COMMAND_ANSC_REPLACE_MODULE_REQ = 29;
        private const ushort COMMAND_ANSC_REPLACE_MODULE_RESP = 32797;
        private const ushort COMMAND_ANSC_REPLACE_MODULE_FETCH_REQ = 30;
        private const ushort COMMAND_ANSC_REPLACE_MODULE_FETCH_RESP = 32798;
       

        List<byte> lstCurrentModuleUdId;
        byte bModuleID;
        List<byte> lstNewModuleUdID;


        ReadRequestType readReqType;
        IDataProvider dataProvider;

        public NscReplaceModuleApduManager(IDataProvider parameter)
            : base(parameter)
        {
            dataProvider = parameter;
            // The cast requires the concrete DataProvider. The read type is fixed for the life of
            // this instance, and any value other than SPI_WRITE or SPI_READ adds no command bytes.
            readReqType = (ReadRequestType)((DataProvider)parameter)[CcbCommandParameters.READEREQTYPE];
        }


        /// <summary>
        /// This function takes envelope and payload information related to replacing and reading module command
        /// to create comamndAPDU that is sent to the device
        /// </summary>
        /// <returns>command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                if (readReqType == ReadRequestType.SPI_WRITE)
                {

                    // A missing or mistyped parameter throws here. The catch below only logs it,
                    // and base.CreateApdu still runs on whatever was appended.
                    lstCurrentModuleUdId = (List<byte>)dataProvider[CcbCommandParameters.OLD_MODULE_UDID];
                    bModuleID = Convert.ToByte(dataProvider[CcbCommandParameters.MODULE_ID]);
                    lstNewModuleUdID = (List<byte>)dataProvider[CcbCommandParameters.NEW_MODULE_UDID];


                    CommandCode = COMMAND_ANSC_REPLACE_MODULE_REQ; //29 - bytes not required to be used in reverse order
                    // On a little-endian host code 29 is written as 1D 00, low byte first.
                    apdu.AddRange(BitConverter.GetBytes(CommandCode));
                    // The request layout is old UDID, new UDID, then module ID. List lengths are
                    // sent as given, with no length check.
                    apdu.AddRange(lstCurrentModuleUdId);
                    apdu.AddRange(lstNewModuleUdID);
                    apdu.Add(bModuleID);
                }
                else if (readReqType == ReadRequestType.SPI_READ)
                {
                    CommandCode = COMMAND_ANSC_REPLACE_MODULE_FETCH_REQ; //30
                    apdu.AddRange(BitConverter.GetBytes(CommandCode));
                }
                // This is set whatever the read type, but it is skipped if building the payload
                // threw.
                CrcRequired = RequiredCrc.None;
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);               
            }
            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parses the SPI byte message and extracts the data. Also it calculates & verifies the CRC if present.
        /// </summary>
        /// <param name="formationType">formation Type</param>
        /// <param name="responseApdu">response bytes from the device</param>
        /// <param name="parsedResponse">will be updated with parse result</param>
        /// <returns>status of the parse</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
                                               ref IDataProvider parsedResponse)
        {
            bool bRetValue = false;
            //Declaring variables need for the parsing comamnd response
            int offset = 0;

            // This is never changed, so a validation failure always reports a wait delay of 0.
            int authenticateDelayInSeconds = 0;
            try
            {
                CrcRequired = RequiredCrc.None;
                //Add the command type that is being parsed in this function
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ReplaceModule;

                // In each branch CommandCode must hold the expected response code before
                // VerifyCommandCode runs, since that is what it compares against.
                if (readReqType == ReadRequestType.SPI_WRITE) 
                {

                     //Set the command code only if a set command is sent
                     CommandCode = COMMAND_ANSC_REPLACE_MODULE_RESP;

                    //Do base class parsing since the physical crc need to be checked only if
                    //the physical crc is present.
                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse) == true)
                    {

                        //This checks the response code & physical CRC
                        if (VerifyCommandCode(responseApdu))
                        {
                            bRetValue = false;

                            ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                            if (ResponseCode == (int)BooleanResponseCodes.True)
                            {

                                // The delay byte at OFFSET_FIELD4 must exist, and a shorter reply
                                // leaves bRetValue false with no response code set. Its value
                                // times WAIT_CYCLE is the delay, e.g. 3 gives 3 * WAIT_CYCLE.
                                if (responseApdu.Count > FieldOffsetValues.OFFSET_FIELD4)
                                {
                                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;

                                    //offset of 5 for waitdelay time in milliseconds
                                    parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] =
                                        CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(responseApdu[FieldOffsetValues.OFFSET_FIELD4]);
                                    bRetValue = true;
                                }
                            }
                            else if (ResponseCode == 0)
                            {

                                //Validation Failed Response
                                parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = authenticateDelayInSeconds;
                            }
                            else
                            {
                                //for codes like command not recognized or unknown state the calling function will know
                                bRetValue = false;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            }
                        }
                        else
                        {
                            //verifyCommandCode failed
                            bRetValue = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.WRONG_CMD_RES_RCVD;
                        }
                    }
                    else
                    {
                        //CRC fail or wrong command response received
                        bRetValue = false;
                    }
                }
                else if (readReqType == ReadRequestType.SPI_READ) 
                {

                    //Set the command code only if a set command is sent
                    CommandCode = COMMAND_ANSC_REPLACE_MODULE_FETCH_RESP;

                    //Do base class parsing since the physical crc need to be checked only if
                    //the physical crc is present.
                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse) == true)
                    {
                        // This is set before the checks, so a BooleanResponseCodes.False reply
                        // still returns true with its code. Only unknown codes or a mismatched
                        // command code clear it.
                        bRetValue = true;

                        //This checks the response code & physical CRC
                        if (VerifyCommandCode(responseApdu))
                        {

                            ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                            if (ResponseCode == 0)
                            {
                                // After this offset come one result byte, the current UDID, the
                                // new UDID and then the module ID, each UDID
                                // MODULE_UDID_BYTE_COUNT bytes long. With a count of N the module
                                // ID sits at COMMAND_CODE_RESP_OFFSET + 1 + 2N; a shorter response
                                // throws in GetRange and is reported as PARSE_FAIL.
                                offset = COMMAND_CODE_RESP_OFFSET;
                                // This is the same byte ResponseCode was taken from, kept raw for
                                // the caller.
                                byte bModuleRespRes = responseApdu[offset++];
                                lstCurrentModuleUdId = responseApdu.GetRange(offset, LinkConstants.MODULE_UDID_BYTE_COUNT);
                                offset += LinkConstants.MODULE_UDID_BYTE_COUNT;
                                lstNewModuleUdID = responseApdu.GetRange(offset, LinkConstants.MODULE_UDID_BYTE_COUNT);
                                offset += LinkConstants.MODULE_UDID_BYTE_COUNT;
                                bModuleID = responseApdu[offset++];

                                ObjectDetailsForReplaceModule details = new ObjectDetailsForReplaceModule();
                                details.ResponseResult = bModuleRespRes;
                                details.CurrentModuleUdId = lstCurrentModuleUdId;
                                details.NewModuleUdID = lstNewModuleUdID;
                                details.ModuleID = bModuleID;

                                parsedResponse[CommandResponseDesc.PARSED_DATA] = details;

                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                            }
                            else if (ResponseCode == (int)BooleanResponseCodes.False)
                            {
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            }
                            else
                            {
                                bRetValue = false;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            }
                        }
                        else
                        {
                            bRetValue = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.WRONG_CMD_RES_RCVD;

                        }
                    }
                    else
                    {

                        bRetValue = false;
                    }
                }
            }
            catch (Exception ex)
            {
                
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
               
                bRetValue = false;//indicates parse unsuccessful

                // For short or malformed responses, the false return and PARSE_FAIL are the only
                // signal.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.PARSE_FAIL;
            }

            return (bRetValue);
        }

        /// <summary>
        /// Verifies whether the command response is correct or not.
        /// </summary>
        /// <param name="responseApdu">Contains the response apdu recieved from the ccb</param>
        /// <returns>whether command response is correct or not.</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool bRetValue = false;

            // The echoed code is read in host byte order, so on a little-endian host bytes 1D 80
            // give 0x801D = 32797. A response shorter than COMMAND_CODE_OFFSET + COMMAND_CODE_SIZE
            // throws here and ends in the caller's PARSE_FAIL handler.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) ==
                    CommandCode)
                bRetValue = true;

            return bRetValue;

        }

    }
}
