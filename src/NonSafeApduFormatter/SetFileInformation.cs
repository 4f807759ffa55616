/*
 * Sends file metadata plus one block of file bytes and checks the reply. The constructor reads
 * every parameter up front, so a missing or wrongly typed entry throws at construction rather than
 * when the request is built. CreateApdu writes the request code, file ID, size, a seven-byte
 * timestamp from GetDatetimeBytes, the CRC bytes and the data bytes, in that order, before the
 * base builder runs. ParseResponseApdu requires the base check to pass and the reply code to be
 * 0x8023; it then reads the response code and, when that code is Processed, reads the wait delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Purpose : This class is used to set the file information
    /// </summary>
    public class SetFileInformation : NscCommandApduBase
    {
        private const ushort COMMAND_CODE_ANSC_SET_FILE_INFO_REQ = 0x0023;
        /// <summary>
        /// The reply code is the request code with the top bit set: 0x0023 | 0x8000 gives 0x8023.
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_SET_FILE_INFO_RESP = 0x8023;
        /// <summary>
        /// Index of the response-code byte in the reply; the wait-cycle byte follows it at index 5.
        /// </summary>
        private const int DATA_OFFSET = 4;

        private byte fileID;
        private int fileSize;
        private DateTime fileTimeStamp;
        private List<byte> fileCRC;
        private byte[] dataBytes;

        /// <summary>
        /// Constructor - used to initialise the command code
        /// </summary>
        /// <param name="cmdParameters"></param>
        public SetFileInformation(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            fileID = Convert.ToByte(cmdParameters[CcbCommandParameters.FILE_ID]);
            fileSize = (int)(cmdParameters[CcbCommandParameters.FILE_SIZE]);
            fileTimeStamp = (DateTime)(cmdParameters[CcbCommandParameters.FILE_TIME_STAMP]);
            fileCRC = ((byte[])cmdParameters[CcbCommandParameters.FILE_CRC]).ToList();
            // Only the entry keyed FILE_DATA_BYTES with the suffix _1 is read into the request.
            dataBytes = (byte[])cmdParameters[string.Format("{0}_1", CcbCommandParameters.FILE_DATA_BYTES)];
            
            // CreateApdu writes the request code from the constant, so this property setting does
            // not change the bytes it produces.
            CommandCode = COMMAND_CODE_ANSC_SET_FILE_INFO_REQ;
        }

        /// <summary>
        /// To formulate the CreateApdu as per the Section 4.21.1 and Figure 4 of  reference doc <<2513CMA002718_503_asc_message_structure_REL3X.boo>>
        /// </summary>
        /// <param name="formationType"></param>
        /// <returns></returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            //Required CRC
            CrcRequired = RequiredCrc.NonSafeCrc32;

            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_SET_FILE_INFO_REQ));
            apdu.Add(fileID);
            // The size goes out as four bytes in machine byte order.
            apdu.AddRange(BitConverter.GetBytes(fileSize));
            apdu.AddRange(GetDatetimeBytes());
            // The CRC and data bytes are appended at whatever length the caller supplied; e.g. a
            // 4-byte CRC and 10 data bytes give 2 + 1 + 4 + 7 + 4 + 10 = 28 bytes before the base
            // call.
            apdu.AddRange(fileCRC);
            apdu.AddRange(dataBytes);

            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Fetch the date time bytes as per the Figure 4 of <<2513CMA002718_503_asc_message_structure_REL3X.boo>>
        /// </summary>
        /// <returns></returns>
        private List<byte> GetDatetimeBytes()
        {
            // Builds seven bytes: month, day, a two-byte year in machine byte order, then hour,
            // minute and second; every field except the year fits in one byte.
            List<byte> lstBytes = new List<byte>();
            lstBytes.Add(Convert.ToByte(fileTimeStamp.Month));
            lstBytes.Add(Convert.ToByte(fileTimeStamp.Day));
            lstBytes.AddRange(BitConverter.GetBytes(Convert.ToUInt16(fileTimeStamp.Year)));
            lstBytes.Add(Convert.ToByte(fileTimeStamp.Hour));
            lstBytes.Add(Convert.ToByte(fileTimeStamp.Minute));
            lstBytes.Add(Convert.ToByte(fileTimeStamp.Second));
            return lstBytes;
        }

        /// <summary>
        /// To Parse the response received for the command
        /// </summary>
        /// <param name="formationType"></param>
        /// <param name="responseApdu"></param>
        /// <param name="parsedResponse"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool blnSucceed = false;
            try
            {
                int currOffset = DATA_OFFSET;
                CrcRequired = RequiredCrc.NonSafeCrc32;
                parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_NAME] = LinkCommandType.SetFileInformation;

                // The response code is read before the base check, so a reply shorter than five
                // bytes throws and ends in the catch block.
                ResponseCode = Convert.ToInt32(responseApdu[currOffset]);
                if (!base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    blnSucceed = false;
                }
                else if (BitConverter.ToUInt16(responseApdu.ToArray(), COMMAND_CODE_OFFSET) != COMMAND_CODE_ANSC_SET_FILE_INFO_RESP)
                {
                    parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.MessageRejected;
                    parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CmdRespInvalidCmdCode;
                }
                else if (ResponseCode == (int)BooleanResponseCodes.Processed)
                {
                    parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.MessageCompleted;
                    parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.ACTION_COMPLETED;
                    currOffset++;
                    // The wait-cycle byte at index 5 is multiplied by WAIT_CYCLE, so a byte of 2
                    // gives a delay of 2 × WAIT_CYCLE.
                    int iWaitDelayTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(responseApdu[currOffset]);
                    parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_WAITDELAY_TIME] = iWaitDelayTime;
                    blnSucceed = true;
                }
                else
                {
                    parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.MessageRejected;
                    // Any code other than Processed is rejected, and the raw code is passed on as
                    // the response code.
                    parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the method name and turned into a false return with
                // ERR_EXCEPTION_OCCURED.
                LinkTraceLog.WriteLine("SetFileInformation.ParseResponseApdu " + ex.Message + ex.StackTrace);
                blnSucceed = false;
                parsedResponse[Link.Cob.LinkInterfaces.CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.ERR_EXCEPTION_OCCURED;
            }
            return blnSucceed;
        }
    }
}
