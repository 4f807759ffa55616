/*
 * Builds the session close request and parses its reply into an ObjectDetailsForSessionManager.
 * CreateApdu appends the request code and leaves the rest of the frame to the base class.
 * ParseResponseApdu swaps CommandCode to the reply code and checks it. On success it reads the
 * session id and a fixed run of configuration-version fields at advancing offsets. A wrong code, a
 * failed response code or an exception is reported only through CMD_RESPONSE_CODE and the return
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.Data;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This class deals with the session close command.
    /// </summary>
    public class SessionClose : NscCommandApduBase
    {
        #region DATA MEMBERS
        /// <summary>
        /// START BYTES
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_CLOSE_SESSION_REQ = 0x02;
        /// <summary>
        /// The reply code is the request code with the high bit set, the same pairing the ring init
        /// and transaction open commands use.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_CLOSE_SESSION_RESP = 0x8002;
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdParameters"></param>
        public SessionClose(IDataProvider cmdParameters) : base(cmdParameters)
        {
            this.CommandCode = COMMAND_CODE_ANSC_CLOSE_SESSION_REQ;
        }
        #endregion

        #region Methods


       /// <summary>
       /// This method will create the session close APDU
       /// </summary>
       /// <param name="formationType"></param>
       /// <returns></returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
           
            try
            {
                // No CRC is requested; the command code follows as two bytes in machine byte
                // order.
                CrcRequired = RequiredCrc.None;
                apdu.AddRange(BitConverter.GetBytes(CommandCode));
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
            }
            return (base.CreateApdu(formationType));       //ADD the session id and CRC
        }

        /// <summary>
        /// This method will parse the session close response.
        /// </summary>
        /// <param name="formationType"></param>
        /// <param name="responseApdu"></param>
        /// <param name="parsedResponse"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool isParsed = false;
            ObjectDetailsForSessionManager commandDetails = new ObjectDetailsForSessionManager();
            int offSet = 0;
            try
            {
                // Set before VerifyCommandCode, which compares against CommandCode; the instance
                // keeps the reply code afterwards.
                this.CommandCode = COMMAND_CODE_ANSC_CLOSE_SESSION_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ANSC_CLOSE_SESSION;
                // Provisionally true; each failure branch below sets it back to false.
                isParsed = true;
                // Unlike TransactionOpen, no session id check comes before the command code check.
                if (VerifyCommandCode(responseApdu))
                {
                    ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                    #region RESPONSE
                    if (ResponseCode == (byte)CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED)
                    {

                        #region PARSING RESPONSE VALUES
                        // From OFFSET_FIELD4 the reply holds: the user name (MAX_USER_NAME_SIZE
                        // bytes), a 7-byte timestamp, the counter (PARAM_CONFIG_VERSION_COUNTER
                        // bytes), a channel type byte and a channel id byte. With a 32-byte name
                        // and a 4-byte counter, that is 45 bytes after OFFSET_FIELD4.
                        commandDetails = new ObjectDetailsForSessionManager();

                            // Offset past the response code
                        offSet = FieldOffsetValues.OFFSET_FIELD4;

                        // The session id is the reply's first byte. The user name read next is
                        // decoded as UTF-16 little-endian text, decrypted, and stored again as
                        // UTF-16 bytes, so the stored list holds the plain name, not the received
                        // bytes.
                        commandDetails.SessionId = responseApdu[0];  // SESSION ID RECEIVED

                            // OFFSET TO THE CONFIG VERSION USER NAME
                        List<byte> configVersionBytes = responseApdu.GetRange(offSet, ChannelStaticInfo.MAX_USER_NAME_SIZE);

                        // convert from encrypted unicode format byte array to decrypted unicode format string
                            commandDetails.ConfigVersionUserName = Encoding.Unicode.GetBytes(CredentialsEncryptionUtility.Decrypt(Encoding.Unicode.GetString(configVersionBytes.ToArray(), 0, configVersionBytes.Count))).ToList();

                        offSet += ChannelStaticInfo.MAX_USER_NAME_SIZE;
                        // GetRange returned a copy, so clearing it leaves responseApdu untouched.
                        configVersionBytes.Clear();

                            // A reply too short for any of these reads makes GetRange or the
                            // indexer throw, which the catch reports as UNSPECIFIED_ERROR.
                            commandDetails.ConfigVersionTimeStamp = responseApdu.GetRange(offSet, 7); // OFFSET TO THE CONFIG VERSION Timestamp
                        offSet += 7;

                            commandDetails.ConfigVersionCounter = responseApdu.GetRange(offSet, (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER); // Offset to the config version counter
                        offSet += (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER;                                                              //offset value

                            commandDetails.ConfigVersionChannelType = responseApdu[offSet];  //CONFIG VERSION CHANNEL TYPE
                        offSet++;                                                         //OFFSET VALUE CHANNEL TYPE

                            commandDetails.ConfigVersionChannelId = responseApdu[offSet]; //CONFIG VERSION CHANNEL ID
                        offSet++;                                                          //offset value done
                        #endregion

                        parsedResponse[CommandResponseDesc.PARSED_DATA] = commandDetails;
                        isParsed = true;
                         parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED;
                    }
                        #endregion

                        #region CRC FAIL RESPONSE
                        else
                        {

                            isParsed = false;
                            // No path in this method sets CMD_RESULT_TYPE, so callers get the
                            // outcome from the return value and CMD_RESPONSE_CODE.
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                        #endregion


                }
                    #region COMMND CODE DIDNOT MATCH
                    else
                    {
                        isParsed = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.COMMAND_CODE_DID_NOT_MATCH;
                    }
                    #endregion


            }
                #region EXCEPTION

            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                isParsed = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.UNSPECIFIED_ERROR;
            }
            #endregion

            return isParsed;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Same two-byte ushort comparison against CommandCode as the ring init command's check; a
        /// short reply throws inside, is logged, and yields false.
        /// </summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retStatus = false;
            try
            {
                if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == this.CommandCode)
                {
                    retStatus = true;
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
            }
            return retStatus;
        }
        #endregion
    }
}
