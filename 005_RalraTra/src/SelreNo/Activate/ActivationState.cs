namespace RalraTra.SelreNo.Activate
{
    /// <summary>
    /// Possible states for this dialog.
    /// </summary>
    public enum ActivationState
    {
        /// <summary>
        /// All new (compute CompName and Edition)
        /// </summary>
        Start,

        /// <summary>
        /// Dialog Not working.
        /// </summary>
        SomeErr,

        /// <summary>
        /// Not working.
        /// </summary>
        Cancel,

        /// <summary>
        /// Validation OK
        /// </summary>
        Finished
    }
}
