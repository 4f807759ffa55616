namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Keys of the command parameters a caller hands to a formatter, and the fixed numbers
    /// of the command frames the formatters share.
    /// </summary>
    public static class CcbCommandParameters
    {
        #region PARAMETER KEYS
        public const string CCB_ID = "CCB_ID";

        public const string CHANNEL_ID = "CHANNEL_ID";

        public const string CHANNEL_NUMBER = "CHANNEL_NUMBER";

        public const string CHANNEL_TYPE = "CHANNEL_TYPE";

        public const string DATA = "DATA";

        public const string FILE_CRC = "FILE_CRC";

        public const string FILE_DATA_BLOCK_NUMBER = "FILE_DATA_BLOCK_NUMBER";

        public const string FILE_DATA_BYTES = "FILE_DATA_BYTES";

        public const string FILE_ID = "FILE_ID";

        public const string FILE_SIZE = "FILE_SIZE";

        public const string FILE_TIME_STAMP = "FILE_TIME_STAMP";

        public const string IS_FROM_CNE_SCREEN = "IS_FROM_CNE_SCREEN";

        public const string MODULE_ID = "MODULE_ID";

        public const string MODULE_STATE = "MODULE_STATE";

        public const string MODULE_UDID = "MODULE_UDID";

        public const string NEW_MODULE_UDID = "NEW_MODULE_UDID";

        public const string OBJECT_IDENTIFIER = "OBJECT_IDENTIFIER";

        public const string OBJECT_TYPE = "OBJECT_TYPE";

        public const string OLD_MODULE_UDID = "OLD_MODULE_UDID";

        public const string OLD_PASSWORD = "OLD_PASSWORD";

        public const string PARAMETER_COUNT = "PARAMETER_COUNT";

        public const string PARAMETER_ID = "PARAMETER_ID";

        public const string PARAMETER_ID_INFO = "PARAMETER_ID_INFO";

        public const string PARAMETER_IDs = "PARAMETER_IDs";

        /// <summary>
        /// Key of the password; the login command reads it under this literal too.
        /// </summary>

        public const string PASSWORD = "PWD";

        public const string RANDOM_KEY = "RANDOM_KEY";

        public const string READEREQTYPE = "READEREQTYPE";

        public const string RING_CONTINUE_OPTION = "RING_CONTINUE_OPTION";

        public const string RING_INIT_POLL_COMMAND = "RING_INIT_POLL_COMMAND";

        public const string SESSION_ID = "SESSION_ID";

        public const string TRANSACTION_ID = "TRANSACTION_ID";

        /// <summary>
        /// Key of the user name; the login command reads it under this literal too.
        /// </summary>

        public const string USERNAME = "USER";

        public const string WRITEREQTYPE = "WRITEREQTYPE";
        #endregion

        #region FRAME CONSTANTS
        /// <summary>
        /// Milliseconds of one wait cycle; the NSC reports its wait in cycles.
        /// </summary>
        public const int WAIT_CYCLE = 100;

        /// <summary>
        /// Offset of the result code in a response: after session, transaction and command code.
        /// </summary>
        public const int RESPONSE_DATA_OFFSET = 4;

        /// <summary>
        /// Offset of the result code in a configuration response.
        /// </summary>
        public const int SPI_APDU_COMMAND_RESPONSE_TAG_LENGTH = 4;

        /// <summary>
        /// Bytes of the CRC32 that ends a response.
        /// </summary>
        public const int CRC_SIZE = 4;

        /// <summary>
        /// Bytes of the CRC32 that ends a file data block response.
        /// </summary>
        public const int CRC_BLOCK_LENGTH = 4;

        /// <summary>
        /// Size of a one byte parameter value.
        /// </summary>
        public const int PARAM_BYTE_ONE = 1;
        #endregion

        #region LOCAL PSU PARAMETER IDS
        public const int PARAM_ID_DOOR_STATUS = 1;

        public const int PARAM_ID_SYS_READY_STATUS = 2;

        public const int PARAM_ID_24V_PSU_1 = 3;
        #endregion

        #region DIGITAL INPUT DIMMING PARAMETER IDS
        public const int DIM_HI_AC_LOW_THRESHOLD = 1;

        public const int DIM_HI_AC_OFF_DELAY = 2;

        public const int DIM_HI_AC_ON_DELAY = 3;

        public const int DIM_LOW_ENABLED = 4;

        public const int DIM_DELAY = 5;

        public const int DIM_HI_AC_PRIOR_MASKS = 6;

        public const int DIM_ON = 7;

        public const int DIM_EXCEPTION = 8;

        public const int DIM_MASTER = 9;

        public const int DIM_SW_PRIORITIES = 10;
        #endregion
    }
}
