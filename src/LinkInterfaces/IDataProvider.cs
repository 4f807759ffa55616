namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Keyed store that carries the parameters of a command to its formatter and
    /// the parsed fields of a response back to the caller.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Gets or sets the value stored under a key; a key never set reads as null.
        /// </summary>
        /// <param name="key">Name of the parameter or response field.</param>
        object this[string key]
        {
            get;
            set;
        }
    }
}
