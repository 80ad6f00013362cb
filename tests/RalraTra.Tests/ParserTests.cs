/*
 * Tests SelreNoParser. Built without a syntax, it reads syntax text of rules like "name = ... ;".
 * Built with a syntax string, it reads text written in that syntax. LoadCodeDocument returns a
 * tree of CodeElements, and ReadingError is either empty or a message formatted with
 * MessageRes.LineAndCol.
 */
using System.Linq;
using RalraTra.SelreNo;
using RalraTra.SelreNo.Buffer;
using SelreNo.Message;
using Xunit;

namespace RalraTra.Tests
{
	public class ParserTests
	{
		/// <summary>
		/// Shows a value only when ValueLength is above zero, so rule and sequence nodes show just
		/// their names. For example, an identifier node prints as identifier:a, and children go
		/// inside parentheses, separated by spaces.
		/// </summary>
		private static string Dump(CodeElement e)
		{
			return e.Name + (e.ValueLength > 0 ? ":" + e.Value : string.Empty)
				+ (e.SubElements.Count > 0 ? "(" + string.Join(" ", e.SubElements.Select(Dump)) + ")" : string.Empty);
		}

		private static string Error(int line, int col, string message)
		{
			return string.Format(MessageRes.LineAndCol, line, col, message);
		}

		[Fact]
		public void EmptySyntaxReadsASyntaxIntoElementsWithSpans()
		{
			var parser = new SelreNoParser();
			// Offsets count from zero and To is exclusive. The rule runs from 'a' at 0 to past ';'
			// at 18, giving 0..19. x sits at 7, so its value span is 7..8 without the quotes.
			var text = new FlatBuffer("a = b 'x'\r\n  | {c};");
			CodeDocument doc = parser.LoadCodeDocument(text);

			Assert.Equal(string.Empty, parser.ReadingError);
			Assert.Equal("syntax(rule(identifier:a expression(sequence(element(identifier:b) element(string:x))"
				+ " sequence(element(expression(sequence(element(identifier:c))))))))", Dump(doc.SubElements.Single()));
			CodeElement rule = doc.SubElements[0].SubElements[0];
			Assert.Equal(0, rule.ValueLength);
			Assert.Equal(new[] { 0, 19 }, new[] { rule.Pointer.From, rule.Pointer.To });
			CodeElement x = rule.SubElements[1].SubElements[0].SubElements[1].SubElements[0];
			Assert.Equal(new[] { 7, 8 }, new[] { x.ValuePointer.From, x.ValuePointer.To });
			// Color tells a string (2) from an identifier (1).
			Assert.Equal(2, x.Color);
			Assert.Equal(1, rule.SubElements[0].Color);
		}

		[Fact]
		public void ErrorGivesLineAndColumnAndKeepsWhatWasRead()
		{
			// With an empty syntax string the parser still reads syntax text, as the expected
			// alternatives show.
			var parser = new SelreNoParser(string.Empty);
			CodeDocument doc = parser.LoadCodeDocument(new FlatBuffer("a = b;\r\nc = ;"));

			Assert.Equal(Error(2, 5, string.Format(MessageRes.pe01, "identifier | string | '{' | '[' | '('")), parser.ReadingError);
			// Rule a, read before the error, is kept.
			Assert.Single(doc.SubElements[0].SubElements);
		}

		[Fact]
		public void OwnSyntaxReadsItsTextAndRefusesOthers()
		{
			var parser = new SelreNoParser("list = '(' [item {',' item}] ')'; item = identifier | string | list;");
			Assert.Equal(string.Empty, parser.ReadingError);

			CodeDocument doc = parser.LoadCodeDocument(new FlatBuffer("(a, 'b', (c))"));
			Assert.Equal(string.Empty, parser.ReadingError);
			Assert.Equal("list(item(identifier:a) item(string:b) item(list(item(identifier:c))))", Dump(doc.SubElements.Single()));

			parser.LoadCodeDocument(new FlatBuffer("(a b)"));
			// After 'a' only ',' or ')' may follow, so 'b' at column 4 is reported.
			Assert.Equal(Error(1, 4, string.Format(MessageRes.pe01, "',' | ')'")), parser.ReadingError);

			parser.LoadCodeDocument(new FlatBuffer("() x"));
			// "()" is already a whole list, so the leftover x at column 4 is reported with pe03.
			Assert.Equal(Error(1, 4, string.Format(MessageRes.pe01, MessageRes.pe03)), parser.ReadingError);
		}

		[Fact]
		public void SyntaxThatDoesNotReadOrNamesAnUndefinedRuleIsReported()
		{
			// The undefined rule t is reported when the parser is built, at column 9 where t is
			// named. Loading text then gives no elements and keeps the same error.
			var undefined = new SelreNoParser("s = 'a' t;");
			Assert.Equal(Error(1, 9, string.Format(MessageRes.pe02, "t")), undefined.ReadingError);
			Assert.Empty(undefined.LoadCodeDocument(new FlatBuffer("a")).SubElements);
			Assert.Equal(Error(1, 9, string.Format(MessageRes.pe02, "t")), undefined.ReadingError);

			var broken = new SelreNoParser("s = ;");
			// A syntax that cannot be read has its reading error wrapped in pe04.
			Assert.Equal(string.Format(MessageRes.pe04, Error(1, 5, string.Format(MessageRes.pe01, "identifier | string | '{' | '[' | '('"))),
				broken.ReadingError);
		}
	}
}
