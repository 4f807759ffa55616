/*
 * Encodes and decodes one channel-detail field per call, chosen by the ParameterID currently set
 * on the instance. CreateApdu looks up that id's value in the id/value list and stores it in the
 * matching property. It then appends the id byte and the value's wire form to the existing
 * ccbMessage, passing unknown ids to NonSafeConfigApduBase. ParseResponseApdu reads that id's
 * value at CurrentParameterOffset, appends the decoded pair to ParameterValueList and advances the
 * offset. Neither ccbMessage nor ParameterValueList is created here, and ParameterID (plus
 * CurrentParameterOffset when parsing) must be set before each call, as NscAomWrite does.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using System.MessagingCE;
namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NscChannelParameterWrite : NonSafeConfigApduBase
    {

        #region Constants
        /// <summary>
        /// Tag names are padded to 31 characters, which UTF-16 encoding turns into 62 bytes.
        /// </summary>
        const Int32 CHANNEL_TAGNAME_LENGTH = 31;
        /// <summary>
        /// Custom ids are padded to 21 characters, which becomes 42 bytes on the wire.
        /// </summary>
        const Int32 CHANNEL_CUSTOM_ID_LENGTH = 21;

        #endregion

        #region Properties

        /// <summary>
        /// Each of these properties holds the last value CreateApdu took from the list for its id,
        /// and is what the second switch serializes.
        /// </summary>
        protected Boolean ChannelConfigModified { get; set; }

        protected Boolean ChannelToBeTested { get; set; }

        protected Boolean ChannelConfigComplete { get; set; }

        protected Int32 ChannelTypeIndex { get; set; }

        protected Int32 ChannelID { get; set; }

        protected Int32 ModuleID { get; set; }

        protected String ChannelTagName { get; set; }

        protected String ChannelCustomId { get; set; }

        protected Boolean ChannelEnabled { get; set; }

        #endregion

        #region Variables
        /// <summary>
        /// Set only for NormalWrite, and searched by ParameterId on every CreateApdu call.
        /// </summary>
        private List<ParameterIdValue> paramValueList;

        /// <summary>
        /// The record found for the current ParameterID in the latest CreateApdu call.
        /// </summary>
        ParameterIdValue paramaValue;

        private WriteRequestType writeReqType;
        /// <summary>
        /// Set only for request types other than NormalWrite; each entry is sent as one byte.
        /// </summary>
        private List<Int32> lstParamIdList;

        #endregion
        public NscChannelParameterWrite(IDataProvider cmdParameters)
            : base(cmdParameters) {
            DataProvider cmdDataProvider = (DataProvider)cmdParameters;

            writeReqType = (WriteRequestType)cmdDataProvider[CcbCommandParameters.WRITEREQTYPE];

            if (writeReqType == WriteRequestType.NormalWrite) {
                paramValueList = new List<ParameterIdValue>();
                paramValueList = (List<ParameterIdValue>)cmdDataProvider[CcbCommandParameters.PARAMETER_ID_INFO];
            } else {
                lstParamIdList = new List<Int32>();
                lstParamIdList =
                     (List<Int32>)cmdDataProvider[CcbCommandParameters.PARAMETER_IDs];
            }
            
        }


        #region Public Methods

        public override List<byte> CreateApdu() {
            Byte[] BytesBuffer;
            int count;
            try {
                BytesBuffer = null;
                if(writeReqType == WriteRequestType.NormalWrite) {
                // Find returns the first record with a matching id, so when the list holds a
                // duplicate id, its first value is the one written.
                paramaValue = paramValueList.Find(delegate(ParameterIdValue x)
                {
                    return x.ParameterId == ParameterID;
                });
                // This first switch only converts the stored object into the typed property;
                // nothing is written until the second switch.
                switch (ParameterID) {
                    case AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_ID:
                        ChannelID = Convert.ToInt32(paramaValue.Value);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_TYPE:
                        ChannelTypeIndex = Convert.ToInt32(paramaValue.Value);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_MODULE_ID:
                        ModuleID = Convert.ToInt32(paramaValue.Value);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_TAG_NAME:
                        ChannelTagName = paramaValue.Value.ToString();
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CUSTOM_ID:
                        ChannelCustomId = paramaValue.Value.ToString();
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_ENABLED:
                        // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the
                        // strings "True" and "False".
                        ChannelEnabled = Convert.ToBoolean(paramaValue.Value);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_TOBETESTED:
                        ChannelToBeTested = Convert.ToBoolean(paramaValue.Value);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CONFIGMODIFIED:
                        ChannelConfigModified = Convert.ToBoolean(paramaValue.Value);
                        break;
                    case AIUConstants.AIU_CHANNEL_DETAILS_CONFIGCOMPLETE:
                        ChannelConfigComplete = Convert.ToBoolean(paramaValue.Value);
                        break;
                }

                switch (ParameterID) {
                    case AIUConstants.AIU_CHANNEL_DETAILS_TAG_NAME:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        // PadRight never shortens, so a name over 31 characters is sent at full
                        // length. For example, "Pump" becomes 4 characters plus 27 NULs, which is
                        // 62 bytes after encoding.
                        ChannelTagName = ChannelTagName.PadRight(CHANNEL_TAGNAME_LENGTH, '\x00');//Adding null characters at end if length is lessers
                        BytesBuffer = Encoding.Unicode.GetBytes(ChannelTagName);
                        ccbMessage.AddRange(BytesBuffer);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CUSTOM_ID:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        ChannelCustomId = ChannelCustomId.PadRight(CHANNEL_CUSTOM_ID_LENGTH, '\x00');//Adding null characters at end if length is lessers
                        BytesBuffer = Encoding.Unicode.GetBytes(ChannelCustomId);
                        ccbMessage.AddRange(BytesBuffer);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_ID:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        // The channel id is sent as one byte, and Convert.ToByte throws above 255.
                        ccbMessage.Add(Convert.ToByte(ChannelID));
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_TYPE:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        // The cast to UInt16 keeps only the low 16 bits, so 70000 would be sent as
                        // 4464, in platform byte order.
                        BytesBuffer = BitConverter.GetBytes((UInt16)ChannelTypeIndex);
                        ccbMessage.AddRange(BytesBuffer);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_MODULE_ID:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        BytesBuffer = BitConverter.GetBytes((UInt16)ModuleID);
                        ccbMessage.AddRange(BytesBuffer);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_ENABLED:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        // Convert.ToByte on a bool gives 1 for true and 0 for false.
                        ccbMessage.Add(Convert.ToByte(ChannelEnabled));
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_TOBETESTED:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        ccbMessage.Add(Convert.ToByte(ChannelToBeTested));
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CONFIGMODIFIED:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        ccbMessage.Add(Convert.ToByte(ChannelConfigModified));
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CONFIGCOMPLETE:
                        ccbMessage.Add(Convert.ToByte(ParameterID));
                        ccbMessage.Add(Convert.ToByte(ChannelConfigComplete));
                        break;

                    default:
                        // Ids this class does not encode pass on to NonSafeConfigApduBase.
                        base.CreateApdu();
                        break;
                }
                } else if(writeReqType == WriteRequestType.MassiveDownLoad) {
                    for(count = 0; count < lstParamIdList.Count; count++) {
                        ccbMessage.Add(Convert.ToByte(lstParamIdList[count]));
                    }
                }

            } catch (Exception e) {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                // The exception is logged and rethrown, so the caller sees the failure.
                throw;
            }

            return ccbMessage;
        }

        public override Boolean ParseResponseApdu(List<Byte> spiResponse, ref IDataProvider responseData) {
            Byte[] BytesBuffer;
            Int32 boolValue;
            Boolean retvalue = false;
            try {
                // A fresh record is created with the current ParameterID. Its value is read from
                // CurrentParameterOffset, which the caller has already moved past the id byte.
                ParameterIdValue singleParamValue = new ParameterIdValue();
                singleParamValue.ParameterId = ParameterID;
                BooleanResponseCodes bcode = BooleanResponseCodes.None;

                switch (ParameterID) {
                    case AIUConstants.AIU_CHANNEL_DETAILS_TAG_NAME:
                        BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, AIUConstants.AIU_CHANNEL_DETAILS_TAG_NAME_SIZE).ToArray();
                        // A field that ExtractBoolEnum reads as INVALID_PARAMETER_VALUE is
                        // recorded as an empty string instead of being decoded. The offset still
                        // advances by the full field size.
                        if (ResponseParser.ExtractBoolEnum(BytesBuffer) != AIUConstants.INVALID_PARAMETER_VALUE) {
                            singleParamValue.Value = ResponseParser.ExtractString(BytesBuffer);
                        } else
                            singleParamValue.Value = String.Empty;
                        retvalue = true;

                        CurrentParameterOffset = CurrentParameterOffset + AIUConstants.AIU_CHANNEL_DETAILS_TAG_NAME_SIZE;
                        ParameterValueList.Add(singleParamValue);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CUSTOM_ID:
                        BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, AIUConstants.AIU_CHANNEL_DETAILS_CUSTOM_ID_SIZE).ToArray();
                        if (ResponseParser.ExtractBoolEnum(BytesBuffer) != AIUConstants.INVALID_PARAMETER_VALUE) {
                            singleParamValue.Value = ResponseParser.ExtractString(BytesBuffer);
                        } else
                            singleParamValue.Value = String.Empty;
                        retvalue = true;

                        CurrentParameterOffset = CurrentParameterOffset + AIUConstants.AIU_CHANNEL_DETAILS_CUSTOM_ID_SIZE;
                        ParameterValueList.Add(singleParamValue);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_ID:
                        BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_ID_SIZE).ToArray();
                        if (ResponseParser.ExtractBoolEnum(BytesBuffer) != AIUConstants.INVALID_PARAMETER_VALUE) {
                            // The same check applies to numeric fields, so an invalid one holds an
                            // empty string rather than a number.
                            singleParamValue.Value = ResponseParser.ExtractInt32(BytesBuffer);
                        } else
                            singleParamValue.Value = String.Empty;
                        retvalue = true;

                        CurrentParameterOffset = CurrentParameterOffset + AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_ID_SIZE;
                        ParameterValueList.Add(singleParamValue);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_TYPE:
                        BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_TYPE_SIZE).ToArray();
                        if (ResponseParser.ExtractBoolEnum(BytesBuffer) != AIUConstants.INVALID_PARAMETER_VALUE) {
                            singleParamValue.Value = ResponseParser.ExtractInt32(BytesBuffer);
                        } else
                            singleParamValue.Value = String.Empty;
                        retvalue = true;

                        CurrentParameterOffset = CurrentParameterOffset + AIUConstants.AIU_CHANNEL_DETAILS_CHANNEL_TYPE_SIZE;
                        ParameterValueList.Add(singleParamValue);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_MODULE_ID:
                        BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, AIUConstants.AIU_CHANNEL_DETAILS_MODULE_ID_SIZE).ToArray();
                        if (ResponseParser.ExtractBoolEnum(BytesBuffer) != AIUConstants.INVALID_PARAMETER_VALUE) {
                            singleParamValue.Value = ResponseParser.ExtractInt32(BytesBuffer);
                        } else
                            singleParamValue.Value = String.Empty;
                        retvalue = true;

                        CurrentParameterOffset = CurrentParameterOffset + AIUConstants.AIU_CHANNEL_DETAILS_MODULE_ID_SIZE;
                        ParameterValueList.Add(singleParamValue);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_ENABLED:
                        BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, AIUConstants.AIU_CHANNEL_DETAILS_ENABLED_SIZE).ToArray();
                        boolValue = ResponseParser.ExtractBoolEnum(BytesBuffer);
                        // Channel ENABLED maps 0 to False and 1 to True; any other byte leaves
                        // None.
                        if (boolValue == 0) {
                            bcode = BooleanResponseCodes.False;
                        } else if (boolValue == 1) {
                            bcode = BooleanResponseCodes.True;
                        }
                        singleParamValue.Value = bcode;
                        retvalue = true;
                        CurrentParameterOffset = CurrentParameterOffset + AIUConstants.AIU_CHANNEL_DETAILS_ENABLED_SIZE;
                        ParameterValueList.Add(singleParamValue);
                        break;

                    case AIUConstants.AIU_CHANNEL_DETAILS_TOBETESTED:
                        BytesBuffer = spiResponse.GetRange(CurrentParameterOffset, AIUConstants.AIU_CHANNEL_DETAILS_TOBETESTED_SIZE).ToArray();
                        boolValue = ResponseParser.ExtractBoolEnum(BytesBuffer);
                        // TOBETESTED maps 0 to NotEnabled and 1 to Enabled; any other byte leaves
                        // None.
                        if (boolValue == 0) {
                            bcode = BooleanResponseCodes.NotEnabled;
                        } else if (boolValue == 1) {
                            bcode = BooleanResponseCodes.Enabled;
                        }
                        singleParamValue.Value = bcode;
                        retvalue = true;
                        CurrentParameterOffset = CurrentParameterOffset + AIUConstants.AIU_CHANNEL_DETAILS_TOBETESTED_SIZE;
                        ParameterValueList.Add(singleParamValue);
                        break;

                    default:
                        // Config-modified, config-complete and any other id are decoded by
                        // NonSafeConfigApduBase, and its result is returned.
                        retvalue = base.ParseResponseApdu(spiResponse, ref responseData);
                        break;



                }
            } catch (Exception e) {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                // Exceptions, such as GetRange running past a short reply, only return false;
                // nothing is written to responseData here.
                retvalue = false;
            }
            return retvalue;
        }
        #endregion
    }
}
