namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Object whose state was changed, with its new state.
    /// </summary>
    public class ObjectDetailsAfterChangeState
    {
        #region PROPERTIES

        /// <summary>Type of the object.</summary>
        public byte ObjectType { get; set; }

        /// <summary>ID of the object.</summary>
        public byte ObjectId { get; set; }

        /// <summary>New state of the object.</summary>
        public byte State { get; set; }

        #endregion PROPERTIES
    }
}
