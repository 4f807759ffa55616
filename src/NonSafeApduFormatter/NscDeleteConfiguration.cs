namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Link.Cob.NonSafe.Utility;
    using Link.Cob.LinkInterfaces;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// This class handls all operation for deleting all Configuration
    /// </summary> 
    internal class NscDeleteConfiguration : NscCommandApduBase
    {
        /// <summary>
        /// Ansc Delete all Configration
        /// </summary>
        private const ushort COMMAND_ANSC_DELETE_ALL_CONFIGRATION_REQ = 0x0032;

        /// <summary>
        /// Ansc Delete all Configuration.
        /// </summary>
        private const ushort COMMAND_ANSC_DELETE_ALL_CONFIGRATION_RESP = 0x8032;

        /// <summary>
        /// Response code when the deletion is in progress and a wait is required.
        /// </summary>
        private const int RESPONSE_INPROGRESS_WAIT = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="NscDeleteConfiguration"/> class.
        /// </summary>
        /// <param name="parameter">command parameter</param>
        #pragma warning disable 1573
        public NscDeleteConfiguration(IDataProvider parameter)
            : base(parameter)
        {
        }
        #pragma warning restore 1573

        /// <summary>
        /// Create Apdu for Nsc Delete all Configuration
        /// </summary>
        /// <param name="formationType">APDU format type</param>
        /// <returns>SPI Command</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // The command code is appended before the base call prepends the ids. That gives
            // session, transaction, then the two code bytes in BitConverter host order. CRC is
            // turned off so the base appends none.
            try
            {
                // To fill command code
                this.CommandCode = COMMAND_ANSC_DELETE_ALL_CONFIGRATION_REQ;

                // Add the command code to APDU
                this.apdu.AddRange(BitConverter.GetBytes(this.CommandCode));

                // Nsc command - Crc is Not required for Nsc command
                this.CrcRequired = RequiredCrc.None;
            }
            catch (Exception exception)
            {
                // On failure the error is only logged, and the base still builds a frame from
                // whatever was appended.
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
            }

            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Verify Command Code
        /// </summary>
        /// <param name="responseApdu">response Apdu</param>
        /// <returns>true if correct else false</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retValue = false;
            // This compares against whatever CommandCode holds at call time, so ParseResponseApdu
            // sets it to the response code first. A frame too short for this range throws, and the
            // caller's catch turns that into INTERNAL_ERR.
            if (BitConverter.ToUInt16(responseApdu.GetRange(FieldOffsetValues.OFFSET_FIELD2, COMMAND_CODE_SIZE).ToArray(), 0) == this.CommandCode)
            {
                retValue = true;
            }

            return retValue;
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
                this.CrcRequired = RequiredCrc.None;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.NscDeleteConfiguration;
                // The expected response code is the request code with the top bit set: 0x0032 |
                // 0x8000 = 0x8032. It must be set before VerifyCommandCode runs.
                this.CommandCode = COMMAND_ANSC_DELETE_ALL_CONFIGRATION_RESP;
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    retValue = true;
                    if (this.VerifyCommandCode(responseApdu))
                    {
                        // The result code is the single byte at OFFSET_RESPONSE_CODE.
                        this.ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(FieldOffsetValues.OFFSET_RESPONSE_CODE, 1).ToArray());
                        // Only the in-progress result returns true. Every other result code is
                        // passed through unchanged and returns false.
                        if (this.ResponseCode == RESPONSE_INPROGRESS_WAIT)
                        {
                            retValue = true;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_INPROGRESS;
                            int indexField = FieldOffsetValues.OFFSET_FIELD4;
                            // The wait is the one byte at OFFSET_FIELD4 times WAIT_CYCLE, so a
                            // byte of 5 gives 5 * WAIT_CYCLE.
                            int execTime = CcbCommandParameters.WAIT_CYCLE * ResponseParser.ExtractInt32(responseApdu.GetRange(indexField, 1).ToArray());
                            parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = execTime;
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
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CmdRespInvalidCmdCode;
                    }
                }
                else
                {
                    // The base has already written the CRC, session or transaction mismatch code
                    // into parsedResponse.
                    retValue = false;
                }
            }
            catch (Exception exception)
            {
                retValue = false;
                LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                // This also covers frames too short for the GetRange calls above.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CmdRespIntError;
            }

            return retValue;
        }
    }
}
