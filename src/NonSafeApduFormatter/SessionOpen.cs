/*
 * Builds an open-session request carrying an application ID, an encrypted padded user name and a
 * fixed-length password hash, and parses the reply into an ObjectDetailsForSessionManager. The
 * constructor copies the credentials and an optional key from the parameters. CreateApdu uses that
 * key, if present, to encrypt the password hash, then hands the collected body to the base class.
 * Parsing first switches CommandCode to the response code, checks the reply's command field
 * against it, then walks the reply's fields with a running offset.
 */
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Text;
    using Link.Cob.LinkInterfaces;
    using Link.Cob.NonSafe.Utility;
    using System.Security.Cryptography;

    /// <summary>
    /// Session Open Apdu creator, used to support both safe and non-safe condtion
    /// </summary>
    public class SessionOpen : NscCommandApduBase
    {
        /// <summary>
        /// Ansc Open session Request code
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_OPEN_SESSION_REQ = 0x0001;

        /// <summary>
        /// Ansc Open session Response code
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_OPEN_SESSION_RESP = 0x8001;

        /// <summary>
        /// Application id
        /// </summary>
        private int iApplicationID = 100;

        /// <summary>
        /// User Name
        /// </summary>
        private string strUserName = string.Empty;

        /// <summary>
        /// Password
        /// </summary>
        private string strPassword = string.Empty;

        /// <summary>
        /// Key from csv file
        /// </summary>
        private string strKey = string.Empty;

        /// <summary>
        /// Initializes a new instance of the SessionOpen class.
        /// </summary>
        /// <param name="cmdParameters">Command parameter</param>
        public SessionOpen(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // CommandCode holds the request code until ParseResponseApdu replaces it with the
            // response code.
            this.CommandCode = COMMAND_CODE_ANSC_OPEN_SESSION_REQ;
            // A null provider or a missing entry leaves that field as an empty string, so
            // CreateApdu still builds a request from a name made only of padding.
            if (cmdParameters != null)
            {
                if (cmdParameters[CcbCommandParameters.USERNAME] != null)
                {
                    this.strUserName = cmdParameters[CcbCommandParameters.USERNAME].ToString();
                }

                if (cmdParameters[CcbCommandParameters.PASSWORD] != null)
                {
                    this.strPassword = cmdParameters[CcbCommandParameters.PASSWORD].ToString();
                }

                // The key decides how the password is sent in CreateApdu: without it the hash
                // alone, with it an encrypted hash.
                if (cmdParameters[CcbCommandParameters.RANDOM_KEY] != null)
                {
                    this.strKey = cmdParameters[CcbCommandParameters.RANDOM_KEY].ToString();
                }
            }
        }

        /// <summary>
        /// Create Apdu for Nsc Open Session Request
        /// </summary>
        /// <param name="formationType">APDU Formation Type, Safe/NonSafe</param>
        /// <returns>SPI Command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // Body order: two-byte command code and four-byte application ID, both in the
            // machine's byte order from BitConverter, then the user name, then the password field.
            try
            {
                this.CrcRequired = RequiredCrc.None;

                // Add the command code to APDU
                this.apdu.AddRange(BitConverter.GetBytes(this.CommandCode));

                // Add the Application ID
                this.apdu.AddRange(BitConverter.GetBytes(this.iApplicationID));

                // Add the User Name
                this.strUserName = this.strUserName.PadRight(ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, '\0');
                // The padded name is encrypted and written back, so after this call strUserName
                // holds the encrypted form; PadRight does not shorten a name longer than
                // MAX_USER_NAME_SIZE_IN_CHAR.
                strUserName = CredentialsEncryptionUtility.Encrypt(strUserName);
                // Encoding.Unicode writes two bytes per character, little-endian.
                byte[] bUsername = Encoding.Unicode.GetBytes(strUserName);
                this.apdu.AddRange(bUsername);

                // Add the Password
                if (string.IsNullOrEmpty(this.strKey))
                {
                    // The hash is copied into a zeroed buffer of PASSWORD_LENGTH_IN_BYTES, so a
                    // shorter hash is zero-padded, while a longer one makes Array.Copy throw,
                    // which is logged and rethrown.
                    byte[] sha256Digest = CredentialsEncryptionUtility.createHash(strPassword);
                    byte[] bDestinationArray = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(sha256Digest, bDestinationArray, sha256Digest.Length);
                    this.apdu.AddRange(bDestinationArray);
                }
                else
                {
                    byte[] sha256Digest = CredentialsEncryptionUtility.createHash(strPassword);
                    // The stored key is first decrypted and then used to encrypt the hash; the
                    // result is zero-padded to the same fixed length.
                    byte[] encryptedHash = CredentialsEncryptionUtility.EncryptHash(sha256Digest, CredentialsEncryptionUtility.Decrypt(this.strKey));
                    byte[] bDestinationArray = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(encryptedHash, bDestinationArray, encryptedHash.Length);
                    this.apdu.AddRange(bDestinationArray);
                }
            }
            catch (Exception exception)
            {
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                // Rethrown so the caller gets the exception rather than a partial body.
                throw;
            }

            // The base class builds the final APDU from the body collected in apdu.
            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parses the response from the Safe Layer.
        /// </summary>
        /// <param name="formationType">Formation Type Safe/NonSafe</param>
        /// <param name="responseApdu">Response from Safe Layer</param>
        /// <param name="parsedResponse">Parsed response from Safe Layer</param>
        /// <returns>true if successfully parsed, else false</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool parseResult = false;
            int index = 0;
            try
            {
                // Must be set before VerifyCommandCode, which compares the reply's command field
                // against this value; it stays the response code afterwards.
                this.CommandCode = COMMAND_CODE_ANSC_OPEN_SESSION_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.OpenSession;
                // Unlike the other formatters here, the base parser is not called, so no header or
                // CRC check is made on this reply.
                if (this.VerifyCommandCode(responseApdu))
                {
                    this.ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(FieldOffsetValues.OFFSET_RESPONSE_CODE, 1).ToArray());
                    // Two response codes are accepted as success, and whichever arrived is copied
                    // into ResponseCode on the parsed object; any other code returns false with
                    // CmdRespError.
                    if (this.ResponseCode == 0 || this.ResponseCode == 59)
                    {
                        ObjectDetailsForSessionManager objectDetailsForSessionManager;
                        objectDetailsForSessionManager = new ObjectDetailsForSessionManager();
                        index = FieldOffsetValues.OFFSET_FIELD4;
                        objectDetailsForSessionManager.ResponseCode = this.ResponseCode;
                        // The session ID is the first byte of the reply, ahead of the command
                        // field.
                        objectDetailsForSessionManager.SessionId = responseApdu[0];
                        // Fields from OFFSET_FIELD4 in order: 4-byte application ID, module UDID,
                        // encrypted config-version user name, 7-byte timestamp, version counter,
                        // channel type, channel ID, one-byte access level, encrypted user name,
                        // one-byte source address.
                        objectDetailsForSessionManager.ApplicationId = responseApdu.GetRange(index, 4);
                        index = index + 4;
                        objectDetailsForSessionManager.ActiveMasterCcbUdId = responseApdu.GetRange(index, LinkConstants.MODULE_UDID_BYTE_COUNT);
                        index = index + LinkConstants.MODULE_UDID_BYTE_COUNT;
                        List<byte> encBytes = responseApdu.GetRange(index, ChannelStaticInfo.MAX_USER_NAME_SIZE);
                        // The name bytes are read as UTF-16, decrypted and re-encoded as UTF-16,
                        // so the stored bytes are the decrypted name, not the bytes received.
                        objectDetailsForSessionManager.ConfigVersionUserName = Encoding.Unicode.GetBytes(CredentialsEncryptionUtility.Decrypt(Encoding.Unicode.GetString(encBytes.ToArray(), 0, encBytes.Count))).ToList<byte>();
                        index += ChannelStaticInfo.MAX_USER_NAME_SIZE;
                        // GetRange returns a copy, so clearing it leaves responseApdu untouched.
                        encBytes.Clear();
                        objectDetailsForSessionManager.ConfigVersionTimeStamp = responseApdu.GetRange(index, 7);
                        index = index + 7;
                        objectDetailsForSessionManager.ConfigVersionCounter = responseApdu.GetRange(index, (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER);
                        index = index + (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER;
                        // Channel type and channel ID are each read as one byte, while the offset
                        // moves by their parameter lengths.
                        objectDetailsForSessionManager.ConfigVersionChannelType = responseApdu[index];
                        index = index + (int)ParameterLength.PARAM_CHANNEL_TYPE;
                        objectDetailsForSessionManager.ConfigVersionChannelId = responseApdu[index];
                        index = index + (int)ParameterLength.PARAM_CHANNEL_ID;
                        objectDetailsForSessionManager.UserAccessLevel = responseApdu[index];
                        index = index + 1;
                        encBytes = responseApdu.GetRange(index, ChannelStaticInfo.MAX_USER_NAME_SIZE);
                        objectDetailsForSessionManager.UserName = Encoding.Unicode.GetBytes(CredentialsEncryptionUtility.Decrypt(Encoding.Unicode.GetString(encBytes.ToArray(), 0, encBytes.Count))).ToList<byte>();
                        index += ChannelStaticInfo.MAX_USER_NAME_SIZE;
                        encBytes.Clear();
                        // A reply too short for any field makes GetRange or the indexer throw,
                        // which the catch turns into false with CmdRespIntError.
                        objectDetailsForSessionManager.SourceAddress = responseApdu[index];
                        index = index + 1;

                        parsedResponse[CommandResponseDesc.PARSED_DATA] = objectDetailsForSessionManager;
                        parseResult = true;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_COMPLETE;
                    }
                    else
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespError;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                    }
                }
                else
                {
                    parseResult = false;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespError;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CmdRespInvalidCmdCode;
                }
            }
            catch (Exception exception)
            {
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                parseResult = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CmdRespIntError;
            }

            return parseResult;
        }

        /// <summary>
        /// Verify Command Code
        /// </summary>
        /// <param name="responseApdu">Response Apdu</param>
        /// <returns>true if received correct command code</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retValue = false;
            try
            {
                // Reads COMMAND_CODE_SIZE bytes at OFFSET_FIELD2 in machine byte order; a read
                // past the end is logged and gives false, which the caller reports as an invalid
                // command code.
                if (BitConverter.ToUInt16(responseApdu.GetRange(FieldOffsetValues.OFFSET_FIELD2, COMMAND_CODE_SIZE).ToArray(), 0) == this.CommandCode)
                {
                    retValue = true;
                }
            }
            catch (Exception exception)
            {
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
            }

            return retValue;
        }
    }
}
