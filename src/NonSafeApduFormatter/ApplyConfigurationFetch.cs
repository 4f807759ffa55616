using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    /// This command is used to trigger the module to 
    /// fetch the apply configuration 
    /// </summary>
    public class ApplyConfigurationFetch:NscCommandApduBase
    {
        /// <summary>
        /// Command Request Code
        /// </summary>
        const UInt16 COMMAND_CODE_ANSC_APPLY_CONFIG_FETCH_REQ = 0x002D;
        
        /// <summary>
        /// Data Offset
        /// </summary>
        const int DATA_OFFSET =4;

        /// <summary>
        /// USer Name Field Length in Microcontroller
        /// </summary>
        const int USER_NAME_LENGTH = 42;

        /// <summary>
        /// Time Stamp Field Length in Microcontroller
        /// </summary>
        const int TIME_STAMP_LENGTH = 7;

       /// <summary>
       ///Constructor to Create the ApplyConfigurationFetch for sending req packet to fetch the applied configuration
       ///</summary>
       /// <param name="cmdParameters"></param>    
        public ApplyConfigurationFetch(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // The code is fixed in the constructor, so it is set before CreateApdu or any response
            // parsing runs.
            CommandCode = COMMAND_CODE_ANSC_APPLY_CONFIG_FETCH_REQ;
        }
        /// <summary>
        /// Creates APDu Packet to fetch the applied configuration
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>  
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            // This request is sent with no CRC appended.
            CrcRequired = RequiredCrc.None;
            // The request body is just the two-byte command code, in the platform's byte order as
            // produced by BitConverter.
            apdu.AddRange(BitConverter.GetBytes(COMMAND_CODE_ANSC_APPLY_CONFIG_FETCH_REQ)); 
            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parses the SPI packet Response and extract the applied configuration version details 
        /// </summary>
        ///<param name="responseApdu">Response Apdu List </param>
        ///<return>True or False</return>
        ///<exception cref=""></exception>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool status = false;
            ObjectDetailsForApplyConfig configVersion = new ObjectDetailsForApplyConfig();
            try
            {
                int Offset = DATA_OFFSET;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.ConfigReadAll;
               
                // The response code is read straight from index 4. No base parse or command-code
                // check runs before it.
                ResponseCode = Convert.ToInt32(responseApdu[Offset]);
                if (ResponseCode == (int)CommandResponseCode.Success)
                {
                    // A successful fetch is reported as needing a hard reset.
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.HardResetRqrd;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;


                    // The pre-increment skips the response code byte. The user name then spans
                    // indexes 5 to 46, and the time stamp spans 47 to 53.
                    configVersion.ConfigVersionUserName = responseApdu.GetRange(++Offset, USER_NAME_LENGTH);
                    Offset += USER_NAME_LENGTH;
                    configVersion.ConfigVersionTimeStamp = responseApdu.GetRange(Offset, TIME_STAMP_LENGTH);
                    Offset += TIME_STAMP_LENGTH;
                    configVersion.ConfigVersionCounter = responseApdu.GetRange(Offset, (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER);
                    Offset += (int)ParameterLength.PARAM_CONFIG_VERSION_COUNTER;
                    // Only one byte is read, but the offset advances by the PARAM_CHANNEL_TYPE
                    // length. Later fields depend on that length.
                    configVersion.ConfigVersionChannelType = responseApdu[Offset];
                    Offset += (int)ParameterLength.PARAM_CHANNEL_TYPE;
                    configVersion.ConfigVersionChannelId = responseApdu[Offset];
                    Offset += (int)ParameterLength.PARAM_CHANNEL_ID;


                    byte[] tempVersion = responseApdu.GetRange(Offset, (int)ParameterLength.PARAM_FIRMWARE_VERSION).ToArray();
                    System.Text.StringBuilder strVersion = new System.Text.StringBuilder();

                    // Each version byte is written as a decimal number followed by a dot. For
                    // example, {1, 20, 3} becomes "1.20.3.".
                    for (int vNo = 0; vNo < tempVersion.Length; vNo++)
                    {
                        strVersion.Append(Convert.ToInt32(tempVersion[vNo]).ToString());
                        strVersion.Append(".");
                    }
                    // This drops the trailing dot. Math.Max keeps the length at zero when no
                    // version bytes exist, giving an empty string.
                    configVersion.ConfigFirmwareVersion = strVersion.ToString(0, Math.Max(0, strVersion.Length - 1));

                    parsedResponse[CommandResponseDesc.PARSED_DATA] = configVersion;

                    status = true;
                }
                else
                {
                    parsedResponse[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.Discard;
                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                }
            }
            catch (Exception ex)
            {
                // A response too short for any field throws from GetRange or the indexer and ends
                // up here. CMD_RESULT_TYPE is not set on this path.
                LinkTraceLog.WriteLine("ApplyConfigurationFetch.ParseResponseApdu " + ex.Message + ex.StackTrace);
                status = false;
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Indeterminate;
            }
            return status;
        }
    }

}
