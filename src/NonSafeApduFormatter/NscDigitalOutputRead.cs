/*
 * Adds digital-output parameters to the configuration-parameter decoder, each keyed by
 * ParameterID. A handled case slices the response from CurrentParameterOffset and decodes it as a
 * channel list, an Int32 value or an enabled/disabled flag. The result is stored under
 * responseData["ReturnData"]; ParameterValueList and the offset are left untouched. Control then
 * always passes to NscChannelParameterRead.ParseResponseApdu. Its return value becomes this
 * method's result, and it handles the general parameters for IDs not matched here.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscDigitalOutputRead : NscChannelParameterRead
    {
        public NscDigitalOutputRead(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
        }
        public override List<byte> CreateApdu()
        {
            return base.CreateApdu();
        }
        public override bool ParseResponseApdu(System.Collections.Generic.List<byte> spiResponse, ref IDataProvider responseData)
        {
            //Depending on the object type and parameter ID, parsing will be done.
            Byte[] temp;
            // Holds the 0/1 byte read in the two flag cases.
            Int32 iResult;
            // Default for the two flag cases when the byte is neither 0 nor 1.
            BooleanResponseCodes result = BooleanResponseCodes.CONFIGURATION_RSP_ERROR;
            // There is no try/catch here, so a GetRange or indexing exception in these cases
            // reaches the caller instead of producing false.
            switch (ParameterID)
            {
                case (Int32)CommandParameterType.SCOM_CHANNEL_ID_DO:
                    {
                        // The slice length is Count minus the 18 fixed bytes, taken from
                        // CurrentParameterOffset. It ends at the frame's last byte only when the
                        // offset is 18; for example, a 30-byte frame at offset 10 gives bytes
                        // 10–21. A frame shorter than 18 bytes makes the length negative, and
                        // GetRange throws.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;
                        
                        // Only bit 31 is set, so a word at or above this value has its top bit
                        // set.
                        UInt32 byteRange = 0X80000000;

                        // Extract64ChannelArray yields the 64-channel mask as words indexed 0 and
                        // 1. Below, word 1 is read as channels 1–32 and word 0 as channels 33–64.
                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        // Bit 31 of word 0 is channel 64. It is added first and then cleared,
                        // because otherwise the loop below would also map bit 31 to 64 and add it
                        // twice.
                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            // Masking with 0x7FFFFFFF keeps bits 0–30, so the later (int) cast is
                            // never negative.
                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        // Likewise, bit 31 of word 1 is channel 32. As a result, 64 and 32 come
                        // first in the list, ahead of the ascending channels.
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        // A BitArray built from one int has 32 entries, where index i is bit i
                        // counting from the least significant. Bit i of word 1 therefore becomes
                        // channel i+1.
                        int[] array = new int[1];
                        // Word 1 is decoded first, so channels 1–31 precede channels 33–63 in the
                        // list.
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        // Bit 31 was cleared above, so this loop never adds 32.
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        // Reuses the same array for word 0. For example, word 1 = 0x80000005 and
                        // word 0 = 0x00000002 give [32, 1, 3, 34].
                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            // Bit i of word 0 becomes channel i+33, so bit 0 is channel 33 and bit
                            // 30 is channel 63.
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }
                        // Stored as a List<int>; a mask with no bits set yields an empty list.
                        responseData["ReturnData"] = channelList;
                        break;
                    }
                case (Int32)CommandParameterType.SCOM_NUM_OF_CHANNELS_DO:
                    {
                        // Each count-style case shares this pattern: the Count−18 slice is passed
                        // whole to ExtractInt32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        // The resulting Int32 replaces any earlier ReturnData value.
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.SCOM_CHANNEL_ID_MODULE_DO:
                    {
                        // Same channel-mask decoding as the SCOM_CHANNEL_ID_DO case.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;
                        
                        UInt32 byteRange = 0X80000000;

                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        // Example: word 0 = 0x80000000 adds 64 and clears to 0, leaving [64] when
                        // word 1 is zero.
                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        int[] array = new int[1];
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }

                        responseData["ReturnData"] = channelList;
                        break;
                    }
                case (Int32)CommandParameterType.SCOM_NUM_OF_CHANNELS_MODULE_DO:
                    {
                        // Count-style case with the same slice rule, stored as an Int32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_CHANNEL_ID_MODULE_DO:
                    {
                        // Channel-mask case with the same 64/32 handling; each set bit produces
                        // exactly one list entry.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;
                        
                        UInt32 byteRange = 0X80000000;

                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        // Example: both words 0xFFFFFFFF give 64, 32, then 1–31 and 33–63, so all
                        // 64 channels appear once each.
                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        int[] array = new int[1];
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }

                        responseData["ReturnData"] = channelList;
                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_NUM_OF_CHANNELS_MODULE_DO:
                    {
                        // Count-style case, stored as an Int32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.SAFE_TIMEOUT_VALUE_DO:
                    {
                        // ExtractInt32 receives the full Count−18 bytes, so its own rules decide
                        // how many of them are used.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_CHANNEL_ID_PULSE_TEST_DO:
                    {
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;

                        UInt32 byteRange = 0X80000000;

                        // Example for this mask: word 1 = 0x00000001 and word 0 = 0x40000000 give
                        // [1, 63].
                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        int[] array = new int[1];
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }

                        responseData["ReturnData"] = channelList;
                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_NUM_OF_CHANNELS_PULSE_TEST_DO:
                    {
                        // Count-style case, stored as an Int32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.PULSE_TEST_INTERVAL_DO:
                    {
                        // Count-style case, stored as an Int32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_CHANNEL_ID_PULSE_ERROR_DO:
                    {
                        // Channel-mask case; for example, word 1 = 0x00010000 gives channel 17.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;

                        UInt32 byteRange = 0X80000000;

                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        int[] array = new int[1];
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }

                        responseData["ReturnData"] = channelList;
                        break;
                    }
                case (Int32)CommandParameterType.DO_SAFETY_FR_ENABLED_DO:
                    {
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        // Flag case: 0 gives SAFETY_FR_DISABLED and 1 gives SAFETY_FR_ENABLED. Any
                        // other value leaves CONFIGURATION_RSP_ERROR.
                        iResult = ResponseParser.ExtractBoolEnum(temp);
                        if (iResult == 0)
                        {
                            result = BooleanResponseCodes.SAFETY_FR_DISABLED;
                        }
                        else if (iResult == 1)
                        {
                            result = BooleanResponseCodes.SAFETY_FR_ENABLED;
                        }
                        responseData["ReturnData"] = result;
                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_CHANNEL_ID_FR_DO:
                    {
                        // Channel-mask case; for example, word 0 = 0x80000001 adds 64 and then 33,
                        // giving [64, 33].
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;
                        
                        UInt32 byteRange = 0X80000000;

                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        int[] array = new int[1];
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }

                        responseData["ReturnData"] = channelList;

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_NUM_OF_CHANNELS_FR_DO:
                    {
                        // Count-style case, stored as an Int32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.SAFE_TIMEOUT_ENABLED_DO:
                    {
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        // Flag case that maps 0 and 1 to SAFE_TIMEOUT_DISABLED and
                        // SAFE_TIMEOUT_ENABLED, defaulting to CONFIGURATION_RSP_ERROR.
                        iResult = ResponseParser.ExtractBoolEnum(temp);
                        if (iResult == 0)
                        {
                            result = BooleanResponseCodes.SAFE_TIMEOUT_DISABLED;
                        }
                        else if (iResult == 1)
                        {
                            result = BooleanResponseCodes.SAFE_TIMEOUT_ENABLED;
                        }
                        responseData["ReturnData"] = result;

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_CHANNEL_ID_TIMEOUT_DO:
                    {
                        // Channel-mask case; for example, word 1 = 0x80000000 alone yields [32].
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;
                        
                        UInt32 byteRange = 0X80000000;

                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        int[] array = new int[1];
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }

                        responseData["ReturnData"] = channelList;

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_NUM_OF_CHANNELS_TIMEOUT_DO:
                    {
                        // Count-style case, stored as an Int32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_CHANNEL_ID_R_DO:
                    {
                        // Channel-mask case; for example, word 1 = 0x00000006 yields [2, 3].
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();

                        UInt32[] channelConfig;
                        List<Int32> channelList;
                        
                        UInt32 byteRange = 0X80000000;

                        channelConfig = ResponseParser.Extract64ChannelArray(temp);
                        channelList = new List<int>();

                        if (channelConfig[0] >= byteRange)
                        {
                            channelList.Add(64);

                            channelConfig[0] = channelConfig[0] & 0x7FFFFFFF;
                        }
                        if (channelConfig[1] >= byteRange)
                        {
                            channelList.Add(32);

                            channelConfig[1] = channelConfig[1] & 0x7FFFFFFF;
                        }

                        int[] array = new int[1];
                        array[0] = (int)channelConfig[1];
                        BitArray bitA = new BitArray(array);

                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1);
                        }

                        array[0] = (int)channelConfig[0];
                        bitA = new BitArray(array);
                        for (int i = 0; i < bitA.Length; i++)
                        {
                            if (bitA[i])
                                channelList.Add(i + 1 + 32);
                        }

                        responseData["ReturnData"] = channelList;

                        break;
                    }
                case (Int32)CommandParameterType.SAFETY_NUM_OF_CHANNELS_R_DO:
                    {
                        // Count-style case, stored as an Int32.
                        temp = spiResponse.GetRange(this.CurrentParameterOffset, spiResponse.Count - COUNT_FIXEDFIELDS_RESPONSEFRAME).ToArray();
                        responseData["ReturnData"] = ResponseParser.ExtractInt32(temp);

                        break;
                    }
            }
            // Runs for every ParameterID, including after a case above has filled ReturnData. For
            // an ID that no case there matches, the result is the unconditional true from
            // NonSafeConfigApduBase. ReturnData set above stays in place even if this call returns
            // false.
            return  base.ParseResponseApdu(spiResponse, ref responseData);
        }
    }
}
