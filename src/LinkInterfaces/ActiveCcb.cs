namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// CCB (central control block) that is currently active.
    /// </summary>
    public enum ActiveCcb
    {
        /// <summary>The master CCB is active.</summary>
        MASTER,

        /// <summary>The redundant CCB is active.</summary>
        REDUNDANT,

        /// <summary>The master CCB is active (same as <see cref="MASTER"/>).</summary>
        Master = MASTER,

        /// <summary>The redundant CCB is active (same as <see cref="REDUNDANT"/>).</summary>
        Redundant = REDUNDANT
    }
}
