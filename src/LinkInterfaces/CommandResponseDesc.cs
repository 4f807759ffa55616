/*
 * Names the fields a response parser stores in an IDataProvider. Each key's text equals its
 * constant name, and the FILE_ keys share their text with the matching command parameter keys, so
 * one string names a file field on both the request side and the parsed side.
 */
namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Keys of the fields a formatter writes into the parsed response.
    /// </summary>
    public static class CommandResponseDesc
    {
        #region CONSTANTS
        public const string CCB_REDUNDANCY_MODE = "CCB_REDUNDANCY_MODE";

        public const string CMD_NAME = "CMD_NAME";

        /// <summary>
        /// The example program prints the value under this key; a store where the parser never set
        /// it yields null.
        /// </summary>
        public const string CMD_RESPONSE_CODE = "CMD_RESPONSE_CODE";

        public const string CMD_RESULT_TYPE = "CMD_RESULT_TYPE";

        public const string CMD_WAITDELAY_TIME = "CMD_WAITDELAY_TIME";

        public const string DATA_LENGTH = "DATA_LENGTH";

        public const string FILE_CRC = "FILE_CRC";

        public const string FILE_DATA_BLOCK_NUMBER = "FILE_DATA_BLOCK_NUMBER";

        public const string FILE_DATA_BYTES = "FILE_DATA_BYTES";

        public const string FILE_ID = "FILE_ID";

        public const string FILE_SIZE = "FILE_SIZE";

        public const string FILE_TIME_STAMP = "FILE_TIME_STAMP";

        public const string LOCAL_PSU_LIST = "LOCAL_PSU_LIST";

        public const string MASTER_CCB_STATUS = "MASTER_CCB_STATUS";

        public const string MASTER_CCB_UDID = "MASTER_CCB_UDID";

        public const string MASTER_PSU_ID = "MASTER_PSU_ID";

        public const string MASTER_PSU_STATUS = "MASTER_PSU_STATUS";

        public const string MASTER_PSU_UDID = "MASTER_PSU_UDID";

        /// <summary>
        /// The example program prints properties only when this holds an
        /// ObjectDetailsForSessionManager.
        /// </summary>
        public const string PARSED_DATA = "PARSED_DATA";

        public const string REDUNDANT_CCB_STATUS = "REDUNDANT_CCB_STATUS";

        public const string REDUNDANT_CCB_UDID = "REDUNDANT_CCB_UDID";

        public const string USER_DATA = "USER_DATA";

        public const string USER_NAME = "USER_NAME";

        public const string USER_ROLE = "USER_ROLE";
        #endregion
    }
}
