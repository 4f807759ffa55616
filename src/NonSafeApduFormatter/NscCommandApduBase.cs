using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Base for NSC command frames. A subclass appends its command body to apdu and then calls
    /// CreateApdu here, which wraps the body with the ids and an optional CRC. Parsing checks the
    /// same fields.
    /// </summary>
    public class NscCommandApduBase:INonSafeApduFormatter
    {
        #region CONSTANTS
        /// <summary>Offset of the command code in a response frame.</summary>
        protected const int COMMAND_CODE_OFFSET = 2;
        /// <summary>Bytes of the command code.</summary>
        protected const int COMMAND_CODE_SIZE = 2;
        /// <summary>Offset of the result code in a response frame.</summary>
        protected const int COMMAND_CODE_RESP_OFFSET = 4;
        /// <summary>Offset of the result code, which the command data follows.</summary>
        protected const int CommandDataOffset = 4;
        /// <summary>Bytes before the result code: session, transaction and command code.</summary>
        protected const int ResultInfoSize = 4;
        /// <summary>Result code: request accepted, fetch the result after the reported wait.</summary>
        protected const int CMD_RESP_INPROGRESS_WAIT = 1;
        /// <summary>Response code reported when parsing fails internally.</summary>
        protected const CommandResponseResult CmdRespIntError = CommandResponseResult.INTERNAL_ERR;
        #endregion

        #region PROPERTIES
        protected Int32 iResponseCode;
        protected Int32 ResponseCode
        {
            get
            {
                return iResponseCode;
            }
            set
            {
                iResponseCode = value;
            }
        }
        private Byte bSessionId;
        protected Byte SessionID
        {
            get
            {
                return bSessionId;
            }
            set
            {
                bSessionId = value;
            }
        }

        private Byte bTransactionId;
        protected Byte TransactionID
        {
            get
            {
                return bTransactionId;
            }
            set
            {
                bTransactionId = value;
            }
        }

        private UInt16 sCommandCode;
        protected UInt16 CommandCode
        {
            get
            {
                return sCommandCode;
            }
            set
            {
                sCommandCode = value;
            }
        }

        protected List<Byte> apdu;

        private RequiredCrc isCrcRequired ; 
        internal RequiredCrc CrcRequired
        {
            get
            {
                return isCrcRequired;
            }
            set
            {
                isCrcRequired = value;
            }
        }
        
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Initializes the APDU buffer and reads session and transaction ids from the command parameters.
        /// </summary>
        public NscCommandApduBase(IDataProvider cmdParameters)
        {
            apdu = new List<byte>();
            // Convert.ToByte throws if a parameter is outside 0..255, so both ids must fit in one
            // byte.
            SessionID = Convert.ToByte(cmdParameters[CcbCommandParameters.SESSION_ID]);
            TransactionID = Convert.ToByte(cmdParameters[CcbCommandParameters.TRANSACTION_ID]);
        }
        #endregion


        #region PUBLIC  METHODS
        /// <summary>
        /// Formats the prepared APDU body into complete network format.
        /// </summary>
        /// <returns>NSC APDU.</returns>
        public virtual List<byte> CreateApdu(CommandFormationType formationType)
        {
            // Inserting the transaction id first and the session id second, both at index 0, gives
            // the order session, transaction, body. VerifySessionId and VerifyTransactionId read
            // indexes 0 and 1 on that layout.
            apdu.Insert(0, TransactionID);
            apdu.Insert(0, SessionID);

            // The CRC covers the two ids as well as the body and is appended in BitConverter's
            // host byte order. With RequiredCrc.None nothing is appended.
            if (RequiredCrc.NonSafeCrc16 == CrcRequired)
            {
                apdu.AddRange(BitConverter.GetBytes(CRC.CalculateCRC16(apdu)));
            }
            else if (RequiredCrc.NonSafeCrc32 == CrcRequired)
            {
                apdu.AddRange(BitConverter.GetBytes(CRC.CalculateCRC32(apdu)));
            }

            // The ids are inserted into the same list on each call, so build each frame once per
            // instance. A second call would prepend them again.
            return apdu;
        }

        /// <summary>
        /// Parses the received response from NSC embedded NSC command handler.
        /// </summary>
        /// <param name="responseApdu">APDU received from NSC.</param>
        /// <returns>Structured response.</returns>
        public virtual bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            // Checks run in the order CRC, session id, transaction id. The first failure writes
            // its code into parsedResponse and stops. A valid frame writes nothing here, which
            // leaves the result fields to the subclass.
            bool bResponseValid = false;
            bool isCrcVerified = false;
            bool isSessionIdVerified = false;
            bool isTransactionIdVerified = false;

            // A CrcRequired value other than the three handled leaves isCrcVerified false, so the
            // frame is reported as a CRC mismatch.
            if (CrcRequired == RequiredCrc.NonSafeCrc16)
            {
                isCrcVerified = CRC.VerifyCRC16(responseApdu);
            }
            else if (CrcRequired == RequiredCrc.NonSafeCrc32)
            {
                isCrcVerified = CRC.VerifyCRC32(responseApdu);
            }
            else if (CrcRequired == RequiredCrc.None)
            {
                isCrcVerified = true;
            }


            if (isCrcVerified)
            {
                isSessionIdVerified = VerifySessionId(responseApdu);
                if (isSessionIdVerified)
                {
                    isTransactionIdVerified = VerifyTransactionId(responseApdu);
                    if (isTransactionIdVerified)
                    {
                        bResponseValid = true;
                    }
                    else
                    {
                        // Only the response code is set here, unlike the other two failures, which
                        // also set the result type.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.eTransactionIdMismatch;
                    }
                }
                else
                {
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.eSessionIdMismatch;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.eSessionIdMismatch;
                }
            }
            else
            {
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.eCrcMismatch;
                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.eCrcReceived;
            }

            return bResponseValid;
        }

        private bool VerifySessionId(List<byte> responseApdu)
        {
            bool bSessionIdverified = false;

            // An empty response throws here, so the caller must catch it.
            if (responseApdu[0] == SessionID)
            {
                bSessionIdverified = true;
            }
            return bSessionIdverified;
        }
        /// <summary>
        /// Checks whether the received transaction id is matching.
        /// </summary>
        /// <param name="responseApdu">APDU response received frm NSC.</param>
        /// <returns>True if transaction id is matching, else false.</returns>
        private bool VerifyTransactionId(List<byte> responseApdu)
        {
            bool bTransIdverified = false;

            if (responseApdu[1] == TransactionID)
            {
                bTransIdverified = true;
            }
            return bTransIdverified;
        }

        #endregion
        
    }
}
