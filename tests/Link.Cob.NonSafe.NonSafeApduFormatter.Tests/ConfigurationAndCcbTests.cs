/*
 * Tests configuration, snapshot, CCB state, ring network, COBI and manufacturing log commands.
 * Each test builds a formatter, checks the bytes of CreateApdu(GENERAL) and parses canned
 * responses, then checks what is stored in the data provider. A result byte of 1 followed by a
 * wait count is reported as that count × 100, while result 0 is followed by a body. Some commands
 * add CRC32 to requests and responses and others do not. The last two tests corrupt the session,
 * transaction, CRC, result or command code bytes and check, through AssertRejected, the success
 * flag and the stored code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using Xunit;

namespace Link.Cob.NonSafe.NonSafeApduFormatter.Tests
{
    public class ConfigurationAndCcbTests
    {
        /// <summary>
        /// Two different six-byte ids, so a swap of master and redundant fields would fail the
        /// asserts.
        /// </summary>
        private static readonly byte[] UDID_A = { 1, 2, 3, 4, 5, 6 };
        private static readonly byte[] UDID_B = { 9, 8, 7, 6, 5, 4 };

        /// <summary>
        /// Appends the four bytes of CRC.CalculateCRC32 over the whole frame, giving expected
        /// requests as byte arrays.
        /// </summary>
        private static byte[] WithCrc32(byte[] frame)
        {
            return Frames.Concat(frame, BitConverter.GetBytes(CRC.CalculateCRC32(frame)));
        }

        /// <summary>
        /// The reply header differs from the COBI request's 0, 0, 0x02, 0x08 only by bit 0x80 of
        /// the fourth byte; the manufacturing log frames follow the same pattern (0x3C and 0xBC).
        /// </summary>
        private static List<byte> CobiReply(params object[] data)
        {
            List<byte> frame = new List<byte> { 0, 0, 0x02, 0x88 };
            frame.AddRange(Frames.Concat(data));
            return Frames.WithCrc32(frame);
        }

        [Fact]
        public void ApplyConfigurationWaitsThenFetchesTheVersion()
        {
            INonSafeApduFormatter apply = Frames.Formatter(LinkCommandType.NscApplyConfiguration, Frames.Parameters(CcbCommandParameters.FILE_ID, (byte)3));
            // The file id 3 follows the command code 0x002C, with no checksum.
            Assert.Equal(Frames.Request(0x002C, 3), apply.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // Result 1 with a wait of 5 gives PROCESS_INPROGRESS and 500.
            IDataProvider parsed = Frames.Parse(apply, CommandFormationType.GENERAL, Frames.Response(0x802C, 1, 5, 0), out bool ok);
            Assert.True(ok);
            Assert.Equal(500, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
            Assert.Equal(CommandResponseCode.PROCESS_INPROGRESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            INonSafeApduFormatter fetch = Frames.Formatter(LinkCommandType.NscApplyConfigurationFetch, Frames.Parameters());
            Assert.Equal(Frames.Request(0x002D), fetch.CreateApdu(CommandFormationType.GENERAL).ToArray());
            byte[] timeStamp = { 12, 31, 0xE9, 0x07, 23, 59, 58 };
            // Body: a 21-character UTF-16 user name, seven time stamp bytes, a two-byte counter,
            // channel type, channel id and four firmware bytes.
            parsed = Frames.Parse(fetch, CommandFormationType.GENERAL, Frames.Response(0x802D, 0, Encoding.Unicode.GetBytes("config".PadRight(21, '\0')), timeStamp, (byte)7, (byte)0, (byte)2, (byte)9, (byte)1, (byte)2, (byte)3, (byte)4), out ok);
            Assert.True(ok);
            ObjectDetailsForApplyConfig config = (ObjectDetailsForApplyConfig)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal("config", Frames.Text(config.ConfigVersionUserName));
            Assert.Equal(timeStamp, config.ConfigVersionTimeStamp);
            Assert.Equal(new byte[] { 7, 0 }, config.ConfigVersionCounter);
            Assert.Equal(2, config.ConfigVersionChannelType);
            Assert.Equal(9, config.ConfigVersionChannelId);
            Assert.Equal("1.2.3.4", config.ConfigFirmwareVersion);
        }

        [Fact]
        public void DeleteConfigurationReportsTheWait()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.NscAnscDeleteConfiguration, Frames.Parameters());
            Assert.Equal(Frames.Request(0x0032), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // Delete uses code 0x0032; a wait of 7 is reported as 700.
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, Frames.Response(0x8032, 1, 7), out bool ok);
            Assert.True(ok);
            Assert.Equal(CommandResponseCode.PROCESS_INPROGRESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(700, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
        }

        [Fact]
        public void TransferConfigurationWithAndWithoutCcbId()
        {
            // The same command type sends 0x0030 with the CCB id for READ_WITH_CCBID, and 0x0031
            // with no body for READ_WITHOUT_CCBID.
            INonSafeApduFormatter request = Frames.Formatter(LinkCommandType.NscTransferConfig,
                Frames.Parameters(CcbCommandParameters.READEREQTYPE, ReadRequestType.READ_WITH_CCBID, CcbCommandParameters.CCB_ID, 2));
            Assert.Equal(Frames.Request(0x0030, 2), request.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // Here a first byte of 75 is accepted, and the wait of 3 is reported as 300.
            IDataProvider parsed = Frames.Parse(request, CommandFormationType.GENERAL, Frames.Response(0x8030, 75, 3, 0), out bool ok);
            Assert.True(ok);
            Assert.Equal(300, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            INonSafeApduFormatter fetch = Frames.Formatter(LinkCommandType.NscTransferConfig,
                Frames.Parameters(CcbCommandParameters.READEREQTYPE, ReadRequestType.READ_WITHOUT_CCBID));
            Assert.Equal(Frames.Request(0x0031), fetch.CreateApdu(CommandFormationType.GENERAL).ToArray());
            parsed = Frames.Parse(fetch, CommandFormationType.GENERAL, Frames.Response(0x8031, 0), out ok);
            Assert.True(ok);
            Assert.Equal(CommandResponseCode.COMMAND_SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void ReadSystemSnapshotParsesCcbsPsusAndModules()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.NscReadSystemSnapshot, Frames.Parameters());
            // The snapshot request carries 100 as a four-byte int, followed by CRC32.
            Assert.Equal(WithCrc32(Frames.Request(0x002F, BitConverter.GetBytes(100))), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            // Module: id 17, UDID_B, the byte 0x32, then four channel id/state pairs (1,3), (2,4),
            // (3,5), (4,6).
            byte[] module = Frames.Concat(17, UDID_B, 0x32, 1, 3, 2, 4, 3, 5, 4, 6);
            // After result 0 come the master UDID and status 1, the redundant UDID and status 2,
            // redundancy mode 1, then the PSU id 7 with its UDID and status 3, four local PSU
            // id/state pairs with no count byte before them, the module count 1, and the module.
            List<byte> response = Frames.WithCrc32(Frames.Response(0x802F, 0, UDID_A, 1, UDID_B, 2, 1, 7, UDID_A, 3, 10, 1, 11, 2, 12, 3, 13, 4, 1, module));
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.True(ok);
            Assert.Equal(UDID_A, (List<byte>)parsed[CommandResponseDesc.MASTER_CCB_UDID]);
            Assert.Equal((byte)1, parsed[CommandResponseDesc.MASTER_CCB_STATUS]);
            Assert.Equal(UDID_B, (List<byte>)parsed[CommandResponseDesc.REDUNDANT_CCB_UDID]);
            Assert.Equal((byte)2, parsed[CommandResponseDesc.REDUNDANT_CCB_STATUS]);
            Assert.Equal((byte)1, parsed[CommandResponseDesc.CCB_REDUNDANCY_MODE]);
            Assert.Equal((byte)7, parsed[CommandResponseDesc.MASTER_PSU_ID]);
            Assert.Equal(UDID_A, (List<byte>)parsed[CommandResponseDesc.MASTER_PSU_UDID]);
            Assert.Equal((byte)3, parsed[CommandResponseDesc.MASTER_PSU_STATUS]);
            List<LocalPsu> psus = (List<LocalPsu>)parsed[CommandResponseDesc.LOCAL_PSU_LIST];
            Assert.Equal(new byte[] { 10, 11, 12, 13 }, psus.Select(psu => psu.PsuChannelId));
            Assert.Equal(new[] { 1, 2, 3, 4 }, psus.Select(psu => (int)psu.PsuChannelState));
            IoModule ioModule = Assert.Single((List<IoModule>)parsed[CommandResponseDesc.PARSED_DATA]);
            Assert.Equal(17, ioModule.ModuleID);
            Assert.Equal(UDID_B, ioModule.UDID);
            Assert.Equal(2, (int)ioModule.State);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, ioModule.PhysicalChannels.Select(channel => channel.PhysicalChannelID));
            Assert.Equal(new[] { 3, 4, 5, 6 }, ioModule.PhysicalChannels.Select(channel => (int)channel.ChannelState));
        }

        [Fact]
        public void ChangeCcbStateRequestsThenFetchesTheNewState()
        {
            IDataProvider parameters = Frames.Parameters(CcbCommandParameters.OBJECT_TYPE, 1, CcbCommandParameters.OBJECT_IDENTIFIER, 2, CcbCommandParameters.MODULE_STATE, 3);
            INonSafeApduFormatter request = Frames.Formatter(LinkCommandType.NscChangeCcbStateRequest, parameters);
            // Object type, object id and the requested state follow code 0x001A in parameter
            // order.
            Assert.Equal(Frames.Request(0x001A, 1, 2, 3), request.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // A wait of 4 is reported as 400.
            IDataProvider parsed = Frames.Parse(request, CommandFormationType.GENERAL, Frames.Response(0x801A, 1, 4), out bool ok);
            Assert.True(ok);
            Assert.Equal(400, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            INonSafeApduFormatter fetch = Frames.Formatter(LinkCommandType.NscChangeCcbStateFetch, Frames.Parameters());
            Assert.Equal(Frames.Request(0x0022), fetch.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // The fetch body is object type, object id and the new state 5.
            parsed = Frames.Parse(fetch, CommandFormationType.GENERAL, Frames.Response(0x8022, 0, 1, 2, 5), out ok);
            Assert.True(ok);
            ObjectDetailsAfterChangeState state = (ObjectDetailsAfterChangeState)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(new byte[] { 1, 2, 5 }, new[] { state.ObjectType, state.ObjectId, state.State });
        }

        [Fact]
        public void FetchCcbDetailStatusReadsBothUdids()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.NscFetchCcbDetailStatus, Frames.Parameters());
            // Code 0x000B is a parameter read: count 2, then ids 4 and 5.
            Assert.Equal(WithCrc32(Frames.Request(0x000B, 2, 4, 5)), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // The reply echoes count 2, then id 4 with UDID_A and id 5 with UDID_B.
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, Frames.WithCrc32(Frames.Response(0x800B, 0, 2, 4, UDID_A, 5, UDID_B)), out bool ok);
            Assert.True(ok);
            Ccb ccb = (Ccb)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(UDID_A, ccb.MasterCcbUdId);
            Assert.Equal(UDID_B, ccb.RedundantCcbUdId);
        }

        [Fact]
        public void RingNetworkStatusPollAndPlainRead()
        {
            INonSafeApduFormatter poll = Frames.Formatter(LinkCommandType.NscRingNetworkStatus, Frames.Parameters(CcbCommandParameters.RING_INIT_POLL_COMMAND, true));
            // A poll reads ids 19, 20 and 21, while a plain read asks only for id 22.
            Assert.Equal(WithCrc32(Frames.Request(0x000B, 3, 19, 20, 21)), poll.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // Id 19 value 2 decodes to INTIALIZED, id 20 gives the module count 5, and id 21 gives
            // the foreign module UDID; these are stored under string keys.
            IDataProvider parsed = Frames.Parse(poll, CommandFormationType.GENERAL, Frames.WithCrc32(Frames.Response(0x800B, 0, 3, 19, 2, 20, 5, 21, UDID_B)), out bool ok);
            Assert.True(ok);
            Assert.Equal(Link.Cob.LinkInterfaces.RingNetworkStatus.INTIALIZED, parsed["RingNetworkStatus"]);
            Assert.Equal((byte)5, parsed["InitializedModuleCount"]);
            Assert.Equal(UDID_B, (List<byte>)parsed["ForeignModuleId"]);

            INonSafeApduFormatter read = Frames.Formatter(LinkCommandType.NscRingNetworkStatus, Frames.Parameters(CcbCommandParameters.RING_INIT_POLL_COMMAND, false));
            Assert.Equal(WithCrc32(Frames.Request(0x000B, 1, 22)), read.CreateApdu(CommandFormationType.GENERAL).ToArray());
            parsed = Frames.Parse(read, CommandFormationType.GENERAL, Frames.WithCrc32(Frames.Response(0x800B, 0, 1, 22, 3)), out ok);
            Assert.True(ok);
            Assert.Equal(Link.Cob.LinkInterfaces.RingNetworkStatus.NORMAL, parsed["RingNetworkStatus"]);
            // Result 5 fails the parse and is stored as the response code.
            parsed = Frames.Parse(read, CommandFormationType.GENERAL, Frames.WithCrc32(Frames.Response(0x800B, 5, 1, 22, 3)), out ok);
            Assert.False(ok);
            Assert.Equal(5, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void RingNetworkInitAndContinue()
        {
            INonSafeApduFormatter init = Frames.Formatter(LinkCommandType.NscRingNetworkInit, Frames.Parameters());
            // Init sends one 0 byte after code 0x000A, and CMD_NAME records RING_NETWORK_INIT.
            Assert.Equal(Frames.Request(0x000A, 0), init.CreateApdu(CommandFormationType.GENERAL).ToArray());
            IDataProvider parsed = Frames.Parse(init, CommandFormationType.GENERAL, Frames.Response(0x800A, 0), out bool ok);
            Assert.True(ok);
            Assert.Equal(LinkCommandType.RING_NETWORK_INIT, parsed[CommandResponseDesc.CMD_NAME]);

            INonSafeApduFormatter next = Frames.Formatter(LinkCommandType.NscRingNetwork, Frames.Parameters(CcbCommandParameters.RING_CONTINUE_OPTION, 2));
            // Continue sends the option 2 after code 0x0037.
            Assert.Equal(Frames.Request(0x0037, 2), next.CreateApdu(CommandFormationType.GENERAL).ToArray());
            parsed = Frames.Parse(next, CommandFormationType.GENERAL, Frames.Response(0x8037, 0), out ok);
            Assert.True(ok);
            Assert.Equal(LinkCommandType.RING_CONT, parsed[CommandResponseDesc.CMD_NAME]);
        }

        [Fact]
        public void CobiCcbReadsStatesFirmwareAndRingFaults()
        {
            List<int> ids = new List<int> { 1, 2, 15, 19, 20, 22, 23 };
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.NscCobiCcbMessage,
                Frames.Parameters(CcbCommandParameters.PARAMETER_COUNT, ids.Count, CcbCommandParameters.PARAMETER_IDs, ids));
            // COBI frame: session 0, transaction 0, 0x02, 0x08, count 7, the seven ids, then
            // CRC32.
            Assert.Equal(WithCrc32(Frames.Concat(0, 0, 0x02, 0x08, 7, 1, 2, 15, 19, 20, 22, 23)), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            // Ids 1 and 2 carry four bytes each, and the other ids one byte each; id 1's bytes
            // supply the state and the five flags asserted below.
            List<byte> response = CobiReply(0, 7, 1, new byte[] { 0x23, 0x0B, 0, 0 }, 2, new byte[] { 4, 3, 2, 1 }, 15, 6, 19, 11, 20, 12, 22, 1, 23, 2);
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.True(ok);
            Ccb ccb = (Ccb)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(3, (int)ccb.State);
            Assert.Equal(ActiveCcb.REDUNDANT, ccb.CurrentlyActiveCcb);
            Assert.Equal(BooleanResponseCodes.TRUE, ccb.RingAInterrupted);
            Assert.Equal(BooleanResponseCodes.TRUE, ccb.RingBInterrupted);
            Assert.Equal(BooleanResponseCodes.TRUE, ccb.FirmwareMismatch);
            Assert.Equal(BooleanResponseCodes.False, ccb.NewIoModuleDetected);
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, ccb.MasterCcbFirmwareVersion);
            Assert.Equal(6, (int)ccb.MasterCcbCurrentState);
            // Ids 19 and 20 give the ring A and B fault locations, and ids 22 and 23 give the
            // fault ring ids.
            Assert.Equal(new byte[] { 11, 12 }, new[] { ccb.RingAFaultLocation, ccb.RingBFaultLocation });
            Assert.Equal(new[] { 1, 2 }, new[] { (int)ccb.RingFault1RingID, (int)ccb.RingFault2RingID });
        }

        [Fact]
        public void ManufacturingLogIsReadAndReset()
        {
            MfgGetCcbLogRequest read = new MfgGetCcbLogRequest();
            // The log request has no checksum.
            Assert.Equal(new byte[] { 0, 0, 0x05, 0x3C }, read.CreateApdu(CommandFormationType.GENERAL).ToArray());
            IDataProvider parsed = new DataProvider();
            // After result 0 comes a two-byte length read high byte first (0, 3 gives 3), then
            // that many data bytes.
            Assert.True(read.ParseResponseApdu(CommandFormationType.GENERAL, new List<byte> { 0, 0, 0x05, 0xBC, 0, 3, 0, 0xA1, 0xA2, 0xA3 }, ref parsed));
            Assert.Equal((short)3, parsed[CommandResponseDesc.DATA_LENGTH]);
            Assert.Equal(new byte[] { 0xA1, 0xA2, 0xA3 }, (byte[])parsed[CommandResponseDesc.FILE_DATA_BYTES]);

            MfgResetCcbLog reset = new MfgResetCcbLog();
            Assert.Equal(new byte[] { 0, 0, 0x04, 0x3C }, reset.CreateApdu(CommandFormationType.GENERAL).ToArray());
            parsed = new DataProvider();
            Assert.True(reset.ParseResponseApdu(CommandFormationType.GENERAL, new List<byte> { 0, 0, 0x04, 0xBC, 0 }, ref parsed));
            Assert.Equal(true, parsed[CommandResponseDesc.PARSED_DATA]);
            parsed = new DataProvider();
            // Reset returns false and stores false when the result byte is 1.
            Assert.False(reset.ParseResponseApdu(CommandFormationType.GENERAL, new List<byte> { 0, 0, 0x04, 0xBC, 1 }, ref parsed));
            Assert.Equal(false, parsed[CommandResponseDesc.PARSED_DATA]);
        }

        /// <summary>
        /// Builds the request before parsing, as every exchange here does, then checks only the
        /// success flag and the stored response code.
        /// </summary>
        private static void AssertRejected(LinkCommandType command, IDataProvider parameters, List<byte> response, bool expectedOk, object expectedCode)
        {
            INonSafeApduFormatter formatter = Frames.Formatter(command, parameters);
            formatter.CreateApdu(CommandFormationType.GENERAL);
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.Equal(expectedOk, ok);
            Assert.Equal(expectedCode, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void CrcSessionAndTransactionChecksGiveTheCodesResults()
        {
            IDataProvider poll = Frames.Parameters(CcbCommandParameters.RING_INIT_POLL_COMMAND, true);
            List<byte> badCrc = Frames.WithCrc32(Frames.Response(0x800B, 0, 1, 1, 2));
            // Inverting the last CRC byte invalidates the checksum.
            badCrc[badCrc.Count - 1] ^= 0xFF;
            AssertRejected(LinkCommandType.NscRingNetworkStatus, poll, badCrc, false, CommandResponseResult.eCrcMismatch);
            // The same corrupted frame gives detail status a true result with UnidentifiedResponse
            // as its code.
            AssertRejected(LinkCommandType.NscFetchCcbDetailStatus, Frames.Parameters(), badCrc, true, (int)CommandResponseCode.UnidentifiedResponse);

            List<byte> otherSession = Frames.Response(0x8032, 1, 7);
            // Byte 0 is the session id and byte 1 the transaction id; changing either one gives
            // the matching mismatch result.
            otherSession[0]++;
            AssertRejected(LinkCommandType.NscAnscDeleteConfiguration, Frames.Parameters(), otherSession, false, CommandResponseResult.eSessionIdMismatch);
            List<byte> otherTransaction = Frames.Response(0x8022, 0, 1, 2, 5);
            otherTransaction[1]++;
            AssertRejected(LinkCommandType.NscChangeCcbStateFetch, Frames.Parameters(), otherTransaction, false, CommandResponseResult.eTransactionIdMismatch);

            List<int> ids = new List<int> { 6 };
            List<byte> badCobi = CobiReply(0, 1, 6, 2);
            badCobi[badCobi.Count - 1] ^= 0xFF;
            // A COBI reply with a bad checksum is rejected with FAILURE as its code.
            AssertRejected(LinkCommandType.NscCobiCcbMessage, Frames.Parameters(CcbCommandParameters.PARAMETER_COUNT, 1, CcbCommandParameters.PARAMETER_IDs, ids), badCobi, false, CommandResponseCode.FAILURE);
        }

        [Fact]
        public void FailingResultsAndOtherCommandCodesGiveTheCodesResults()
        {
            AssertRejected(LinkCommandType.NscApplyConfiguration, Frames.Parameters(CcbCommandParameters.FILE_ID, 3), Frames.Response(0x802C, 6), false, 6);
            AssertRejected(LinkCommandType.NscApplyConfigurationFetch, Frames.Parameters(), Frames.Response(0x802D, 6), false, 6);
            // Delete expects result 1 with a wait, so result 0 fails and 0 is stored.
            AssertRejected(LinkCommandType.NscAnscDeleteConfiguration, Frames.Parameters(), Frames.Response(0x8032, 0), false, 0);
            AssertRejected(LinkCommandType.NscTransferConfig, Frames.Parameters(CcbCommandParameters.READEREQTYPE, ReadRequestType.READ_WITH_CCBID, CcbCommandParameters.CCB_ID, 2), Frames.Response(0x8030, 6), false, 6);
            AssertRejected(LinkCommandType.NscReadSystemSnapshot, Frames.Parameters(), Frames.WithCrc32(Frames.Response(0x802F, 6)), false, 6);
            // Change state request also expects a wait, so result 0 fails.
            AssertRejected(LinkCommandType.NscChangeCcbStateRequest, Frames.Parameters(), Frames.Response(0x801A, 0), false, 0);
            AssertRejected(LinkCommandType.NscChangeCcbStateFetch, Frames.Parameters(), Frames.Response(0x8022, 6), false, 6);
            AssertRejected(LinkCommandType.NscFetchCcbDetailStatus, Frames.Parameters(), Frames.WithCrc32(Frames.Response(0x800B, 6)), true, 6);
            AssertRejected(LinkCommandType.NscRingNetworkStatus, Frames.Parameters(CcbCommandParameters.RING_INIT_POLL_COMMAND, true), Frames.WithCrc32(Frames.Response(0x800B, 6)), false, 6);
            AssertRejected(LinkCommandType.NscRingNetworkInit, Frames.Parameters(), Frames.Response(0x800A, 6), false, 6);
            // An init parsing a response with the continue code 0x8037 fails with
            // COMMAND_CODE_DID_NOT_MATCH.
            AssertRejected(LinkCommandType.NscRingNetworkInit, Frames.Parameters(), Frames.Response(0x8037, 0), false, CommandResponseResult.COMMAND_CODE_DID_NOT_MATCH);
            // A COBI reply with result 6 parses as true with FAILURE as its code.
            AssertRejected(LinkCommandType.NscCobiCcbMessage, Frames.Parameters(CcbCommandParameters.PARAMETER_COUNT, 1, CcbCommandParameters.PARAMETER_IDs, new List<int> { 6 }), CobiReply(6), true, CommandResponseCode.FAILURE);

            IDataProvider parsed = new DataProvider();
            Assert.False(new MfgGetCcbLogRequest().ParseResponseApdu(CommandFormationType.GENERAL, new List<byte> { 0, 0, 0x05, 0xBC, 6 }, ref parsed));
            Assert.Equal(6, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            parsed = new DataProvider();
            // Reset given the get-log reply code 0x05, 0xBC fails with CMD_COMM_CMDCODE_FAILURE.
            Assert.False(new MfgResetCcbLog().ParseResponseApdu(CommandFormationType.GENERAL, new List<byte> { 0, 0, 0x05, 0xBC, 0 }, ref parsed));
            Assert.Equal(CommandResponseResult.CMD_COMM_CMDCODE_FAILURE, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }
    }
}
