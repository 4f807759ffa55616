/*
 * Builds the frames for deleting a user and reads the device's replies, in two steps. A first
 * CreateApdu call with CreateAPDU sends the request code and the padded, encrypted user name.
 * Later calls with NextAPDU replace that frame with a bare fetch request. Each step leaves
 * CommandCode holding the reply code it expects, so ParseResponseApdu, through VerifyCommandCode,
 * accepts only a reply that matches the last frame built. A reply can report success, failure, or
 * a delay that tells the caller how long to wait before fetching.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>The Formatter class for DELETE USER </summary>
    public class DeleteUser : NscCommandApduBase
    {
        #region Private Variables

        /// <summary> Command Code - Delete USER </summary>
        private const ushort COMMAND_CODE_ANSC_DELETE_USER_FLASH_REQ = 0x0016;
        /// <summary> Command Code - Next Command Request Response - Delete USER </summary>
        private const ushort COMMAND_CODE_ANSC_DELETE_USER_FLASH_FETCH_REQ = 0x0017;

        /// <summary>Command Code - Delete USER RESPONSE</summary>
        private const ushort COMMAND_CODE_ANSC_DELETE_USER_FLASH_RESP = 0x8016;

        /// <summary>Command Code -Delete USER RESPONSE</summary>
        private const ushort COMMAND_CODE_ANSC_ANSC_DELETE_USER_FLASH_FETCH_RESP = 0x8017;

        /// <summary> Data Offset is Number of bytes for Command Code followed by Length Field</summary>
        private const int DATA_OFFSET = 4; // Data Offset. Number of bytes for Command Code followed by Length Field.

        /// <summary> Stores Data Provider Values </summary>
        private IDataProvider dataProvider;

        /// <summary> Stores User Name</summary>
        private string strUserName = string.Empty;

        #endregion Private Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteUser"/> class.
        /// </summary>
        /// <param name="cmdParameters"></param>
        public DeleteUser(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // Kept so that CreateApdu reads the user name when the frame is built, not when the
            // object is constructed.
            dataProvider = cmdParameters;
            // CreateApdu writes whatever CommandCode holds, so this request code is what the first
            // frame carries.
            CommandCode = COMMAND_CODE_ANSC_DELETE_USER_FLASH_REQ;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary> CreateApdu method is to form DeleteUser command</summary>
        /// <param name="formationType"> Formation Type</param>
        /// <returns> Command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            CrcRequired = RequiredCrc.None;
            if (formationType == CommandFormationType.CreateAPDU)
            {
                apdu.AddRange(BitConverter.GetBytes(CommandCode));

                strUserName = Convert.ToString(dataProvider[CcbCommandParameters.USERNAME]);
                // Pads the name with null characters up to MAX_USER_NAME_SIZE_IN_CHAR before
                // encryption, so the encrypted input has a fixed length; PadRight leaves a longer
                // name unchanged rather than cutting it.
                strUserName = strUserName.PadRight(ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, GeneralConstants.NULL_CHARACTER);
                strUserName = CredentialsEncryptionUtility.Encrypt(strUserName);
                // The encrypted string goes out as UTF-16 little-endian bytes, two per character.
                apdu.AddRange(System.Text.Encoding.Unicode.GetBytes(strUserName));

                // From here on CommandCode names the expected reply, not the request, and
                // VerifyCommandCode compares the reply against it.
                CommandCode = COMMAND_CODE_ANSC_DELETE_USER_FLASH_RESP;
            }
            else if (formationType == CommandFormationType.NextAPDU)
            {
                CommandCode = COMMAND_CODE_ANSC_DELETE_USER_FLASH_FETCH_REQ;
                // Drops the earlier frame, user name included, so the fetch request carries only
                // its command code.
                apdu.RemoveRange(0, apdu.Count);
                apdu.AddRange(BitConverter.GetBytes(CommandCode));

                // The fetch reply is expected next, so the reply check uses this code.
                CommandCode = COMMAND_CODE_ANSC_ANSC_DELETE_USER_FLASH_FETCH_RESP;
            }
            // For any other formation type nothing is added here, and the current frame is passed
            // to the base class unchanged.
            return base.CreateApdu(formationType);
        }

        /// <summary> Parse Response APDU</summary>
        /// <param name="formationType">Formation Type</param>
        /// <param name="responseApdu"> Response Apdu byte array</param>
        /// <param name="parsedResponse">Parsed Response</param>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool status = false;

            try
            {
                int dataPatternPointer = DATA_OFFSET;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.DeleteUser;
                // The status byte follows the two-byte command code and two-byte length. It is
                // read before the command check, so a reply shorter than five bytes throws and
                // ends in the catch block.
                ResponseCode = Convert.ToInt32(responseApdu[dataPatternPointer]);

                if (VerifyCommandCode(responseApdu))
                {
                    if (ResponseCode == (int)ResponseStatus.IsDelayInExecution)
                    {
                        status = true;
                        // The byte after the status counts wait cycles; for example, 3 gives a
                        // delay of 3 × WAIT_CYCLE. The request counts as accepted, and the caller
                        // is told how long to wait.
                        int DelayInResponse = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(responseApdu[++dataPatternPointer]);

                        parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = DelayInResponse;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandExecutionSuccess;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;
                    }
                    else if (ResponseCode == (int)ResponseStatus.Success)
                    {
                        status = true;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandExecutionSuccess;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;
                    }
                    else
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandExecutionFailure;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {
                    status = false;
                    // A reply that belongs to another command is reported as unidentified rather
                    // than as a device failure.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.UnidentifiedResponse;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.InvalidResponse;
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine("DeleteUser.ParseResponseApdu " + e.Message + e.StackTrace);
                status = false;
                // Only the response code is set here, and the result type is left as it was.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)(CommandResponseCode.Undefined);
            }
            return status;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Compares the command code at the start of the reply with CommandCode, which after
        /// CreateApdu holds the expected reply code.
        /// </summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool status = false;
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), GeneralConstants.ZERO) == CommandCode)
            {
                status = true;
            }

            return status;
        }
        #endregion
    }
}
