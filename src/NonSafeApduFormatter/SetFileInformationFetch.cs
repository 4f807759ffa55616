/*
 * Builds the request that fetches file information and decodes the reply into file ID, size,
 * timestamp and CRC entries of the parsed response. CreateApdu appends only the two-byte command
 * code, sets the CRC type and leaves the rest of the frame to the base class. ParseResponseApdu
 * checks the CRC itself and reads each field at a fixed offset after the result code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class SetFileInformationFetch : NscCommandApduBase
    {
        private const UInt16 COMMAND_CODE_ANSC_SET_FILE_INFO_FETCH_REQ = 36; // 0x0024
        private const int DATA_OFFSET = 4;
        private const int FILE_SIZE_LENGTH= 4;
        private const int FILE_TIME_STAMP_LENGTH = 7;
        private const int FILE_CRC_LENGTH = 4;

        //File Id,File Size,Time Stamp and File CRC
        public SetFileInformationFetch(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            this.CommandCode = COMMAND_CODE_ANSC_SET_FILE_INFO_FETCH_REQ; 
        }
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            
            CrcRequired = RequiredCrc.NonSafeCrc32;
            //Add the command code
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_SET_FILE_INFO_FETCH_REQ));
            
            
            
            return base.CreateApdu(formationType);
        }

        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool parse = false;
            try
            {
                var dataOffset = DATA_OFFSET;      
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.SET_FILE_INFORMATION_FETCH;
                // CRC.VerifyCRC32 checks the whole response list; on a mismatch nothing else is
                // read and the method returns false. Unlike NscChannelIDWriteRequest, this method
                // never calls base.ParseResponseApdu.
                if (CRC.VerifyCRC32(responseApdu))
                {
                    // Any non-SUCCESS value is copied into CMD_RESPONSE_CODE and the method
                    // returns false.
                    ResponseCode = Convert.ToInt32(responseApdu[dataOffset]);
                    if (ResponseCode == (int)CommandResponseCode.SUCCESS)
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.RESULT_TYPE_SUCCESS;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS;
                        //Get the File Id 
                        dataOffset++;
                        // The file ID is the single byte at offset 5.
                        parsedResponse[CommandResponseDesc.FILE_ID] = responseApdu[dataOffset];

                        //Get the File Size
                        dataOffset += Message.BYTE_ONE;
                        // With Message.BYTE_ONE equal to 1, the size is at bytes 6–9, the
                        // timestamp at 10–16 and the CRC at 17–20. A successful frame therefore
                        // needs at least 21 bytes.
                        Byte[] arrFileSize = responseApdu.GetRange(dataOffset, FILE_SIZE_LENGTH).ToArray();
                        parsedResponse[CommandResponseDesc.FILE_SIZE] = ResponseParser.ExtractInt32(arrFileSize);

                        //Get the TimeStamp
                        dataOffset += FILE_SIZE_LENGTH;
                        Byte[] arrFileTimeStamp = responseApdu.GetRange(dataOffset, FILE_TIME_STAMP_LENGTH).ToArray();
                        // Any exception from ExtractDateTime ends in the catch below as
                        // RESPONSE_PARSE_ERROR.
                        parsedResponse[CommandResponseDesc.FILE_TIME_STAMP] = ResponseParser.ExtractDateTime(arrFileTimeStamp);

                        //Get the File CRC
                        dataOffset += FILE_TIME_STAMP_LENGTH;
                        // The file CRC is stored as its raw four bytes, not as a number.
                        parsedResponse[CommandResponseDesc.FILE_CRC] = responseApdu.GetRange(dataOffset, FILE_CRC_LENGTH).ToArray();
                        parse = true;
                    }
                    else
                    {
                        parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.RESULT_TYPE_FAILURE;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        
                    }
                }
                else
                {
                    // On a CRC mismatch, ResponseCode, the response code entry and the result type
                    // entry all carry RESPONSE_CRC_MISMATCH.
                    this.ResponseCode = (int)CommandResponseResult.RESPONSE_CRC_MISMATCH;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.RESPONSE_CRC_MISMATCH;
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.RESPONSE_CRC_MISMATCH;
                }
            }
            catch (Exception ex)
            {
                // Frames too short for the fixed offsets make GetRange or the indexer throw, and
                // end here with false.
                LinkTraceLog.WriteLine("SetFileInformationFetch.ParseResponseApdu " + ex.Message + ex.StackTrace);
                parse = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.RESPONSE_PARSE_ERROR;
            }
            return parse;


        }//end method ParseResponseApdu

    }

}
