/*
 * Frames configuration requests and provides default response handling for configuration commands.
 * CreateApdu puts four one-byte header fields in front of the pending ccbMessage payload.
 * ParseResponseApdu accepts any response by default. Subclasses fill ccbMessage and the header
 * fields before calling CreateApdu and override parsing. They use CurrentParameterOffset,
 * ParameterID and ParameterValueList to step through parameter fields over successive parse calls.
 */
using Link.Cob.NonSafe.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NonSafeConfigApduBase : INonSafeConfigApdu
    {
        /// <summary>
        /// Fixed byte count of a response frame. NscDigitalOutputRead subtracts it from the frame
        /// length to size the data slice it decodes.
        /// </summary>
        protected const int COUNT_FIXEDFIELDS_RESPONSEFRAME = 18;
        /// <summary>Offset of the result code in a response frame.</summary>
        protected const int COMMAND_CODE_RESP_OFFSET = 4;
        /// <summary>Offset of the result code, which the command data follows.</summary>
        protected const int CommandDataOffset = 4;

        /// <summary>
        /// Payload to be framed. CreateApdu edits this list in place and returns the same list, so
        /// each call prepends another header.
        /// </summary>
        protected List<byte> ccbMessage;
        

        protected int iRequestType;
        protected int iServiceCode;
        protected int iObjectType;
        protected int iObjectID;
        protected int iResponseCode = 0;

        protected int ResponseCode
        {
            get
            {
                return iResponseCode;
            }
            set
            {
                iResponseCode = value;
            }
        }
        protected int ObjectID
        {
            get
            {
                return iObjectID;
            }
        }
        protected int ObjectType
        {
            get
            {
                return iObjectType;
            }
        }
        protected int ServiceCode
        {
            get
            {
                return iServiceCode;
            }
        }
        protected int RequestType
        {
            get
            {
                return iRequestType;
            }
        }
        /// <summary>
        /// Used by the child classes of NonSafeConfigApdu.
        /// Indicates the offset of the data field where processing has to begin.
        /// </summary>
        public int CurrentParameterOffset { get; set; }
        public List<ParameterIdValue> ParameterValueList { get; set; }
        /// <summary>
        /// Indicates the parameter ID sent in the command.
        /// </summary>
        protected int ParameterID { get; set; }

        public virtual List<byte> CreateApdu()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter binary = new BinaryWriter(ms))
                {
                    try
                    {

                        // Inserting at index 0 in reverse order leaves the header as RequestType,
                        // ServiceCode, ObjectType, ObjectID ahead of the payload. Convert.ToByte
                        // throws OverflowException for a value outside 0–255. After the
                        // log-and-rethrow, any bytes already inserted stay in the list.
                        ccbMessage.Insert(0, Convert.ToByte(ObjectID));
                        ccbMessage.Insert(0, Convert.ToByte(ObjectType));
                        ccbMessage.Insert(0, Convert.ToByte(ServiceCode));
                        ccbMessage.Insert(0, Convert.ToByte(RequestType));
                    }
                    catch (Exception ex)
                    {
                        LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                        throw;
                    }
                }//using binary
            }//using MemoryStream

            return ccbMessage;

        }

        /// <summary>
        /// The default parse reports success without reading spiResponse. NscChannelParameterRead
        /// falls back to it for parameter IDs it does not handle.
        /// </summary>
        public virtual bool ParseResponseApdu(List<byte> spiResponse,
                                                         ref IDataProvider responseData)
        {
            return true;
        }

        public NonSafeConfigApduBase(IDataProvider cmdParameters)
        {
            // The cast throws InvalidCastException when cmdParameters is a different IDataProvider
            // implementation. The cast result is not stored.
            DataProvider dataProviderParams = (DataProvider)cmdParameters;

        }
    }
}
