/*
 * Tests the module and channel commands of the non-safe APDU formatter. Each test builds a
 * formatter from Frames.Parameters, compares its request with an expected frame, then parses
 * hand-built responses and checks decoded lists or objects, wait delays and response codes. Frames
 * get a CRC32 trailer only where the command uses one, and ids that the other side writes back are
 * built with Scrambled. The last tests cover empty lists, a broken CRC or session byte, and a
 * failing result byte for every command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.NonSafeApduFormatter.NscUtility;
using Link.Cob.NonSafe.Utility;
using Xunit;

namespace Link.Cob.NonSafe.NonSafeApduFormatter.Tests
{
    public class ModuleAndChannelTests
    {
        private static readonly byte[] UDID_A = { 1, 2, 3, 4, 5, 6 };
        private static readonly byte[] UDID_B = { 0x11, 0x12, 0x13, 0x14, 0x15, 0x16 };

        /// <summary>
        /// Joins the parts first, so the CRC32 covers the command header and body together.
        /// </summary>
        private static byte[] Crc32(params object[] parts)
        {
            return Frames.WithCrc32(Frames.Concat(parts).ToList()).ToArray();
        }

        /// <summary>The bytes as the NSC sends written ids back: inverted, in reverse order.</summary>
        private static byte[] Scrambled(params object[] parts)
        {
            // Reverses the bytes and inverts each one: Scrambled(6, 3, 13) gives 0xF2, 0xFC, 0xF9,
            // and the parsers must undo both steps.
            return Frames.Concat(parts).Reverse().Select(value => (byte)(value ^ 0xFF)).ToArray();
        }

        /// <summary>
        /// The request goes out through the out parameter and the formatter is returned for
        /// parsing.
        /// </summary>
        private static INonSafeApduFormatter Formatter(LinkCommandType command, out List<byte> request, params object[] keysAndValues)
        {
            INonSafeApduFormatter formatter = Frames.Formatter(command, Frames.Parameters(keysAndValues));
            request = formatter.CreateApdu(CommandFormationType.GENERAL);
            return formatter;
        }

        /// <summary>
        /// The provider is returned whether or not parsing succeeded, so failure codes can be
        /// checked.
        /// </summary>
        private static IDataProvider Parse(INonSafeApduFormatter formatter, List<byte> response, bool expected)
        {
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.Equal(expected, ok);
            return parsed;
        }

        [Fact]
        public void FetchModulesListsIdUdidAndState()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscFetchModules, out List<byte> request);
            Assert.Equal(Crc32(Frames.Request(0x000C)), request.ToArray());

            // After result 0 come a count of 2, then for each module its id, six UDID bytes and a
            // state byte.
            IDataProvider parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x800C, 0, 2, 5, UDID_A, 1, 9, UDID_B, 3)), true);
            List<IoModule> modules = (List<IoModule>)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(new[] { 5, 9 }, modules.Select(module => module.ModuleID));
            Assert.Equal(UDID_B, modules[1].UDID);
            // State bytes are cast straight to ModuleState.
            Assert.Equal(new[] { (ModuleState)1, (ModuleState)3 }, modules.Select(module => module.State));
            // Each command marks success with its own code; this one uses ACTION_COMPLETED.
            Assert.Equal(CommandResponseCode.ACTION_COMPLETED, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void ModuleFreeListListsIdsAndFlagsAnEmptyList()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.ModuleIDFreeList, out List<byte> request);
            // Neither the free-list request nor its response carries a CRC.
            Assert.Equal(Frames.Request(0x000D), request.ToArray());

            // Result 0, count 3, then one byte per id.
            IDataProvider parsed = Parse(formatter, Frames.Response(0x800D, 0, 3, 4, 7, 9), true);
            Assert.Equal(new List<int> { 4, 7, 9 }, parsed[CommandResponseDesc.PARSED_DATA]);
            Assert.Equal(CommandResponseCode.CMD_SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            // A count of 0 still parses successfully, giving an empty list and a result type
            // saying no free module exists.
            parsed = Parse(formatter, Frames.Response(0x800D, 0, 0), true);
            Assert.Empty((List<int>)parsed[CommandResponseDesc.PARSED_DATA]);
            Assert.Equal(CommandResponseResult.CMD_RESP_NO_FREE_MODULE_EXIST, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
        }

        [Fact]
        public void GetForeignModuleListListsUdids()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscGetForeignModuleList, out List<byte> request);
            Assert.Equal(Crc32(Frames.Request(0x0038)), request.ToArray());

            // After count 2 each entry is only a six-byte UDID, parsed as a list of byte lists.
            IDataProvider parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x8038, 0, 2, UDID_A, UDID_B)), true);
            List<List<byte>> udids = (List<List<byte>>)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(new[] { UDID_A, UDID_B }, udids.Select(udid => udid.ToArray()));
            Assert.Equal(CommandResponseCode.CMD_SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void ModuleIdAssignmentDecodesTheWrittenIdsThenFetches()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscModuleIDAssignmentRequest, out List<byte> request,
                CcbCommandParameters.MODULE_UDID, UDID_A.ToList(), CcbCommandParameters.MODULE_ID, 5);
            // The body is the UDID and then the module id, both taken from the parameters,
            // followed by a CRC32.
            Assert.Equal(Crc32(Frames.Request(0x000E), UDID_A, 5), request.ToArray());

            // The answer holds the written UDID and id reversed and inverted, which the parser
            // must turn back into UDID_B and 9.
            IDataProvider parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x800E, 0, Scrambled(UDID_B, 9))), true);
            ModuleDetails details = (ModuleDetails)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(UDID_B, details.UDID);
            Assert.Equal(9, details.ID);
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            formatter = Formatter(LinkCommandType.NscModuleIDAssignmentFetch, out request);
            // The assignment fetch has no body and no CRC.
            Assert.Equal(Frames.Request(0x000F), request.ToArray());
            parsed = Parse(formatter, Frames.Response(0x800F, 0), true);
            Assert.Equal(CommandResponseCode.PROCESS_COMPLETE, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void SendChannelParamsConfirmWaitsOrSucceedsThenFetches()
        {
            // DATA travels as a single byte after the command code.
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscModuleIDConfirm, out List<byte> request, CcbCommandParameters.DATA, 1);
            Assert.Equal(Crc32(Frames.Request(0x0039), 1), request.ToArray());

            // Result 1 with count 3 means wait: the code is RETRY_REQUIRED and the delay 300,
            // while result 0 below means success.
            IDataProvider parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x8039, 1, 3)), true);
            Assert.Equal(CommandResponseCode.RETRY_REQUIRED, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(300, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
            parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x8039, 0)), true);
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            formatter = Formatter(LinkCommandType.NscModuleIDConfirmFetch, out request);
            // The confirm fetch uses command code 0x0009 and answers ACK.
            Assert.Equal(Frames.Request(0x0009), request.ToArray());
            parsed = Parse(formatter, Frames.Response(0x8009, 0), true);
            Assert.Equal(CommandResponseCode.ACK, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void ModuleIdWriteConfirmWaitsOrSucceeds()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscSendModuleIDConfirm, out List<byte> request, CcbCommandParameters.DATA, 1);
            Assert.Equal(Crc32(Frames.Request(0x003B), 1), request.ToArray());

            // This command reports a wait as Pending, and count 4 gives a delay of 400.
            IDataProvider parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x803B, 1, 4)), true);
            Assert.Equal(CommandResponseCode.Pending, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(400, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
            parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x803B, 0)), true);
            Assert.Equal(CommandResponseCode.Success, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void RemoveModuleRequestsThenFetchesTheRemovedModule()
        {
            // READEREQTYPE selects the frame; Request sends command 27 with the UDID and module id
            // and no CRC.
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscAnscRemoveModule, out List<byte> request,
                CcbCommandParameters.READEREQTYPE, ReadRequestType.Request, CcbCommandParameters.MODULE_UDID, UDID_A.ToList(), CcbCommandParameters.MODULE_ID, 5);
            Assert.Equal(Frames.Concat(Frames.Request(27), UDID_A, 5), request.ToArray());
            // Waiting and finished both report SUCCESS; only the delay tells them apart, 200 for
            // count 2 and 0 for result 0.
            IDataProvider parsed = Parse(formatter, Frames.Response(0x801B, 1, 2), true);
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(200, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
            parsed = Parse(formatter, Frames.Response(0x801B, 0), true);
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(0, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            formatter = Formatter(LinkCommandType.NscAnscRemoveModule, out request,
                CcbCommandParameters.READEREQTYPE, ReadRequestType.Fetch, CcbCommandParameters.MODULE_ID, 5);
            // Fetch sends command 28 with no body.
            Assert.Equal(Frames.Request(28), request.ToArray());
            // The answer carries only the UDID, so ModuleID 5 comes from the MODULE_ID parameter,
            // not from the frame.
            parsed = Parse(formatter, Frames.Response(0x801C, 0, UDID_B), true);
            ObjectDetailsForRemoveChannel removed = (ObjectDetailsForRemoveChannel)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(UDID_B, removed.ModuleUdId);
            Assert.Equal(5, removed.ModuleID);
            Assert.Equal(0, removed.ResponseResult);
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void ReplaceModuleWritesThenReadsAndListsCompatibleModules()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscAnscReplaceModule, out List<byte> request,
                CcbCommandParameters.READEREQTYPE, ReadRequestType.SPI_WRITE, CcbCommandParameters.OLD_MODULE_UDID, UDID_A.ToList(),
                CcbCommandParameters.NEW_MODULE_UDID, UDID_B.ToList(), CcbCommandParameters.MODULE_ID, 5);
            // SPI_WRITE sends command 29 with the old UDID, new UDID and module id; the wait count
            // 3 below gives 300.
            Assert.Equal(Frames.Concat(Frames.Request(29), UDID_A, UDID_B, 5), request.ToArray());
            IDataProvider parsed = Parse(formatter, Frames.Response(0x801D, 1, 3), true);
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(300, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            formatter = Formatter(LinkCommandType.NscAnscReplaceModule, out request, CcbCommandParameters.READEREQTYPE, ReadRequestType.SPI_READ);
            Assert.Equal(Frames.Request(30), request.ToArray());
            // SPI_READ sends command 30; its answer is the current UDID, the new UDID, then the
            // module id.
            parsed = Parse(formatter, Frames.Response(0x801E, 0, UDID_B, UDID_A, 7), true);
            ObjectDetailsForReplaceModule replaced = (ObjectDetailsForReplaceModule)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(UDID_B, replaced.CurrentModuleUdId);
            Assert.Equal(UDID_A, replaced.NewModuleUdID);
            Assert.Equal(7, replaced.ModuleID);
            Assert.Equal(0, replaced.ResponseResult);

            // The UDID to match is the only body byte group, and the answer is a count followed by
            // six-byte UDIDs.
            formatter = Formatter(LinkCommandType.NscGetAvailableModuleList, out request, CcbCommandParameters.MODULE_UDID, UDID_A.ToList());
            Assert.Equal(Frames.Concat(Frames.Request(0x005B), UDID_A), request.ToArray());
            parsed = Parse(formatter, Frames.Response(0x805B, 0, 2, UDID_B, UDID_A), true);
            List<IoModule> compatible = (List<IoModule>)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(new[] { UDID_B, UDID_A }, compatible.Select(module => module.UDID.ToArray()));
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void ChannelFreeListListsNonZeroIds()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.ChannelIDFreeList, out List<byte> request, CcbCommandParameters.OBJECT_TYPE, 3);
            // The request ends in a CRC32, but the answer is parsed without one.
            Assert.Equal(Crc32(Frames.Request(0x0011), 3), request.ToArray());

            // Count 3 includes the zero id, which the parser drops, leaving 12 and 14.
            IDataProvider parsed = Parse(formatter, Frames.Response(0x8011, 0, 3, 12, 0, 14), true);
            Assert.Equal(new List<int> { 12, 14 }, parsed[CommandResponseDesc.PARSED_DATA]);
            Assert.Equal(CommandResponseCode.PROCESS_COMPLETE, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void ChannelIdWriteDecodesTheWrittenIdsThenFetchesAndConfirms()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscChannelIDWriteRequest, out List<byte> request,
                CcbCommandParameters.MODULE_ID, 5, CcbCommandParameters.CHANNEL_ID, 12, CcbCommandParameters.CHANNEL_NUMBER, 2);
            // Body order is module id 5, channel number 2, channel id 12, which differs from the
            // order the parameters were given in.
            Assert.Equal(Crc32(Frames.Request(18), 5, 2, 12), request.ToArray());
            // The answer is the module id, channel number and channel id scrambled, which the
            // parser decodes back to 6, 3 and 13.
            IDataProvider parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x8012, 0, Scrambled(6, 3, 13))), true);
            ModuleDetailsForChannel channel = (ModuleDetailsForChannel)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(new byte[] { 6, 3, 13 }, new[] { channel.ModuleId, channel.ChannelNumber, channel.ChannelId });
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            formatter = Formatter(LinkCommandType.NscChannelIDFetch, out request);
            Assert.Equal(Frames.Request(19), request.ToArray());
            parsed = Parse(formatter, Frames.Response(0x8013, 0), true);
            Assert.Equal(CommandResponseCode.CMD_SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            formatter = Formatter(LinkCommandType.NscChannelIDWriteRequestReply, out request, CcbCommandParameters.DATA, 1);
            // The reply confirm sends DATA with a CRC32 and answers Pending with delay 200 or
            // Success.
            Assert.Equal(Crc32(Frames.Request(0x003A), 1), request.ToArray());
            parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x803A, 1, 2)), true);
            Assert.Equal(CommandResponseCode.Pending, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(200, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
            parsed = Parse(formatter, Frames.WithCrc32(Frames.Response(0x803A, 0)), true);
            Assert.Equal(CommandResponseCode.Success, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void RemoveChannelActionWaitsOrListsIdsThenStatusReportsTheChannel()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscAnscRemoveChannel, out List<byte> request,
                CcbCommandParameters.READEREQTYPE, ReadRequestType.ChannelActionRequest, CcbCommandParameters.MODULE_UDID, UDID_A.ToList(),
                CcbCommandParameters.MODULE_ID, 5, CcbCommandParameters.OBJECT_IDENTIFIER, 12);
            // ChannelActionRequest sends command 31 with the UDID, module id and object identifier
            // and no CRC.
            Assert.Equal(Frames.Concat(Frames.Request(31), UDID_A, 5, 12), request.ToArray());
            IDataProvider parsed = Parse(formatter, Frames.Response(0x801F, 1, 2), true);
            // NO_ERROR is reported both while waiting and when done; only the delay differs.
            Assert.Equal(CommandResponseCode.NO_ERROR, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(200, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);
            parsed = Parse(formatter, Frames.Response(0x801F, 0), true);
            Assert.Equal(CommandResponseCode.NO_ERROR, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(0, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            int listMultiple = (int)EnumApduResults.LIST_MULTIPLE;
            // LIST_MULTIPLE as result byte introduces two count-prefixed id lists, 2 ids (5, 6)
            // then 3 ids (12, 13, 14); parsing succeeds and the code is that result value.
            parsed = Parse(formatter, Frames.Response(0x801F, listMultiple, 2, 5, 6, 3, 12, 13, 14), true);
            List<List<int>> ids = (List<List<int>>)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(new[] { 5, 6 }, ids[0]);
            Assert.Equal(new[] { 12, 13, 14 }, ids[1]);
            Assert.Equal(listMultiple, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            formatter = Formatter(LinkCommandType.NscAnscRemoveChannel, out request, CcbCommandParameters.READEREQTYPE, ReadRequestType.ChannelStatusRequest);
            // ChannelStatusRequest sends command 32; its answer is the UDID, module id 9 and
            // channel id 21.
            Assert.Equal(Frames.Request(32), request.ToArray());
            parsed = Parse(formatter, Frames.Response(0x8020, 0, UDID_B, 9, 21), true);
            ObjectDetailsForRemoveChannel removed = (ObjectDetailsForRemoveChannel)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(UDID_B, removed.ModuleUdId);
            Assert.Equal(9, removed.ModuleID);
            Assert.Equal(21, removed.ChannelID);
            Assert.Equal(CommandResponseCode.NO_ERROR, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void GetCneChannelsOfInputChannelListsChannels()
        {
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscGetCneChannelsOfInputChannel, out List<byte> request,
                CcbCommandParameters.OBJECT_TYPE, 3, CcbCommandParameters.OBJECT_IDENTIFIER, 12);
            // The body is the object type and id, with no CRC.
            Assert.Equal(Frames.Concat(Frames.Request(0x0034), 3, 12), request.ToArray());

            IDataProvider parsed = Parse(formatter, Frames.Response(0x8034, 0, 2, 20, 21), true);
            Assert.Equal(new List<int> { 20, 21 }, parsed[CommandResponseDesc.PARSED_DATA]);
            // This parser reports success through the result type rather than the response code.
            Assert.Equal(CommandResponseResult.SUCCESS, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
        }

        [Theory]
        [InlineData(true, 51)]
        [InlineData(false, 33)]
        public void EnabledChannelsListsInputAndOutputChannels(bool fromCneScreen, int commandCode)
        {
            // With IS_FROM_CNE_SCREEN set the command is 51; without the key it is 33, and the
            // answer code adds the top bit, 33 | 0x8000 = 0x8021.
            object[] keys = fromCneScreen ? new object[] { CcbCommandParameters.IS_FROM_CNE_SCREEN, true } : new object[0];
            INonSafeApduFormatter formatter = Formatter(LinkCommandType.NscReadModuleEnabledChannels, out List<byte> request, keys);
            Assert.Equal(Crc32(Frames.Request((ushort)commandCode)), request.ToArray());

            // After result 0 come 2 input channels, each an id and a two-byte little-endian type
            // (7, 0 gives 7; 0x08, 0x01 gives 0x108), then 1 output channel, id 20 with type 9.
            List<byte> response = Frames.WithCrc32(Frames.Response((ushort)(commandCode | 0x8000), 0, 2, 12, 7, 0, 13, 0x08, 0x01, 1, 20, 9, 0));
            EnabledChannelList channels = (EnabledChannelList)Parse(formatter, response, true)[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(new byte[] { 12, 13 }, channels.InputChannels.Select(channel => channel.ChannelID));
            Assert.Equal(new[] { (ModuleType)7, (ModuleType)0x108 }, channels.InputChannels.Select(channel => channel.ChannelType));
            Assert.Equal(20, channels.OutputChannels.Single().ChannelID);
            Assert.Equal((ModuleType)9, channels.OutputChannels.Single().ChannelType);
        }

        [Fact]
        public void EmptyListsAreReportedAsEachParserSays()
        {
            // Empty lists are handled per command: an empty module fetch fails with NoDataReceived
            // in the code key, while the others below succeed and report it through the result
            // type or an empty list.
            IDataProvider parsed = Parse(Formatter(LinkCommandType.NscFetchModules, out _), Frames.WithCrc32(Frames.Response(0x800C, 0, 0)), false);
            Assert.Equal(CommandResponseResult.NoDataReceived, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            parsed = Parse(Formatter(LinkCommandType.NscGetForeignModuleList, out _), Frames.WithCrc32(Frames.Response(0x8038, 0, 0)), true);
            Assert.Equal(CommandResponseResult.CMD_RESP_NO_FOREIGN_MODULE_EXIST, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);

            parsed = Parse(Formatter(LinkCommandType.ChannelIDFreeList, out _, CcbCommandParameters.OBJECT_TYPE, 3), Frames.Response(0x8011, 0, 0), true);
            Assert.Equal(CommandResponseResult.CmdRespNoData, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);

            parsed = Parse(Formatter(LinkCommandType.NscGetAvailableModuleList, out _, CcbCommandParameters.MODULE_UDID, UDID_A.ToList()), Frames.Response(0x805B, 0, 0), true);
            Assert.Equal(CommandResponseCode.SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Empty((List<IoModule>)parsed[CommandResponseDesc.PARSED_DATA]);
        }

        [Fact]
        public void WrongCrcOrSessionIsRejected()
        {
            List<byte> corrupted = Frames.WithCrc32(Frames.Response(0x800C, 0, 1, 5, UDID_A, 1));
            // Index 5 is the count byte after session, transaction, the two code bytes and the
            // result byte; inverting it breaks the CRC while the frame keeps its length.
            corrupted[5] ^= 0xFF;
            IDataProvider parsed = Parse(Formatter(LinkCommandType.NscFetchModules, out _), corrupted, false);
            Assert.Equal(CommandResponseResult.eCrcMismatch, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(CommandResponseResult.eCrcReceived, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);

            List<byte> otherSession = Frames.Response(0x800D, 0, 1, 4);
            // Bumping the first byte makes it differ from the SESSION parameter.
            otherSession[0] = Frames.SESSION + 1;
            parsed = Parse(Formatter(LinkCommandType.ModuleIDFreeList, out _), otherSession, false);
            Assert.Equal(CommandResponseResult.eSessionIdMismatch, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            otherSession = Frames.Response(0x8013, 0);
            otherSession[0] = Frames.SESSION + 1;
            parsed = Parse(Formatter(LinkCommandType.NscChannelIDFetch, out _), otherSession, false);
            // The channel-id fetch reports this session mismatch under CMD_APDU_CRC_ERR, so each
            // parser's code has to be checked on its own.
            Assert.Equal(CommandResponseCode.CMD_APDU_CRC_ERR, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void FailingResultCodeIsReportedAndFails()
        {
            // Result byte 5 is neither success nor wait, so every parser must fail and keep the
            // raw 5 as an int code.
            const byte FAILED = 0x05;
            // Each response has a CRC32 trailer exactly where that command's parser checks one.
            List<(INonSafeApduFormatter, List<byte>)> cases = new List<(INonSafeApduFormatter, List<byte>)>
            {
                (Formatter(LinkCommandType.NscFetchModules, out _), Frames.WithCrc32(Frames.Response(0x800C, FAILED))),
                (Formatter(LinkCommandType.ModuleIDFreeList, out _), Frames.Response(0x800D, FAILED)),
                (Formatter(LinkCommandType.NscGetForeignModuleList, out _), Frames.WithCrc32(Frames.Response(0x8038, FAILED))),
                (Formatter(LinkCommandType.NscModuleIDAssignmentRequest, out _, CcbCommandParameters.MODULE_UDID, UDID_A.ToList()), Frames.WithCrc32(Frames.Response(0x800E, FAILED))),
                (Formatter(LinkCommandType.NscModuleIDAssignmentFetch, out _), Frames.Response(0x800F, FAILED)),
                (Formatter(LinkCommandType.NscModuleIDConfirm, out _), Frames.WithCrc32(Frames.Response(0x8039, FAILED))),
                (Formatter(LinkCommandType.NscModuleIDConfirmFetch, out _), Frames.Response(0x8009, FAILED)),
                (Formatter(LinkCommandType.NscSendModuleIDConfirm, out _), Frames.WithCrc32(Frames.Response(0x803B, FAILED))),
                (Formatter(LinkCommandType.NscAnscRemoveModule, out _, CcbCommandParameters.READEREQTYPE, ReadRequestType.Fetch), Frames.Response(0x801C, FAILED)),
                (Formatter(LinkCommandType.NscAnscReplaceModule, out _, CcbCommandParameters.READEREQTYPE, ReadRequestType.SPI_READ), Frames.Response(0x801E, FAILED)),
                (Formatter(LinkCommandType.NscGetAvailableModuleList, out _, CcbCommandParameters.MODULE_UDID, UDID_A.ToList()), Frames.Response(0x805B, FAILED)),
                (Formatter(LinkCommandType.ChannelIDFreeList, out _), Frames.Response(0x8011, FAILED)),
                (Formatter(LinkCommandType.NscChannelIDWriteRequest, out _), Frames.WithCrc32(Frames.Response(0x8012, FAILED))),
                (Formatter(LinkCommandType.NscChannelIDFetch, out _), Frames.Response(0x8013, FAILED)),
                (Formatter(LinkCommandType.NscChannelIDWriteRequestReply, out _), Frames.WithCrc32(Frames.Response(0x803A, FAILED))),
                (Formatter(LinkCommandType.NscAnscRemoveChannel, out _, CcbCommandParameters.READEREQTYPE, ReadRequestType.ChannelStatusRequest), Frames.Response(0x8020, FAILED)),
                (Formatter(LinkCommandType.NscGetCneChannelsOfInputChannel, out _), Frames.Response(0x8034, FAILED)),
                (Formatter(LinkCommandType.NscReadModuleEnabledChannels, out _), Frames.WithCrc32(Frames.Response(0x8021, FAILED))),
            };
            foreach ((INonSafeApduFormatter formatter, List<byte> response) in cases)
            {
                // The comparison is with an int, so a parser storing 5 as a byte or enum would
                // fail it.
                Assert.Equal((int)FAILED, Parse(formatter, response, false)[CommandResponseDesc.CMD_RESPONSE_CODE]);
            }
        }
    }
}
