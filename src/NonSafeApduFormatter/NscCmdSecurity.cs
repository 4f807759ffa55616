/*
 * Three command formatters build request APDUs for the NSC and turn its replies into entries of an
 * IDataProvider. Each CreateApdu appends its fields to the inherited apdu list and then hands off
 * to base.CreateApdu; each ParseResponseApdu checks the reply's command field against the expected
 * response code before reading any data. GetUsers lets the base parse check the reply first, then
 * reads up to ten encrypted user names and roles into a DataTable. SessionKill sends an
 * application ID, an encrypted user name and a password hash, and unpacks the returned session
 * details. RefreshSession sends only its command code, and neither it nor SessionKill calls the
 * base parse.
 */
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Resources;
using Link.Cob.NonSafe.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.MessagingCE;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Command to get the Users List.
    /// </summary>
    public class GetUsers : NscCommandApduBase
    {
        /// <summary>
        /// The request code is written straight into the APDU. The response code 32814 (0x802E) is
        /// the value VerifyCommandCode expects in the reply.
        /// </summary>
        private const UInt16 COMMAND_CODE_ANSC_GET_USER_LIST_REQ = 46;
        private const UInt16 COMMAND_CODE_ANSC_GET_USER_LIST_RESP = 32814;

        // A single response carries at most 10 users.
        // When NSC holds more users, SEND_NEXT is set so that
        // the remaining users can be requested with further commands.
        private const int MAX_USER_COUNT_IN_THIS_COMMAND = 10;
        /// <summary>
        /// Reading starts just past the result header whose size the base defines. The first byte
        /// there is the NSC status, followed by the user count.
        /// </summary>
        private const int DATA_OFFSET = ResultInfoSize;

        /// <summary>
        /// The total user count reported by the NSC is kept after parsing, so it can be larger than
        /// the number of rows actually read.
        /// </summary>
        int iUserCount;

        /// <summary>
        /// CommandCode is never set here. CreateApdu and VerifyCommandCode use the request and
        /// response constants directly.
        /// </summary>
        public GetUsers(IDataProvider cmdParameters) : base(cmdParameters) {}
        #region Create APDU
        /// <summary>
        /// Sets up the command parameters for the command CMD=0x002E
        /// { CMD[UINT16], CRC[UINT32] }.
        /// </summary>
        /// <param name="formationType">The formation type</param>
        /// <returns>Returns the command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // This selects the CRC that the base formatter applies, so it must be set before
            // base.CreateApdu runs.
            CrcRequired = RequiredCrc.NonSafeCrc32;
            // BitConverter emits the two bytes in the machine's byte order.
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_GET_USER_LIST_REQ));
            return base.CreateApdu(formationType);
        }

        #endregion

        #region Parse APDU

        /// <summary>
        /// Parses the response APDU for the command CMD=0x002E.
        /// The resultant APDU contains { CMDCODE, Nsc_Response_Code,
        /// No.OfUID<byte>, List of UID { Name <MAX_USER_NAME_SIZE bytes>,Role <byte> } }
        /// Calls the Base method before parsing to compute the CRC 
        /// and ensure a valid APDU.
        /// </summary>
        /// <param name="formationType">Enum that specifies the formation type</param>
        /// <param name="responseApdu">The APDU for parsing</param>
        /// <param name="parsedResponse">The data object holding the parsed data</param>
        /// <returns>The success/failure of the parsing operation</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType,
            List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean bRet = false;
            // The table is built outside the try block, so a failure while loading the column
            // labels propagates to the caller instead of returning false.
            DataTable dtblUIDList = CreateTable();
            int iOffset = DATA_OFFSET;
            
            try
            {
                //make the cmd available in the base class
                parsedResponse[CommandResponseDesc.CMD_NAME] =
                    LinkCommandType.ANSC_USER_ACCESS_SECURITY_INFO;
                // The base check runs before any field is read. If it fails, the reply is reported
                // as COMMAND_APDU_CRC_ERR.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    if (VerifyCommandCode(responseApdu))
                    {
                        // The status byte sits at DATA_OFFSET. User data is read only when it
                        // equals CMD_SUCCESS.
                        ResponseCode = Convert.ToInt32(responseApdu[iOffset]);
                        iOffset += Message.BYTE_ONE;
                        if (ResponseCode == (Int32)CommandResponseCode.CMD_SUCCESS)
                        {
                            //Totoal users in NSC

                            iUserCount = Convert.ToInt32(responseApdu[iOffset]);
                            iOffset += Message.BYTE_ONE;

                            //Total Users that are sent after trimming the data received from NSC
                            //i.e Truncate the Responce APDU to just 10 users
                            int trimmedUserCount =
                                iUserCount > MAX_USER_COUNT_IN_THIS_COMMAND
                                    ? MAX_USER_COUNT_IN_THIS_COMMAND
                                    : iUserCount;
                                
                            // Each record is MAX_USER_NAME_SIZE name bytes followed by one role
                            // byte. With a count byte of 13, ten records are read and SEND_NEXT
                            // becomes true; with 4, four are read and SEND_NEXT is false.
                            for (int i = 0; i < trimmedUserCount; i++)
                            {
                                //Populate the data table with UID and its role.
                                byte[] username = responseApdu.GetRange(iOffset,
                                                Link.Cob.LinkInterfaces.ChannelStaticInfo.MAX_USER_NAME_SIZE).ToArray();

                                // The name bytes are decoded as UTF-16 text and then decrypted,
                                // which reverses how SessionKill encodes a name it sends.
                                String sUserName = CredentialsEncryptionUtility.Decrypt(Encoding.Unicode.GetString(username, 0, username.Length));
                                    
                                iOffset += Link.Cob.LinkInterfaces.ChannelStaticInfo.MAX_USER_NAME_SIZE;

                                int ac_level = Convert.ToInt32(responseApdu[iOffset]);
                                iOffset += Message.BYTE_ONE;

                                // Only columns 1 and 2 are filled here. Column 0 is the
                                // auto-increment key, so each added row receives its own UID.
                                DataRow row = dtblUIDList.NewRow();
                                row[1] = sUserName;
                                row[2] = ac_level;
                                dtblUIDList.Rows.Add(row);
                                
                            
                            }

                            parsedResponse[CommandResponseDesc.USER_DATA] = dtblUIDList;
                            // A true value tells the caller that users beyond the ten returned
                            // remain on the NSC and need further requests.
                            parsedResponse["SEND_NEXT"] = (iUserCount > MAX_USER_COUNT_IN_THIS_COMMAND);
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] =
                                                CommandResponseResult.COMMAND_SUCCESS;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;

                            bRet = true;
                        }
                        else
                        {
                            // When the status is not success, the raw NSC code is passed up
                            // together with a FAILED result.
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] =
                                                CommandResponseResult.COMMAND_FAILED;

                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        // The command field did not match 0x802E, so the reply belongs to another
                        // command.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.COMMAND_WRONG;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_WRONG;
                    }
                }
                else
                {
                    LinkTraceLog.WriteLine("GetUsers_APDU_CRC_ERR");
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE]
                        = (int)CommandResponseResult.COMMAND_APDU_CRC_ERR;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] =
                        CommandResponseResult.COMMAND_APDU_CRC_ERR;

                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and false is returned, for example when the reply is
                // shorter than the user count implies. Keys already written to parsedResponse stay
                // as they are.
                bRet = false;
                LinkTraceLog.WriteLine("GetUsers.ParseResponseApdu",
                    ex.Message + ex.StackTrace);
            }

            return bRet;

        }


        private Boolean VerifyCommandCode(List<byte> responseApdu)
        {
            Boolean bRes = false;
            try
            {
                // The two command bytes are read at Message.BYTE_TWO of the whole reply. If the
                // reply is too short to hold them, the exception is logged and false is returned.
                if (BitConverter.ToUInt16(responseApdu.ToArray(), Message.BYTE_TWO)
                    == COMMAND_CODE_ANSC_GET_USER_LIST_RESP)
                {
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("AVDetailStatus.VerifyCommandCode " + ex.Message + ex.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// Builds the three-column table that holds the user list: an Int16 key, the user name, and
        /// the role. Its headers come from string resources.
        /// </summary>
        private DataTable CreateTable()
        {
            DataTable dtblUIDList = new DataTable("SecurityDataTable");

            try
            {
                string sUserNameLabel = StringResourseUtility.GetStringResource("COL_USERNAME_TEXT");
                string sAuthLabel = StringResourseUtility.GetStringResource("LABEL_ROLE_TEXT");

                // Declare DataColumn and DataRow variables.
                // Create new DataColumn, set DataType, ColumnName
                // and add to DataTable.
                DataColumn dtColumn = dtblUIDList.Columns.Add("UID", System.Type.GetType("System.Int16"));

                // Create second column.
                dtblUIDList.Columns.Add(sUserNameLabel, System.Type.GetType("System.String"));
                dtblUIDList.Columns.Add(sAuthLabel, System.Type.GetType("System.String"));

                // Make the ID column the primary key column.
                DataColumn[] PrimaryKeyColumns = new DataColumn[1];
                // An auto-increment primary key lets rows be added without a UID supplied by the
                // reply.
                dtColumn.AutoIncrement = true;
                PrimaryKeyColumns[0] = dtblUIDList.Columns[0];
                dtblUIDList.PrimaryKey = PrimaryKeyColumns;

            }
            catch (Exception)
            {
                // The table is disposed before the rethrow, so the caller never receives a
                // half-built table.
                dtblUIDList.Dispose();
                throw;
            }

            return dtblUIDList;

        }

        #endregion Parse APDU
    }

    /// <summary>
    /// Builds the kill-session request from the supplied credentials and unpacks the session
    /// details that the NSC returns.
    /// </summary>
    public class SessionKill : NscCommandApduBase
    {
        private const UInt16 COMMAND_CODE_ANSC_KILL_SESSION_REQ = 3;
        private const UInt16 COMMAND_CODE_ANSC_KILL_SESSION_RESP = 32771;

        /// <summary>
        /// This application ID is sent as four bytes in every request.
        /// </summary>
        private Int32 iApplicationID = 100;
        private String strUserName = String.Empty;
        private String strPassword = String.Empty;
        /// <summary>
        /// The random key is optional. When it stays empty, the password hash is sent without
        /// further encryption.
        /// </summary>
        private string strKey = String.Empty;

        public SessionKill(IDataProvider cmdParameters) : base(cmdParameters)
        {
            CommandCode = COMMAND_CODE_ANSC_KILL_SESSION_REQ;
            // The user name and password are read when the object is constructed, so later changes
            // to cmdParameters do not affect the request.
            strUserName = cmdParameters[CcbCommandParameters.USERNAME].ToString();
            strPassword = cmdParameters[CcbCommandParameters.PASSWORD].ToString();
            if (cmdParameters[CcbCommandParameters.RANDOM_KEY] != null)
            {
                strKey = cmdParameters[CcbCommandParameters.RANDOM_KEY].ToString();
            }
        }

        #region Create APDU

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {

                CrcRequired = RequiredCrc.None;
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
                apdu.AddRange(BitConverter.GetBytes(iApplicationID));
                // The name is padded with '\0' to a fixed character count before encryption, so
                // every request carries a name of the same padded length.
                strUserName = strUserName.PadRight(Link.Cob.LinkInterfaces.ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, '\0');
                // Encrypt user name
                strUserName = CredentialsEncryptionUtility.Encrypt(strUserName);
                byte[] userNameBytes = Encoding.Unicode.GetBytes(strUserName);
                apdu.AddRange(userNameBytes);
                // Both branches hash the password. With a random key, the hash is also encrypted
                // using the decrypted key.
                if ((string.IsNullOrEmpty(strKey)))
                {
                    byte[]
                    hash = CredentialsEncryptionUtility.createHash(strPassword);
                    // The password field has a fixed size of PASSWORD_LENGTH_IN_BYTES. A shorter
                    // hash leaves zero bytes at the end, and a longer one makes Array.Copy throw.
                    byte[] passwordToSend = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(hash, passwordToSend, hash.Length);
                    apdu.AddRange(passwordToSend);
                }
                else
                {
                    byte[]
                    hash = CredentialsEncryptionUtility.createHash(strPassword);
                    byte[]
                    encryptedHash = CredentialsEncryptionUtility.EncryptHash(hash, CredentialsEncryptionUtility.Decrypt(strKey));
                    byte[] passwordToSend = new byte[CredentialsEncryptionUtility.PASSWORD_LENGTH_IN_BYTES];
                    Array.Copy(encryptedHash, passwordToSend, encryptedHash.Length);
                    apdu.AddRange(passwordToSend);
                }

            }
            catch (Exception ex)
            {
                // On any exception, the APDU built so far is still passed to base.CreateApdu.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }

            return base.CreateApdu(formationType);

        }

        #endregion Create APDU

        #region Parse APDU

        public override bool ParseResponseApdu(CommandFormationType formationType,
            List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean bRes = false;
            int iOffset = 0;
            try
            {
                // This overwrites the request code. CreateApdu must therefore run before
                // ParseResponseApdu on the same instance, or the request would carry the response
                // code.
                CommandCode = COMMAND_CODE_ANSC_KILL_SESSION_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_KILL_SESSION;

                    // Only the command field is checked here. The base parse is not called, so the
                    // reply's CRC is not verified.
                    if (VerifyCommandCode(responseApdu))
                    {
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                        if (ResponseCode == (Int32)CommandResponseCode.CMD_SUCCESS)
                        {

                            ObjectDetailsForSessionManager objSessionDetails = new ObjectDetailsForSessionManager();

                            // The session ID comes from byte 0, while the detail fields start at
                            // OFFSET_FIELD4 and follow each other in a fixed order.
                            iOffset = FieldOffsetValues.OFFSET_FIELD4;

                            objSessionDetails.SessionId = responseApdu[0];
                            objSessionDetails.ApplicationId = responseApdu.GetRange(iOffset, 4);
                            iOffset += 4;

                            objSessionDetails.ActiveMasterCcbUdId = responseApdu.GetRange(iOffset, LinkConstants.MODULE_UDID_BYTE_COUNT);
                            iOffset += LinkConstants.MODULE_UDID_BYTE_COUNT;

                            List<byte> sUser;
                            sUser = responseApdu.GetRange(iOffset, Link.Cob.LinkInterfaces.ChannelStaticInfo.MAX_USER_NAME_SIZE);
                            // The name is decrypted and then stored again as UTF-16 bytes, so the
                            // consumer receives plain name bytes.
                            objSessionDetails.ConfigVersionUserName =
									 Encoding.Unicode.GetBytes(CredentialsEncryptionUtility.Decrypt(Encoding.Unicode.GetString(sUser.ToArray(), 0, sUser.Count))).ToList();
                            iOffset += Link.Cob.LinkInterfaces.ChannelStaticInfo.MAX_USER_NAME_SIZE;
                            // GetRange returns a new list, so clearing sUser leaves responseApdu
                            // unchanged.
                            sUser.Clear();

                            // The configuration timestamp is a fixed seven-byte field.
                            objSessionDetails.ConfigVersionTimeStamp = responseApdu.GetRange(iOffset, 7);
                            iOffset += 7;

                            objSessionDetails.ConfigVersionCounter = responseApdu.GetRange(iOffset, (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER);
                            iOffset += (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER;

                            // One byte is read, but the offset advances by PARAM_CHANNEL_TYPE. The
                            // next field's position depends on that length.
                            objSessionDetails.ConfigVersionChannelType = responseApdu[iOffset];
                            iOffset += (int)ParameterLength.PARAM_CHANNEL_TYPE;

                            objSessionDetails.ConfigVersionChannelId = responseApdu[iOffset];
                            iOffset += (int)ParameterLength.PARAM_CHANNEL_ID;

                            objSessionDetails.UserAccessLevel = responseApdu[iOffset];
                            iOffset += 1;

                            // The second name field has the same layout and handling as the
                            // configuration user name above.
                            sUser = responseApdu.GetRange(iOffset, Link.Cob.LinkInterfaces.ChannelStaticInfo.MAX_USER_NAME_SIZE);
                            objSessionDetails.UserName =
									 Encoding.Unicode.GetBytes(CredentialsEncryptionUtility.Decrypt(Encoding.Unicode.GetString(sUser.ToArray(), 0, sUser.Count))).ToList();
                            iOffset += Link.Cob.LinkInterfaces.ChannelStaticInfo.MAX_USER_NAME_SIZE;
                            sUser.Clear();

                            objSessionDetails.SourceAddress = responseApdu[iOffset];
                            iOffset += 1;

                            // Session details are published only on success. On failure, only the
                            // response code is set.
                            parsedResponse[CommandResponseDesc.PARSED_DATA] = objSessionDetails;
                            bRes = true;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                        }
                        else
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }

                    }
                    else
                    {
                        bRes = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.COMMAND_WRONG;
                    }

            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                bRes = false;
                // Any exception is reported as a format error, for example a reply shorter than
                // the fixed layout above.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.CMD_APDU_FORMAT_ERR;
            }

            return bRes;
        }

        /// <summary>
        /// A reply too short to hold the command field throws inside the try block and yields
        /// false.
        /// </summary>
        private Boolean VerifyCommandCode(List<byte> responseApdu)
        {
            Boolean bRes = false;
            try{
            if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
                bRes = true;
            }
            catch (Exception ex)
			{
			    LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
			}
            return bRes;
        }

        #endregion Parse APDU
    }

    /// <summary>
    /// Sends a session refresh that carries only the command code and checks the status byte of the
    /// reply.
    /// </summary>
    public class RefreshSession : NscCommandApduBase
    {
        private const UInt16 COMMAND_CODE_ANSC_REFRESH_SESSION_REQ = 92;
        private const UInt16 COMMAND_CODE_ANSC_REFRESH_SESSION_RESP = 32860;

        public RefreshSession(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            CommandCode = COMMAND_CODE_ANSC_REFRESH_SESSION_REQ;
        }

        #region Create APDU

        public override List<byte> CreateApdu(CommandFormationType formationType)
        {

            try
            {
                CrcRequired = RequiredCrc.None;
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
            }

            return base.CreateApdu(formationType);

        }

        #endregion Create APDU

        #region Parse APDU

        public override bool ParseResponseApdu(CommandFormationType formationType,
            List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean bRes = false;

            try
            {

                // As in SessionKill, the response code replaces the request code, so CreateApdu
                // must be called first.
                CommandCode = COMMAND_CODE_ANSC_REFRESH_SESSION_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_REFRESH_SESSION;

                // The reply is checked only for its command field and status, without the base
                // parse or a CRC check.
                if (VerifyCommandCode(responseApdu))
                {
                    ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                    if (ResponseCode == (Int32)CommandResponseCode.CMD_SUCCESS)
                    {
                        bRes = true;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.CMD_SUCCESS;
                    }
                    else
                    {
                        // A nonzero status gives COMMAND_FAILED plus the raw NSC code.
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_FAILED;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }

                }
                else
                {
                    // A command field mismatch also reports COMMAND_FAILED, with COMMAND_WRONG as
                    // the code.
                    bRes = false;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_FAILED;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.COMMAND_WRONG;
                }

            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                bRes = false;
                // An exception, such as a reply too short for the status byte, is reported as a
                // format error.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.CMD_APDU_FORMAT_ERR;
            }

            return bRes;
        }

        /// <summary>
        /// This compares the two bytes at COMMAND_CODE_OFFSET with CommandCode, which by this point
        /// holds the response code.
        /// </summary>
        private Boolean VerifyCommandCode(List<byte> responseApdu)
        {
            Boolean bRes = false;
            try
            {
                if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode)
                    bRes = true;
            }
            catch (Exception ex)
			    {
			        LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
			    }
            return bRes;
        }

        #endregion Parse APDU
    }
}
