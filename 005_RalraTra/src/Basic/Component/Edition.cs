namespace RalraTra.Basic.Component
{
    /// <summary>
    /// Edition of Component.
    /// </summary>
    internal enum Edition
    {
        /// <summary>
        /// Edition is Pro.
        /// </summary>
        Pro = 1,// To avoid Null Fault
        /// <summary>
        /// Edition is Trial.
        /// </summary>
        Trial
    }
}
