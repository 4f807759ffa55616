using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.Security.Cryptography;


namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Two-step password change. COMPLETE_APDU sends code 0x18 with the user name and the old and
    /// new passwords. FETCH_RESPONSE_APDU sends only 0x19 to poll. A reply status of 1 means
    /// validation is still running, and 0 means it is done.
    /// </summary>
    public class WritePassword : NscCommandApduBase
    {
        #region private members
        /// <summary>
        /// Command code for write password
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_WRITE_PASS_FLASH_REQ = 0x18;
        /// <summary>
        /// Command code for write password response fetch request
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_ANSC_WRITE_PASS_FLASH_FETCH_REQ = 0x19;
        /// <summary>
        /// Data offset used for parsing response
        /// </summary>
        private const int DATA_OFFSET = 4;
        /// <summary>
        /// password length
        /// </summary>
        const int PASSWORD_LENGTH = 11;
        /// <summary>
        /// Response code received when there are no errors
        /// </summary>
        private const int NO_ERRORS = 0;
        /// <summary>
        /// Response code received while the password validation is in progress
        /// </summary>
        private const int PASSWORD_VALIDATION_INPROGRESS = 1;
        string strUserName = string.Empty;
        string strOldPassword = string.Empty;
        string strNewPassword = string.Empty;
        /// <summary>
        /// A variable to hold the modbus random key.
        /// </summary>
        string strKey = string.Empty;
        /// <summary>
        /// The data provider instance
        /// </summary>
        IDataProvider dataProvider;
       
        #endregion private members
        /// <summary>
        /// Initializes a new instance of the <see cref="WritePassword"/> class.
        /// </summary>
        /// <param name="cmdParameters">The command parameters.</param>
        public WritePassword(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // Kept so the credentials are read when CreateApdu builds the frame, not at
            // construction. Values set in between are used.
            dataProvider = cmdParameters;
            CommandCode = COMMAND_CODE_ANSC_WRITE_PASS_FLASH_REQ;
            // The key is read only here. With no RANDOM_KEY, strKey stays empty and the password
            // hashes are sent without the key-based encryption.
            if (cmdParameters[CcbCommandParameters.RANDOM_KEY] != null)
            {
                strKey = cmdParameters[CcbCommandParameters.RANDOM_KEY].ToString();
            }
        }
        /// <summary>
        /// Create APDU that can be sent to the target device after serialization.
        /// </summary>
        /// <param name="formationType">The formationtype.</param>
        /// <returns>appendu value</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            CrcRequired = RequiredCrc.None;
            /// <summary>
            /// Framing Packet
            /// Command code | Username | Oldpassword | Newpassword
            /// 2 bytes      | 20 bytes | 11 bytes    | 11 bytes
            /// </summary>
            if (formationType == CommandFormationType.COMPLETE_APDU)
            {
                // Convert.ToString turns a missing (null) entry into an empty string, so absent
                // credentials still produce a frame.
                strUserName = Convert.ToString(dataProvider[CcbCommandParameters.USERNAME]);
                strOldPassword = Convert.ToString(dataProvider[CcbCommandParameters.OLD_PASSWORD]);
                strNewPassword = Convert.ToString(dataProvider[CcbCommandParameters.PASSWORD]);
                /// <summary> Command code</summary>
                apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_WRITE_PASS_FLASH_REQ));

                /// <summary> Add username /// </summary>
                strUserName = strUserName.PadRight(ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, '\0');
                /// <summary>
				//Username is encrypted before sending to NSC.
                /// </summary>
                strUserName = CredentialsEncryptionUtility.Encrypt(strUserName);
                // Padding happens before encryption, so the bytes added here are twice the length
                // of the string Encrypt returns (UTF-16), not a count fixed by
                // MAX_USER_NAME_SIZE_IN_CHAR.
                apdu.AddRange(UnicodeEncoding.Unicode.GetBytes(strUserName));
                /// <summary> Add old password /// </summary>
                if (String.IsNullOrEmpty(strKey))
                {
                    byte[] hashPwdOld = CredentialsEncryptionUtility.createHash(strOldPassword);
                    // This is a fixed-size slot. A shorter hash leaves zeros at the end, and a
                    // longer one makes Array.Copy throw, which leaves this method.
                    byte[] insertPwdOld = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];

                    Array.Copy(hashPwdOld, insertPwdOld, hashPwdOld.Length);
                    apdu.AddRange(insertPwdOld);
                }
                else
                {
                    byte[] hashPwdOld = CredentialsEncryptionUtility.createHash(strOldPassword);
                    // The old password's hash is encrypted with the decrypted random key, and the
                    // result must still fit PASSWORD_LENGTH_IN_BYTES.
                    hashPwdOld = CredentialsEncryptionUtility.EncryptHash(hashPwdOld, CredentialsEncryptionUtility.Decrypt(strKey));
                    byte[] insertPwdOld = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];

                    Array.Copy(hashPwdOld, insertPwdOld, hashPwdOld.Length);
                    apdu.AddRange(insertPwdOld);
                }
                /// <summary> Add New password /// </summary>
                if (String.IsNullOrEmpty(strKey))
                {
                    // The same slot rules apply as for the old password.
                    byte[] hashPwdNew = CredentialsEncryptionUtility.createHash(strNewPassword);
                    byte[] insertpwdNew = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(hashPwdNew, insertpwdNew, hashPwdNew.Length);
                    apdu.AddRange(insertpwdNew);
                }
                else
                {
                    byte[] hashPwdNew = CredentialsEncryptionUtility.createHash(strNewPassword);
                    hashPwdNew = CredentialsEncryptionUtility.EncryptHash(hashPwdNew, CredentialsEncryptionUtility.Decrypt(strKey));
                    byte[] insertpwdNew = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(hashPwdNew, insertpwdNew, hashPwdNew.Length);
                    apdu.AddRange(insertpwdNew);
                }
            }
            /// <summary>
            /// Framing packet to fetch response
            /// </summary>
            else if (formationType == CommandFormationType.FETCH_RESPONSE_APDU)
            {
                // Cleared so the fetch frame holds only the fetch code, even after a complete
                // frame was built on this instance.
                apdu.RemoveRange(0, apdu.Count);

                /// <summary> Add Command Code </summary>
                apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_ANSC_WRITE_PASS_FLASH_FETCH_REQ));
            }

            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parses the response data from NonSafe controller.
        /// </summary>
        /// <param name="formationType">The Apdu type</param>
        /// <param name="responseApdu">The Response packet values.</param>
        /// <param name="parsedResponse">Returns the parsed response as Idataprovider.</param>
        /// <returns>Returns true if the APDU's are formed properly.</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool retVal = false;
            try
            {
                // The status byte sits at index 4, with the data after it.
                int index = DATA_OFFSET;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.COMMAND_CHANGE_PASSWORD;
                ResponseCode = Convert.ToInt32(responseApdu[index]);
                if (ResponseCode == PASSWORD_VALIDATION_INPROGRESS)
                {
                    // Both the in-progress and done statuses return true with SUCCESS. They differ
                    // only in that in-progress sets CMD_WAITDELAY_TIME and done sets PARSED_DATA.
                    retVal = true; 
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS_WITH_DATA;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                    index = index + 1;
                    // The delay is the next byte times WAIT_CYCLE. A byte of 3 gives 3 ×
                    // WAIT_CYCLE, up to 255 × WAIT_CYCLE.
                    int waitDelayTime = (CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(responseApdu[index]));
                    parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitDelayTime;
                }
                else if(ResponseCode == NO_ERRORS)
                {
                    retVal = true;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS_WITH_DATA; 
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                    index = index + 1;
                    // Reads MAX_USER_NAME_SIZE bytes from index 5. A shorter reply throws and ends
                    // as IncorrectDataReceived.
                    byte[] usernameByt = responseApdu.GetRange(index, ChannelStaticInfo.MAX_USER_NAME_SIZE).ToArray();
                    string strUserName = UnicodeEncoding.Unicode.GetString(usernameByt, 0, usernameByt.Length);
                    strUserName = CredentialsEncryptionUtility.Decrypt(strUserName);
                    parsedResponse[CommandResponseDesc.PARSED_DATA] = strUserName;
                    index = index + ChannelStaticInfo.MAX_USER_NAME_SIZE;
                }
                else
                {
                    // Any other status leaves retVal false and passes the raw status on.
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.UnknownServerError;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("WritePassword.ParseResponseApdu " + ex.Message + ex.StackTrace);
                retVal = false;
                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.IncorrectDataReceived;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.EXCEPTION;
            }
            return retVal;
        }
    }
}
