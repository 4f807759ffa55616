using System.Diagnostics;

namespace Link.Cob.NonSafe.Utility
{
    /// <summary>
    /// Trace output of the formatters.
    /// </summary>
    public static class LinkTraceLog
    {
        #region PUBLIC METHODS
        /// <summary>
        /// Writes a message to the trace listeners.
        /// </summary>
        /// <param name="message">Message to write.</param>
        public static void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }

        /// <summary>
        /// Writes a message to the trace listeners under a category, such as the method that writes it.
        /// </summary>
        /// <param name="category">Category of the message.</param>
        /// <param name="message">Message to write.</param>
        public static void WriteLine(string category, string message)
        {
            Trace.WriteLine(message, category);
        }
        #endregion
    }
}
