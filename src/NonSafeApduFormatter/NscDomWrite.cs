using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// Dom Write command class for writing single parameter into the SPI.
    /// </summary>    
    public class NscDomWrite : NscChannelParameterWrite
    {
        /// <summary>
        /// Exactly one of lstParamValues and paramIdList is filled by the constructor, chosen by
        /// writeReqType; the other stays null, so CreateApdu must branch on the same writeReqType
        /// before touching either list.
        /// </summary>
        List<ParameterIdValue> lstParamValues;
        WriteRequestType writeReqType;
        List<Int32> paramIdList;

        /// <summary>
        /// Initializes a new instance of the NscDomWrite class
        /// </summary>
        /// <param name="cmdParameters">Parameters supplied for command execution.</param>
        public NscDomWrite(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The cast requires the concrete DataProvider type; any other IDataProvider
            // implementation throws InvalidCastException here.
            DataProvider dataProvider = (DataProvider)cmdParameters;
            // The stored WRITEREQTYPE value is unboxed to WriteRequestType, so it must have been
            // stored as that enum.
            writeReqType = (WriteRequestType)dataProvider[CcbCommandParameters.WRITEREQTYPE];

            // WRITE_PARAMETER reads id/value pairs from PARAMETER_ID_INFO; every other request
            // type reads a bare id list from PARAMETER_IDs.
            if (writeReqType == WriteRequestType.WRITE_PARAMETER)
            {
                lstParamValues = new List<ParameterIdValue>();
                lstParamValues = (List<ParameterIdValue>)dataProvider[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            else
            {
                paramIdList = new List<Int32>();
                paramIdList = (List<Int32>)dataProvider[CcbCommandParameters.PARAMETER_IDs];
            }
        }

        /// <summary>
        ///  Create APDU overridden
        /// </summary>
        /// <returns></returns>
        public override List<byte> CreateApdu()
        {
            // A new list is built on every call, so a list returned by an earlier call is never
            // changed by a later one.
            ccbMessage = new List<byte>();
            DelayHoldTime holdtime;
            BitVector32 Data1;
            BitVector32 Data2;
            List<Int32> listofChannels;
            UInt32 dword1, dword2;
            // Bit 31 of a 32-bit word. It carries channel 32 in the low word and channel 64 in the
            // high word, because those two channels cannot be set through the BitVector32 masks
            // below.
            UInt32 dataTobeORed = 0x80000000;
            try
            {
                if (writeReqType == WriteRequestType.WRITE_PARAMETER)
                {
                    // Bytes come out in the order of lstParamValues. Each entry gives one id byte
                    // followed by its payload, with no length or separator between entries.
                    for (int index = 0; index < lstParamValues.Count; ++index)
                    {
                        // ParameterID is left holding the id of the last entry processed.
                        ParameterID = lstParamValues[index].ParameterId;
                        // An id with no case here adds nothing, not even its id byte, so it drops
                        // out of the message without any error.
                        switch (ParameterID)
                        {
                            // Convert.ToByte throws OverflowException for an id or value outside 0
                            // to 255, and a null Value becomes 0. The same holds for every
                            // single-byte case below.
                            case NscConstants.PARAM_ENABLE_THERMAL_OVERLOAD:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            case NscConstants.PARAM_ENABLE_OUT_OF_RANGE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            case NscConstants.PARAM_CHANNEL_ENABLE_STATE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            case NscConstants.PARAM_ON_TO_DELAY_TIME:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            case NscConstants.PARAM_OFF_TO_DELAY_TIME:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;

                            case NscConstants.PARAM_CHANNEL_MODE:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            case NscConstants.PARAM_MIN_HOLD_TIME:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            case NscConstants.PARAM_DIAGNOSTIC_ON_TO_DELAY_TIME:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            case NscConstants.PARAM_DIAGNOSTIC_OFF_DELAY_TIME:
                                ccbMessage.Add(Convert.ToByte(ParameterID));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;
                            // Channel-set parameters: one id byte, then an 8-byte bitfield of
                            // channels 1 to 64, where channel n maps to bit n-1.
                            case NscConstants.PARAM_CHANNELS_ON_FOR_GROUND_FAULT_TEST:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                // Both vectors start at zero, so only channels in the list end up
                                // set. BitVector32 used with an int mask sets every bit in that
                                // mask, so a mask of 2^(n-1) sets exactly bit n-1.
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    // Channels 1 to 31 go to Data1 at bits 0 to 30, and 33 to 63
                                    // go to Data2 at bits 0 to 30. A channel of 0 or below gives a
                                    // mask of (int)0.5 or smaller, which is 0 and sets nothing.
                                    // Channels 32, 64 and anything above 64 skip this loop. A
                                    // duplicate channel just sets the same bit again.
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                // Channels 32 and 64 are ORed in only after the conversion. Bit 31
                                // is never set through the vector, so Data stays a non-negative
                                // int and Convert.ToUInt32 does not throw.
                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                // The high word (channels 33 to 64) goes first, then the low word
                                // (channels 1 to 32), each in BitConverter's host byte order. For
                                // channels {1, 3, 32, 33, 64} on a little-endian host: dword1 =
                                // 0x80000005 and dword2 = 0x80000001, giving 01 00 00 80 05 00 00
                                // 80.
                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));

                                break;

                            // Same 9-byte encoding as the ground-fault case: id byte, then
                            // channels 33 to 64, then channels 1 to 32.
                            case NscConstants.PARAM_CHANNELS_ON_FOR_OUTOFRANGE_TEST:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));

                                break;

                            // Same 9-byte channel encoding as the ground-fault case.
                            case NscConstants.PARAM_CHANNELS_ON_FOR_OVERLOAD_TEST:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));
                                break;

                            // Same 9-byte channel encoding as the ground-fault case.
                            case NscConstants.PARAM_CHANNELS_ON_FOR_OPEN_LOAD_TEST:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));
                                break;

                            // Same 9-byte channel encoding as the ground-fault case.
                            case NscConstants.PARAM_CHANNELS_FOR_VOLTAGE_DROP:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));

                                break;

                            // Same 9-byte channel encoding as the ground-fault case.
                            case NscConstants.PARAM_CHANNELS_ON_FOR_OVERTEMP_TEST:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));

                                break;

                            // Same 9-byte channel encoding as the ground-fault case.
                            case NscConstants.PARAM_CHANNELS_ON_FOR_FUSE_ADAPTER_PRESENT:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));

                                break;

                            // Same 9-byte channel encoding as the ground-fault case.
                            case NscConstants.PARAM_CHANNELS_FOR_SHORTCIRCUIT:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }
                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));

                                break;
                            // Same 9-byte channel encoding as the ground-fault case.
                            // ParseResponseApdu has no case for this id, so its echo goes to the
                            // base parser.
                            case NscConstants.PARAM_CHANNELS_FOR_INRUSH:

                                // 1. Convert the parameter id
                                ccbMessage.Add(Convert.ToByte(ParameterID));

                                // 2. Conversion of data.                                
                                listofChannels = (List<Int32>)lstParamValues[index].Value;
                                Data1 = new BitVector32(0);
                                Data2 = new BitVector32(0);
                                for (int counter = 0; counter < listofChannels.Count; ++counter)
                                {
                                    if (listofChannels[counter] <= 31)
                                    {
                                        // Note channels start from 1. So there is offset of one bit between the bit location & the channel number.
                                        Data1[(int)Math.Pow(2, (listofChannels[counter] - 1))] = true;
                                    }
                                    else if (listofChannels[counter] <= 63 && listofChannels[counter] >= 33)
                                    {
                                        // Channels start from 1, 33,65 so we need to offset 32 bit in case of 33 the value has to be 1 & 
                                        // similiarly in case of 34 the value has to be 2 & so on. So we add 32 to remove one off error.
                                        Data2[(int)Math.Pow(2, (listofChannels[counter] - 32 - 1))] = true;
                                    }
                                }

                                // Got the dl-word.
                                dword1 = Convert.ToUInt32(Data1.Data);

                                // Got the dh-word.
                                dword2 = Convert.ToUInt32(Data2.Data);

                                if (listofChannels.Contains(32))
                                {
                                    dword1 = dword1 | dataTobeORed;
                                }
                                if (listofChannels.Contains(64))
                                {
                                    dword2 = dword2 | dataTobeORed;
                                }

                                ccbMessage.AddRange(BitConverter.GetBytes(dword2));
                                ccbMessage.AddRange(BitConverter.GetBytes(dword1));

                                break;

                            // One id byte and one value byte. The value must fit in 0 to 255.
                            case NscConstants.PARAM_CHANNEL_OUTPUT_MAX_CURRENT:
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].ParameterId));
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].Value));
                                break;

                            // Three bytes: id, minute, second. Value must be a DelayHoldTime or
                            // the cast throws InvalidCastException, and Minute and Second must
                            // each fit in a byte.
                            case NscConstants.PARAM_HOLD_TIME:
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].ParameterId));
                                holdtime = new DelayHoldTime();
                                holdtime = (DelayHoldTime)lstParamValues[index].Value;
                                ccbMessage.Add(Convert.ToByte(holdtime.Minute));
                                ccbMessage.Add(Convert.ToByte(holdtime.Second));
                                break;

                            // Same three-byte id, minute, second layout as PARAM_HOLD_TIME.
                            case NscConstants.PARAM_DELAY_REQ:
                                ccbMessage.Add(Convert.ToByte(lstParamValues[index].ParameterId));
                                holdtime = new DelayHoldTime();
                                holdtime = (DelayHoldTime)lstParamValues[index].Value;
                                ccbMessage.Add(Convert.ToByte(holdtime.Minute));
                                ccbMessage.Add(Convert.ToByte(holdtime.Second));
                                break;
                        }
                    }
                }
                // it is for default configure command only.
                else if (writeReqType == WriteRequestType.WRITE_COMMAND)
                {
                    // Each id becomes one byte with no payload. A request type that is neither
                    // WRITE_PARAMETER nor WRITE_COMMAND returns an empty message.
                    for (int index = 0; index < paramIdList.Count; index++)
                        ccbMessage.Add(Convert.ToByte(paramIdList[index]));

                }


            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown with its original stack. Bytes added before
                // the failure stay in ccbMessage.
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                throw;
            }

            // The field itself is returned, so the caller and this object share the same list
            // until the next CreateApdu call replaces it.
            return ccbMessage;
        }

        /// <summary>
        /// Parses response apdu of this command.
        /// ResponseData must contain ChannelNo.
        /// </summary>
        /// <param name="spiResponse">To be parsed response apdu</param>
        /// <param name="responseData">Parsed data for response apdu</param>        
        /// <returns>
        /// False - If parsing is incomplete or failed.
        /// True - If parsing is AllParameters.
        /// </returns>
        public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
        {
            byte[] val;
            Int32 boolValue;
            Int32 offset;
            Int32 time;
            bool parsingStatus = false;
            UInt32[] ulArray;
            List<Int32> channelList;
            UInt32 dataTobeORed = 0x80000000;
            BitArray bitArray = null;
            int[] values = null;
            {
                try
                {
                    // The command name is set before the CRC check, so even a failed parse reports
                    // which command it belongs to.
                    responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.WRITE_DOM;
                    // Declared outside the parameter loop, so a value set for one boolean
                    // parameter is still present when the next one is read.
                    BooleanResponseCodes responseCodeValue = 0;
                    // A fresh list on each parse, so results from an earlier response never mix
                    // into this one.
                    ParameterValueList = new List<ParameterIdValue>();

                    // The CRC covers the whole response. When it does not match, no byte past it
                    // is read and the method returns false.
                    if (CRC.VerifyCRC32(spiResponse))
                    {
                    // 0x0B | 0x00/0x01 ... | CRC.
                    // ResponseCode Followed by AllParameters STatus
                    // If status is equal to 1, parsingStatus = true, there is one byte of waiting time. 

                    offset = CcbCommandParameters.RESPONSE_DATA_OFFSET;
                    //Extracting the response code and result type             
                    ResponseCode = Convert.ToInt32(spiResponse[offset]);
                    // The response code is the byte at RESPONSE_DATA_OFFSET. Only the success and
                    // in-progress codes lead on to further bytes.
                    if (ResponseCode == NscConstants.RESPONSE_COMMAND_SUCCESSFUL)
                    {
                        //Command Exection successful,set the flag to true
                        parsingStatus = true;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PARSE_PASSED;
                        // On success the next byte is a count of wait cycles, and the delay is
                        // WAIT_CYCLE times that byte, so a byte of 5 gives 5 × WAIT_CYCLE. No
                        // parameter list is read in this branch and PARSED_DATA is not set.
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_SUCCESS;
                        // Waiting delay time.
                        Int32 waitingDelayTime = CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(spiResponse[++offset]);
                        responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitingDelayTime;
                    }
                    else if (ResponseCode == NscConstants.RESPONSE_COMMAND_INPROGRESS)
                    {
                        //Command Exection inprogress,set the flag to true
                        parsingStatus = true;
                        // In-progress layout after the code byte: parameter count, two more bytes,
                        // then the parameter list. The method still returns true for this case.
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PARSE_PASSED;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.COMMAND_SUCCESS;
                        //If command is not executed successfully proceed to next byte in reponse apdu
                        int noOfParameters = Convert.ToInt32(spiResponse[++offset]);

                        // These two bytes are read only to step past them. The first parameter id
                        // therefore sits four bytes after the response code.
                        int CRC32Start = Convert.ToInt32(spiResponse[++offset]);
                        int CRC32End = Convert.ToInt32(spiResponse[++offset]);

                        //If no. of parameter in Nack response is not zero than get ParameterID,
                        // Received NACK will be sent to the Cob.
                        // Cob will decide whether it is to be processed further or not.
                        for (int parameters = 0; parameters < noOfParameters; ++parameters)
                        {
                            // Each echoed parameter becomes a new ParameterIdValue holding its id
                            // and decoded value.
                            ParameterIdValue parameterIdValue = new ParameterIdValue();

                            // The offset is fixed only for the first parameter. Each case below
                            // then advances CurrentParameterOffset past its own payload, so every
                            // payload size must be exact or all later ids are read from the wrong
                            // byte. A count of 0 skips the loop and leaves PARSED_DATA as an empty
                            // list.
                            if (parameters == 0)
                            {
                                CurrentParameterOffset = ++offset;
                            }

                            // The id byte is consumed here, so each case starts at its first
                            // payload byte.
                            parameterIdValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
                            ParameterID = parameterIdValue.ParameterId;

                            switch (ParameterID)
                            {
                                // One payload byte, read as a boolean and mapped to a
                                // BooleanResponseCodes value.
                                case NscConstants.PARAM_ENABLE_THERMAL_OVERLOAD:
                                    val = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    boolValue = ResponseParser.ExtractBoolEnum(val);
                                    // A byte matching neither TRUE_VALUE nor FALSE_VALUE leaves
                                    // responseCodeValue as it was: 0 for the first boolean
                                    // parameter, otherwise the code from the previous one.
                                    if (boolValue == NscConstants.TRUE_VALUE)
                                    {
                                        responseCodeValue = BooleanResponseCodes.SET_ENABLE_THERMAL_OVERLOAD_TO_TRUE;

                                    }
                                    else if (boolValue == NscConstants.FALSE_VALUE)
                                    {
                                        responseCodeValue = BooleanResponseCodes.SET_ENABLE_THERMAL_OVERLOAD_TO_FALSE;

                                    }

                                    parameterIdValue.Value = responseCodeValue;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += 1;
                                    break;

                                // One payload byte, handled the same way as the thermal-overload
                                // case.
                                case NscConstants.PARAM_ENABLE_OUT_OF_RANGE:
                                    val = spiResponse.GetRange(CurrentParameterOffset, 1).ToArray();
                                    boolValue = ResponseParser.ExtractBoolEnum(val);
                                    if (boolValue == NscConstants.TRUE_VALUE)
                                    {
                                        responseCodeValue = BooleanResponseCodes.SET_ENABLE_BOLCKING_SET_TO_TRUE;

                                    }
                                    else if (boolValue == NscConstants.FALSE_VALUE)
                                    {
                                        responseCodeValue = BooleanResponseCodes.SET_ENABLE_BOLCKING_SET_TO_FALSE;

                                    }

                                    parameterIdValue.Value = responseCodeValue;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += 1;
                                    break;

                                // Single-byte numeric parameters are stored as an Int32, and the
                                // offset advances by one.
                                case NscConstants.PARAM_CHANNEL_MODE:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case NscConstants.PARAM_MIN_HOLD_TIME:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case NscConstants.PARAM_DIAGNOSTIC_ON_TO_DELAY_TIME:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                // Two raw bytes in the minute-then-second order CreateApdu writes.
                                // They are stored as a byte array, not as a DelayHoldTime.
                                case NscConstants.PARAM_HOLD_TIME:
                                    val = spiResponse.GetRange(CurrentParameterOffset, 2).ToArray();
                                    parameterIdValue.Value = val;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 2;
                                    break;
                                // Same two raw bytes as PARAM_HOLD_TIME.
                                case NscConstants.PARAM_DELAY_REQ:
                                    val = spiResponse.GetRange(CurrentParameterOffset, 2).ToArray();
                                    parameterIdValue.Value = val;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 2;
                                    break;
                                case NscConstants.PARAM_ON_TO_DELAY_TIME:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case NscConstants.PARAM_OFF_TO_DELAY_TIME:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case NscConstants.PARAM_DIAGNOSTIC_OFF_DELAY_TIME:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case NscConstants.PARAM_CHANNEL_OUTPUT_MAX_CURRENT:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;

                                case NscConstants.PARAM_CHANNEL_ENABLE_STATE:
                                    time = ResponseParser.ExtractInt32(spiResponse.GetRange(CurrentParameterOffset, 1).ToArray());
                                    parameterIdValue.Value = time;
                                    ParameterValueList.Add(parameterIdValue);
                                    CurrentParameterOffset += 1;
                                    break;


                                // Channel-set echo of SIXTY_FOUR_CHANNEL_BITFIELD_SIZE bytes,
                                // decoded back into a list of 1-based channel numbers.
                                case NscConstants.PARAM_CHANNELS_ON_FOR_GROUND_FAULT_TEST:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    // ulArray[0] is treated as channels 33 to 64 and ulArray[1] as
                                    // channels 1 to 32, the same word order CreateApdu sends.
                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();

                                    // A value of at least 0x80000000 means bit 31 is set, which
                                    // stands for channel 64 in this word and channel 32 in the
                                    // other.
                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        // Bit 31 is cleared after its channel is added. Otherwise
                                        // the 32-bit loop below would see it at i = 31 and add the
                                        // channel a second time.
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    // BitArray built from one int gives 32 bits, with index 0 the
                                    // least significant. Bit 31 is already clear, so the int cast
                                    // cannot change the value.
                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    // Bits 0 to 30 of the low word become channels 1 to 31.
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    // Bits 0 to 30 of the high word become channels 33 to 63.
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    // The list is not sorted: 64 and 32 come first, then the low
                                    // word, then the high word. For a low word 0x80000005 and a
                                    // high word 0x80000001 the list is [64, 32, 1, 3, 33].
                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    // Steps past the whole bitfield to the next parameter id.
                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;
                                // Same bitfield decoding as the ground-fault case.
                                case NscConstants.PARAM_CHANNELS_ON_FOR_OUTOFRANGE_TEST:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();

                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;

                                // Same bitfield decoding as the ground-fault case.
                                case NscConstants.PARAM_CHANNELS_ON_FOR_OVERLOAD_TEST:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();

                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;

                                // Same bitfield decoding as the ground-fault case.
                                case NscConstants.PARAM_CHANNELS_ON_FOR_OPEN_LOAD_TEST:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();

                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;

                                // Same bitfield decoding as the ground-fault case.
                                case NscConstants.PARAM_CHANNELS_FOR_VOLTAGE_DROP:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();

                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;


                                // Same bitfield decoding as the ground-fault case.
                                case NscConstants.PARAM_CHANNELS_ON_FOR_OVERTEMP_TEST:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();

                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;

                                // Same bitfield decoding as the ground-fault case.
                                case NscConstants.PARAM_CHANNELS_ON_FOR_FUSE_ADAPTER_PRESENT:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();

                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;

                                // Same bitfield decoding as the ground-fault case.
                                case NscConstants.PARAM_CHANNELS_FOR_SHORTCIRCUIT:
                                    // Extracting the data & extracting the number of chanels which were applied with.
                                    val = spiResponse.GetRange(CurrentParameterOffset, (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE).ToArray();

                                    ulArray = ResponseParser.Extract64ChannelArray(val);

                                    channelList = new List<Int32>();


                                    if (ulArray[0] >= dataTobeORed)
                                    {
                                        channelList.Add(64);
                                        ulArray[0] = (ulArray[0] & 0x7FFFFFFF);
                                    }
                                    if (ulArray[1] >= dataTobeORed)
                                    {
                                        channelList.Add(32);
                                        ulArray[1] = (ulArray[1] & 0x7FFFFFFF);
                                    }

                                    values = new int[1];
                                    values[0] = (int)ulArray[1];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location.
                                            channelList.Add(i + 1);
                                    }

                                    values[0] = (int)ulArray[0];
                                    bitArray = new BitArray(values);
                                    for (int i = 0; i < bitArray.Length; i++)
                                    {
                                        if (bitArray[i])
                                            // Note channels start from 1 that's why we add 1 to the bit location + 32. 
                                            // 32 is to shift to the dhword in case of gft Dlwords ranges from 1-32, Dhword ranges from 33-64
                                            channelList.Add(i + 1 + 32);
                                    }

                                    parameterIdValue.Value = channelList;
                                    ParameterValueList.Add(parameterIdValue);

                                    CurrentParameterOffset += (int)ParameterSize.SIXTY_FOUR_CHANNEL_BITFIELD_SIZE;
                                    break;

                                // Any other id hands the whole response to the base parser, whose
                                // result replaces parsingStatus. This class does not advance
                                // CurrentParameterOffset here, so the loop goes on from wherever
                                // the base call leaves it.
                                default:
                                    parsingStatus = base.ParseResponseApdu(spiResponse, ref responseData);
                                    break;

                            }
                        }
                        // Set even when the list is empty, so an in-progress response always has a
                        // PARSED_DATA list.
                        responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
                    }
                    else
                    {
                        // Any response code apart from completion and Inprogress, either response code has to display
                        // or it has to return  RESPONSE_PACKET_INVALID.
                        parsingStatus = false;
                        // Any other code is passed through as the response code, and both
                        // PARSED_DATA and CMD_RESULT_TYPE are marked COMMAND_FAILED.
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.COMMAND_FAILED;
                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_FAILED;
                    }
                    }
                    else
                    {
                        // A CRC mismatch is reported as PARSE_FAILED in the response code, the
                        // result type and the parsed data.
                        parsingStatus = false;
                        ResponseCode = (int)CommandResponseResult.PARSE_FAILED;
                        responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;

                        responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.PARSE_FAILED;
                        responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.PARSE_FAILED;
                    }
                }
                catch (Exception exception)
                {
                    // A response too short for its offsets makes the indexer or GetRange throw,
                    // and ends up here. Unlike CreateApdu, the exception is not rethrown. Entries
                    // already written, such as CMD_RESULT_TYPE set to PARSE_PASSED, keep their
                    // values.
                    LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
                    parsingStatus = false;
                    responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = NscCommandResponseCode.UNKNOWN_EXCEPTION;
                }

                // True only for a success or in-progress response that parsed without an
                // exception, unless a base-parser call returned false.
                return parsingStatus;
            }
        }
    }
}
