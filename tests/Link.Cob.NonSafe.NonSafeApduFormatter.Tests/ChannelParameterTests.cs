/*
 * Tests drive the formatter through read and write exchanges of channel parameters for several
 * channel types. Read and Write build a formatter from a parameter set. Exchange checks the
 * request bytes, parses a timed wait response and checks the fetch request. Fetch parses a fetched
 * answer and returns the decoded id/value list, which Values flattens for comparison. Each
 * formatter is used in the order request, timed response, fetch request, fetch response, and it
 * may parse several fetch responses. Reads use command code 6 with fetch code 7, and writes use 8
 * with 9.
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
    public class ChannelParameterTests
    {
        /// <summary>
        /// Object identifier placed in every request header and expected back in every answer
        /// header.
        /// </summary>
        private const byte OBJECT_ID = 5;

        /// <summary>
        /// Builds a read formatter whose PARAMETER_COUNT is ids.Length, so the count byte and the
        /// id list always agree; an empty ids gives a count of 0.
        /// </summary>
        private static INonSafeApduFormatter Read(ChannelTypes channel, ObjectType objectType, params int[] ids)
        {
            return Frames.Formatter(LinkCommandType.NscAddChannelRequestReply, Frames.Parameters(CcbCommandParameters.CHANNEL_TYPE, channel,
                CcbCommandParameters.OBJECT_TYPE, objectType, CcbCommandParameters.OBJECT_IDENTIFIER, OBJECT_ID,
                CcbCommandParameters.PARAMETER_COUNT, ids.Length, CcbCommandParameters.PARAMETER_IDs, ids.ToList()));
        }

        /// <summary>
        /// idsAndValues alternates id and value, for example (0x55, "Enabled", 0x58, "4.5"); an odd
        /// length makes idsAndValues[index + 1] throw IndexOutOfRangeException.
        /// </summary>
        private static INonSafeApduFormatter Write(ChannelTypes channel, ObjectType objectType, params object[] idsAndValues)
        {
            List<ParameterIdValue> values = new List<ParameterIdValue>();
            for (int index = 0; index < idsAndValues.Length; index += 2)
            {
                // Convert.ToInt32 lets ids be given as ints, enum members or other convertible
                // constants.
                values.Add(new ParameterIdValue { ParameterId = Convert.ToInt32(idsAndValues[index]), Value = idsAndValues[index + 1] });
            }
            return Frames.Formatter(LinkCommandType.NscRemoveChannelRequestReply, Frames.Parameters(CcbCommandParameters.CHANNEL_TYPE, channel,
                CcbCommandParameters.OBJECT_TYPE, objectType, CcbCommandParameters.OBJECT_IDENTIFIER, OBJECT_ID,
                CcbCommandParameters.PARAMETER_COUNT, values.Count, CcbCommandParameters.PARAMETER_ID_INFO, values));
        }

        /// <summary>Request, a wait of 3 cycles, then the fetch; checks both requests carry the header and body.</summary>
        private static void Exchange(INonSafeApduFormatter manager, bool read, ObjectType objectType, int count, byte[] body)
        {
            // The response to a command carries the code with bit 0x8000 set, and its fetch uses
            // code + 1.
            ushort code = (ushort)(read ? 6 : 8);
            // Layout: session byte, transaction byte, two-byte command code (low byte first on
            // little-endian hosts), parameter count, object type, object id; so header[2] is the
            // low byte of the code.
            byte[] header = Frames.Concat(Frames.SESSION, Frames.TRANSACTION, BitConverter.GetBytes(code), count, (byte)objectType, OBJECT_ID);
            List<byte> request = new List<byte>(Frames.Concat(header, body));
            // A read request goes out without a checksum, while a write request gets CRC32
            // appended.
            Assert.Equal(read ? request : Frames.WithCrc32(request), manager.CreateApdu(CommandFormationType.eRequest));

            // The wait response carries result 1 and a wait of 3, which the formatter reports as
            // 300 (3 × 100).
            IDataProvider wait = Frames.Parse(manager, CommandFormationType.eTimedResponse, Frames.Response((ushort)(code | 0x8000), 1, 3), out bool waited);
            Assert.True(waited);
            Assert.Equal(300, wait[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            // Turning byte 2 from 6 into 7, or from 8 into 9, changes the request header into the
            // fetch header while keeping every other byte.
            header[2] = (byte)(code + 1);
            // Fetch requests carry CRC32 for both reads and writes.
            Assert.Equal(Frames.WithCrc32(new List<byte>(Frames.Concat(header, body))), manager.CreateApdu(CommandFormationType.eFetchRequest));
        }

        /// <summary>Fetched answer: [result][count][object type][object id][id value ...], written answers inverted and reversed unless plain.</summary>
        private static List<ParameterIdValue> Fetch(INonSafeApduFormatter manager, bool read, ObjectType objectType, int count, byte[] body, bool plain = false)
        {
            // Answer body before framing: count, object type, object id, then the id/value bytes.
            byte[] data = Frames.Concat(count, (byte)objectType, OBJECT_ID, body);
            // The AOM and DOM write tests pass plain, so their answers are framed as built,
            // without this reversal.
            if (!read && !plain)
            {
                data = DiverseUtility.exculsiveOR(data.Reverse().ToArray());
            }
            // 0x8007 and 0x8009 are the fetch codes 7 and 9 with bit 0x8000 set; the leading 0 is
            // the result byte, and CRC32 is appended last.
            IDataProvider parsed = Frames.Parse(manager, CommandFormationType.eFetchResponse,
                Frames.WithCrc32(Frames.Response((ushort)(read ? 0x8007 : 0x8009), Frames.Concat(0, data))), out bool ok);
            Assert.True(ok);
            // The cast throws InvalidCastException if PARSED_DATA holds anything other than a
            // List<ParameterIdValue>.
            return (List<ParameterIdValue>)parsed[CommandResponseDesc.PARSED_DATA];
        }

        /// <summary>
        /// Replaces each DelayHoldTime with a (Minute, Second) tuple so an expected value can be
        /// written as (2, 30).
        /// </summary>
        private static object[] Values(List<ParameterIdValue> values)
        {
            return values.SelectMany(value => new object[] { value.ParameterId,
                value.Value is DelayHoldTime time ? (time.Minute, time.Second) : value.Value }).ToArray();
        }

        /// <summary>
        /// Pads with '\0' to chars characters and encodes UTF-16, so the result is 2 × chars bytes:
        /// "Gas" at 21 gives 42 bytes. Longer text is not cut.
        /// </summary>
        private static byte[] Title(string text, int chars)
        {
            return Encoding.Unicode.GetBytes(text.PadRight(chars, '\0'));
        }

        [Fact]
        public void Aim4_20mAParametersAreReadAndWritten()
        {
            // 0x58 comes back as a four-byte float, and 0x55 as a one-byte flag whose 1 decodes to
            // BOOLSHORTIDENABLED.
            INonSafeApduFormatter read = Read(ChannelTypes.eAIM_4_20mA, ObjectType.STANDARDIoChannel, 0x58, 0x55);
            Exchange(read, true, ObjectType.STANDARDIoChannel, 2, new byte[] { 0x58, 0x55 });
            byte[] answer = Frames.Concat(0x58, BitConverter.GetBytes(4.5f), 0x55, 1);
            Assert.Equal(new object[] { 0x58, 4.5f, 0x55, BooleanResponseCodes.BOOLSHORTIDENABLED },
                Values(Fetch(read, true, ObjectType.STANDARDIoChannel, 2, answer)));
            // A second fetch on the same formatter is parsed too; for 0x56 a byte of 2 decodes to
            // INVALID.
            Assert.Equal(new object[] { 0x55, BooleanResponseCodes.BOOLSHORTIDENABLED, 0x56, BooleanResponseCodes.INVALID },
                Values(Fetch(read, true, ObjectType.STANDARDIoChannel, 2, new byte[] { 0x55, 1, 0x56, 2 })));

            // Values given as text are encoded by id: "Enabled" as 1, "4.5" as a float, "Gas" as a
            // 21-character title, and 5 as one byte.
            INonSafeApduFormatter write = Write(ChannelTypes.eAIM_4_20mA, ObjectType.STANDARDIoChannel, CcbParameterId.ENABLE_DEVICE, "Enabled",
                CcbParameterId.SENSOR_LOW_LIMIT, "4.5", CcbParameterId.ALGORITHM_TITLE, "Gas", CcbParameterId.TRIGGER_TIME_DELAY, 5);
            // The ids go out as 0x55, 0x58, 0x5A and 0x5E, in argument order.
            byte[] body = Frames.Concat(0x55, 1, 0x58, BitConverter.GetBytes(4.5f), 0x5A, Title("Gas", 21), 0x5E, 5);
            Exchange(write, false, ObjectType.STANDARDIoChannel, 4, body);
            // In the write answer the same byte 1 for 0x55 decodes to ALARM_ON, not to the
            // BOOLSHORTIDENABLED of the read answer, so flag decoding depends on the command
            // direction.
            Assert.Equal(new object[] { 0x55, BooleanResponseCodes.ALARM_ON, 0x58, 4.5f, 0x5A, "Gas", 0x5E, 5 },
                Values(Fetch(write, false, ObjectType.STANDARDIoChannel, 4, body)));
        }

        [Fact]
        public void AimMVBridgeParametersAreReadAndWritten()
        {
            // CID_ChannelScanRate goes out as 51 and comes back as a two-byte ushort; 85 is a
            // float.
            INonSafeApduFormatter read = Read(ChannelTypes.eAIM_mVBridge, ObjectType.SafetyIoChannel, 85, (int)ChannelObjectType.CID_ChannelScanRate);
            Exchange(read, true, ObjectType.SafetyIoChannel, 2, new byte[] { 85, 51 });
            byte[] answer = Frames.Concat(85, BitConverter.GetBytes(2.5f), 51, BitConverter.GetBytes((ushort)500));
            Assert.Equal(new object[] { 85, 2.5f, 51, (ushort)500 }, Values(Fetch(read, true, ObjectType.SafetyIoChannel, 2, answer)));

            // "Enabled" becomes one byte 1, and the delay 300 becomes a two-byte ushort.
            INonSafeApduFormatter write = Write(ChannelTypes.eAIM_mVBridge, ObjectType.SafetyIoChannel,
                85, 2.5f, NscDefines.FAULT_INHIBIT_ENABLE, "Enabled", NscDefines.FAULT_INHIBIT_DELAY, 300);
            byte[] body = Frames.Concat(85, BitConverter.GetBytes(2.5f), NscDefines.FAULT_INHIBIT_ENABLE, 1, NscDefines.FAULT_INHIBIT_DELAY, BitConverter.GetBytes((ushort)300));
            Exchange(write, false, ObjectType.SafetyIoChannel, 3, body);
            Assert.Equal(new object[] { 85, 2.5f, NscDefines.FAULT_INHIBIT_ENABLE, BooleanResponseCodes.NumericReplyFalse, NscDefines.FAULT_INHIBIT_DELAY, (ushort)300 },
                Values(Fetch(write, false, ObjectType.SafetyIoChannel, 3, body)));
            // Writing LTEL_CLOCK_OFFSET on an mV bridge channel yields an empty request.
            Assert.Empty(Write(ChannelTypes.eAIM_mVBridge, ObjectType.SafetyIoChannel, NscDefines.LTEL_CLOCK_OFFSET, "6").CreateApdu(CommandFormationType.eRequest));
        }

        [Fact]
        public void AomParametersAreReadAndWritten()
        {
            // These ids go out as 12 and 14; in the answer, 12 with byte 1 decodes to Yes and 14
            // is a float.
            INonSafeApduFormatter read = Read(ChannelTypes.eAO, ObjectType.STANDARDIoChannel, (int)DataElementIDs.AomZeroConstMonitorEnabled, (int)DataElementIDs.AomZeroConstPauseMonitoringValue);
            Exchange(read, true, ObjectType.STANDARDIoChannel, 2, new byte[] { 12, 14 });
            byte[] answer = Frames.Concat(12, 1, 14, BitConverter.GetBytes(7.25f));
            Assert.Equal(new object[] { 12, BooleanResponseCodes.Yes, 14, 7.25f }, Values(Fetch(read, true, ObjectType.STANDARDIoChannel, 2, answer)));

            INonSafeApduFormatter write = Write(ChannelTypes.eAO, ObjectType.STANDARDIoChannel, 12, 1, 14, 7.25f);
            byte[] body = Frames.Concat(12, 1, 14, BitConverter.GetBytes(7.25f));
            Exchange(write, false, ObjectType.STANDARDIoChannel, 2, body);
            // In the write answer, 12 with byte 1 decodes to False.
            Assert.Equal(new object[] { 12, BooleanResponseCodes.False, 14, 7.25f }, Values(Fetch(write, false, ObjectType.STANDARDIoChannel, 2, body, true)));
            // The answer claims two parameters but ends after id 14 with no value, so the parse
            // fails with CommandFailure.
            IDataProvider parsed = Frames.Parse(write, CommandFormationType.eFetchResponse,
                Frames.WithCrc32(Frames.Response(0x8009, 0, 2, (byte)ObjectType.STANDARDIoChannel, OBJECT_ID, 14)), out bool ok);
            Assert.False(ok);
            Assert.Equal(CommandResponseResult.CommandFailure, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
        }

        [Fact]
        public void DimParametersAreReadAndWritten()
        {
            // AC_IN_STATUS is id 1 (one byte, 1 decodes to FAILURE), and
            // SYSTEM_CH_SUPERVISION_FAULT is id 7, a 64-channel bit field read as two uint words.
            INonSafeApduFormatter read = Read(ChannelTypes.eDI, ObjectType.STANDARDIoChannel, (int)IODefinitions.AC_IN_STATUS, (int)IODefinitions.SYSTEM_CH_SUPERVISION_FAULT);
            Exchange(read, true, ObjectType.STANDARDIoChannel, 2, new byte[] { 1, 7 });
            byte[] answer = Frames.Concat(1, 1, 7, BitConverter.GetBytes(0x11u), BitConverter.GetBytes(0x22u));
            Assert.Equal(new object[] { 1, BooleanResponseCodes.FAILURE, 7, new uint[] { 0x11, 0x22 } }, Values(Fetch(read, true, ObjectType.STANDARDIoChannel, 2, answer)));

            INonSafeApduFormatter write = Write(ChannelTypes.eDI, ObjectType.STANDARDIoChannel,
                CcbCommandParameters.DIM_LOW_ENABLED, 1, CcbCommandParameters.DIM_SW_PRIORITIES, new uint[] { 0x11, 0x22 });
            // DIM_LOW_ENABLED is sent as id 4, and DIM_SW_PRIORITIES as id 10 followed by the two
            // 4-byte words of the uint array.
            byte[] body = Frames.Concat(4, 1, 10, BitConverter.GetBytes(0x11u), BitConverter.GetBytes(0x22u));
            Exchange(write, false, ObjectType.STANDARDIoChannel, 2, body);
            Assert.Equal(new object[] { 4, BooleanResponseCodes.NSC_DIMMING_ENABLED, 10, new uint[] { 0x11, 0x22 } },
                Values(Fetch(write, false, ObjectType.STANDARDIoChannel, 2, body)));
        }

        [Fact]
        public void DomParametersAreReadAndWritten()
        {
            // The ParameterValue members go out as their enum positions, 0 and 4; STUCK_CHANNELS
            // returns two uint words.
            INonSafeApduFormatter read = Read(ChannelTypes.eDO, ObjectType.STANDARDIoChannel, (int)ParameterValue.VALIDATION_ENABLED, (int)ParameterValue.STUCK_CHANNELS);
            Exchange(read, true, ObjectType.STANDARDIoChannel, 2, new byte[] { 0, 4 });
            byte[] answer = Frames.Concat(0, 1, 4, BitConverter.GetBytes(0x11u), BitConverter.GetBytes(0x22u));
            Assert.Equal(new object[] { 0, BooleanResponseCodes.True, 4, new uint[] { 0x11, 0x22 } }, Values(Fetch(read, true, ObjectType.STANDARDIoChannel, 2, answer)));
            // A one-parameter answer for DO_SAFETY_FR_ENABLED_DO with five trailing zero bytes
            // still parses, and its decoded value is also stored under "ReturnData".
            IDataProvider parsed = Frames.Parse(read, CommandFormationType.eFetchResponse, Frames.WithCrc32(Frames.Response(0x8007, 0, 1,
                (byte)ObjectType.STANDARDIoChannel, OBJECT_ID, (int)CommandParameterType.DO_SAFETY_FR_ENABLED_DO, 1, new byte[5])), out bool ok);
            Assert.True(ok);
            Assert.Equal(BooleanResponseCodes.SAFETY_FR_ENABLED, parsed["ReturnData"]);

            // PARAM_ENABLE_THERMAL_OVERLOAD goes out as id 1, and
            // PARAM_CHANNELS_ON_FOR_GROUND_FAULT_TEST as id 10.
            INonSafeApduFormatter write = Write(ChannelTypes.eDO, ObjectType.STANDARDIoChannel,
                NscConstants.PARAM_ENABLE_THERMAL_OVERLOAD, 1, NscConstants.PARAM_CHANNELS_ON_FOR_GROUND_FAULT_TEST, new List<int> { 3, 34 });
            // The channel list { 3, 34 } is expected on the wire as the words 2 and 4, and it is
            // read back from the answer as the same list.
            byte[] body = Frames.Concat(1, 1, 10, BitConverter.GetBytes(2u), BitConverter.GetBytes(4u));
            Exchange(write, false, ObjectType.STANDARDIoChannel, 2, body);
            Assert.Equal(new object[] { 1, BooleanResponseCodes.SET_ENABLE_THERMAL_OVERLOAD_TO_TRUE, 10, new List<int> { 3, 34 } },
                Values(Fetch(write, false, ObjectType.STANDARDIoChannel, 2, body, true)));
        }

        [Fact]
        public void RomParametersAreReadAndWritten()
        {
            // Ids 10, 12 and 15 are a flag, a minutes/seconds pair decoded as DelayHoldTime, and a
            // two-word bit field.
            INonSafeApduFormatter read = Read(ChannelTypes.eRelayOutput, ObjectType.STANDARDIoChannel,
                (int)DataElementIDs.DigoutIsolatedLegacyTamperStateMask, (int)DataElementIDs.DigoutIsolatedExpirationCounterValue, (int)DataElementIDs.DigoutMonitorHighChannelEnableMask);
            Exchange(read, true, ObjectType.STANDARDIoChannel, 3, new byte[] { 10, 12, 15 });
            byte[] answer = Frames.Concat(10, 1, 12, 2, 30, 15, BitConverter.GetBytes(0x11u), BitConverter.GetBytes(0x22u));
            Assert.Equal(new object[] { 10, BooleanResponseCodes.Digout_out_of_Tamper, 12, (2, 30), 15, new uint[] { 0x11, 0x22 } },
                Values(Fetch(read, true, ObjectType.STANDARDIoChannel, 3, answer)));

            // The List<byte> { 2, 30 } is written as the two bytes minutes then seconds.
            INonSafeApduFormatter write = Write(ChannelTypes.eRelayOutput, ObjectType.STANDARDIoChannel, 10, 1, 12, new List<byte> { 2, 30 });
            byte[] body = Frames.Concat(10, 1, 12, 2, 30);
            Exchange(write, false, ObjectType.STANDARDIoChannel, 2, body);
            Assert.Equal(new object[] { 10, BooleanResponseCodes.UseHoldT1, 12, (2, 30) }, Values(Fetch(write, false, ObjectType.STANDARDIoChannel, 2, body)));
        }

        /// <summary>
        /// CCB channel parameters are expected to encode and decode the same whether the object
        /// type is CCB or a standard I/O channel.
        /// </summary>
        [Theory]
        [InlineData(ObjectType.CCB)]
        [InlineData(ObjectType.STANDARDIoChannel)]
        public void CcbParametersAreReadAndWritten(ObjectType objectType)
        {
            INonSafeApduFormatter read = Read(ChannelTypes.eCCB, objectType, (int)CCBParameterID.PARAM_AUDIBLE_ALARM_STATUS, (int)CCBParameterID.PARAM_END_DOOR_01_ACTIVE);
            Exchange(read, true, objectType, 2, new byte[] { 0, 1 });
            // Id 0 returns its raw byte 3 as an int, while id 1 decodes byte 1 to True.
            Assert.Equal(new object[] { 0, 3, 1, BooleanResponseCodes.True }, Values(Fetch(read, true, objectType, 2, new byte[] { 0, 3, 1, 1 })));

            // Random timeout goes out as id 0 with 7, and random delay as id 1 with 1; in the
            // answer, id 1 decodes to SUCCESS.
            INonSafeApduFormatter write = Write(ChannelTypes.eCCB, objectType,
                NSCCCBWriteParams.Param_nscCcbsRandomTimeoutValue, 7, NSCCCBWriteParams.Param_nscCcbsRandomDelayValue, 1);
            byte[] body = { 0, 7, 1, 1 };
            Exchange(write, false, objectType, 2, body);
            Assert.Equal(new object[] { 0, 7, 1, BooleanResponseCodes.SUCCESS }, Values(Fetch(write, false, objectType, 2, body)));
        }

        [Fact]
        public void LocalPsuParametersAreReadAndWritten()
        {
            // Door status is id 1 (1 decodes to DOOR_OPEN), and the 24V supply is id 3 with a raw
            // byte such as 24.
            INonSafeApduFormatter read = Read(ChannelTypes.eCCB, ObjectType.LocalPsu, CcbCommandParameters.PARAM_ID_DOOR_STATUS, CcbCommandParameters.PARAM_ID_24V_PSU_1);
            Exchange(read, true, ObjectType.LocalPsu, 2, new byte[] { 1, 3 });
            Assert.Equal(new object[] { 1, BooleanResponseCodes.DOOR_OPEN, 3, 24 }, Values(Fetch(read, true, ObjectType.LocalPsu, 2, new byte[] { 1, 1, 3, 24 })));

            // Supply select goes out as id 0, and the cutoff voltage as id 2; in the answer, id 0
            // byte 1 decodes to SAFETY.
            INonSafeApduFormatter write = Write(ChannelTypes.eCCB, ObjectType.LocalPsu,
                ExtChannelParamInfo.ANSC_NSC_NONSAFE_LOCAL_PSU_SUPPLY_SELECT, 1, ExtChannelParamInfo.ANSC_NSC_NONSAFE_EXT_PSU_CUTOFFVOLTAGE, 24);
            byte[] body = { 0, 1, 2, 24 };
            Exchange(write, false, ObjectType.LocalPsu, 2, body);
            Assert.Equal(new object[] { 0, BooleanResponseCodes.SAFETY, 2, 24 }, Values(Fetch(write, false, ObjectType.LocalPsu, 2, body)));
        }

        [Fact]
        public void ModuleTagNameIsReadAndWritten()
        {
            // The tag name, id 8, is 31 UTF-16 characters (62 bytes), and the padding NULs are
            // dropped on decode.
            INonSafeApduFormatter read = Read(ChannelTypes.eCCB, ObjectType.Module, 8);
            Exchange(read, true, ObjectType.Module, 1, new byte[] { 8 });
            byte[] tag = Frames.Concat(8, Title("Pump-1", 31));
            Assert.Equal(new object[] { 8, "Pump-1" }, Values(Fetch(read, true, ObjectType.Module, 1, tag)));

            INonSafeApduFormatter write = Write(ChannelTypes.eCCB, ObjectType.Module, 8, "Pump-1");
            // The written body and the fetched answer body are the same id-plus-title bytes.
            Exchange(write, false, ObjectType.Module, 1, tag);
            Assert.Equal(new object[] { 8, "Pump-1" }, Values(Fetch(write, false, ObjectType.Module, 1, tag)));
        }

        [Fact]
        public void ShortWaitBadCrcAndFailingResultAreReported()
        {
            INonSafeApduFormatter read = Read(ChannelTypes.eAIM_4_20mA, ObjectType.STANDARDIoChannel, 0x55);
            read.CreateApdu(CommandFormationType.eRequest);
            // A wait response with result 1 but no wait count reports no wait.
            Frames.Parse(read, CommandFormationType.eTimedResponse, Frames.Response(0x8006, 1), out bool waited);
            Assert.False(waited);
            read.CreateApdu(CommandFormationType.eFetchRequest);
            // Bytes: session 0, transaction 1, code 2–3, result 4, count 5, type 6, object 7, id
            // 8, value 9.
            List<byte> answer = Frames.WithCrc32(Frames.Response(0x8007, 0, 1, (byte)ObjectType.STANDARDIoChannel, OBJECT_ID, 0x55, 1));
            // Changing the value byte after the CRC was computed makes the read fail with
            // CRC_MISMATCH_AT_SERVER.
            answer[9]++;
            IDataProvider parsed = Frames.Parse(read, CommandFormationType.eFetchResponse, answer, out bool ok);
            Assert.False(ok);
            Assert.Equal(CommandResponseResult.CRC_MISMATCH_AT_SERVER, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
            // For a read, result 2 is stored as the response code and reported as
            // FAILURE_SPI_RESPONSE_CODE.
            parsed = Frames.Parse(read, CommandFormationType.eFetchResponse, Frames.WithCrc32(Frames.Response(0x8007, 2)), out ok);
            Assert.False(ok);
            Assert.Equal(2, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Equal(CommandResponseResult.FAILURE_SPI_RESPONSE_CODE, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);

            INonSafeApduFormatter write = Write(ChannelTypes.eAIM_4_20mA, ObjectType.STANDARDIoChannel, CcbParameterId.ENABLE_DEVICE, "Disabled");
            // Skipping session, transaction, the two code bytes, count, type and object id leaves
            // id 0x55 and "Disabled" encoded as 0; a fetch request can be built without an earlier
            // request.
            Assert.Equal(Frames.Concat(0x55, 0), write.CreateApdu(CommandFormationType.eFetchRequest).Skip(7).Take(2));
            answer = Frames.WithCrc32(Frames.Response(0x8009, 0, 0xFE));
            // Byte 5 follows the result; changing it makes a write fail with CHECKSUM_FAILED, not
            // with the read's CRC_MISMATCH_AT_SERVER.
            answer[5]++;
            parsed = Frames.Parse(write, CommandFormationType.eFetchResponse, answer, out ok);
            Assert.False(ok);
            Assert.Equal(CommandResponseResult.CHECKSUM_FAILED, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
            parsed = Frames.Parse(write, CommandFormationType.eFetchResponse, Frames.WithCrc32(Frames.Response(0x8009, 2)), out ok);
            Assert.False(ok);
            Assert.Equal(2, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            // For a write, the same result 2 is reported as PARSING_ERROR.
            Assert.Equal(CommandResponseResult.PARSING_ERROR, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
        }
    }
}
