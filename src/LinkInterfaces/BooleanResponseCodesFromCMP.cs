namespace Link.Cob.LinkInterfaces
{
    /// <summary>
    /// Bytes the controller sends for a two-state parameter.
    /// </summary>
    public enum BooleanResponseCodesFromCMP
    {
        /// <summary>Parameter byte 0: state off / false.</summary>
        FALSE_Ref_Code = 0,

        /// <summary>Parameter byte 1: state on / true.</summary>
        TRUE_Ref_Code = 1
    }
}
