/*
 * Builds the two request frames of the add-user exchange and decodes the reply. A creation request
 * carries command code 0x0014, the encrypted user name, one role byte and a fixed-size password
 * block. A confirmation request carries only the fetch code 0x0015. Both requests go through
 * base.CreateApdu with no CRC. The parser reads the response code at offset 4, then either a wait
 * count or the returned name and role. The random key captured at construction decides whether the
 * password hash is also encrypted with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class AddUser : NscCommandApduBase
    {
        #region Constant

        private const ushort COMMAND_CODE_ANSC_ADD_USER_FLASH_REQ = 0x0014;
        private const ushort COMMAND_CODE_ANSC_ADD_USER_FLASH_FETCH_REQ = 0x0015;
        private const int DATA_OFFSET = 4;
        private const int PASSWORD_LENGTH = 11;

        #endregion
        #region Variables
        private IDataProvider dataProvider;
        private String userName = string.Empty;
        private String userPassword = string.Empty;
        private UserRoles userRole = UserRoles.USER_SPV;
        /// <summary>
        /// Empty unless RANDOM_KEY was supplied; a non-empty value switches CreateApdu to the
        /// key-encrypted password block.
        /// </summary>
        private string strKey = string.Empty; //This for addusers
        #endregion

        #region Constructors
        public AddUser(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            dataProvider = cmdParameters;
            CommandCode = COMMAND_CODE_ANSC_ADD_USER_FLASH_REQ;

            if (cmdParameters[CcbCommandParameters.RANDOM_KEY] != null)
            {
                strKey = cmdParameters[CcbCommandParameters.RANDOM_KEY].ToString();
            }
        }
        #endregion

        #region CreateApdu
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // No CRC is requested for either formation type; any other formation type adds nothing
            // here and goes straight to base.CreateApdu.
            this.CrcRequired = RequiredCrc.None;
            if (formationType == CommandFormationType.MODULE_CREATION_REQ)
            {
                userName = Convert.ToString(dataProvider[CcbCommandParameters.USERNAME]);
                userPassword = Convert.ToString(dataProvider[CcbCommandParameters.PASSWORD]);
                // This unboxing cast needs PARAMETER_ID to hold a boxed UserRoles or its
                // underlying integer type, or it throws InvalidCastException.
                userRole = (UserRoles)dataProvider[CcbCommandParameters.PARAMETER_ID];
                apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_ADD_USER_FLASH_REQ));
                // Padding with NUL characters to MAX_USER_NAME_SIZE_IN_CHAR gives the name a fixed
                // length before encryption; a longer name is left as it is, not truncated.
                userName = userName.PadRight(ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, '\0');
                userName = CredentialsEncryptionUtility.Encrypt(userName);
                // Encoding.Unicode is UTF-16 little-endian, so each character of the encrypted
                // name adds two bytes.
                apdu.AddRange(Encoding.Unicode.GetBytes(userName));
                apdu.Add(Convert.ToByte(userRole));
                if (string.IsNullOrEmpty(strKey))
                {
                    byte[] cipherPassword = CredentialsEncryptionUtility.createHash(userPassword);
                    // The hash is copied into a zero-filled buffer of PASSWORD_LENGTH_IN_BYTES, so
                    // a shorter hash is padded with zeros; a longer one would make Array.Copy
                    // throw.
                    byte[] cipherPasswordArray = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(cipherPassword, cipherPasswordArray, cipherPassword.Length);
                    apdu.AddRange(cipherPasswordArray);
                }
                else
                {
                    byte[] cipherPassword = CredentialsEncryptionUtility.createHash(userPassword);
                    // The stored key is decrypted first and then used to encrypt the hash; the
                    // result is padded to the same fixed length as in the plain-hash branch.
                    byte[] EncryptedPassword = CredentialsEncryptionUtility.EncryptHash(cipherPassword, CredentialsEncryptionUtility.Decrypt(strKey));
                    byte[] cipherPasswordArray = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(EncryptedPassword, cipherPasswordArray, EncryptedPassword.Length);
                    apdu.AddRange(cipherPasswordArray);
                }
            }
            else if (formationType == CommandFormationType.MODULE_CONFIRMATION_REQ)
            {
                // apdu is a field that keeps its bytes between calls, so it is emptied here and
                // the fetch request holds only its two-byte command code.
                apdu.RemoveRange(0, apdu.Count);
                apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_ADD_USER_FLASH_FETCH_REQ));
            }

            return base.CreateApdu(formationType);
        }
        #endregion
        #region ParseResponseApdu
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool retValue = false;

            try
            {
                Int32 dataOffset = DATA_OFFSET;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_ADD_USER;

                ResponseCode = Convert.ToInt32(responseApdu[dataOffset]);
                if (ResponseCode == (int)ResponseCodes.RETRY_REQUIRED)
                {
                    retValue = true;
                    // The byte after the response code is a wait count; for example, a count of 3
                    // gives a delay of 3 × WAIT_CYCLE.
                    Int32 tempWait = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(responseApdu[++dataOffset]);
                    parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = tempWait;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PROCESSING;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                }
                else if (ResponseCode == (int)ResponseCodes.SUCCESS)
                {
                    retValue = true;
                    //Accepted
                    Byte[] decTempData = responseApdu.GetRange(++dataOffset, ChannelStaticInfo.MAX_USER_NAME_SIZE).ToArray();
                    // The name occupies MAX_USER_NAME_SIZE bytes starting at offset 5, right after
                    // the response code, and is decoded as UTF-16 before decryption.
                    String userName = Encoding.Unicode.GetString(decTempData, 0, decTempData.Length);
                    userName = CredentialsEncryptionUtility.Decrypt(userName);
                    parsedResponse[CommandResponseDesc.USER_NAME] = userName;
                    // After this step dataOffset points at the role byte that follows the name, at
                    // offset 5 + MAX_USER_NAME_SIZE.
                    dataOffset += (ChannelStaticInfo.MAX_USER_NAME_SIZE);
                    parsedResponse[CommandResponseDesc.USER_ROLE] = Convert.ToInt32(responseApdu[dataOffset]);
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PROCESSING;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                }
                else
                {
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.INVALID_RESPONSECODE;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                }
            }
            catch (Exception ex)
            {
                // A reply too short for the offsets read above ends here as an index exception and
                // returns false with OPERATION_EXCEPTION.
                LinkTraceLog.WriteLine("AddUser.ParseResponseApdu " + ex.Message + ex.StackTrace);
                retValue = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.OPERATION_EXCEPTION;
            }
            return retValue;
        }
        #endregion
    }
}
