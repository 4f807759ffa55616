/*
 * Builds and parses both the ring network initialisation request and its continue variant. The
 * constructor picks the variant by whether a continue option is present. That choice fixes the
 * request code CreateApdu sends and the response code ParseResponseApdu expects. A response passes
 * only if the base parser accepts it, its command code matches and its response code is success.
 */
using System;
using System.Collections.Generic;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This class deals with RingNetworkInit Commands.
    /// </summary>
    public class RingNetworkInit : NscCommandApduBase
    {
        #region DATA MEMBERS
        /// <summary>
        /// Ring Init command code.
        /// </summary>
        private const ushort COMMAND_CODE_RING_NETWORK_INIT = 0x0A;

        /// <summary>
        /// Ring Init response command code.
        /// </summary>
        private const ushort COMMAND_CODE_RING_NETWORK_INIT_RESPONSE = 0x800A;

        /// <summary>
        /// Ring Init Continue command code.
        /// </summary>
        private const ushort COMMAND_CODE_RING_INIT_CONT_REQ = 0x37;

        /// <summary>
        /// Ring Init Continue response command code.
        /// </summary>
        private const ushort COMMAND_CODE_RING_INIT_CONT_RESP = 0x8037;
        #endregion

        /// <summary>
        /// The constructor sets this again, and ParseResponseApdu uses it to choose the expected
        /// response code.
        /// </summary>
        private LinkCommandType commandType = LinkCommandType.RING_NETWORK_INIT;
        /// <summary>
        /// Option byte sent after the command code; it stays 0 for a plain init because only the
        /// continue branch assigns it.
        /// </summary>
        private byte ringOption;

        #region CONSTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cmdParameters"></param>
        public RingNetworkInit(IDataProvider cmdParameters) : base(cmdParameters)
        {
            // Any non-null value selects the continue request; Convert.ToByte throws if the value
            // is outside 0 to 255 or cannot be converted.
            if (cmdParameters[CcbCommandParameters.RING_CONTINUE_OPTION] != null)
            {
                this.CommandCode = COMMAND_CODE_RING_INIT_CONT_REQ;
                commandType = LinkCommandType.RING_CONT;
                this.ringOption = Convert.ToByte(cmdParameters[CcbCommandParameters.RING_CONTINUE_OPTION]);
            }
            else
            {
                commandType = LinkCommandType.RING_NETWORK_INIT;
                this.CommandCode = COMMAND_CODE_RING_NETWORK_INIT;
            }
        }
        #endregion
        /// <summary>
        /// This method will create the ring network initialization APDU
        /// </summary>
        /// <param name="formationType"></param>
        /// <returns></returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            try
            {
                // The 16-bit code goes out as two bytes in the machine's byte order (0x37 gives 37
                // 00 on a little-endian host), followed by the option byte: three bytes before the
                // base call.
                this.apdu.AddRange(BitConverter.GetBytes(this.CommandCode));
                this.apdu.Add(this.ringOption);
                // The catch only logs, so base.CreateApdu runs after this block even if appending
                // threw.
                this.CrcRequired = RequiredCrc.None;

            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
            }
            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// This method will parse the ring initialization and ring initialization continue response
        /// </summary>
        /// <param name="formationType"></param>
        /// <param name="responseApdu"></param>
        /// <param name="parsedResponse"></param>
        /// <returns></returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool isParsed = false;
            try
            {
                this.CrcRequired = RequiredCrc.None;
                // CommandCode is switched from the request code to the expected response code,
                // which VerifyCommandCode compares against; after a parse the instance no longer
                // holds its request code.
                this.CommandCode = COMMAND_CODE_RING_NETWORK_INIT_RESPONSE;
                parsedResponse[CommandResponseDesc.CMD_NAME] = this.commandType;


                if (this.commandType == LinkCommandType.RING_NETWORK_INIT)
                {
                    this.CommandCode = COMMAND_CODE_RING_NETWORK_INIT_RESPONSE;
                }
                else if (this.commandType == LinkCommandType.RING_CONT)
                {
                    this.CommandCode = COMMAND_CODE_RING_INIT_CONT_RESP;
                }

                // The base parser must accept the response before the command and response codes
                // are examined; if it rejects, false is returned and no response code is set here.
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                    isParsed = true;
                    if (this.VerifyCommandCode(responseApdu))
                    {
                        #region CRC Pass
                        // The response code is one byte at COMMAND_CODE_RESP_OFFSET; anything
                        // other than success is passed through as the failure code.
                        this.ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(COMMAND_CODE_RESP_OFFSET, 1).ToArray());

                        #region RESPONSE
                        if (this.ResponseCode == (byte)CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED)
                        {

                            // Response code 0 for success
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.SUCCESS_OR_REQUEST_ACCEPTED;
                        }
                        #endregion

                        #region CRC FAIL RESPONSE
                        else
                        {
                            isParsed = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = this.ResponseCode;

                        }
                        #endregion

                        #endregion
                    }
                    #region COMMND CODE DIDNOT MATCH
                    else
                    {
                        isParsed = false;
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.COMMAND_CODE_DID_NOT_MATCH;
                    }
                    #endregion
                }
                else
                {
                    isParsed = false;
                }

            }
            catch (Exception e)
            {
                isParsed = false;
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseResult.UNSPECIFIED_ERROR;
            }
            return isParsed;
        }

        #region Private Methods

        /// <summary>
        /// Compares the two bytes at COMMAND_CODE_OFFSET, read as a ushort in machine byte order,
        /// with CommandCode; 0x8037 matches bytes 37 80 on a little-endian host. A response too
        /// short for the range throws inside, is logged and yields false.
        /// </summary>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {
            bool retStatus = false;
            try
            {
                if (BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == this.CommandCode)
                {
                    retStatus = true;
                }
            }
            catch (Exception e)
            {
                LinkTraceLog.WriteLine(e.Message + e.StackTrace);
            }
            return retStatus;
        }
        #endregion
    }
}
