// Stand-in for System.MessagingCE.Message of the COB's messaging library, which is not available here.
// It holds only the byte counts the formatters read.
namespace System.MessagingCE
{
    /// <summary>
    /// Sizes of the fields of a message, in bytes.
    /// </summary>
    public static class Message
    {
        #region CONSTANTS
        public const int BYTE_ONE = 1;

        public const int BYTE_TWO = 2;

        public const int BYTE_FOUR = 4;
        #endregion
    }
}
