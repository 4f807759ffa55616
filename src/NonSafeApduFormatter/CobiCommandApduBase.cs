using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class CobiCommandApduBase : INonSafeApduFormatter
    {
        //Variables used for returning the response code,session & transaction id
        protected int iResponseCode;   
        
        //split this variable to two bytes so that it is easier to get & set.
        byte bSessionId;
        byte bTransactionId;

        //List used to store all the bytes of apdu command.
        protected List<byte> apdu;
        RequiredCrc isCrcRequired;

        /// <summary>
        /// For setting & getting the response code returned from the device.
        /// </summary>
        protected int ResponseCode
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


        /// <summary>
        ///  For setting & getting the SessionID.
        /// </summary>
        protected byte SessionID
        {
            get
            {
                return (bSessionId);
            }
            set
            {
                bSessionId = value;
            }
        }

        /// <summary>
        /// For setting & getting the TransactionID.
        /// </summary>
        protected byte TransactionID
        {
            get
            {
                return (bTransactionId);
            }
            set
            {
                bTransactionId = value;
            }
        }

       
        /// <summary>
        /// to determine whether the given command requires CRC or not
        /// </summary>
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
       
        /// <summary>
        /// Create APDU command. Many children do not need to override this function since
        /// there is nothing customized
        /// </summary>
        /// <param name="formationType">Indicates the command formation type</param>
        /// <returns>List containing bytes for APDU command</returns>
        public virtual List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                //add the ransaction ID
                apdu.Insert(0, TransactionID);

                //add the session ID
                apdu.Insert(0, SessionID);

                // The CRC is worked out after the header inserts, so it covers the session ID, the
                // transaction ID and the body. It is then appended at the end.
                if (RequiredCrc.NonSafeCrc16 == CrcRequired)
                {
                    // BitConverter.GetBytes uses the machine's byte order, so the CRC bytes follow
                    // BitConverter.IsLittleEndian.
                    apdu.AddRange(BitConverter.GetBytes(CRC.CalculateCRC16(apdu)));
                }
                else if (RequiredCrc.NonSafeCrc32 == CrcRequired)
                {
                    apdu.AddRange(BitConverter.GetBytes(CRC.CalculateCRC32(apdu)));
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("CobiCommandApduBase.CreateApdu " + ex.Message + ex.StackTrace);
            }
            // This returns the apdu field itself, not a copy. Each call inserts another header and
            // CRC into the same list. If an exception occurs, the error is only logged and the
            // partly built list is still returned.
            return apdu;
        }

        /// <summary>
        /// Verifies the CRC of the response message if the command requires one.
        /// Child classes will implement their own parsing based on the specification.
        /// </summary>
        /// <param name="formationType">Indicates the command formation type</param>
        /// <param name="responseApdu">response bytes from the device</param>
        /// <param name="parsedResponse">will be updated with parse result</param>
        /// <returns>status of the parse</returns>
        public virtual bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool bRetValue = false;
            bool bCrcVerify = false;
            try
            {
                //If the given command requires crc depending on Crc is calculated.
                if (CrcRequired == RequiredCrc.NonSafeCrc16) 
                { 
                    // This only checks the CRC. parsedResponse is left untouched here for derived
                    // classes to fill.
                    bCrcVerify = CRC.VerifyCRC16(responseApdu);
                }
                else if (CrcRequired == RequiredCrc.NonSafeCrc32)
                {
                    bCrcVerify = CRC.VerifyCRC32(responseApdu);
                }
                else if (CrcRequired == RequiredCrc.None)
                {
                   bCrcVerify = true;
                }

                //If Crc is verified only then response bytes are checked for the correctness.
                if (bCrcVerify == true)
                {
                    bRetValue = true;

                }
                
            }
            catch (Exception ex)
            {

                // After an exception, bRetValue stays false, so a parse that throws reports
                // failure.
                LinkTraceLog.WriteLine("CobiCommandApduBase.ParseResponseApdu " + ex.Message + ex.StackTrace);
            }
            return (bRetValue);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CobiCommandApduBase(IDataProvider cmdParameters)
        {
            try
            {
                //We initialize the session ID & transaction ID as 0.
                SessionID = 0;
                TransactionID = 0;
                apdu = new List<byte>();
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("CobiCommandApduBase.CobiCommandApduBase " + ex.Message + ex.StackTrace);
            }
        }
    }
}
