namespace RalraTra.SelreNo.Buffer
{
    /// <summary>
    /// A position in a FlatBuffer: the index of a character.
    /// </summary>
    public class FlatPointer
    {
        public int index;
    }
}
