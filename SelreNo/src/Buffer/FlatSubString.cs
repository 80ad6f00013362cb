namespace RalraTra.SelreNo.Buffer
{
    /// <summary>
    /// A span of a FlatBuffer, From included, To excluded.
    /// </summary>
    public class FlatSubString
    {
        public int From { get; set; }

        public int To { get; set; }

        public bool FromGtEqPointer(FlatPointer pointer)
        {
            return From >= pointer.index;
        }
    }
}
