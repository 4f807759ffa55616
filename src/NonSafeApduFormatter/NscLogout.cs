/*
 * Builds the logout request and checks its reply. CreateApdu sets the CRC requirement to None,
 * appends the logout request code to the inherited apdu and lets NscCommandApduBase finish the
 * frame with SPI and radio formation. ParseResponseApdu lets the base check the frame first. It
 * then requires the logout response code at byte two and treats a zero at byte four as success.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    class NscLogout:NscCommandApduBase
    {
        #region Constructors
        public NscLogout(IDataProvider cmdParameters)
            : base(cmdParameters)
        {

        }
        #endregion

        #region AvLogOut Commands
        /// <summary>
        /// The response code is the request code with the top bit set: 0x0C02 + 0x8000 = 0x8C02.
        /// </summary>
        private const UInt16 COMMAND_AV_LOGOUT_USER_REQ = 0xC02;
        private const UInt16 COMMAND_AV_LOGOUT_USER_RESP = 0x8C02;
        #endregion

        #region Public Methods
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                // This is set before base.CreateApdu, so the base builds the frame with this
                // setting.
                CrcRequired = RequiredCrc.None;
                apdu.AddRange(BitConverter.GetBytes(COMMAND_AV_LOGOUT_USER_REQ));
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine("AVLogout.CreateApdu " + e.Message + e.StackTrace);
            }
            // The formationType argument is not passed on; SpiAndRadioFormation is always used,
            // even after a caught exception.
            return base.CreateApdu(CommandFormationType.SpiAndRadioFormation);
        }

        /// <summary>
        /// In this function, the logout response for the login command is of nothing but Success/failure depending upon the Response Code (4 bytes of AvSpiFunctionHeaderType).
        /// </summary>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool returnValue = false;
            int responseCode = 0;

            try
            {
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.AvLogout;

                //Veirfing the CRC and Seq Number in the base class itself.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    // A reply with another command code returns false, with nothing written here
                    // beyond CMD_NAME.
                    if (VerifyCommandCode(responseApdu))
                    {
                        // Byte four holds the response code, and zero is the only success value.
                        responseCode = Convert.ToInt32(responseApdu[Message.BYTE_FOUR]);
                        //Checking for ReponseCode fromAvSpi
                        if (responseCode == 0x00)
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandOk;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.OK;
                            LinkTraceLog.WriteLine("AV_LOGOUT_APDU_OK");
                            returnValue = true;

                        }
                        else
                        {
                            parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandFailure;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = responseCode;
                        }
                    }
                }
                else
                {
                    LinkTraceLog.WriteLine("Logout_APDU_CRC_ERR");
                    // A false result from the base parse is reported as a checksum error.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ErrorValue.Error_CHECKSUM;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CrcMismatch;
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and leave returnValue false.
                LinkTraceLog.WriteLine("AVLogin.ParseResponseApdu", e.Message  + e.StackTrace );
            }
            return returnValue;
        }

        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            
            bool returnValue = false;
            try
            {
                // Reads bytes two and three in platform byte order. A reply shorter than four
                // bytes throws, is logged and counts as a mismatch.
                UInt16 commandCode = BitConverter.ToUInt16(responseApdu.ToArray(), Message.BYTE_TWO);
                if (commandCode == COMMAND_AV_LOGOUT_USER_RESP)
                {
                    returnValue = true;
                }

            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine("AVLogout.VerifyCommandCode " + e.Message + e.StackTrace);
            }
            return returnValue;
        }
        #endregion
    }
}
