using System;
using System.Collections.Generic;
using System.Linq;
using RalraTra.SelreNo.Buffer;
using RalraTra.SelreNo.ReadWord;
using SelreNo.Message;

namespace RalraTra.SelreNo
{
    /// <summary>
    /// Reads a text by a syntax of rules in this notation:
    ///     syntax     = rule {rule};
    ///     rule       = identifier '=' expression ';';
    ///     expression = sequence {'|' sequence};
    ///     sequence   = element {element};
    ///     element    = identifier | string | '{' expression '}' | '[' expression ']' | '(' expression ')';
    /// With an empty syntax it reads syntax definitions themselves, by the rules above.
    /// </summary>
    public class SelreNoParser
    {
        private readonly WordIdentifier _identifier;
        private readonly WordString _string;

        /// <summary>
        /// The rules, the first reading the whole text; null when the syntax did not read.
        /// </summary>
        private readonly List<Rule> _rules;

        public SelreNoParser()
            : this(String.Empty)
        {
        }

        public SelreNoParser(string syntax)
        {
            _identifier = new WordIdentifier("identifier", this);
            _string = new WordString(this);
            _rules = SyntaxRules();
            ReadingError = String.Empty;
            if (String.IsNullOrEmpty(syntax))
                return;
            var syntaxText = new FlatBuffer(syntax);
            CodeDocument doc = Read(_rules, syntaxText);
            if (ReadingError != String.Empty)
            {
                ReadingError = string.Format(MessageRes.pe04, ReadingError);
                _rules = null;
                return;
            }
            _rules = Compile(doc, new ReadContext(syntaxText));
        }

        /// <summary>
        /// Empty after a clean read, else the first error with its line and column.
        /// </summary>
        public string ReadingError { get; private set; }

        /// <summary>
        /// What the text reads as; when reading fails, what was read before the error.
        /// </summary>
        public CodeDocument LoadCodeDocument(ITextBuffer text)
        {
            if (_rules == null)
                return new CodeDocument(); // ReadingError keeps the syntax's error
            return Read(_rules, text);
        }

        private CodeDocument Read(List<Rule> rules, ITextBuffer text)
        {
            var context = new ReadContext(text);
            var elements = new List<CodeElement>();
            int pos = 0;
            bool read = rules[0].Read(context, ref pos, elements);
            pos = context.SkipBlanks(pos);
            if (read && pos < context.Text.Length)
            {
                context.Fail(pos, MessageRes.pe03);
                read = false;
            }
            ReadingError = read ? String.Empty : context.Error;
            var doc = new CodeDocument { Name = rules[0].Name };
            elements.ForEach(doc.AddElement);
            return doc;
        }

        /// <summary>
        /// The rules of the notation itself.
        /// </summary>
        private List<Rule> SyntaxRules()
        {
            var syntax = new Rule("syntax");
            var rule = new Rule("rule");
            var expression = new Rule("expression");
            var sequence = new Rule("sequence");
            var element = new Rule("element");
            syntax.Body = new Sequence(rule, new Repeat(rule));
            rule.Body = new Sequence(new Word(_identifier), new Literal("="), expression, new Literal(";"));
            expression.Body = new Sequence(sequence, new Repeat(new Sequence(new Literal("|"), sequence)));
            sequence.Body = new Sequence(element, new Repeat(element));
            element.Body = new Choice(new Word(_identifier), new Word(_string),
                new Sequence(new Literal("{"), expression, new Literal("}")),
                new Sequence(new Literal("["), expression, new Literal("]")),
                new Sequence(new Literal("("), expression, new Literal(")")));
            return new List<Rule> { syntax, rule, expression, sequence, element };
        }

        /// <summary>
        /// Makes rules of a syntax read by SyntaxRules; null when it names a rule it does not
        /// define.
        /// </summary>
        private List<Rule> Compile(CodeDocument doc, ReadContext syntax)
        {
            List<CodeElement> ruleElements = doc.SubElements[0].SubElements;
            var rules = ruleElements.Select(e => new Rule(e.SubElements[0].Value)).ToList();
            for (int i = 0; i < rules.Count; i++)
                rules[i].Body = Part(ruleElements[i].SubElements[1], rules, syntax);
            return ReadingError == String.Empty ? rules : null;
        }

        private SyntaxPart Part(CodeElement element, List<Rule> rules, ReadContext syntax)
        {
            var parts = element.SubElements.Select(e => Part(e, rules, syntax)).ToArray();
            switch (element.Name)
            {
                case "expression":
                    return parts.Length == 1 ? parts[0] : new Choice(parts);
                case "sequence":
                    return parts.Length == 1 ? parts[0] : new Sequence(parts);
                case "element":
                    // A bracketed expression is told by its opening bracket.
                    char open = syntax.Text[element.Pointer.From];
                    return open == '{' || open == '[' ? new Repeat(parts[0], open == '[') : parts[0];
                case "string":
                    return new Literal(element.Value);
                default:
                    return Link(element, rules, syntax);
            }
        }

        /// <summary>
        /// A name is one of the two words, or links to the rule of that name.
        /// </summary>
        private SyntaxPart Link(CodeElement name, List<Rule> rules, ReadContext syntax)
        {
            if (name.Value == _identifier.Name)
                return new Word(_identifier);
            if (name.Value == _string.Name)
                return new Word(_string);
            Rule rule = rules.FirstOrDefault(r => r.Name == name.Value);
            if (rule == null && ReadingError == String.Empty)
                ReadingError = syntax.LineAndCol(name.Pointer.From, string.Format(MessageRes.pe02, name.Value));
            return rule;
        }
    }
}
