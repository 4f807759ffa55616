namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Gives the formatter of a non-safe command.
    /// </summary>
    public interface INonSafeApduFormatterInvoker
    {
        /// <summary>
        /// Creates the formatter for a command.
        /// </summary>
        /// <param name="commandType">The command.</param>
        /// <param name="cmdParameters">Parameters of the command.</param>
        /// <returns>The formatter, or null when the command has none.</returns>
        INonSafeApduFormatter GetCommandApdu(LinkCommandType commandType, IDataProvider cmdParameters);
    }
}
