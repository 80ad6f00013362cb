using System.Collections.Generic;

namespace RalraTra.SelreNo
{
    /// <summary>
    /// What a parser read from a text: the elements of its first rule.
    /// </summary>
    public class CodeDocument
    {
        public CodeDocument()
        {
            SubElements = new List<CodeElement>();
        }

        public string Name { get; set; }

        public List<CodeElement> SubElements { get; private set; }

        public void AddElement(CodeElement element)
        {
            SubElements.Add(element);
        }
    }
}
