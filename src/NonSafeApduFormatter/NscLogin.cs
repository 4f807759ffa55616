/*
 * Builds the user verification request and interprets its reply. The constructor copies user name,
 * password and an optional key into fields. CreateApdu writes command code 0x0C01, the padded,
 * encrypted user name, and a fixed-length password field: a plain hash, or a keyed one when a key
 * is present. It then hands off to the base builder. ParseResponseApdu lets the base parse gate
 * the frame and checks for reply code 0x8C01 through VerifyCommandCode. On a zero result byte it
 * reports success with the level byte that follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.NonSafe.NonSafeApduFormatter;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscLogin : NscCommandApduBase
    {
        public NscLogin(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            try
            {
                // A null entry makes ToString throw; the catch only logs it, leaving this and
                // later fields at their empty-string defaults.
                strUser = cmdParameters["USER"].ToString();
                stPwd = cmdParameters["PWD"].ToString();
                // The key is optional; without it strKey stays empty and CreateApdu takes the
                // unkeyed password path.
                if (cmdParameters[CcbCommandParameters.RANDOM_KEY] != null)
                {
                    strKey = cmdParameters[CcbCommandParameters.RANDOM_KEY].ToString();
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("AVLogin.AVDetailStatus " + ex.Message + ex.StackTrace);
            }
        }

        private const ushort COMMAND_AV_VERIFY_USER_REQ = 0x0C01;
        private const ushort COMMAND_AV_VERIFY_USER_RESP = 0x8C01;
        private string strUser = string.Empty;
        private string stPwd = string.Empty;
        private string strKey = string.Empty;

        private const int MAX_PASSWORD_SIZE = 11;

        private const char NULL_PAD_CHAR = '\0';

        /// <summary>
        /// Function creates the login request apdu
        /// </summary>
        /// <param name="formationType">Command Formation Type</param>
        /// <returns>Apdu created for the command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                //CRC not required for the command
                CrcRequired = RequiredCrc.None;

                // BitConverter writes the code in host byte order, so a little-endian host sends
                // 0x01 then 0x0C.
                apdu.AddRange(BitConverter.GetBytes(COMMAND_AV_VERIFY_USER_REQ));// COMMAND CODE

                // PadRight only lengthens, so a name at or over MAX_USER_NAME_SIZE_IN_CHAR is
                // passed on unchanged rather than truncated.
                strUser = strUser.PadRight(ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, NULL_PAD_CHAR);//Pad username with null values to the maximum user name size

                strUser = CredentialsEncryptionUtility.Encrypt(strUser); //Encrypt username

                // Encoding.Unicode writes UTF-16 little-endian, two bytes per character of the
                // encrypted string.
                apdu.AddRange(Encoding.Unicode.GetBytes(strUser));//Username

                if (string.IsNullOrEmpty(strKey))//Key is not required so stpwd is encrypted
                {
                    byte[] hash;
                    // The zeroed fixed-size buffer keeps the password field at
                    // PASSWORD_LENGTH_IN_BYTES; a shorter hash leaves trailing zeros, a longer one
                    // makes Array.Copy throw ArgumentException, which the catch logs.
                    byte[] tidPwd = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];

                    hash = CredentialsEncryptionUtility.createHash(stPwd); //Encrypt password

                    Array.Copy(hash, tidPwd, hash.Length);

                    apdu.AddRange(tidPwd);//Password
                }
                else//key is required so stpwd is encrypted
                {
                    byte[] firstHash;
                    byte[] secondHash;
                    byte[] tidPwd = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];

                    // With a key, this hash is passed to EncryptHash along with Decrypt applied to
                    // strKey, and that output fills the field instead.
                    firstHash = CredentialsEncryptionUtility.createHash(stPwd);//Hash password

                    //now encryption with the key passed
                    secondHash = CredentialsEncryptionUtility.EncryptHash(firstHash,
                        CredentialsEncryptionUtility.Decrypt(strKey));

                    Array.Copy(secondHash, tidPwd, secondHash.Length);

                    apdu.AddRange(tidPwd);//Password
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the base builder still runs with whatever apdu holds
                // so far.
                LinkTraceLog.WriteLine("AVLogin.CreateApdu " + ex.Message + ex.StackTrace);
            }
            // GENERAL formation is used whatever formationType was passed in.
            return base.CreateApdu(CommandFormationType.GENERAL);//CRC Creation Generation
        }
        /// <summary>
        /// This function parses the response apdu received from the device and updates
        /// the IdataProvider with the parsed results. 
        /// </summary>
        /// <param name="formationType">Command Formation Type</param>
        /// <param name="responseApdu">Response Apdu to be parsed</param>
        /// <param name="parsedResponse">Parsed Response</param>
        /// <returns>Whether apdu response is successfully parsed or not</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu,
            ref IDataProvider parsedResponse)
        {
            bool parsingStatus = false;
            int index = 0;
            try
            {
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.CCB_LOGIN;

                // The base parse gates everything; its false result is reported here as a CRC
                // error.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    if (VerifyCommandCode(responseApdu))
                    {
                        // The result byte sits at BYTE_FOUR, after the reply code that
                        // VerifyCommandCode reads at BYTE_TWO.
                        index = Message.BYTE_FOUR;//Response byte

                        int result = Convert.ToInt32(responseApdu[index]);

                        if (result == 0x0) // Login Success
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_SUCCESS_RESULT;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_SUCCESS;

                            LinkTraceLog.WriteLine("AV_APDU_OK");

                            index = index + Message.BYTE_ONE;

                            // On success the following byte is the level, exposed to callers under
                            // the literal key Response.
                            int level = Convert.ToInt32(responseApdu[index]);

                            parsedResponse["Response"] = level;

                            parsingStatus = true;
                        }
                        else // Login failure
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_FAILED;
                            // The raw non-zero result byte is passed through unchanged as the
                            // response code.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = result;
                        }
                    }
                    else// Command verification error
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_ERROR;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_ERROR;
                    }
                }
                else// CRC Verification error
                {
                    LinkTraceLog.WriteLine("Login_APDU_CRC_ERR");
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_ERROR;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CCB_SPI_CRC_ERROR;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("AVLogin.ParseResponseApdu", ex.Message + ex.StackTrace);
                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_ERROR;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_ERROR;
            }
            // True only for a zero result; every other path, including exceptions, returns false.
            return parsingStatus;
        }

        /// <summary>
        /// VerifyCommandCode
        /// </summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool returnVal = false;
            try
            {

                // Reads two bytes at BYTE_TWO in host byte order; a reply too short for that makes
                // BitConverter throw, which is logged and treated as a mismatch.
                ushort responseCommandCode = BitConverter.ToUInt16(responseApdu.ToArray(), Message.BYTE_TWO);
                if (responseCommandCode == COMMAND_AV_VERIFY_USER_RESP)
                {
                    returnVal = true;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("AVLogin.VerifyCommandCode " + ex.Message + ex.StackTrace);
            }
            return returnVal;
        }
    }
}
