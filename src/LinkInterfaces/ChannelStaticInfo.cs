namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Fixed sizes of the user fields the NSC exchanges.
    /// </summary>
    public static class ChannelStaticInfo
    {
        #region CONSTANTS
        /// <summary>
        /// Characters of a user name; shorter names are padded with null characters.
        /// </summary>
        public const int MAX_USER_NAME_SIZE_IN_CHAR = 10;

        /// <summary>
        /// Bytes of a user name on the wire (UTF-16, two bytes a character).
        /// </summary>
        public const int MAX_USER_NAME_SIZE = 2 * MAX_USER_NAME_SIZE_IN_CHAR;
        #endregion
    }
}
