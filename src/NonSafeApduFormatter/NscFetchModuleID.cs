namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Link.Cob.NonSafe.Utility;
    using Link.Cob.LinkInterfaces;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// This class is for Fetch Module ID operation request and response
    /// </summary>
    public class NscFetchModuleID : NscCommandApduBase
    {
        /// <summary>
        /// Ansc Module ID flash fetch request
        /// </summary>
        private const ushort COMMAND_ANSC_WRITE_MODULE_ID_FLASH_FETCH_REQ = 0x000F;

        /// <summary>
        /// Ansc Module ID flash fetch response
        /// </summary>
        private const ushort COMMAND_ANSC_WRITE_MODULE_ID_FLASH_FETCH_RESP = 0x800F;

        /// <summary>
        /// number of UDID
        /// </summary>
        private int UDID_COUNT = 6;

        /// <summary>
        /// Number of Module
        /// </summary>
        private int MODULE_COUNT = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="NscFetchModuleID"/> class.
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        #pragma warning disable 1573
        public NscFetchModuleID(IDataProvider parameter)
            : base(parameter)
        {
            // This is only the request code. ParseResponseApdu replaces it with 0x800F, which is
            // the same code with the top bit set.
            this.CommandCode = COMMAND_ANSC_WRITE_MODULE_ID_FLASH_FETCH_REQ;
        }
        #pragma warning restore 1573

        #region Public Methods

        /// <summary>
        /// Create Apdu for Nsc Fetch Module ID Request
        /// </summary>
        /// <param name="formationType">APDU format type</param>
        /// <returns>SPI Command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // A failure here is only logged. The base call below still runs on whatever the APDU
            // holds.
            try
            {
                // Add the command code to APDU
                this.apdu.AddRange(BitConverter.GetBytes(this.CommandCode));

                // Nsc command - Crc is Not required for Nsc command
                this.CrcRequired = RequiredCrc.None;
            }
            catch (Exception exception)
            {
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
            }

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
            bool retValue = false;
            try
            {
                // Matches the request, which carries no CRC. It is set before the base call so the
                // base sees the same setting.
                this.CrcRequired = RequiredCrc.None;
                // Must come before VerifyCommandCode, which compares against CommandCode, so a
                // reply that echoes 0x000F is rejected.
                this.CommandCode = COMMAND_ANSC_WRITE_MODULE_ID_FLASH_FETCH_RESP;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscReadConfiguration;
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    retValue = true;
                    if (this.VerifyCommandCode(responseApdu))
                    {
                        // The response code is a single byte at a fixed offset, separate from the
                        // command code at OFFSET_FIELD2.
                        this.ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(FieldOffsetValues.OFFSET_RESPONSE_CODE, 1).ToArray());
                        // Zero is success. Any other value is returned raw as the response code.
                        if (this.ResponseCode == 0)
                        {
                            retValue = true;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_COMPLETE;
                        }
                        else
                        {
                            retValue = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                        }
                    }
                    else
                    {
                        retValue = false;
                        // Reached when the two bytes at OFFSET_FIELD2 do not equal 0x800F.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CmdRespInvalidCmdCode;
                    }
                }
                else
                {
                    retValue = false;
                }
            }
            catch (Exception exception)
            {
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                retValue = false;
                // Also covers a response too short for the fixed offsets, where GetRange throws.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CmdRespIntError;
            }

            return retValue;
        }
        #endregion Public Methods

        /// <summary>
        /// Verify the Command Code
        /// </summary>
        /// <param name="responseApdu">response Apdu</param>
        /// <returns>true if correct else false</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retValue = false;
            if (BitConverter.ToUInt16(responseApdu.GetRange(FieldOffsetValues.OFFSET_FIELD2, COMMAND_CODE_SIZE).ToArray(), 0) == this.CommandCode)
            {
                retValue = true;
            }

            return retValue;
        }
    }
}
