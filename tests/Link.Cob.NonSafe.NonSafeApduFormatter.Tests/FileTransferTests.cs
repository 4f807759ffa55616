/*
 * Tests the file commands of the non-safe APDU formatter. Each test checks the exact request bytes
 * built from one shared parameter set, then feeds hand-built response frames to that formatter or
 * to its companion fetch formatter and checks what is parsed. Slow commands answer with result
 * byte 1 and a wait count, and a separate fetch command collects the outcome. Whether a request or
 * response carries a CRC32 trailer differs per command, so each expected frame is built to match.
 * The last two tests check what each command reports for a broken CRC, a failing result byte or
 * another command's code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using Xunit;

namespace Link.Cob.NonSafe.NonSafeApduFormatter.Tests
{
    public class FileTransferTests
    {
        /// <summary>
        /// Sent in every request and expected back in every parsed response; as a byte it adds
        /// exactly one byte to frames built with Frames.Concat.
        /// </summary>
        private const byte FILE = 3;
        private static readonly DateTime STAMP = new DateTime(2025, 12, 31, 23, 59, 58);
        /// <summary>
        /// Wire form of STAMP that the fetch parsers decode: month, day, the year as two
        /// little-endian bytes, hour, minute and second.
        /// </summary>
        private static readonly byte[] STAMP_BYTES = { 12, 31, 0xE9, 0x07, 23, 59, 58 };
        /// <summary>
        /// Four bytes that the set request carries and the fetch responses return unchanged; no
        /// test checks them against the data.
        /// </summary>
        private static readonly byte[] FILE_CRC = { 0xDE, 0xAD, 0xBE, 0xEF };
        private static readonly byte[] DATA = { 0x10, 0x20, 0x30 };

        /// <summary>
        /// Expected request for commands whose request ends in a CRC32 computed over the whole
        /// frame, including the session and transaction bytes.
        /// </summary>
        private static byte[] RequestWithCrc32(ushort commandCode, params object[] body)
        {
            return Frames.WithCrc32(Frames.Request(commandCode, body).ToList()).ToArray();
        }

        /// <summary>
        /// Response with a CRC32 trailer, for commands whose parser checks one; responses parsed
        /// without a CRC use Frames.Response instead.
        /// </summary>
        private static List<byte> Answer(ushort commandCode, params object[] data)
        {
            return Frames.WithCrc32(Frames.Response(commandCode, data));
        }

        /// <summary>
        /// Holds every key any file command reads, so the same set can go to any formatter. The
        /// block number 0x0102 goes out low byte first, as 0x02, 0x01.
        /// </summary>
        private static IDataProvider FileParameters()
        {
            return Frames.Parameters(CcbCommandParameters.FILE_ID, FILE, CcbCommandParameters.FILE_SIZE, 4096,
                CcbCommandParameters.FILE_TIME_STAMP, STAMP, CcbCommandParameters.FILE_CRC, FILE_CRC,
                CcbCommandParameters.FILE_DATA_BYTES + "_1", DATA, CcbCommandParameters.FILE_DATA_BLOCK_NUMBER, 0x0102,
                CcbCommandParameters.FILE_DATA_BYTES, DATA);
        }

        /// <summary>
        /// A wait answer is result byte 1 and a count, which the parser turns into count times
        /// WAIT_CYCLE; a count of 5 gives 5 * WAIT_CYCLE.
        /// </summary>
        private static void AssertWait(INonSafeApduFormatter formatter, List<byte> response, int delay)
        {
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.True(ok);
            Assert.Equal(delay, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
        }

        [Fact]
        public void GetFileInformationWaitsThenFetchesTheFileDetails()
        {
            INonSafeApduFormatter request = Frames.Formatter(LinkCommandType.NscGetFileInformation, FileParameters());
            // Get file information sends only the file id with no CRC, and its wait answer below
            // has none either.
            Assert.Equal(Frames.Request(0x25, FILE), request.CreateApdu(CommandFormationType.GENERAL).ToArray());
            AssertWait(request, Frames.Response(0x8025, 1, 5), 5 * CcbCommandParameters.WAIT_CYCLE);

            INonSafeApduFormatter fetch = Frames.Formatter(LinkCommandType.NscGetFileInformationFetch, FileParameters());
            // The fetch request has no body and no CRC, yet its answer must carry one.
            Assert.Equal(Frames.Request(0x26), fetch.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // After result 0 the answer holds the file id, the size as four BitConverter bytes,
            // the seven time-stamp bytes and the four CRC bytes.
            IDataProvider parsed = Frames.Parse(fetch, CommandFormationType.GENERAL,
                Answer(0x8026, 0, FILE, BitConverter.GetBytes(4096), STAMP_BYTES, FILE_CRC), out bool ok);
            Assert.True(ok);
            // This fetch returns one object under PARSED_DATA, whereas the set fetch stores each
            // field under its own key.
            ObjectDetailsForGetFileInfo info = (ObjectDetailsForGetFileInfo)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(FILE, info.FileId);
            Assert.Equal(4096, info.FileSize);
            Assert.Equal(STAMP, info.FileTimeStamp);
            Assert.Equal(FILE_CRC, info.FileCRC);
        }

        [Fact]
        public void SetFileInformationSendsTheFileDetailsThenFetchesThemBack()
        {
            INonSafeApduFormatter request = Frames.Formatter(LinkCommandType.NscSetFileInformation, FileParameters());
            // Body is file id, size, time stamp, CRC and then the data bytes, closed by a CRC32.
            Assert.Equal(RequestWithCrc32(0x23, FILE, BitConverter.GetBytes(4096), STAMP_BYTES, FILE_CRC, DATA),
                request.CreateApdu(CommandFormationType.GENERAL).ToArray());
            AssertWait(request, Answer(0x8023, 1, 4), 4 * CcbCommandParameters.WAIT_CYCLE);

            INonSafeApduFormatter fetch = Frames.Formatter(LinkCommandType.NscSetFileInformationFetch, FileParameters());
            Assert.Equal(RequestWithCrc32(0x24), fetch.CreateApdu(CommandFormationType.GENERAL).ToArray());
            IDataProvider parsed = Frames.Parse(fetch, CommandFormationType.GENERAL,
                Answer(0x8024, 0, FILE, BitConverter.GetBytes(4096), STAMP_BYTES, FILE_CRC), out bool ok);
            Assert.True(ok);
            // FILE is a byte, so the parser must store a byte: Assert.Equal compares boxed values
            // and a boxed byte never equals a boxed int.
            Assert.Equal(FILE, parsed[CommandResponseDesc.FILE_ID]);
            Assert.Equal(4096, parsed[CommandResponseDesc.FILE_SIZE]);
            Assert.Equal(STAMP, parsed[CommandResponseDesc.FILE_TIME_STAMP]);
            Assert.Equal(FILE_CRC, parsed[CommandResponseDesc.FILE_CRC]);
        }

        [Fact]
        public void ReadFileDataBlockReturnsTheBlockWithoutItsCrc()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.NscReadFileDataBlock, FileParameters());
            // Block number 0x0102 is sent low byte first, after the file id.
            Assert.Equal(RequestWithCrc32(0x29, FILE, (byte)0x02, (byte)0x01), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL,
                Answer(0x8029, 0, FILE, (byte)0x02, (byte)0x01, DATA), out bool ok);
            Assert.True(ok);
            // The read parser stores the file id as an int, hence the cast.
            Assert.Equal((int)FILE, parsed[CommandResponseDesc.FILE_ID]);
            Assert.Equal(0x0102, parsed[CommandResponseDesc.FILE_DATA_BLOCK_NUMBER]);
            // The CRC32 trailer is stripped, leaving only the three DATA bytes.
            Assert.Equal(DATA, parsed[CommandResponseDesc.FILE_DATA_BYTES]);
        }

        [Fact]
        public void WriteFileDataBlockWaitsThenFetchesTheBlockCrc()
        {
            INonSafeApduFormatter request = Frames.Formatter(LinkCommandType.NscWriteFileDataBlock, FileParameters());
            Assert.Equal(RequestWithCrc32(0x27, FILE, (byte)0x02, (byte)0x01, DATA), request.CreateApdu(CommandFormationType.GENERAL).ToArray());
            AssertWait(request, Answer(0x8027, 1, 2), 2 * CcbCommandParameters.WAIT_CYCLE);

            INonSafeApduFormatter fetch = Frames.Formatter(LinkCommandType.NscWriteFileDataBlockFetch, FileParameters());
            Assert.Equal(Frames.Request(0x28), fetch.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // Block bytes 0x05, 0xA0 are read low byte first into 0xA005, checking byte order on
            // the response side.
            IDataProvider parsed = Frames.Parse(fetch, CommandFormationType.GENERAL,
                Answer(0x8028, 0, FILE, (byte)0x05, (byte)0xA0, FILE_CRC), out bool ok);
            Assert.True(ok);
            Assert.Equal(FILE, parsed[CommandResponseDesc.FILE_ID]);
            // The write fetch stores the block number as a ushort, while the read parser stores an
            // int.
            Assert.Equal((ushort)0xA005, parsed[CommandResponseDesc.FILE_DATA_BLOCK_NUMBER]);
            Assert.Equal(FILE_CRC, parsed[CommandResponseDesc.FILE_CRC]);
        }

        [Fact]
        public void ApplyFirmwareSendsTheFileIdAndReportsSuccess()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.NscApplyFirmware, FileParameters());
            // Neither the apply-firmware request nor its response carries a CRC.
            Assert.Equal(Frames.Request(0x2A, FILE), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, Frames.Response(0x802A, 0), out bool ok);
            Assert.True(ok);
            Assert.Equal(CommandResponseResult.CommandExecutionSuccess, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
            Assert.Equal(CommandResponseCode.Success, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        /// <summary>
        /// Builds a fresh formatter, parses, and checks that parsing failed and what was left
        /// behind; the code is an object because commands store it with different types.
        /// </summary>
        private static void AssertRefused(LinkCommandType command, List<byte> response, CommandResponseResult resultType, object responseCode)
        {
            IDataProvider parsed = Frames.Parse(Frames.Formatter(command, FileParameters()), CommandFormationType.GENERAL, response, out bool ok);
            Assert.False(ok);
            Assert.Equal(resultType, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
            Assert.Equal(responseCode, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        /// <summary>
        /// Inverts the last byte, part of the CRC32 trailer, so the CRC no longer matches; the list
        /// is changed in place.
        /// </summary>
        private static List<byte> Corrupted(List<byte> frame)
        {
            frame[frame.Count - 1] ^= 0xFF;
            return frame;
        }

        /// <summary>
        /// The same CRC fault is reported with a different result type and code per command, and
        /// even the code's type varies: an int, the enum itself, or a CommandResponseCode cast to
        /// int.
        /// </summary>
        [Fact]
        public void ResponsesWithAWrongCrcAreRefused()
        {
            List<byte> info = Answer(0x8026, 0, FILE, BitConverter.GetBytes(4096), STAMP_BYTES, FILE_CRC);
            // Each call gets its own copy of info, because inverting the same byte twice would
            // restore the valid CRC.
            AssertRefused(LinkCommandType.NscGetFileInformationFetch, Corrupted(new List<byte>(info)), CommandResponseResult.CMD_RESP_CRC_VERIFICATION_FAILED,
                (int)CommandResponseResult.CMD_RESP_CRC_VERIFICATION_FAILED);
            AssertRefused(LinkCommandType.NscSetFileInformationFetch, Corrupted(new List<byte>(info)), CommandResponseResult.RESPONSE_CRC_MISMATCH,
                CommandResponseResult.RESPONSE_CRC_MISMATCH);
            // The set command's wait answer is CRC-checked too.
            AssertRefused(LinkCommandType.NscSetFileInformation, Corrupted(Answer(0x8023, 1, 4)), CommandResponseResult.eCrcReceived,
                CommandResponseResult.eCrcMismatch);
            AssertRefused(LinkCommandType.NscReadFileDataBlock, Corrupted(Answer(0x8029, 0, FILE, (byte)2, (byte)1, DATA)),
                CommandResponseResult.ERROR, (int)CommandResponseCode.CRC);
            AssertRefused(LinkCommandType.NscWriteFileDataBlock, Corrupted(Answer(0x8027, 1, 2)), CommandResponseResult.CRC_CHECK_FAILED,
                CommandResponseResult.CRC_CHECK_FAILED);
            AssertRefused(LinkCommandType.NscWriteFileDataBlockFetch, Corrupted(Answer(0x8028, 0, FILE, (byte)2, (byte)1, FILE_CRC)),
                CommandResponseResult.CRC_MISMATCH_AT_SERVER, CommandResponseResult.CRC_MISMATCH_AT_SERVER);
        }

        [Fact]
        public void FailingResultCodesAndAForeignCommandCodeAreReported()
        {
            // Result byte 7 is neither success nor wait; each parser keeps the raw 7 as an int
            // code under its own result type.
            AssertRefused(LinkCommandType.NscGetFileInformation, Frames.Response(0x8025, 7), CommandResponseResult.STATUS_UNKNOWN, 7);
            AssertRefused(LinkCommandType.NscGetFileInformationFetch, Answer(0x8026, 7), CommandResponseResult.CMD_RESP_NACK, 7);
            AssertRefused(LinkCommandType.NscSetFileInformation, Answer(0x8023, 7), CommandResponseResult.MessageRejected, 7);
            // The set formatter expects 0x8023, so an answer coded 0x8024 is refused as an invalid
            // command code.
            AssertRefused(LinkCommandType.NscSetFileInformation, Answer(0x8024, 1, 4), CommandResponseResult.MessageRejected,
                CommandResponseResult.CmdRespInvalidCmdCode);
            AssertRefused(LinkCommandType.NscSetFileInformationFetch, Answer(0x8024, 7), CommandResponseResult.RESULT_TYPE_FAILURE, 7);
            AssertRefused(LinkCommandType.NscReadFileDataBlock, Answer(0x8029, 7), CommandResponseResult.FAIL, 7);
            // A well-formed read answer under the write command's code is refused with code 0.
            AssertRefused(LinkCommandType.NscReadFileDataBlock, Answer(0x8027, 0, FILE, (byte)2, (byte)1, DATA), CommandResponseResult.FAIL, 0);
            // The write request refuses result 0 with nothing after it, reporting FAILED and code
            // 0.
            AssertRefused(LinkCommandType.NscWriteFileDataBlock, Answer(0x8027, 0), CommandResponseResult.FAILED, 0);
            AssertRefused(LinkCommandType.NscWriteFileDataBlockFetch, Answer(0x8028, 7), CommandResponseResult.FAILURE_SPI_RESPONSE_CODE, 7);
            AssertRefused(LinkCommandType.NscApplyFirmware, Frames.Response(0x802A, 7), CommandResponseResult.CommandExecutionFailure, 7);
        }
    }
}
