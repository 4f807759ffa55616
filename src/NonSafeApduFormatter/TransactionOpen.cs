/*
 * Builds the transaction open request and parses the reply into a transaction id. A reply is
 * accepted only after three checks in order. The first byte must equal this instance's SessionID,
 * the command code must be the reply code, and the response code must be success. The id is then
 * taken from the second byte and kept both in TransactionID and in PARSED_DATA.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This class handles the Transaction Open command.
    /// </summary>
    public class TransactionOpen : NscCommandApduBase
    {
        #region DATA MEMBERS

        /// <summary>
        /// Command codes START BYTES
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_OPEN_TRANSACTION_REQ = 0x04;
        /// <summary>
        /// ParseResponseApdu assigns this to CommandCode before checking, so the instance holds the
        /// reply code after any parse.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_OPEN_TRANSACTION_RESP = 0x8004;
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdParameters"></param>
        public TransactionOpen(IDataProvider cmdParameters) : base(cmdParameters)
        {
            this.CommandCode = COMMAND_CODE_ANSC_OPEN_TRANSACTION_REQ;
        }
        #endregion

        #region Methods

        /// <summary>
        /// This method will create the transaction open command APDU
        /// </summary>
        /// <param name="formationType"></param>
        /// <returns></returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // There is no try/catch here, so exceptions from this method or from the base call
            // reach the caller.
            this.CrcRequired = RequiredCrc.None;
            this.apdu.AddRange(BitConverter.GetBytes(this.CommandCode));
            return (base.CreateApdu(formationType));
        }

        /// <summary>
        /// This method will parse the transaction open response.
        /// </summary>
        /// <param name="formationType"></param>
        /// <param name="responseApdu"></param>
        /// <param name="parsedResponse"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool isParsed = false;
            try
            {
                this.CommandCode = COMMAND_CODE_ANSC_OPEN_TRANSACTION_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.TRANSACTION_OPEN;

                // Provisionally true; every rejection branch sets it back to false.
                isParsed = true;
                // The session is checked before the command code, so a reply for another session
                // is rejected even if its code matches.
                if (this.VerifySessionId(responseApdu)) //SESSION ID VERIFICATION
                {
                    if (this.VerifyCommandCode(responseApdu))   //PROPER COMMAND CODE DID WE SEND
                    {
                        //verify the response code (success, CRC fail, parameter out of range

                        this.ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());
                        LinkTraceLog.WriteLine("Response Code: " + this.ResponseCode);

                        #region RESPONSE

                        if (this.ResponseCode == (byte)CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED)
                        {

                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED;
                            // The transaction id is the second byte of the reply, right after the
                            // session id in the first byte.
                            this.TransactionID = responseApdu[1];

                            //Get the Tranaction ID outof the response apdu
                            parsedResponse[CommandResponseDesc.PARSED_DATA] = this.TransactionID;
                        }
                        #endregion
                        #region FAILED
                        else
                        {
                            isParsed = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                            // Failures here also set CMD_RESULT_TYPE to REQUEST_FAILED, which the
                            // session close parser does not do.
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.REQUEST_FAILED;
                        }
                        #endregion
                    }
                        #region COMMND CODE DIDNOT MATCH
                    else
                    {

                        isParsed = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.REQUEST_FAILED;

                    }
                    #endregion
                }
                    #region SESSION ID FAILED
                else
                {
                    isParsed = false;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.REQUEST_FAILED;

                }
                #endregion
            }
                #region Exceptions
            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                isParsed = false;
                // Exceptions, such as an index past the end of a short reply raised in the verify
                // helpers, give UNSPECIFIED_ERROR as the result type and EXCEPTION as the response
                // code.
                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.UNSPECIFIED_ERROR;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.EXCEPTION;
            }
            #endregion

            return isParsed;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// responseApdu[0] throws on an empty reply; there is no catch here, so ParseResponseApdu's
        /// catch handles it.
        /// </summary>
        private bool VerifySessionId(List<byte> responseApdu)
        {
            bool retStatus = false;
            if (responseApdu[0] == this.SessionID)
            {
                retStatus = true;
            }
            return retStatus;
        }

        /// <summary>
        /// Reads the two bytes at COMMAND_CODE_OFFSET as a ushort in machine byte order. Unlike the
        /// helpers in the ring init and session close commands, a short reply throws out of this
        /// method.
        /// </summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retStatus = false;
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == this.CommandCode)
            {
                retStatus = true;
            }
            return retStatus;
        }
        #endregion
    }
}
