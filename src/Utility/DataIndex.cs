namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Indexes into a response frame:
    /// [0] session, [1] transaction, [2..3] command code, [4] result code, data from [5].
    /// </summary>
    public static class DataIndex
    {
        #region CONSTANTS

        /// <summary>Index of the first data byte, after the command code and the result code.</summary>
        public const int COMMAND_CODE_OFFSET = 5;

        #endregion CONSTANTS
    }
}
