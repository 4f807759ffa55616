using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>The Formatter class for ApplyFirmware </summary>
    public class ApplyFirmware : NscCommandApduBase
    {
        #region Private Variables
        /// <summary> Command Code - ApplyFirmware</summary>
        private const ushort COMMAND_CODE_ANSC_APPLY_FIRMWARE_REQ = 0x002A;

        /// <summary> Data Offset is Number of bytes for Command Code followed by Length Field</summary>
        private const int DATA_OFFSET = 4; // Data Offset. Number of bytes for Command Code followed by Length Field.

        /// <summary> File Id</summary>
        private byte fileID;

        #endregion Private Variables

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyFirmware"/> class.
        /// </summary>
        public ApplyFirmware(IDataProvider cmdParameters):base(cmdParameters)
        {
            // Convert.ToByte throws if the file id is outside 0–255 or not numeric, and turns a
            // null parameter into 0.
            fileID = Convert.ToByte(cmdParameters[CcbCommandParameters.FILE_ID]);
            CommandCode = COMMAND_CODE_ANSC_APPLY_FIRMWARE_REQ;
        }
        #endregion Constructor

        #region Public Methods

        /// <summary> CreateApdu method is to form ApplyFirmware command</summary>
        /// <param name="formationType"> Formation Type</param>
        /// <returns> Command APDU</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            CrcRequired = RequiredCrc.None;            
            // Append Command ID
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_APPLY_FIRMWARE_REQ));
            // Append File Id
            apdu.Add(fileID);
            // At this point apdu holds the command code in machine byte order (0x002A gives 2A 00
            // on little-endian hosts), then the one-byte file id.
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

                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ApplyFirmware;
                // The response code is the first byte after the 2-byte command code and 2-byte
                // length field. A response shorter than 5 bytes throws here and is handled by the
                // catch below.
                ResponseCode = Convert.ToInt32(responseApdu[dataPatternPointer]);
                if (ResponseCode == (int)ResponseStatus.Success)
                {
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandExecutionSuccess;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;
                    status = true;
                }
                else
                {
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CommandExecutionFailure;
                    // Stores the device's raw response code, not a CommandResponseCode value.
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine("ApplyFirmware.ParseResponseApdu " + e.Message + e.StackTrace);
                status = false;
                // Any exception, including a short response, reports Undefined and returns false.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)(CommandResponseCode.Undefined);
            }
            return status;
        }
        #endregion Public Methods

    }
}
