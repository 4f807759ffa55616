namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Link.Cob.LinkInterfaces;
    using Link.Cob.NonSafe.Utility;

    /// <summary>
    /// Apply Configuration Apdu class.
    /// </summary>
    public class ApplyConfiguration : NscCommandApduBase
    {
        /// <summary>
        /// Apply Configuration Apdu code.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_APPLY_CONFIG_REQ = 0x002C;

        /// <summary>
        /// File ID offset
        /// </summary>
        private const int DATA_OFFSET = 4;

        /// <summary>
        /// write complete file id
        /// </summary>
        private byte fileID;

        /// <summary>
        /// Initializes a new instance of ApplyConfiguration class
        /// </summary>
        /// <param name="cmdParameters">Command Parameter</param>
        public ApplyConfiguration(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // Convert.ToByte throws OverflowException for values above 255, because the file ID
            // goes out as a single byte.
            this.fileID = Convert.ToByte(cmdParameters[CcbCommandParameters.FILE_ID]);
            this.CommandCode = COMMAND_CODE_ANSC_APPLY_CONFIG_REQ;
        }

        /// <summary>
        /// This method is used to create Apdu for Apply Configuration Command .
        /// </summary>
        /// <param name="formationType">Formation Type Safe/NonSafe</param>
        /// <returns>Apdu</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            this.CrcRequired = RequiredCrc.None;
            // The request is the two-byte command code, then the file ID. BitConverter writes the
            // code in host byte order, so a little-endian host sends the low byte first.
            this.apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_APPLY_CONFIG_REQ));
            this.apdu.Add(this.fileID);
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
            bool result = false;
            try
            {
                int offset = DATA_OFFSET;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.WriteConfiguration;
                this.ResponseCode = Convert.ToInt32(responseApdu[offset]);
                // Only the in-progress result counts as parsed. It is followed by a two-byte
                // wait-cycle count.
                if (this.ResponseCode == CMD_RESP_INPROGRESS_WAIT)
                {
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespSuccess;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.PROCESS_INPROGRESS;
                    offset++;
                    byte[] execTimeFromPacket = responseApdu.GetRange(offset, 2).ToArray();
                    // The delay is the count times WAIT_CYCLE. For example, a count of 4 gives 4 *
                    // WAIT_CYCLE.
                    int execTime = CcbCommandParameters.WAIT_CYCLE * ResponseParser.ExtractInt32(execTimeFromPacket);
                    parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = execTime;
                    result = true;
                }
                else
                {
                    // Every other result byte is reported as an error, with the byte itself as the
                    // code, and the method returns false.
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CmdRespError;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;
                }
            }
            catch (Exception exception)
            {
                // A response too short for offset 4 or the two count bytes throws here. It is
                // reported as CmdRespIntError.
                LinkTraceLog.WriteLine("ApplyConfiguration.ParseResponseApdu " + exception.Message + exception.StackTrace);
                result = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CmdRespIntError;
            }

            return result;
        }
    }
}
