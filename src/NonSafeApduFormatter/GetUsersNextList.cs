using System;
using System.Collections.Generic;
using System.Text;
using System.MessagingCE;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;
using System.Data;
using Link.Cob.NonSafe.Resources;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This command is used to fetch the list of
    /// users configured in the Safelink module
    /// </summary>
    public class GetUsersNextList : NscCommandApduBase
    {
        /// <summary>
        /// Command Request Code
        /// </summary>
        const UInt16 COMMAND_CODE_ANSC_GET_USER_LIST_TWO_REQ = 0x005a;

        /// <summary>
        ///    COmmand Response Code
        /// </summary>
        const UInt16 COMMAND_CODE_ANSC_GET_USER_LIST_TWO_RESP = 0x805A;

        /// <summary>
        ///    Defines Data Offset.
        /// </summary>
        const int DATA_OFFSET = 4;

        /// <summary>
        ///    User Count.
        /// </summary>
        private int iUserCount;

        /// <summary>
        ///Constructor to Create the GetUsersNextList for sending req packet to fetch the next list of users
        ///</summary>
        /// <param name="cmdParameters"></param>    
         public GetUsersNextList(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
 
        }
         /// <summary>
         /// Creates APDu Packet to request the next list of users
         /// </summary>
         /// <returns></returns>
         /// <exception cref="System.Exception"></exception>  
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // Unlike the apply-config fetch, this request carries a CRC32.
            CrcRequired = RequiredCrc.NonSafeCrc32;

            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_GET_USER_LIST_TWO_REQ));
            return base.CreateApdu(formationType);
        }

        /// <summary>
        ///    Parses the SPI packet Response and extracts User data.
        /// </summary>
        ///<param name="responseApdu">Response Apdu List </param>
        /// <param name="parsedResponse">IDataProvider parsedResponse to be updated with response values</param>
        ///<return>True or False</return>
        ///<exception cref=""></exception>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool status = false;
            // The table is built outside the try, so a failure in CreateTable propagates to the
            // caller instead of being reported as Indeterminate.
            DataTable dtSecurityData = CreateTable();
            int Offset = DATA_OFFSET;
            try
            {

                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.GetUsersConfig;

                // The base parse must pass first. A false result is reported below as a CRC error.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // Bytes 2-3 must hold the response code 0x805A, which is the request code
                    // 0x005A with the top bit set.
                    if (VerifyCommandCode(responseApdu))
                    {
                        // The layout is: response code at index 4, user count at index 5, and user
                        // entries from index 6 onward.
                        ResponseCode = Convert.ToInt32(responseApdu[Offset]);
                        Offset += Message.BYTE_ONE;

                        //If there is no error, retrieve the User Data.
                        if (ResponseCode == (int)CommandResponseCode.Success)
                        {
                            //No of Users
                            iUserCount = Convert.ToInt32(responseApdu[Offset]);
                            Offset += Message.BYTE_ONE;

                            //Retrieve User Name and role for the users of this list.
                            for (int i = 0; i < iUserCount - 10; i++)
                            {
                                // Each entry is MAX_USER_NAME_SIZE bytes of UTF-16 text,
                                // decrypted, followed by one role byte. That gives a stride of
                                // MAX_USER_NAME_SIZE + 1 per user.
                                byte[] bUsername = responseApdu.GetRange(Offset, ChannelStaticInfo.MAX_USER_NAME_SIZE).ToArray();                            
                                string sUsername = CredentialsEncryptionUtility.Decrypt(System.Text.Encoding.Unicode.GetString(bUsername, 0, bUsername.Length));
                                Offset += ChannelStaticInfo.MAX_USER_NAME_SIZE;
                                int iRole = Convert.ToInt32(responseApdu[Offset]);
                                Offset += Message.BYTE_ONE;


                                DataRow dRow = dtSecurityData.NewRow();
                                // Column 0 is the auto-increment key, so only the name and role
                                // columns are filled. The integer role is stored in a string
                                // column.
                                dRow[1] = sUsername;
                                dRow[2] = iRole;
                                dtSecurityData.Rows.Add(dRow);
                            }

                     
                            parsedResponse[CommandResponseDesc.USER_DATA] = dtSecurityData;
                            // This is always false here, so this command never asks for another
                            // page.
                            parsedResponse["SEND_NEXT"] = false;
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.HardResetRqrd;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;

                            //Success
                            status = true;
                        }
                        else
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.Discard;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                    }
                    else
                    {
                        // A mismatched command code leaves status false and marks the response
                        // Invalid rather than Discard.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Invalid;
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.Invalid;
                    }
                }
                else
                {
                    LinkTraceLog.WriteLine("GetUsers_APDU_CRC_ERR");
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.CRC;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC;
                }
            }
            catch (Exception ex)
            {
                // Short or malformed packets throw from GetRange or the indexer. They are reported
                // as Indeterminate and discarded.
                status = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Indeterminate;
                parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.Discard;
                LinkTraceLog.WriteLine("GetUsersNextList.ParseResponseApdu", ex.Message + ex.StackTrace);
            }
            return status;
        }


        /// <summary>
        /// Verifies whether received command is as expected
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {

            bool bVerified = false;
            try
            {
                // This reads bytes 2 and 3 in platform byte order. An array shorter than four
                // bytes throws, is caught below, and yields false.
                UInt16 commCode = BitConverter.ToUInt16(responseApdu.ToArray(), Message.BYTE_TWO);
                if (commCode == COMMAND_CODE_ANSC_GET_USER_LIST_TWO_RESP)
                {
                    bVerified = true;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine("GetUsersNextList.VerifyCommandCode " + ex.Message + ex.StackTrace);
            }

            return bVerified;
        }

        /// <summary>
        /// Creates Data Table to Hold user Data
        /// </summary>
        /// <returns></returns>
        private DataTable CreateTable()
        {
            DataTable dtResult = new DataTable("SecurityDataTable");
            try
            {
                // Column captions come from string resources, but rows are filled by index. If
                // both resources return the same text, Columns.Add throws.
                string username = StringResourseUtility.GetStringResource("COL_USERNAME_TEXT");
                string role = StringResourseUtility.GetStringResource("LABEL_ROLE_TEXT");

                // The user count is a single byte, so at most 255 rows are added, well within
                // Int16 keys.
                dtResult.Columns.Add("UID", Type.GetType("System.Int16")).AutoIncrement = true;
                dtResult.Columns.Add(username, Type.GetType("System.String"));
                dtResult.Columns.Add(role, Type.GetType("System.String"));
                DataColumn[] dpKeys = new DataColumn[1];
                dpKeys[0] = dtResult.Columns[0];
                dtResult.PrimaryKey = dpKeys;

            }
            catch
            {
                // A partly built table is disposed before the exception is rethrown.
                dtResult.Dispose();
                throw;
            }
            return dtResult;
        }

    }
}
