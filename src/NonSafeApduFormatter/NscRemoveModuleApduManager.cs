/*
 * Builds and parses the two-step module removal exchange. The first step is a remove request
 * carrying the module UDID and module ID; the second is a fetch that returns the result. The
 * constructor chooses the step once, from READEREQTYPE. The fetch result takes its module ID from
 * the value CreateApdu stored, so one instance should serve both CreateApdu and ParseResponseApdu
 * for a step. Each method sets CommandCode and CrcRequired on NscCommandApduBase before delegating
 * to the base version. The class then checks the reply's command code and decodes the response
 * code, wait delay or UDID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    class NscRemoveModuleApduManager : NscCommandApduBase
    {
        #region NSC Remove Module
        /// <summary>
        /// Each response code is its request code plus 32768, with the top bit of the 16-bit value
        /// set: 27 gives 32795 and 28 gives 32796.
        /// </summary>
        const UInt16 COMMAND_ANSC_REMOVE_MODULE_REQ = 27;
        const UInt16 COMMAND_ANSC_REMOVE_MODULE_RESP = 32795;
        #endregion

        #region NSC Remove Module Fetch
        const UInt16 COMMAND_ANSC_REMOVE_MODULE_FETCH_REQ = 28;
        const UInt16 COMMAND_ANSC_REMOVE_MODULE_FETCH_RESP = 32796;
        #endregion

        #region Objects

        /// <summary>
        /// Set by CreateApdu. In Fetch mode bModuleID is read but not sent, and it is later copied
        /// into the parsed result.
        /// </summary>
        List<Byte> udid;
        byte bModuleID;

        ReadRequestType readReqType;
        IDataProvider dataProvider;

        #endregion
        /// <summary>
        /// To Instantiate
        /// </summary>
        /// <param name="parameter"></param>
        public NscRemoveModuleApduManager(IDataProvider parameter)
            : base(parameter)
        {
            dataProvider = parameter;
            // Unboxed here, so READEREQTYPE must be present before construction. Any mode other
            // than Request or Fetch makes CreateApdu append nothing and ParseResponseApdu return
            // false.
            readReqType = (ReadRequestType)((DataProvider)parameter)[CcbCommandParameters.READEREQTYPE];
        }

        /// <summary>
        /// To Create Command APDU
        /// </summary>
        /// <param name="formationType"></param>
        /// <returns></returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                if (readReqType == ReadRequestType.Request)
                {
                    udid = (List<byte>)dataProvider[CcbCommandParameters.MODULE_UDID];
                    // Convert.ToByte throws OverflowException for a module ID outside 0 to 255;
                    // the catch below logs it.
                    bModuleID = Convert.ToByte(dataProvider[CcbCommandParameters.MODULE_ID]);

                    CommandCode = COMMAND_ANSC_REMOVE_MODULE_REQ;
                    // Request layout: the command code bytes in BitConverter order, then the UDID
                    // bytes as given, then one module ID byte.
                    apdu.AddRange(BitConverter.GetBytes(CommandCode));
                    apdu.AddRange(udid);
                    apdu.Add(bModuleID);

                }
                else if (readReqType == ReadRequestType.Fetch)
                {
                    bModuleID = Convert.ToByte(dataProvider[CcbCommandParameters.MODULE_ID]);
                    CommandCode = COMMAND_ANSC_REMOVE_MODULE_FETCH_REQ;
                    // The fetch sends only the command code; the module ID read above is kept for
                    // the parsed result.
                    apdu.AddRange(BitConverter.GetBytes(CommandCode));
                }

                // Set before base.CreateApdu is called, so the base formatting sees no-CRC in both
                // modes.
                CrcRequired = RequiredCrc.None;

            }
            catch (System.Exception ex)
            {
                // Logged but not rethrown; base.CreateApdu still runs with whatever bytes were
                // appended before the failure.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }

           return base.CreateApdu(formationType);
        }

        /// <summary>
        /// To Parse Response
        /// </summary>
        /// <param name="formationType"></param>
        /// <param name="responseApdu"></param>
        /// <param name="parsedResponse"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool status = false;
            int responseDataPacketOffset = 0;
            int delay = 0;
            try
            {
                CrcRequired = RequiredCrc.None;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscAnscRemoveModule;

                if (readReqType == ReadRequestType.Request)
                {
                    // CommandCode is switched to the expected response code so that
                    // VerifyCommandCode compares the reply against 32795 rather than the request
                    // code.
                    CommandCode = COMMAND_ANSC_REMOVE_MODULE_RESP;
                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                    {
                        status = false;
                        if (VerifyCommandCode(responseApdu))
                        {

                            // Request-step replies: PENDING gives success with a delay, SUCCESS
                            // gives success with a delay of 0, and any other code is passed back
                            // with false.
                            ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                            if (ResponseCode == Convert.ToInt32(BooleanResponseCodes.PENDING))
                            {
                                status = true;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;

                                // The delay byte is read at absolute index 5 of the response; for
                                // example, a byte of 2 gives 2 * WAIT_CYCLE.
                                responseDataPacketOffset = responseDataPacketOffset + 5;
                                delay = CcbCommandParameters.WAIT_CYCLE * (ResponseParser.ExtractInt32(responseApdu.GetRange(responseDataPacketOffset, 1).ToArray()));
                                parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = delay;

                            }
                            else if (ResponseCode == Convert.ToInt32(BooleanResponseCodes.SUCCESS))
                            {
                                status = true;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                                parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = delay;

                            }

                            else
                            {
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                                status = false;
                            }
                        }
                        else
                        {
                            status = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.ERROR_INVALID_PARSEDATA;

                        }
                    }
                    else
                    {
                        status = false;

                    }


                }
                else if (readReqType == ReadRequestType.Fetch)
                {
                    CommandCode = COMMAND_ANSC_REMOVE_MODULE_FETCH_RESP;
                    if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                    {
                        // In Fetch mode status starts true once the base check passes. It is
                        // cleared only by a bad command code or a code other than SUCCESS.
                        status = true;
                        if (VerifyCommandCode(responseApdu))
                        {
                            ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                            if (ResponseCode == Convert.ToInt32(BooleanResponseCodes.SUCCESS))
                            {

                                // The response code byte is read again as ResponseResult, followed
                                // by MODULE_UDID_BYTE_COUNT bytes of UDID. The module ID in the
                                // result comes from this instance, not from the reply.
                                responseDataPacketOffset = COMMAND_CODE_RESP_OFFSET;
                                byte response = responseApdu[responseDataPacketOffset++];
                                udid = responseApdu.GetRange(responseDataPacketOffset, LinkConstants.MODULE_UDID_BYTE_COUNT);
                                responseDataPacketOffset += LinkConstants.MODULE_UDID_BYTE_COUNT;

                                ObjectDetailsForRemoveChannel objRemove = default(ObjectDetailsForRemoveChannel);
                                objRemove.ResponseResult = response;
                                objRemove.ModuleUdId = udid;
                                objRemove.ModuleID = bModuleID;
                                parsedResponse[CommandResponseDesc.PARSED_DATA] = objRemove;
                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                            }
                            else
                            {

                                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                                status = false;
                            }
                        }
                        else
                        {
                            status = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.ERROR_INVALID_PARSEDATA;

                        }
                    }
                    else
                    {
                        status = false;

                    }
                }

            }

            catch (System.Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                // An exception, such as a fetch reply shorter than the UDID it should hold, is
                // reported as ERROR_NOT_KNOWN with false.
                status = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.ERROR_NOT_KNOWN;
            }
            return status;
        }

        /// <summary>
        /// To Verify Command Code for request
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool status = false;

            // Decodes the first two bytes of the COMMAND_CODE_SIZE range at COMMAND_CODE_OFFSET
            // with BitConverter, the byte order used to write the code in CreateApdu. It compares
            // them with the CommandCode the caller set just before.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
            {
                status = true;
            }

            return status;

        }
    }
}
