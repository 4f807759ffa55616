/*
 * Builds and decodes the read-file-data-block exchange: the request names a file id and block
 * number, and the reply returns that file id, block number and the block's bytes. The constructor
 * converts both inputs once. CreateApdu appends the request command code, file id and block number
 * to the inherited apdu and hands off to the base formatter with non-safe CRC32 required.
 * ParseResponseApdu checks the CRC, the response code and, through VerifyCommandCode, the response
 * command code before slicing the reply into responseData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Command Formation for Read File Data Block Command
    /// </summary>
    public class ReadFileDataBlock : NscCommandApduBase
    {
        /// <summary>
        /// Constructor with Arguments to be used Later
        /// </summary>
        /// <param name="cmdParameters">File ID and Data Block Number Required to Create the Apdu</param>
        public ReadFileDataBlock(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // Convert.ToByte and Convert.ToUInt16 throw when the value is out of range, so a file
            // id above 255 or a block number above 65535 fails at construction.
            fileID = System.Convert.ToByte(cmdParameters[CcbCommandParameters.FILE_ID]);
            dataBlockNumber = System.Convert.ToUInt16(cmdParameters[CcbCommandParameters.FILE_DATA_BLOCK_NUMBER	]);
            CommandCode = COMMAND_CODE_ANSC_READ_FILE_DATA_BLOCK_REQ;
        }

        /// <summary>
        /// Create the AnscCommand Sequence for CMP 
        /// </summary>
        /// <returns>Return the Arraylist of Bytes to be sent through SPI</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            CrcRequired = RequiredCrc.NonSafeCrc32;
           
            // BitConverter writes the ushort in the machine's byte order; on little-endian
            // hardware 0x0029 becomes 0x29, 0x00, and the block number follows the same rule. The
            // bytes are appended to the inherited apdu list, which is not cleared here.
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_READ_FILE_DATA_BLOCK_REQ));
            apdu.Add(fileID);
    

            apdu.AddRange(BitConverter.GetBytes(dataBlockNumber));
            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parse the Response Apdu from CMP
        /// </summary>
        /// <param name="responseApdu">Response Apdu from CMP</param>
        /// <param name="parsedResponse">Parsed Response for USHI from CMP</param>
        public override bool ParseResponseApdu(CommandFormationType  formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool bResponse = false;
            try
            {
                int offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.CMD_ANSC_READ_FILE_DATA_BLOCK;
                // The CRC is checked before the response code is read, so a corrupted reply is
                // reported with the CRC code and ERROR.
                if (CRC.VerifyCRC32(responseApdu))
                {
                    ResponseCode = Convert.ToInt32(responseApdu[offset]);
                    // Both checks must pass: a zero response code with the wrong response command
                    // code still ends in FAIL, with code 0 stored.
                    if (VerifyCommandCode(responseApdu) && ResponseCode == 0)
                    {
                        bResponse = true; 
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                        offset++;  
                        //Extract File ID
                        parsedResponse[CommandResponseDesc.FILE_ID] = Convert.ToInt32(responseApdu[offset]);
                        offset += Message.BYTE_ONE;
                        parsedResponse[CommandResponseDesc.FILE_DATA_BLOCK_NUMBER] =  ResponseParser.ExtractInt32(responseApdu.GetRange(offset, Message.BYTE_TWO).ToArray());
                        offset += Message.BYTE_TWO;
                        // Everything between the block number and the trailing CRC is file data.
                        // For a 40-byte reply with data starting at index 10 and a
                        // CRC_BLOCK_LENGTH of 4, 26 bytes are taken. A reply too short for this
                        // makes GetRange throw, and the catch returns false after the success keys
                        // were already written.
                        byte[] fileByteBlock = responseApdu.GetRange(offset, responseApdu.Count - (offset + CcbCommandParameters.CRC_BLOCK_LENGTH)).ToArray();
                             parsedResponse[CommandResponseDesc.FILE_DATA_BYTES] = fileByteBlock;
                    }
                    else
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.FAIL;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {
                    ResponseCode = (int)CommandResponseCode.CRC;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.ERROR;
                }
            }
            catch (Exception e)
            {
                // Failures are logged with the method name and give a false return; responseData
                // keeps whatever was written before the exception.
                bResponse = false;
                LinkTraceLog.WriteLine("ReadFileDataBlock.ParseResponseApdu " + e.Message + e.StackTrace);
            }
            return bResponse;
        }
        /// <summary>
        /// Check the ResponseCode and Command Code
        /// </summary>
        /// <param name="responseApdu">ResponseApdu</param>
        /// <returns>Return the True or False</returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool returnCode = false;
            // Two bytes at index Message.BYTE_TWO are read in machine byte order and compared with
            // 0x8029, which is the request code 0x0029 with its top bit set. A reply too short for
            // the read is logged and counts as a mismatch.
            try
            {
                // Compare the Response Command Code
                if (BitConverter.ToUInt16(responseApdu.ToArray(), Message.BYTE_TWO) == COMMAND_CODE_ANSC_READ_FILE_DATA_BLOCK_RESP)
                {
                    returnCode = true;
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine("ReadFileDataBlock.VerifyCommandCode " + e.Message + e.StackTrace);
            }
            return returnCode;
        }
        /// <summary>
        /// ANSC_READ_FILE_DATA_BLOCK_REQ
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_READ_FILE_DATA_BLOCK_REQ = 0x0029;
        /// <summary>
        /// ANSC_READ_FILE_DATA_BLOCK_RESP
        /// </summary>
        private const ushort COMMAND_CODE_ANSC_READ_FILE_DATA_BLOCK_RESP = 0x8029;
        private const int DATA_OFFSET = 4;
        /// <summary>
        /// The file id and block number are set by the constructor and read by CreateApdu.
        /// </summary>
        byte fileID;
        ushort dataBlockNumber;
    }
}
