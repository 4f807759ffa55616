using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Builds the close-transaction request frame and checks its reply. The reply must carry this
    /// session's ID in byte 0 and the response command code at COMMAND_CODE_OFFSET.
    /// </summary>
    public class TransactionClose : NscCommandApduBase
    {
        /// <summary>
        ///     Request Enumerator
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_ClOSE_TRANSACTION_REQ = 5;

        /// <summary>
        /// 32773 is 0x8005, which is the request code 5 with bit 15 set.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_CLOSE_TRANSACTION_RESP = 32773;

        
        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="cmdParameters"></param>
        public TransactionClose(IDataProvider cmdParameters) : base(cmdParameters)
        {
            this.CommandCode = COMMAND_CODE_ANSC_ClOSE_TRANSACTION_REQ; 
        }

        /// <summary>
        ///     Creates the NSC CloseTransaction within the set cob session request command
        /// </summary>
        /// <returns>NSC CloseTransaction within the set cob session request command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            base.CrcRequired = RequiredCrc.None;
                

            // BitConverter uses machine byte order, so on little-endian hosts code 5 goes out as
            // 0x05 0x00. The list is not cleared first, so these bytes follow anything apdu
            // already holds.
            this.apdu.AddRange(BitConverter.GetBytes(CommandCode));
             

            return base.CreateApdu(formationType);

        }

       /// <summary>
        ///     Parses the NSC CloseTransaction within the set cob session response command
        /// </summary>
        /// <param name="responseApdu">The CloseTransaction within the set cob session response command</param>
        /// <param name="parsedResponse">The parsed NSC CloseTransaction within the set cob session response command</param>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
            ref IDataProvider parsedResponse)
        {
            bool CompleteResponseSuccesful = false;

            try
            {

                // Switched to the response code before VerifyCommandCode, which compares the reply
                // against CommandCode. From here on the instance holds 0x8005, not 5.
                CommandCode = COMMAND_CODE_ANSC_CLOSE_TRANSACTION_RESP;

                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_CLOSE_TRANSACTION;



                // An empty or too short reply throws on indexing and ends in the catch block as
                // GENERAL_ERROR.
                if (VerifySessionId(responseApdu))
                {
                    if (VerifyCommandCode(responseApdu))
                    {
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                        if (ResponseCode == Convert.ToInt32(EnumApduResults.SUCCESS_NSC))
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NO_ERROR;

                            TransactionID = responseApdu[1];
                            parsedResponse[CommandResponseDesc.PARSED_DATA] = TransactionID;
                            CompleteResponseSuccesful = true;
                        }
                        else
                        {
                            CompleteResponseSuccesful = false;
                            // On this path and the two mismatch paths below, ResponseCode was not
                            // read in this call, so it reports whatever value it held before.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] =
                                CommandResponseResult.FAILED;
                        }
                    }
                    else
                    {
                        CompleteResponseSuccesful = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.FAILED;
                    }
                }
                else
                {
                    // A session mismatch is reported as PAUSED rather than FAILED.
                    CompleteResponseSuccesful = false;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PAUSED;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                CompleteResponseSuccesful = false;
                // This path sets no CMD_RESULT_TYPE.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.GENERAL_ERROR;

            }
            return (CompleteResponseSuccesful);
        }

        /// <summary>
        ///     Verify the transaction id in the response and the one sent
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifySessionId(List<byte> responseApdu)
        {
            var retType = false;

            if (responseApdu[0] == SessionID)
            {
                retType = true;
            }

            return retType;
        }

        /// <summary>
        ///     Verify the command id in the response and the one sent
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            var retType = false;

            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
            {
                retType = true;
            }

            return retType;
        }       
    }
}
