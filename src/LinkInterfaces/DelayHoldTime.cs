namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// A delay or hold time sent as two bytes: minutes, then seconds.
    /// </summary>
    public class DelayHoldTime
    {
        #region PROPERTIES

        /// <summary>Minutes (first byte).</summary>
        public int Minute { get; set; }

        /// <summary>Seconds (second byte).</summary>
        public int Second { get; set; }

        #endregion PROPERTIES
    }
}
