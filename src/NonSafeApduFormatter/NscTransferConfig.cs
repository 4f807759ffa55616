/*
 * Builds and parses two configuration transfer commands, chosen by the read request type fixed at
 * construction. With a CCB ID the request is code 0x30 followed by that ID byte; without one it is
 * code 0x31 alone. Either is sent without CRC through the base builder. Parsing first stores the
 * matching reply code in the shared CommandCode, which VerifyCommandCode compares against. The
 * response byte then selects success, a device-reported wait delay or a failure code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.NonSafe.NonSafeApduFormatter;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    class NscTransferConfig : NscCommandApduBase
    {
        private const ushort COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_REQ = 0x30;
        private const ushort COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_RESP = 0x8030;
        private const ushort COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_FETCH_REQ = 0x31;
        private const ushort COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_FETCH_RESP = 0x8031;

        ReadRequestType readReqType;
        /// <summary>
        /// Kept so CreateApdu reads the CCB ID only when the with-ID request is built.
        /// </summary>
        IDataProvider dataProvider;
        byte bCcbID;

        public NscTransferConfig(IDataProvider parameter)
            : base(parameter)
        {
            dataProvider = parameter;
            // Fixed once here; any other request type makes CreateApdu add no command code and
            // ParseResponseApdu return false with only the command name set.
            readReqType = (ReadRequestType)parameter[CcbCommandParameters.READEREQTYPE];
        }

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                if (readReqType == ReadRequestType.READ_WITH_CCBID)
                {
                    //Create READ WITH CCB ID
                    bCcbID = Convert.ToByte(dataProvider[CcbCommandParameters.CCB_ID]);

                    // CommandCode holds the request code here; the parse step overwrites it with
                    // the expected reply code before comparing.
                    CommandCode = COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_REQ;
                    apdu.AddRange(BitConverter.GetBytes(CommandCode));
                    // The CCB ID is one byte; Convert.ToByte throws for values outside 0 to 255,
                    // and the catch only logs it.
                    apdu.Add(bCcbID);
                }
                else if (readReqType == ReadRequestType.READ_WITHOUT_CCBID)
                {
                    // Create READ WITHOUT CCB ID
                    CommandCode = COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_FETCH_REQ;
                    apdu.AddRange(BitConverter.GetBytes(CommandCode));
                }
                // Set after both branches, so no CRC is added for either request type when the
                // base builder runs.
                CrcRequired = RequiredCrc.None;
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            // Runs even after a logged exception, using whatever apdu holds.
            return base.CreateApdu(formationType);
        }
        /// <summary>
        /// Parses the configuration transfer response. For the request with a CCB ID the waiting
        /// time reported by the device is returned as the wait delay time of the command.
        /// </summary>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
            ref IDataProvider parsedResponse)
        {
            bool status = false;
            int waitDelay = 0;
            try
            {
                CrcRequired = RequiredCrc.None;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.CMD_TRANSBAI_CONFIG_PARAM;

                if (readReqType == ReadRequestType.READ_WITH_CCBID)
                {
                    // Must be set before the base parse and VerifyCommandCode, since the
                    // comparison reads CommandCode; left at 0x30, no reply would match.
                    CommandCode = COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_RESP;

                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                    {
                        if (VerifyCommandCode(responseApdu))
                        {
                            status = false;

                            // Only the single byte at COMMAND_CODE_RESP_OFFSET is read as the
                            // response code.
                            ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(
                                COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                            // Code 75 carries a wait: the two bytes at OFFSET_FIELD4 are a signed
                            // 16-bit count times WAIT_CYCLE, so 05 00 on a little-endian host
                            // gives 5 times WAIT_CYCLE.
                            if (ResponseCode == 75)
                            {
                                // If the reply ends at or before OFFSET_FIELD4, status stays false
                                // and no response code is written for code 75.
                                if (responseApdu.Count > FieldOffsetValues.OFFSET_FIELD4)
                                {
                                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_SUCCESS;
                                    parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] =
                                        CcbCommandParameters.WAIT_CYCLE * BitConverter.ToInt16(responseApdu.GetRange(
                                        FieldOffsetValues.OFFSET_FIELD4, 2).ToArray(),
                                        0);

                                    status = true;
                                }
                            }
                            else if (ResponseCode == 0)
                            {
                                // A zero code means no wait, reported as a delay of 0; unlike the
                                // fetch branch, no success code or result type is written here.
                                status = true;

                                parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitDelay;
                            }
                            else
                            {
                                status = false;

                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            }
                        }
                        else
                        {
                            status = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.COMMAND_ERROR;
                        }
                    }
                    else
                    {
                        status = false;
                    }
                }
                else if (readReqType == ReadRequestType.READ_WITHOUT_CCBID)
                {

                    // Same ordering rule as the with-ID branch, with 0x8031 as the expected reply.
                    CommandCode = COMMAND_ANSC_TRF_CCB_TO_CCB_CONFIG_FETCH_RESP;
                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                    {
                        // Every branch below reassigns status, so this value never reaches the
                        // return.
                        status = true;
                        if (VerifyCommandCode(responseApdu))
                        {
                            ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(
                                COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                            if (ResponseCode == 0)
                            {
                                status = true;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_SUCCESS;
                                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_SUCCESS_RESULT;
                            }
                            else
                            {
                                status = false;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            }
                        }
                        else
                        {
                            status = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.COMMAND_ERROR;
                        }
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                status = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.UNKNOWN_ERROR;
            }
            return status;
        }
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool returnVal = false;
            // Reads COMMAND_CODE_SIZE bytes at COMMAND_CODE_OFFSET as an unsigned 16-bit value in
            // host order; there is no try block here, so a short reply throws into the caller's
            // catch.
            if (BitConverter.ToUInt16(responseApdu.GetRange(
                COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(),
                0) == CommandCode)
            {
                returnVal = true;
            }
            return returnVal;
        }
    }
}
