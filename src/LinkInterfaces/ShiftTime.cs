namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Time of day as hour and minute, sent on the wire as two bytes (hour, minute).
    /// </summary>
    public class ShiftTime
    {
        #region PROPERTIES

        /// <summary>Hour of the day (0-23).</summary>
        public int Hour { get; set; }

        /// <summary>Minute of the hour (0-59).</summary>
        public int Minute { get; set; }

        #endregion PROPERTIES
    }
}
