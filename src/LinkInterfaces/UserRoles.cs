namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Role of a user account on the controller.
    /// </summary>
    public enum UserRoles
    {
        /// <summary>Supervisor.</summary>
        USER_SPV
    }
}
