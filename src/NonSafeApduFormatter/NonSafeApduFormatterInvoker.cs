/*
 * Maps each LinkCommandType to a new formatter object that builds that command's APDU and parses
 * its reply, and hands every formatter the same command parameter provider. GetCommandApdu only
 * constructs the formatter; no bytes are built here. Some formatters, such as
 * NscRemoveModuleApduManager, read the request-or-fetch mode from the parameters in their
 * constructors. That mode must therefore already be in the provider when this method runs. A
 * command type with no case returns null.
 */
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    public class NonSafeApduFormatterInvoker : INonSafeApduFormatterInvoker
    {
        /// <summary>
        /// Create APDU based on LinkCommandType
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="cmdParameters"></param>
        /// <returns></returns>
        public INonSafeApduFormatter GetCommandApdu(LinkCommandType commandType, IDataProvider cmdParameters)
        {
            // Stays null for any command type that no case below matches, and that null is
            // returned; there is no default branch and no exception.
            INonSafeApduFormatter apduFormatter = null;
            // Case labels do not always match class names, because several command types map to
            // formatters with different names. When tracing a command, follow the case rather than
            // the name.
            switch (commandType)
            {
                case LinkCommandType.SessionOpen:
                    apduFormatter = new SessionOpen(cmdParameters);
                    break;
                case LinkCommandType.SessionKill:
                    apduFormatter = new SessionKill(cmdParameters);
                    break;
                case LinkCommandType.SessionClose:
                    apduFormatter = new SessionClose(cmdParameters);
                    break;
                case LinkCommandType.TransactionOpen:
                    apduFormatter = new TransactionOpen(cmdParameters);
                    break;
                case LinkCommandType.TransactionClose:
                    apduFormatter = new TransactionClose(cmdParameters);
                    break;
                case LinkCommandType.NscGetForeignModuleList:
                    apduFormatter = new GetForeignModuleList(cmdParameters);
                    break;
                case LinkCommandType.NscAnscDeleteConfiguration:
                    apduFormatter = new NscDeleteConfiguration(cmdParameters);
                    break;
                case LinkCommandType.NscReadFileDataBlock:
                    apduFormatter = new ReadFileDataBlock(cmdParameters);
                    break;
                case LinkCommandType.NscGetFileInformation:
                    apduFormatter = new GetFileInformation(cmdParameters);
                    break;
                // Several operations come as a request type and a matching Fetch type, each with
                // its own formatter class. Which step gets built depends only on which of the two
                // types is passed.
                case LinkCommandType.NscGetFileInformationFetch:
                    apduFormatter = new GetFileInformationFetch(cmdParameters);
                    break;
                case LinkCommandType.NscApplyConfiguration:
                    apduFormatter = new ApplyConfiguration(cmdParameters);
                    break;
                case LinkCommandType.NscApplyConfigurationFetch:
                    apduFormatter = new ApplyConfigurationFetch(cmdParameters);
                    break;
                case LinkCommandType.NscAnscRemoveModule:
                    // The same formatter serves both the remove request and its fetch. Its
                    // constructor reads READEREQTYPE to choose the step, so one command type
                    // covers both stages.
                    apduFormatter = new NscRemoveModuleApduManager(cmdParameters);
                    break;
                case LinkCommandType.NscAnscRemoveChannel:
                    apduFormatter = new NscRemoveChannelApduManager(cmdParameters);
                    break;
                case LinkCommandType.NscGetCneChannelsOfInputChannel:
                    apduFormatter = new NscGetCneChannelsOfInputChannel(cmdParameters);
                    break;
                case LinkCommandType.NscAnscReplaceModule:
                    apduFormatter = new NscReplaceModuleApduManager(cmdParameters);
                    break;

                case LinkCommandType.NscChangeCcbStateRequest:
                    apduFormatter = new NscChangeCcbStateRequest(cmdParameters);
                    break;
                case LinkCommandType.NscChangeCcbStateFetch:
                    apduFormatter = new NscChangeCcbStateFetch(cmdParameters);
                    break;
                case LinkCommandType.NscFetchCcbDetailStatus:
                    apduFormatter = new FetchCcbDetailStatus(cmdParameters);
                    break;
                case LinkCommandType.NscRingNetworkStatus:
                    apduFormatter = new RingNetworkStatus(cmdParameters);
                    break;
                // Fall-through: NscRingNetworkInit and NscRingNetwork both create a
                // RingNetworkInit formatter from the same parameters.
                case LinkCommandType.NscRingNetworkInit:
                case LinkCommandType.NscRingNetwork:
                    apduFormatter = new RingNetworkInit(cmdParameters);
                    break;
                case LinkCommandType.NscAddChannelRequestReply:
                    // Add and remove channel replies share ChannelConfigApduManager; the first
                    // argument is true here for add, and the remove case below passes false.
                    // CHANNEL_TYPE is unboxed to ChannelTypes in this method. An entry that is not
                    // a boxed ChannelTypes or its underlying integer type throws
                    // InvalidCastException before any formatter exists.
                    apduFormatter = new ChannelConfigApduManager(true, (ChannelTypes)cmdParameters[CcbCommandParameters.CHANNEL_TYPE], cmdParameters);
                    break;
                case LinkCommandType.NscRemoveChannelRequestReply:
                    apduFormatter = new ChannelConfigApduManager(false, (ChannelTypes)cmdParameters[CcbCommandParameters.CHANNEL_TYPE], cmdParameters);
                    break;
                case LinkCommandType.NscReadModuleEnabledChannels:
                    apduFormatter = new NscEnabledChannelsList(cmdParameters);
                    break;
                case LinkCommandType.NscModuleIDAssignmentRequest:
                    apduFormatter = new NscModuleIDAssignment(cmdParameters);
                    break;
                case LinkCommandType.NscModuleIDAssignmentFetch:
                    apduFormatter = new NscFetchModuleID(cmdParameters);
                    break;
                case LinkCommandType.NscFetchModules:
                    apduFormatter = new FetchModules(cmdParameters);                
                    break;
                case LinkCommandType.ModuleIDFreeList:
                    apduFormatter = new ModuleFreeList(cmdParameters);                
                    break;
                case LinkCommandType.ChannelIDFreeList:
                    apduFormatter = new ChannelFreeList(cmdParameters);
                    break;
                case LinkCommandType.NscChannelIDWriteRequest:
                    apduFormatter = new NscChannelIDWriteRequest(cmdParameters);
                    break;
                case LinkCommandType.NscChannelIDFetch:
                    apduFormatter = new NscChannelIDFetch(cmdParameters);
                    break;
                // The user management commands map one to one onto AddUser, DeleteUser,
                // WritePassword and GetUsers. The follow-on user list is handled by a separate
                // case further down.
                case LinkCommandType.AddUserReq:
                    apduFormatter = new AddUser(cmdParameters);
                    break;
                case LinkCommandType.DeleteUserReq:
                    apduFormatter = new DeleteUser(cmdParameters);
                    break;
                case LinkCommandType.WritePasswordReq:
                    apduFormatter = new WritePassword(cmdParameters);
                    break;
                case LinkCommandType.GetUsersReq:
                    apduFormatter = new GetUsers(cmdParameters);
                    break;
                case LinkCommandType.NscSetFileInformation:
                    apduFormatter = new SetFileInformation(cmdParameters);
                    break;
                case LinkCommandType.NscSetFileInformationFetch:
                    apduFormatter = new SetFileInformationFetch(cmdParameters);
                    break;
                case LinkCommandType.NscWriteFileDataBlock:
                    apduFormatter = new WriteFileDataBlock(cmdParameters);
                    break;
                case LinkCommandType.NscWriteFileDataBlockFetch:
                    apduFormatter = new WriteFileDataBlockFetch(cmdParameters);
                    break;
                case LinkCommandType.NscApplyFirmware:
                    apduFormatter = new ApplyFirmware(cmdParameters);
                    break;
                case LinkCommandType.NscCobiCcbMessage:
                    apduFormatter = new CobiCcb(cmdParameters);
                    break;
                case LinkCommandType.NscLogin:
                    apduFormatter = new NscLogin(cmdParameters);
                    break;
                case LinkCommandType.NscLogout:
                    apduFormatter = new NscLogout(cmdParameters);
                    break;
                // The confirm-type commands pair up unevenly. NscChannelIDWriteRequestReply builds
                // ChannelIDWriteConfirm, NscModuleIDConfirm and its fetch build the
                // SendChannelParams pair, and NscSendModuleIDConfirm builds ModuleIDWriteConfirm.
                case LinkCommandType.NscChannelIDWriteRequestReply:
                    apduFormatter = new ChannelIDWriteConfirm(cmdParameters);
                    break;
                case LinkCommandType.NscModuleIDConfirm:
                    apduFormatter = new SendChannelParamsConfirm(cmdParameters);
                    break;
                case LinkCommandType.NscModuleIDConfirmFetch:
                    apduFormatter = new SendChannelParamsFetch(cmdParameters);
                    break;
                case LinkCommandType.NscSendModuleIDConfirm:
                    apduFormatter = new ModuleIDWriteConfirm(cmdParameters);
                    break;
                case LinkCommandType.NscReadSystemSnapshot:
                    apduFormatter = new NscReadSystemSnapshot(cmdParameters);
                    break;
                case LinkCommandType.NscTransferConfig :
                    apduFormatter = new NscTransferConfig(cmdParameters);
                    break;
                case LinkCommandType.RefreshSession:
                    apduFormatter = new RefreshSession(cmdParameters);
                    break;
                // NscGetAvailableModuleList is served by GetCompatibleModuleListForReplace, and
                // NscGetNextUsers by GetUsersNextList rather than GetUsers.
                case LinkCommandType.NscGetAvailableModuleList:
                    apduFormatter = new GetCompatibleModuleListForReplace(cmdParameters);
                    break;
                case LinkCommandType.NscGetNextUsers:
                    apduFormatter = new GetUsersNextList(cmdParameters);
                    break;
            }

            // Returns a formatter created on this call, or null when commandType had no case. No
            // formatter instance is shared between calls.
            return apduFormatter;
        }
    }
}
