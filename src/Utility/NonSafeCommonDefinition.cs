namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs and counts of the ring network status command. It reads the CCB parameters
    /// (command 0x000B, as FetchCcbDetailStatus does), so its IDs share their ID space: the ring
    /// initialisation status is the network initialisation state, and the ring IDs follow it.
    /// </summary>
    public static class NonSafeCommonDefinition
    {
        #region CONSTANTS

        /// <summary>Number of parameter IDs the ring initialisation poll asks for.</summary>
        public const int READ_PARAM_COUNT = 3;

        #endregion CONSTANTS

        #region PARAMETER IDS

        /// <summary>Ring initialisation status (one byte, a <see cref="ParameterValueType"/>).</summary>
        public const int PARAM_INTER_MODULE_RING_INT_STATUS = (int)CcbParameters.Network_Initialization_State;

        /// <summary>Number of modules initialised on the ring (one byte).</summary>
        public const int PARAM_INTER_MODULE_RING_INT_NO_OF_MODULES = PARAM_INTER_MODULE_RING_INT_STATUS + 1;

        /// <summary>UDID of a foreign module found on the ring (six bytes).</summary>
        public const int PARAM_INTER_MODULE_RING_INT_FRGN_MOD_UDID = PARAM_INTER_MODULE_RING_INT_STATUS + 2;

        /// <summary>Ring communication status (one byte, a <see cref="ParameterValueType"/>).</summary>
        public const int PARAM_INTER_MODULE_RING_COMM_STATUS = PARAM_INTER_MODULE_RING_INT_STATUS + 3;

        #endregion PARAMETER IDS
    }
}
