namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// One parameter of a channel or object: its ID and its value.
    /// </summary>
    public class ParameterIdValue
    {
        #region PROPERTIES
        /// <summary>
        /// ID of the parameter.
        /// </summary>
        public int ParameterId
        {
            get;
            set;
        }

        /// <summary>
        /// Value of the parameter.
        /// </summary>
        public object Value
        {
            get;
            set;
        }
        #endregion
    }
}
