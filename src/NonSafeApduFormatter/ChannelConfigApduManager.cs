/*
 * Builds request and fetch-request frames for reading or writing parameter sets of a CCB, local
 * PSU, module or I/O channel, and parses the replies to them. The constructor fixes read or write,
 * the channel type and the header bytes; CreateApdu then writes a header of session id,
 * transaction id, a two-byte command code, parameter count, object type and object id. It appends
 * the bytes of a type-specific formatter, chosen by object type and, for I/O channels, by channel
 * type, and a CRC32 for writes and all fetches. That formatter stays in a field, and
 * ParseResponseApdu uses it for fetch responses, so a build on the same instance must come first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// A single instance serves one object and one direction; its fields hold the header values and
    /// the formatter instances shared between building and parsing.
    /// </summary>
    public class ChannelConfigApduManager : INonSafeApduFormatter
    {
        #region ENUMS
        /// <summary>
        /// Set once in the constructor; every branch in the class picks the read or write path from
        /// this value.
        /// </summary>
        private enum CommandPurpose
        {
            Read,
            Write
        }
        #endregion

        #region CONSTANTS
        /// <summary>
        /// Command codes are written with BitConverter.GetBytes as two bytes in machine byte order,
        /// so 6 becomes 0x06 0x00 on a little-endian host. Reads send 6 and then fetch with 7.
        /// </summary>
        private const ushort COMMAND_ANSC_READ_PARAMSET_REQ = 6;
        private const ushort COMMAND_ANSC_READ_PARAMSET_FETCH_REQ = 7;
        /// <summary>
        /// Writes send 8 and then fetch with 9.
        /// </summary>
        private const ushort COMMAND_ANSC_WRITE_PARAMSET_FLASH_REQ = 8;
        private const ushort COMMAND_ANSC_WRITE_PARAMSET_FLASH_FETCH_REQ = 9;
        #endregion

        #region VARIABLES
        CommandPurpose commandPurpose;
        ChannelTypes channel;
        /// <summary>
        /// Rebuilt from empty at the start of each CreateRequestApdu or CreateFetchRequestApdu
        /// call; PopulateApdu appends to it, so the two methods share this list.
        /// </summary>
        List<byte> lstApdu;
        byte bSessionId;
        byte bTransactionId;
        int iParameterCount;
        /// <summary>
        /// Object type and id are sent as raw bytes in the header after the parameter count.
        /// </summary>
        byte bObjectId;
        byte bObjectType;
        /// <summary>
        /// Both lists are reloaded from channelData on each build, so changes made to the provider
        /// after construction show up in the next frame.
        /// </summary>
        List<int> lstParameterIDs;
        List<ParameterIdValue> lstParameterDetail;
        IDataProvider channelData;
        /// <summary>
        /// The formatters below are replaced on every build. Only the one matching objType and
        /// channel is set, and ParseFetchedResponse reads that same field.
        /// </summary>
        NscAim4_20mARead cmdFormatterAImARead;
        NscAimMVBridgeRead cmdFormatterAImVRead;
        NscAomRead cmdFormatterAoRead;
        NscDimRead cmdFormatterDiRead;
        NscDomRead cmdFormatterDoRead;
        NscRomRead cmdFormatterRoRead;
        NscCcbParamRead cmdFormatterCcbRead;
        NscLocalPsuParamRead cmdFormatterLocalPsuRead;
        NscModuleParamRead cmdFormatterModuleRead;
        NscModuleParamWrite cmdFormatterModuleWrite;
        NscAim4_20mWrite cmdFormatterAImAWrite;
        NscAimMVBridgeWrite cmdFormatterAImVWrite;
        NscAomWrite cmdFormatterAoWrite;
        NscDimWrite cmdFormatterDiWrite;
        NscDomWrite cmdFormatterDoWrite;
        NscRomWrite cmdFormatterRoWrite;
        NscCcbParamWrite cmdFormatterCcbWrite;
        NscLocalPsuParamWrite cmdFormatterLocalPsuWrite;
        /// <summary>
        /// Holds the same OBJECT_TYPE value as bObjectType, but as an enum for dispatch rather than
        /// as a header byte.
        /// </summary>
        ObjectType objType;
        #endregion

        #region CONSTRUCTION
        /// <summary>
        /// Not wrapped in try/catch, so conversion errors reach the caller. Convert.ToByte throws
        /// OverflowException for numbers outside 0–255, and the (int) unboxing cast on
        /// PARAMETER_COUNT throws InvalidCastException unless the stored value is a boxed int.
        /// </summary>
        public ChannelConfigApduManager(bool isRead, ChannelTypes channelType, IDataProvider cmdParameters)
        {
            if (isRead)
            {
                commandPurpose = CommandPurpose.Read;
            }
            else
            {
                commandPurpose = CommandPurpose.Write;
            }
            channel = channelType;
            objType = (ObjectType)Convert.ToByte(cmdParameters[CcbCommandParameters.OBJECT_TYPE]);
            bSessionId = Convert.ToByte(cmdParameters[CcbCommandParameters.SESSION_ID]);
            bTransactionId = Convert.ToByte(cmdParameters[CcbCommandParameters.TRANSACTION_ID]);
            iParameterCount = (int)cmdParameters[CcbCommandParameters.PARAMETER_COUNT];
            bObjectType = Convert.ToByte(cmdParameters[CcbCommandParameters.OBJECT_TYPE]);
            bObjectId = Convert.ToByte(cmdParameters[CcbCommandParameters.OBJECT_IDENTIFIER]);
            // The provider is kept by reference, and the parameter lists are read from it later,
            // when a frame is built.
            channelData = cmdParameters;
            lstApdu = new List<byte>();
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Builds the first frame of an exchange. For a read it is [session, transaction, 06, 00,
        /// count, objType, objId, formatter bytes], with no CRC. For a write it uses 08 00 and ends
        /// with a four-byte CRC32 computed over all bytes before it.
        /// </summary>
        private List<byte> CreateRequestApdu()
        {
            // A fresh list keeps repeated calls from stacking frames on top of each other.
            lstApdu = new List<byte>();
            lstApdu.Add(bSessionId);
            lstApdu.Add(bTransactionId);
            if (commandPurpose == CommandPurpose.Read)
            {
                // The cast throws if the entry holds anything but a List<int>; CreateApdu catches
                // that and returns an empty list.
                lstParameterIDs = (List<int>)channelData[CcbCommandParameters.PARAMETER_IDs];
                lstApdu.AddRange(BitConverter.GetBytes(COMMAND_ANSC_READ_PARAMSET_REQ));
            }
            else if (commandPurpose == CommandPurpose.Write)
            {
                // A write request needs the id/value pairs rather than bare ids.
                lstParameterDetail = (List<ParameterIdValue>)channelData[CcbCommandParameters.PARAMETER_ID_INFO];
                lstApdu.AddRange(BitConverter.GetBytes(COMMAND_ANSC_WRITE_PARAMSET_FLASH_REQ));
            }
            // Count is sent as a single byte; a PARAMETER_COUNT above 255 makes Convert.ToByte
            // throw, and CreateApdu then returns an empty list.
            lstApdu.Add(Convert.ToByte(iParameterCount));
            lstApdu.Add(bObjectType);
            lstApdu.Add(bObjectId);
            // The formatter gets a new provider holding only the request type and the parameter
            // list, not the caller's whole provider.
            IDataProvider cmdParameters = new DataProvider();
            if (commandPurpose == CommandPurpose.Read)
            {
                cmdParameters[CcbCommandParameters.READEREQTYPE] = ReadRequestType.eTimedExecution;
                cmdParameters[CcbCommandParameters.PARAMETER_IDs] = lstParameterIDs;
                PopulateApdu(cmdParameters);
            }
            else if (commandPurpose == CommandPurpose.Write)
            {
                cmdParameters[CcbCommandParameters.WRITEREQTYPE] = WriteRequestType.ePersistentWrite;
                cmdParameters[CcbCommandParameters.PARAMETER_ID_INFO] = lstParameterDetail;
                PopulateApdu(cmdParameters);
                // The CRC covers the header and the formatter's bytes, so nothing may be appended
                // to lstApdu between PopulateApdu and this line.
                lstApdu.AddRange(BitConverter.GetBytes(CRC.CalculateCRC32(lstApdu)));
            }
            return lstApdu;
        }

        /// <summary>
        /// For writes it first turns text values of boolean parameters into bools. It then creates
        /// the formatter for objType/channel, stores it in its field and appends its bytes to
        /// lstApdu.
        /// </summary>
        private void PopulateApdu(IDataProvider cmdParameters)
        {
            if (commandPurpose == CommandPurpose.Write)
            {
                List<ParameterIdValue> lstParameterToWrite = null;
                lstParameterToWrite = (List<ParameterIdValue>)cmdParameters[CcbCommandParameters.PARAMETER_ID_INFO];
                int count = 0;
                if (null != lstParameterToWrite)
                {
                    foreach (ParameterIdValue paramterInfo in lstParameterToWrite)
                    {
                        // Only parameters whose id is defined in AIChannelBooleanConfigParams are
                        // converted; all others keep their value.
                        if (Enum.IsDefined(typeof(AIChannelBooleanConfigParams), paramterInfo.ParameterId))
                        {
                            // Matching is exact and case-sensitive. Enabled, Falling, Latching and
                            // Warning map to true; Disabled, Rising, NonLatching and Fault map to
                            // false. Other text, including "True" or "False" from a value that is
                            // already a bool, is left as is, so converting twice changes nothing.
                            // A null Value throws here.
                            switch (paramterInfo.Value.ToString())
                            {
                                case "Enabled":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(true);
                                        break;
                                    }
                                case "Disabled":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(false);
                                        break;
                                    }
                                case "Rising":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(false);
                                        break;
                                    }
                                case "Falling":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(true);
                                        break;
                                    }
                                case "Latching":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(true);
                                        break;
                                    }
                                case "NonLatching":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(false);
                                        break;
                                    }
                                case "Fault":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(false);
                                        break;
                                    }
                                case "Warning":
                                    {
                                        lstParameterToWrite[count].Value = Convert.ToBoolean(true);
                                        break;
                                    }
                            }
                        }
                        // Incremented for every entry, converted or not, so count stays equal to
                        // the foreach position used for the indexed writes.
                        count++;
                    }
                    cmdParameters[CcbCommandParameters.PARAMETER_ID_INFO] = lstParameterToWrite;
                }
            }
            // If objType matches no branch, or an I/O channel has a channel type not listed,
            // nothing is appended. The frame then ends after the header, plus the CRC where one is
            // added, and the formatter fields stay as they were.
            switch (commandPurpose)
            {
                case CommandPurpose.Read:
                    {
                        // The created formatter is kept in its field so that ParseFetchedResponse
                        // can parse the matching reply.
                        if (objType == ObjectType.LocalPsu)
                        {
                            cmdFormatterLocalPsuRead = new NscLocalPsuParamRead(cmdParameters);
                            lstApdu.AddRange(cmdFormatterLocalPsuRead.CreateApdu());
                        }
                        else if (objType == ObjectType.CCB)
                        {
                            cmdFormatterCcbRead = new NscCcbParamRead(cmdParameters);
                            lstApdu.AddRange(cmdFormatterCcbRead.CreateApdu());
                        }
                        else if (objType == ObjectType.SafetyIoChannel || objType == ObjectType.STANDARDIoChannel)
                        {
                            // Channel type matters only for safety and standard I/O channel
                            // objects; CCB, local PSU and module objects ignore it.
                            switch (channel)
                            {
                                case ChannelTypes.eAIM_4_20mA:
                                    {
                                        cmdFormatterAImARead = new NscAim4_20mARead(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterAImARead.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eAIM_mVBridge:
                                    {
                                        cmdFormatterAImVRead = new NscAimMVBridgeRead(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterAImVRead.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eAO:
                                    {
                                        cmdFormatterAoRead = new NscAomRead(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterAoRead.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eDI:
                                    {
                                        cmdFormatterDiRead = new NscDimRead(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterDiRead.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eDO:
                                    {
                                        cmdFormatterDoRead = new NscDomRead(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterDoRead.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eRelayOutput:
                                    {
                                        cmdFormatterRoRead = new NscRomRead(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterRoRead.CreateApdu());
                                        break;
                                    }
                                // An eCCB channel is handled by the same CCB formatter as an
                                // object of type CCB.
                                case ChannelTypes.eCCB:
                                    {
                                        cmdFormatterCcbRead = new NscCcbParamRead(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterCcbRead.CreateApdu());
                                        break;
                                    }
                            }
                        }
                        else if (objType == ObjectType.Module)
                        {
                            cmdFormatterModuleRead = new NscModuleParamRead(cmdParameters);
                            lstApdu.AddRange(cmdFormatterModuleRead.CreateApdu());
                        }
                        break;
                    }
                case CommandPurpose.Write:
                    {
                        if (objType == ObjectType.LocalPsu)
                        {
                            cmdFormatterLocalPsuWrite = new NscLocalPsuParamWrite(cmdParameters);
                            lstApdu.AddRange(cmdFormatterLocalPsuWrite.CreateApdu());
                        }
                        else if (objType == ObjectType.CCB)
                        {
                            cmdFormatterCcbWrite = new NscCcbParamWrite(cmdParameters);
                            lstApdu.AddRange(cmdFormatterCcbWrite.CreateApdu());
                        }
                        else if (objType == ObjectType.SafetyIoChannel || objType == ObjectType.STANDARDIoChannel)
                        {
                            // Mirrors the read dispatch above, with the write formatters.
                            switch (channel)
                            {
                                case ChannelTypes.eAIM_4_20mA:
                                    {
                                        cmdFormatterAImAWrite = new NscAim4_20mWrite(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterAImAWrite.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eAIM_mVBridge:
                                    {
                                        cmdFormatterAImVWrite = new NscAimMVBridgeWrite(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterAImVWrite.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eAO:
                                    {
                                        cmdFormatterAoWrite = new NscAomWrite(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterAoWrite.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eDI:
                                    {
                                        cmdFormatterDiWrite = new NscDimWrite(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterDiWrite.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eDO:
                                    {
                                        cmdFormatterDoWrite = new NscDomWrite(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterDoWrite.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eRelayOutput:
                                    {
                                        cmdFormatterRoWrite = new NscRomWrite(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterRoWrite.CreateApdu());
                                        break;
                                    }
                                case ChannelTypes.eCCB:
                                    {
                                        cmdFormatterCcbWrite = new NscCcbParamWrite(cmdParameters);
                                        lstApdu.AddRange(cmdFormatterCcbWrite.CreateApdu());
                                        break;
                                    }
                            }
                        }
                        else if (objType == ObjectType.Module)
                        {
                            cmdFormatterModuleWrite = new NscModuleParamWrite(cmdParameters);
                            lstApdu.AddRange(cmdFormatterModuleWrite.CreateApdu());
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the reply to the first request. The wait equals WAIT_CYCLE times the byte at
        /// OFFSET_FIELD4, so a byte of 5 gives 5 × WAIT_CYCLE, and any wait is 0 to 255 cycles. It
        /// checks no CRC or ids. A reply no longer than OFFSET_FIELD4 returns false and leaves
        /// parsedResponse untouched.
        /// </summary>
        private bool GetResponseDelay(List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool bResponseParsed = false;
            if (responseApdu.Count > FieldOffsetValues.OFFSET_FIELD4)
            {
                parsedResponse[CommandResponseDesc.CMD_WAITDELAY_TIME] = (CcbCommandParameters.WAIT_CYCLE * Convert.ToInt32(responseApdu[FieldOffsetValues.OFFSET_FIELD4]));
                bResponseParsed = true;
            }
            return bResponseParsed;
        }

        /// <summary>
        /// Builds the second frame of an exchange with the same header layout, using code 7 for
        /// reads and 9 for writes. Unlike the read request, it always ends in a CRC32.
        /// </summary>
        private List<byte> CreateFetchRequestApdu()
        {
            lstApdu = new List<byte>();
            lstApdu.Add(bSessionId);
            lstApdu.Add(bTransactionId);
            // Read for both purposes. The write path also passes the ids to the formatter,
            // together with the id/value pairs.
            lstParameterIDs = (List<int>)channelData[CcbCommandParameters.PARAMETER_IDs];
            if (commandPurpose == CommandPurpose.Read)
            {
                lstApdu.AddRange(BitConverter.GetBytes(COMMAND_ANSC_READ_PARAMSET_FETCH_REQ));
            }
            else if (commandPurpose == CommandPurpose.Write)
            {
                lstApdu.AddRange(BitConverter.GetBytes(COMMAND_ANSC_WRITE_PARAMSET_FLASH_FETCH_REQ));
                lstParameterDetail = (List<ParameterIdValue>)channelData[CcbCommandParameters.PARAMETER_ID_INFO];
            }
            lstApdu.Add(Convert.ToByte(iParameterCount));
            lstApdu.Add(bObjectType);
            lstApdu.Add(bObjectId);
            IDataProvider cmdParameters = new DataProvider();
            if (commandPurpose == CommandPurpose.Read)
            {
                cmdParameters[CcbCommandParameters.READEREQTYPE] = ReadRequestType.eRecentExecutionResult;
                cmdParameters[CcbCommandParameters.PARAMETER_IDs] = lstParameterIDs;
            }
            else if (commandPurpose == CommandPurpose.Write)
            {
                cmdParameters[CcbCommandParameters.WRITEREQTYPE] = WriteRequestType.ePersistentWrite;
                cmdParameters[CcbCommandParameters.PARAMETER_IDs] = lstParameterIDs;
                cmdParameters[CcbCommandParameters.PARAMETER_ID_INFO] = lstParameterDetail;
            }
            // Creates new formatter instances, replacing those from the request; parsing the fetch
            // response uses these.
            PopulateApdu(cmdParameters); 
            // The CRC covers everything before it, including the formatter's bytes.
            lstApdu.AddRange(BitConverter.GetBytes(CRC.CalculateCRC32(lstApdu)));
            return lstApdu;
        }

        /// <summary>
        /// Delegates to the formatter field picked by the same objType/channel rules as
        /// PopulateApdu. A channel type not listed leaves the result false. If no frame has been
        /// built on this instance, the field is null and the exception is caught in
        /// ParseResponseApdu, which returns false.
        /// </summary>
        private bool ParseFetchedResponse(List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool bStatus = false;
            switch (commandPurpose)
            {
                case CommandPurpose.Read:
                    // Same type order as in PopulateApdu, so the field read here is the one set
                    // during the last build.
                    if (objType == ObjectType.LocalPsu)
                    {
                        bStatus = cmdFormatterLocalPsuRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                    }
                    else if (objType == ObjectType.CCB)
                    {
                        bStatus = cmdFormatterCcbRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                    }
                    else if (objType == ObjectType.SafetyIoChannel || objType == ObjectType.STANDARDIoChannel)
                    {
                        switch (channel)
                        {
                            case ChannelTypes.eAIM_4_20mA:
                                {
                                    bStatus = cmdFormatterAImARead.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eAIM_mVBridge:
                                {
                                    bStatus = cmdFormatterAImVRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eAO:
                                {
                                    bStatus = cmdFormatterAoRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eDI:
                                {
                                    bStatus = cmdFormatterDiRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eDO:
                                {
                                    bStatus = cmdFormatterDoRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eRelayOutput:
                                {
                                    bStatus = cmdFormatterRoRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eCCB:
                                {
                                    bStatus = cmdFormatterCcbRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                        }
                    }
                    else if (objType == ObjectType.Module)
                    {
                        bStatus = cmdFormatterModuleRead.ParseResponseApdu(responseApdu, ref parsedResponse);
                    }
                    break;
                case CommandPurpose.Write:
                    // Write replies use the write formatters created during the last build.
                    if (objType == ObjectType.LocalPsu)
                    {
                        bStatus = cmdFormatterLocalPsuWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                    }
                    else if (objType == ObjectType.CCB)
                    {
                        bStatus = cmdFormatterCcbWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                    }
                    else if (objType == ObjectType.SafetyIoChannel || objType == ObjectType.STANDARDIoChannel)
                    {
                        switch (channel)
                        {
                            case ChannelTypes.eAIM_4_20mA:
                                {
                                    bStatus = cmdFormatterAImAWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eAIM_mVBridge:
                                {
                                    bStatus = cmdFormatterAImVWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eAO:
                                {
                                    bStatus = cmdFormatterAoWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eDI:
                                {
                                    bStatus = cmdFormatterDiWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eDO:
                                {
                                    bStatus = cmdFormatterDoWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eRelayOutput:
                                {
                                    bStatus = cmdFormatterRoWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                            case ChannelTypes.eCCB:
                                {
                                    bStatus = cmdFormatterCcbWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                                    break;
                                }
                        }
                    }
                    else if (objType == ObjectType.Module)
                    {
                        bStatus = cmdFormatterModuleWrite.ParseResponseApdu(responseApdu, ref parsedResponse);
                    }
                    break;
                default:
                    break;
            }
            return bStatus;
        }
        #endregion

        /// <summary>
        /// Only eRequest and eFetchRequest produce bytes; any other formation type returns an empty
        /// list. An exception is written to the trace log and also yields an empty list, though
        /// lstApdu may still hold a partly built frame.
        /// </summary>
        public List<byte> CreateApdu(CommandFormationType formationType)
        {
            List<byte> lstCreatedApdu = new List<byte>();
            try
            {
                if (formationType == CommandFormationType.eRequest)
                {
                    lstCreatedApdu = CreateRequestApdu();
                }
                else if (formationType == CommandFormationType.eFetchRequest)
                {
                    lstCreatedApdu = CreateFetchRequestApdu();
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
            }
            return lstCreatedApdu;
        }

        /// <summary>
        /// eTimedResponse reads only the wait delay, and eFetchResponse passes the reply to the
        /// stored formatter. Any other type, or an exception, which is logged, returns false.
        /// parsedResponse is never reassigned; only its entries are set.
        /// </summary>
        public bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool bResponseParsed = false;
            try
            {
                if (formationType == CommandFormationType.eTimedResponse)
                {
                    bResponseParsed = GetResponseDelay(responseApdu, ref parsedResponse);
                }
                else if (formationType == CommandFormationType.eFetchResponse)
                {
                    bResponseParsed = ParseFetchedResponse(responseApdu, ref parsedResponse);
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
            }
            return bResponseParsed;
        }
    }
}
