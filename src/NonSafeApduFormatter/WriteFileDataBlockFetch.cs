/*
 * Sends a bare two-byte request code, framed by the base class without a CRC, and decodes a
 * CRC32-checked reply into a file ID, a data block number and a four-byte CRC. The parser reads
 * from the fixed DATA_OFFSET rather than the base class offset and reports through parsedResponse
 * keys, returning true only when the checksum passes and the response code is 0x00.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class WriteFileDataBlockFetch : NscCommandApduBase
    {
        #region Fields

        // Command Codes
        private const UInt16 COMMAND_CODE_ANSC_WRITE_FILE_DATA_BLOCK_FETCH_REQ = 0x0028;
        /// <summary>
        /// The response code sits at byte 4, the file ID at byte 5, and the block number starts at
        /// byte 6.
        /// </summary>
        private const int DATA_OFFSET = 4;

        #endregion Fields


        public WriteFileDataBlockFetch(IDataProvider cmdParameters):base(cmdParameters)
        {
            // Set here, so CommandCode already holds the request code before CreateApdu runs.
            CommandCode = COMMAND_CODE_ANSC_WRITE_FILE_DATA_BLOCK_FETCH_REQ;
        }


        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            CrcRequired = RequiredCrc.None;
            // Only the code is appended, as two bytes in platform byte order: 28 00 on
            // little-endian hardware.
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_WRITE_FILE_DATA_BLOCK_FETCH_REQ));
            return base.CreateApdu(formationType);
        }


        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            Boolean status = false;

            try
            {

                Int32 dataOffset = DATA_OFFSET;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.WRITE_FILE_DATA_BLOCK;
                // Nothing is decoded unless the CRC32 check on the whole response passes;
                // otherwise status stays false and only the mismatch codes are written.
                if (CRC.VerifyCRC32(responseApdu))
                {
                    ResponseCode = Convert.ToInt32(responseApdu[dataOffset]);
                    if (ResponseCode == 0x00)
                    {
                        dataOffset += 1;
                        parsedResponse[CommandResponseDesc.FILE_ID] = responseApdu[dataOffset];
                        dataOffset += (Message.BYTE_ONE);
                        // BitConverter.ToUInt16 reads the block-number bytes in platform order,
                        // low byte first on little-endian hardware.
                        parsedResponse[CommandResponseDesc.FILE_DATA_BLOCK_NUMBER] = BitConverter.ToUInt16(
                                                                                    responseApdu.GetRange(dataOffset, Message.BYTE_TWO).ToArray(), 0);
                        dataOffset += (Message.BYTE_TWO);
                        // The CRC is stored as a raw byte array rather than converted to a number.
                        parsedResponse[CommandResponseDesc.FILE_CRC] = responseApdu.GetRange(dataOffset, Message.BYTE_FOUR).ToArray();
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.SUCCESS;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
                        status = true;
                    }
                    else
                    {
                        // A non-zero response code leaves the file fields unwritten and status
                        // false.
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.FAILURE_SPI_RESPONSE_CODE;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                    }
                }
                else
                {
                    ResponseCode = (Int32)CommandResponseResult.CRC_MISMATCH_AT_SERVER;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.CRC_MISMATCH_AT_SERVER;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CRC_MISMATCH_AT_SERVER;

                }

            }
            catch (Exception ex)
            {
                // A truncated reply throws from the indexer or GetRange, and is logged and
                // reported as the EXCEPTION code.
                LinkTraceLog.WriteLine("WriteFileDataBlockFetch.ParseResponseApdu " + ex.Message + ex.StackTrace);
                status = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (Int32)CommandResponseCode.EXCEPTION;
            }

            return status;
        }
    }
}
