using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This class creates the request to change the state of a CCB
    /// and parses the response returned for it.
    /// </summary>
    class NscChangeCcbStateFetch : NscCommandApduBase
    {
        private byte bSessionId;
        private byte bTransactionId;
        private List<byte> ccbMessage;
        /// <summary>
        /// The response code is the request code with bit 0x8000 set: 0x22 becomes 0x8022.
        /// </summary>
        private const UInt16 COMMAND_CODE_ANSC_CHANGE_STATE_FETCH_REQ = 0x22;
        private const UInt16 COMMAND_CODE_ANSC_CHANGE_STATE_FETCH_RESP = 0x8022;

        ///<summary>
        ///Gets the session id and transaction id from the command parameters.
        ///</summary>
        public NscChangeCcbStateFetch(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            bSessionId = Convert.ToByte(cmdParameters[CcbCommandParameters.SESSION_ID]);
            bTransactionId = Convert.ToByte(cmdParameters[CcbCommandParameters.TRANSACTION_ID]);
        }

        /// <summary>
        ///Creates the request to change the state of the CCB. This creates 
        ///the command with the session id, transaction id and command code.
        ///</summary>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                ccbMessage = new List<byte>();
                ccbMessage.Add(bSessionId);
                ccbMessage.Add(bTransactionId);
                // BitConverter writes the code in machine byte order. On little-endian platforms,
                // 0x0022 goes out as 0x22 0x00.
                ccbMessage.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_CHANGE_STATE_FETCH_REQ));
                CrcRequired = RequiredCrc.None;
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller receives whatever bytes were
                // added before the failure.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }
            return ccbMessage;
        }

        /// <summary>
        ///Validates and extracts the response for the request 
        ///to change a CCB state. The response code is as follows,
        ///0 - Success
        ///other - Failure
        ///</summary>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool isResponseParsed = false;
            int responseParserPtr = 0;
            byte objecttype;
            byte objectId;
            List<byte> StateId = new List<byte>();
            try
            {
                CrcRequired = RequiredCrc.None;
                // CommandCode must hold the response code before VerifyCommandCode runs, since
                // that method compares against it.
                CommandCode = COMMAND_CODE_ANSC_CHANGE_STATE_FETCH_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.LINK_CMD_CHANGE_CCB_STATE;

                // When the base check fails, no response code is written here, and whatever the
                // base set is left in place.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {

                    if (VerifyCommandCode(responseApdu))
                    {
                        // The response code is a single byte. 0 means success and any other value
                        // is passed up as is.
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        if (ResponseCode == 0)
                        {
                            //Extract only the Destination CCB parameters and ignore the others, because
                            //extracting of  Source CCB and Chassis PSU parameters are handled by the 
                            //GetCcbStatus command which will execute in parallel along with ChangeCcbState
                            responseParserPtr = FieldOffsetValues.OFFSET_FIELD4;
                            StateId = new List<byte>();
                            // Only three bytes are read from OFFSET_FIELD4: object type, object id
                            // and state, in that order. A shorter response throws, and the error
                            // is reported as CMD_RESP_UNKNOWN.
                            objecttype = responseApdu[responseParserPtr++];
                            objectId = responseApdu[responseParserPtr++];
                            byte State = responseApdu[responseParserPtr];
                            ObjectDetailsAfterChangeState objectIdAfterChage = new ObjectDetailsAfterChangeState();
                            objectIdAfterChage.ObjectType = objecttype;
                            objectIdAfterChage.ObjectId = objectId;
                            objectIdAfterChage.State = State;

                            parsedResponse[CommandResponseDesc.PARSED_DATA] = objectIdAfterChage;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = 
                                CommandResponseCode.CMD_SUCCESS;
                            isResponseParsed = true;
                        }
                        else
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = 
                                ResponseCode;
                            isResponseParsed = false;
                        }
                    }
                    else
                    {
                        isResponseParsed = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = 
                            CommandResponseResult.CMD_RESP_CMDCODE_VERFICATION_FAILED;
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
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = 
                    (int)CommandResponseResult.CMD_RESP_UNKNOWN;
            }
            return isResponseParsed;
        }

        ///<summary>
        ///Verifies the command codes to validate whether the response is for the request.
        ///</summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool isCmdCodeVerified = false;
            // The code is read in machine byte order, which matches how CreateApdu writes it.
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) ==  
                CommandCode)
                isCmdCodeVerified = true;

            return isCmdCodeVerified;
        }

    }
}
