namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Parameter IDs and counts of the ring network status command.
    /// </summary>
    public static class NonSafeCommonDefinition
    {
        #region CONSTANTS

        /// <summary>Number of parameter IDs the ring initialisation poll asks for.</summary>
        public const int READ_PARAM_COUNT = 3;

        #endregion CONSTANTS

        #region PARAMETER IDS

        /// <summary>Ring initialisation status (one byte, a <see cref="ParameterValueType"/>).</summary>
        public const int PARAM_INTER_MODULE_RING_INT_STATUS = 1;

        /// <summary>Number of modules initialised on the ring (one byte).</summary>
        public const int PARAM_INTER_MODULE_RING_INT_NO_OF_MODULES = 2;

        /// <summary>UDID of a foreign module found on the ring (six bytes).</summary>
        public const int PARAM_INTER_MODULE_RING_INT_FRGN_MOD_UDID = 3;

        /// <summary>Ring communication status (one byte, a <see cref="ParameterValueType"/>).</summary>
        public const int PARAM_INTER_MODULE_RING_COMM_STATUS = 4;

        #endregion PARAMETER IDS
    }
}
