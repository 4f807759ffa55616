/*
 * Queries the onboard inter-module ring through one command with two shapes, chosen by the
 * RING_INIT_POLL_COMMAND flag read at construction. In init-poll form the request asks for the
 * ring initialisation status, the number of initialised modules and the foreign module UDID.
 * Otherwise it asks only for the ring communication status. ParseResponseApdu switches CommandCode
 * from the request code to the response code before calling the base parser and VerifyCommandCode.
 * It then walks the counted ID/value records in the layout that matches the same flag, storing
 * decoded values in the caller's provider under string keys such as RingNetworkStatus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Link.Cob.NonSafe.Utility;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    /// <summary>
    ///In Cluster Paramter Set - this is to check the onbaord Ring Status.
    ///After setting Params - the master in the safelink module sends down this command
    ///if there is any change in the settings of the Cluster Params. So in this case we need not send this command explcitly
    ///But in newly inducted modules - we need to send this command as an INIT command explicitly to trigger 
    ///the onboard ring intializaiton.
    ///</summary>
    public class RingNetworkStatus : NscCommandApduBase
    {
        /// <summary>
        ///    Defines Poll Command Code.
        /// </summary>
        const UInt16 COMMAND_CODE_RING_NETWORK_STATUS_REQ = 0x000B;

        /// <summary>
        /// Command Response Code
        /// </summary>
        const UInt16 COMMAND_CODE_RING_NETWORK_STATUS_RESP = 0x800B;

        /// <summary>
        /// Size of the Foreign Module UDID in the response.
        /// </summary>
        const int FOREIGN_MODULE_UDID_SIZE = 6;

        /// <summary>
        /// Fixed for the object's lifetime; CreateApdu and ParseResponseApdu both read it, so the
        /// reply is parsed in the layout of the parameters that were requested.
        /// </summary>
        bool isRingInitPollCommand = false;
        
        /// <summary>
        ///Constructor to Create the RingNetworkStatus for sending req packet to Micro
        ///</summary>
        /// <param name="cmdParameters"></param>
        public RingNetworkStatus(IDataProvider cmdParameters)
            : base(cmdParameters)
        {
            // Holds the request code until ParseResponseApdu replaces it with the response code,
            // so on one instance CreateApdu has to run before parsing or it would emit the
            // response code.
            CommandCode = COMMAND_CODE_RING_NETWORK_STATUS_REQ;

            // The unboxing cast throws unless the entry holds a bool, so the flag must be supplied
            // even for a plain status poll.
            isRingInitPollCommand = (bool)cmdParameters[CcbCommandParameters.RING_INIT_POLL_COMMAND];
        }

        /// <summary>
        /// Creates Serial Port packet Format using DeviceCommand details.
        /// </summary>
        /// <returns>List containing the SPI packet.</returns>
        public override List<byte> CreateApdu(CommandFormationType formationType)
        {
            //Command Code
            apdu.AddRange(BitConverter.GetBytes(CommandCode));

            // After the command code the payload is a parameter count followed by that many
            // parameter ID bytes.
            if(isRingInitPollCommand)
            {
                // The count comes from READ_PARAM_COUNT, then three IDs follow, each of which has
                // its own case in the init-poll parser.
                apdu.Add ((Byte)NonSafeCommonDefinition.READ_PARAM_COUNT);
                apdu.Add((Byte)NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_INT_STATUS);
                apdu.Add((Byte)NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_INT_NO_OF_MODULES);                
                apdu.Add((Byte)NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_INT_FRGN_MOD_UDID);
            }
            else
            {
                // Plain poll: a count of one and the single communication-status ID.
                apdu.Add((Byte)0x01);
                apdu.Add((Byte)NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_COMM_STATUS);
            }

            CrcRequired = RequiredCrc.NonSafeCrc32;
            return base.CreateApdu(formationType);
        }

        /// <summary>
        /// Parses the SPI packet Response and extract parsed 
        /// </summary>
        /// <param name="responseApdu">Response Apdu List</param>
        /// <param name="parsedResponse">IDataProvider containing response data after parsing</param>
        /// <returns>True - success, False - failure</returns>
        public override bool ParseResponseApdu(CommandFormationType formationType, List<byte> responseApdu, ref IDataProvider parsedResponse)
        {
            bool bStatus = false;
            int noOfparameters = 0;
            // Read cursor that starts at the response code; each code, count and ID read
            // post-increments it.
            int index = COMMAND_CODE_RESP_OFFSET;
          
            try
            {
                // VerifyCommandCode compares against CommandCode, so the response code must be in
                // place before it runs; the CRC setting is also set here for the base parser.
                CommandCode = COMMAND_CODE_RING_NETWORK_STATUS_RESP;
                CrcRequired = RequiredCrc.NonSafeCrc32;
                parsedResponse[CommandResponseDesc.CMD_NAME] = LinkCommandType.RingNetworkStatus;
                if (base.ParseResponseApdu(formationType, responseApdu, ref parsedResponse))
                {
                      // Taken as true once the base check passes; each later failure branch sets
                      // it back to false.
                      bStatus = true;
                    //Verify the Command Code received 
                    if (VerifyCommandCode(responseApdu))
                    {
                        //Test Status of CMD_RESULT
                        ResponseCode = ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index++, 1).ToArray());
                        // The reply layout follows the request form: init-poll replies carry the
                        // three requested records, plain replies the communication-status record.
                        if (isRingInitPollCommand)
                        {
                            if (ResponseCode == (int)CommandResponseCode.Success)
                            {
                                // Count of records that follow, each an ID byte then its value;
                                // zero records still reports success after the loop.
                                noOfparameters = System.Convert.ToInt32 (responseApdu[index++]);
                                for(int i=0; i < noOfparameters; i++)
                                {
                                    // An ID with no case here moves the cursor past its ID byte
                                    // only.
                                    switch (System.Convert.ToInt32(responseApdu[index++]))
                                       {
                                          case NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_INT_STATUS:
                                                                                                          
                                            // The status byte is compared with three
                                            // ParameterValueType values; a byte matching none
                                            // leaves the RingNetworkStatus key unset.
                                            if ((int)ParameterValueType.PARAM_VALUE_NETWORK_STATUS_NOT_INITIALIZED == ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index, (int)ParameterLength.PARAM_INTER_MODULE_RING_INT_STATUS).ToArray()))
                                          {
                                              parsedResponse["RingNetworkStatus"] = Link.Cob.LinkInterfaces.RingNetworkStatus.NOT_INITIALIZED;
                                          }
                                          else if ((int)ParameterValueType.PARAM_VALUE_NETWORK_STATUS_INREPROGESS == ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index, (int)ParameterLength.PARAM_INTER_MODULE_RING_INT_STATUS).ToArray()))
                                              {
                                                  parsedResponse["RingNetworkStatus"] = Link.Cob.LinkInterfaces.RingNetworkStatus.INTIALIZING;
                                              }
                                              else if ((int)ParameterValueType.PARAM_VALUE_NETWORK_STATUS_INITIALIZED == ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index, (int)ParameterLength.PARAM_INTER_MODULE_RING_INT_STATUS).ToArray()))
                                              {
                                                  parsedResponse["RingNetworkStatus"] = Link.Cob.LinkInterfaces.RingNetworkStatus.INTIALIZED;

                                              }
                                          // The status value takes one byte, so the cursor steps
                                          // past it here.
                                          index = index+1;
                                          break;

                                          case NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_INT_FRGN_MOD_UDID:
                                          
                                          // The UDID is stored as the raw six-byte List<byte> from
                                          // the response, not decoded.
                                          parsedResponse["ForeignModuleId"] = responseApdu.GetRange(index,FOREIGN_MODULE_UDID_SIZE);
                                          index = index + FOREIGN_MODULE_UDID_SIZE;
                                          break;

                                          case NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_INT_NO_OF_MODULES:
                                          
                                          // Only the first byte of the module-count field is
                                          // stored, as a byte.
                                          parsedResponse["InitializedModuleCount"] = Convert.ToByte(responseApdu.GetRange(index, (int)ParameterLength.PARAM_INTER_MODULE_RING_INT_NO_OF_MODULES).ToArray()[0]);
                                          index = index+1;                                      
                                          break;
                                       }

                                    }
                                    // Success is recorded once all records have been read.
                                    parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;

                                              
                                 }
                                 else
                                 {
                                     // A non-success code in init-poll form fails the call and
                                     // passes the raw code through.
                                     bStatus = false;
                                     parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                                 }


                        }
                        else if (ResponseCode == (int)CommandResponseCode.Success)
                        {
                            // Same count-then-records layout as the init-poll reply.
                            noOfparameters = System.Convert.ToInt32(responseApdu[index++]);

                             for (int i = 0; i < noOfparameters; i++)
                             {
                                int paramID = System.Convert.ToInt32(responseApdu[index++]);
                                // Only the communication-status ID is decoded; its value is read
                                // with the ring-initialisation status length and mapped to NORMAL
                                // or INTIALIZING, otherwise the key is left unset.
                                if(paramID == NonSafeCommonDefinition.PARAM_INTER_MODULE_RING_COMM_STATUS)
                                {
                                    // Get the Commg Status
                                    if ((int)ParameterValueType.PARAM_VALUE_RING_COMM_STATUS_NORMAL == ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index, (int)ParameterLength.PARAM_INTER_MODULE_RING_INT_STATUS).ToArray()))
                                    {
                                        parsedResponse["RingNetworkStatus"] = Link.Cob.LinkInterfaces.RingNetworkStatus.NORMAL;
                                   }
                                   else if ((int)ParameterValueType.PARAM_VALUE_NETWORK_STATUS_INREPROGESS == ResponseParser.ExtractBoolEnum(responseApdu.GetRange(index, (int)ParameterLength.PARAM_INTER_MODULE_RING_INT_STATUS).ToArray()))
                                   {
                                        parsedResponse["RingNetworkStatus"] = Link.Cob.LinkInterfaces.RingNetworkStatus.INTIALIZING;

                                   } 
                               }
                               // Set inside the loop, so a reply with zero records leaves
                               // CMD_RESPONSE_CODE unset by this method while the call still
                               // returns true.
                               parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.Success;

                            }

                        }
                        else
                        {
                            bStatus = false;
                            parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
                        }
                            
                       
                    }
                    else
                    {
                        bStatus = false;
                        // A mismatched command code is reported as Invalid and fails the call.
                        parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseResult.Invalid;
                    }
                    
                }
                else
                {
                    // When the base parser rejects the packet, this method writes nothing further
                    // to the provider.
                    bStatus = false;
                }
            }
            catch (Exception ex)
            {
                LinkTraceLog.WriteLine(ex.Message + ex.StackTrace);
                bStatus = false;
                // Out-of-range reads from a short reply end here, reported as Indeterminate.
                parsedResponse[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.Indeterminate;
            }


            return bStatus;
        }

        /// <summary>
        /// This function is used to Command Code received in the response
        /// </summary>
        /// <param name="responseApdu"></param>
        /// <returns></returns>
        private bool VerifyCommandCode(List<byte> responseApdu)
        {

            bool verifyResult = false;
            // Reads COMMAND_CODE_SIZE bytes at COMMAND_CODE_OFFSET as a UInt16 and compares them
            // with the current CommandCode, which during parsing is 0x800B; a packet too short for
            // the range throws, and the caller's handler catches it.
            if ((BitConverter.ToUInt16(responseApdu.GetRange(COMMAND_CODE_OFFSET, COMMAND_CODE_SIZE).ToArray(), 0) == CommandCode))
            {
                verifyResult = true;
            }
            return verifyResult;
        }

    }
}
