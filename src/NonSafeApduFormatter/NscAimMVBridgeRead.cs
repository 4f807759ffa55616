/*
 * Builds the request bytes and parses the reply for a bridge analog-input read, on top of
 * NscAnalogInputRead. The constructor keeps the command parameters and the read request type.
 * CreateApdu turns the parameter id list into one byte per id. ParseResponseApdu reads the reply
 * in one of two layouts, chosen by that request type. Timed-execution replies carry a response
 * code and a wait multiplier, while other replies are CRC-checked and then walked parameter by
 * parameter, with results written into responseData and the shared ParameterValueList.
 */
using System;
using Link.Cob.NonSafe.Utility;
using System.Collections.Generic;
using System.Linq;
using Link.Cob.LinkInterfaces;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{

	public class NscAimMVBridgeRead : NscAnalogInputRead
	{
		#region Constructor
		
		/// <summary>
		///   Constructor Initializes new instance of the NscAimMVBridgeRead class
		/// </summary>
		public NscAimMVBridgeRead(IDataProvider cmdParameters)
			: base(cmdParameters)
		{
			// The parameters are cast to DataProvider, so passing any other IDataProvider
			// implementation throws InvalidCastException here.
			this.cmdDetails = (DataProvider)cmdParameters;
			this.readReqType = (ReadRequestType)((DataProvider)cmdParameters)[CcbCommandParameters.READEREQTYPE];
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		///   Constructs the Apdu Message of respective command
		/// </summary>
		public override List<byte> CreateApdu()
		{
			ccbMessage = new List<byte>();
			
			try
			{
				List<int> parameterIdList = new List<int>();
				parameterIdList = (List<int>)cmdDetails[CcbCommandParameters.PARAMETER_IDs];
				
				for (int byteCount = 0; byteCount < parameterIdList.Count; byteCount++)
				{
					// Each id becomes exactly one byte, so ids [85, 86] give 0x55 0x56. An id
					// outside 0..255 makes Convert.ToByte throw OverflowException.
					ccbMessage.Add(Convert.ToByte(parameterIdList[byteCount]));
				}
			}
			catch (Exception exception)
			{
				LinkTraceLog.WriteLine(exception.Message+exception.StackTrace);
				// The error is logged and then rethrown, so the caller still sees the failure and
				// gets no partial message.
				throw;
			}
			
			return ccbMessage;
		}
		
		/// <summary>
		///   Parses the response message from the Reader
		/// </summary>
		public override bool ParseResponseApdu(List<byte> spiResponse, ref IDataProvider responseData)
		{
			byte[] value = null;
			int parsedDataBufferCounter;
			int waitCycle = 0;
			bool parseResult = false;
			
			try
			{
				
				responseData[CommandResponseDesc.CMD_NAME] = LinkCommandType.NSC_AIM_MVBRIDGEREAD;
				ParameterValueList = new List<ParameterIdValue>();
				
				if (readReqType == ReadRequestType.eTimedExecution)
				{
					parsedDataBufferCounter = CcbCommandParameters.RESPONSE_DATA_OFFSET;
					ResponseCode = Convert.ToInt32(spiResponse[parsedDataBufferCounter]);
					
					// In timed mode a code of 1 means success, unlike the non-timed branch, where
					// success is 0.
					if (ResponseCode == 1)
					{
						parseResult = true;
						responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_SUCCESS;
						responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
						// The delay is WAIT_CYCLE times the byte that follows the response code.
						// For example, a byte of 3 yields three times WAIT_CYCLE.
						waitCycle = CcbCommandParameters.WAIT_CYCLE * (Convert.ToInt32(spiResponse[++parsedDataBufferCounter]));
						responseData[CommandResponseDesc.CMD_WAITDELAY_TIME] = waitCycle;
					}
					else
					{
						parseResult = false;
						responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
						responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CHECK_RESPONSE;
					}
				}
				else
				{
					// Only non-timed replies are CRC-verified. The timed branch reads its bytes
					// unchecked.
					bool verificationResult = CRC.VerifyCRC32(spiResponse);
					
					if (verificationResult)
					{
						parsedDataBufferCounter = CcbCommandParameters.RESPONSE_DATA_OFFSET;
						ResponseCode = Convert.ToInt32(spiResponse[parsedDataBufferCounter]);
						
						if (ResponseCode == 0)
						{
							parseResult = true;
							// The header after the response code holds the parameter count, a data
							// length and a service type. The last two are read only to move the
							// offset past them.
							int noOfDataParams = Convert.ToInt32(spiResponse[++parsedDataBufferCounter]);
							int dataLength = Convert.ToInt32(spiResponse[++parsedDataBufferCounter]);
							int serviceType = Convert.ToInt32(spiResponse[++parsedDataBufferCounter]);
							
							for (int i = 0; i < noOfDataParams; i++)
							{
								ParameterIdValue parameterIdValue = new ParameterIdValue();
								
								if (i == 0)
								{
									// The offset is set only for the first parameter. Later
									// iterations continue from wherever the previous case left
									// CurrentParameterOffset, and that includes the base parser
									// for other ids.
									CurrentParameterOffset = ++parsedDataBufferCounter;
								}
								
								parameterIdValue.ParameterId = Convert.ToInt32(spiResponse[CurrentParameterOffset++]);
								ParameterID = parameterIdValue.ParameterId;
								
								switch (ParameterID)
								{
									case 85:
										
										value = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
										// Id 85 takes four bytes. If they decode as the NA boolean
										// code the value is an empty string, otherwise it is a
										// float.
										if (ResponseParser.ExtractBoolEnum(value) != (int)BooleanResponseCodes.NA)
										{
											parameterIdValue.Value = ResponseParser.ExtractFloat(value);
										}
										else
										{
											parameterIdValue.Value = string.Empty;
										}
										
										ParameterValueList.Add(parameterIdValue);
										CurrentParameterOffset = CurrentParameterOffset + 4;
										break;
										
									case 86:
										
										value = spiResponse.GetRange(CurrentParameterOffset, 4).ToArray();
										parameterIdValue.Value = ResponseParser.ExtractFloat(value);
										
										ParameterValueList.Add(parameterIdValue);
										CurrentParameterOffset = CurrentParameterOffset + 4;
										break;
										
									default :
										// Any other id is handed to the base parser along with the
										// whole response. Its return value is ignored, so it
										// cannot turn parseResult false.
										base.ParseResponseApdu(spiResponse, ref responseData);
										break;
								}
							}
							
							responseData[CommandResponseDesc.PARSED_DATA] = ParameterValueList;
							responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.COMMAND_SUCCESS;
							responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = CommandResponseCode.NONE;
						}
						else
						{
							parseResult = false;
							responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
							responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.CHECK_RESPONSE;
						}
					}
					else
					{
						parseResult = false;
						// A CRC failure is reported as INTERNAL_ERR in the code, result type and
						// parsed data alike.
						ResponseCode = (int)CommandResponseResult.INTERNAL_ERR;
						responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = ResponseCode;
						responseData[CommandResponseDesc.CMD_RESULT_TYPE] = CommandResponseResult.INTERNAL_ERR;
						responseData[CommandResponseDesc.PARSED_DATA] = CommandResponseResult.INTERNAL_ERR;
					}
				}
			}
			catch (Exception exception)
			{
				LinkTraceLog.WriteLine(exception.Message + exception.StackTrace);
				parseResult = false;
				// A reply too short for the indexes or GetRange lands here. It returns false with
				// SOFTWARE_ERR and leaves CMD_RESULT_TYPE as it was.
				responseData[CommandResponseDesc.CMD_RESPONSE_CODE] = (int)CommandResponseCode.SOFTWARE_ERR;
			}
			
			return parseResult;
		}
		#endregion
		
		#region Variables
		
		/// <summary>
		///   holds the command parameters
		/// </summary>
		private DataProvider cmdDetails;
		
		/// <summary>
		///   Read request type
		/// </summary>
		private ReadRequestType readReqType;
		
		#endregion
	}
}
