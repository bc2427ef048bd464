using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ValroVex;
using Xunit;

namespace DocPortalExt.Tests
{
    public class CoreTests
    {
        [Fact]
        public void AnyConvertsWithDefaultsAndCultures()
        {
            Assert.Equal(12, new Any("12").To(0));
            Assert.Equal(5, new Any("abc").To(5));
            Assert.Equal(42, (int)new Any(" 42"));
            Assert.True(new Any("1").To(false));
            Assert.Equal(1.5, new Any("1,5", new CultureInfo("it-IT")).To(0.0));
            Assert.True(new Any("x").TryConvertTo(typeof(int)).IsNull);
            Assert.Throws<FormatException>(() => (int)new Any("x"));
            Assert.Null((string)Any.Null);
            Assert.Equal("2020-01-02 03:04:05", new Any(new DateTime(2020, 1, 2, 3, 4, 5), new CultureInfo("it-IT")).ToInvariant().Format("yyyy-MM-dd HH:mm:ss"));
            Assert.Equal(new DateTime(2020, 1, 2, 23, 59, 59), (DateTime)new Any("2020-01-02 10:00", AnyCulture.Invariant).ConvertTo(typeof(DateTime)).ToDate(true));
        }

        [Fact]
        public void AnyNullAndDBNull()
        {
            var db = new Any(DBNull.Value);
            Assert.True(db.IsNull && db.IsDBNull);
            Assert.False(Any.Null.IsDBNull);
            Assert.Same(DBNull.Value, Any.Null.DBValue);
            Assert.True(db == Any.Null);
            Assert.Equal("", db.ToString());
            Assert.True(db.TryConvertTo(typeof(int)).IsDBNull);
        }

        [Fact]
        public void AnyComparesNumbersByValueOrType()
        {
            Assert.True(Any.Compare(2, 10) < 0);
            Assert.Equal(0, Any.Compare(5, 5.0));
            Assert.NotEqual(0, Any.Compare(5, 5.0, AnyNumericCompare.ByType));
            Assert.True(Any.Compare(Any.Null, 0) < 0);
            Assert.True(new Any("abc").EqualsCase("abc") && !new Any("abc").EqualsCase("ABC"));
            Assert.True(new Any(3) == new Any(3L));
            // enum flags through Any (EnumExtensions.TestFlags)
            Assert.True((FileAttributes.ReadOnly | FileAttributes.Hidden).TestFlags(FileAttributes.Hidden));
            Assert.False(FileAttributes.ReadOnly.TestAnyFlags(FileAttributes.Hidden | FileAttributes.System));
        }

        private static List<string> Tokens(StringParser sp)
        {
            var list = new List<string>();
            while (sp.Next()) list.Add(sp.Current.Type + ":" + sp.Current.Text);
            return list;
        }

        // delimiters as Query._BeginParse sets them
        private static StringParser QueryParser(string text)
        {
            var sp = new StringParser(text);
            sp.Delimiters.Add(",", false);
            sp.Delimiters.AddBlock("(", ")");
            sp.Delimiters.AddBlock("[", "]");
            foreach (string d in new[] { "<>", "<=", ">=", "=", "<", ">" }) sp.Delimiters.Add(d, false);
            sp.Delimiters.AddBlock("'", null);
            return sp;
        }

        [Fact]
        public void StringParserTokenizesQueryText()
        {
            var sp = QueryParser("SELECT [dbo].[T], COUNT(*) FROM t WHERE a>='it''s (x)' AND b IN (1,(2))");
            Assert.Equal(new[] { "Text:SELECT", "Block:[dbo]", "Text:.", "Block:[T]", "Delimiter:,", "Text:COUNT", "Block:(*)",
                "Text:FROM", "Text:t", "Text:WHERE", "Text:a", "Delimiter:>=", "Block:'it''s (x)'", "Text:AND", "Text:b", "Text:IN", "Block:(1,(2))" }, Tokens(sp));
            Assert.True(sp.Completed);

            sp = QueryParser("x = 'it''s'");
            sp.Next(); sp.Next(); sp.Next();
            Assert.Equal("it's", sp.Current.BlockInnerText);
            Assert.Equal("'", sp.Current.Delimiter.Text);
        }

        [Fact]
        public void StringParserReturnsToAndJoinsTokens()
        {
            var sp = QueryParser("[dbo].[T] alias WHERE");
            int start = sp.CurrentIndex;
            Assert.Equal(-1, start);
            sp.Next();
            int index = sp.CurrentIndex;
            sp.Next(); sp.Next(); sp.Next();
            sp.JoinTo(index);
            Assert.Equal("[dbo].[T] alias", sp.Current.Text);
            Assert.True(sp.Next());
            Assert.Equal("WHERE", sp.Current.Text);
            sp.ReturnTo(start);
            Assert.True(sp.Next());
            Assert.Equal("[dbo].[T] alias", sp.Current.Text);
            Assert.False(sp.Completed);
        }

        [Fact]
        public void StringParserPreservedSpacesAndRanges()
        {
            // as QueryExpression splits a filter value: ';' alternatives, '#' ranges
            var sp = new StringParser { SpacesUsage = ParserSpacesUsage.Preserved };
            sp.Delimiters.Add(";");
            sp.Delimiters.Add("#");
            sp.Parse("1#5;Mario Rossi");
            var texts = new List<string>();
            while (sp.Next())
                if (sp.Current.Type == ParserTokenType.Text) texts.Add(sp.Current.Text + "|" + sp.Current.Delimiter?.Text);
            Assert.Equal(new[] { "1|#", "5|;", "Mario Rossi|" }, texts);
        }

        [Fact]
        public void MethodNameOfLambdaUsesBlockParsing()
        {
            Func<int> f = () => 1;
            Assert.EndsWith(".MethodNameOfLambdaUsesBlockParsing*", f.Method.FormatName());
        }

        private static bool Fails()
        {
            try { throw new InvalidOperationException("x"); }
            catch (Exception e) { Fault.Catch(e); return false; }
        }

        [Fact]
        public void FaultScopesDecideRethrow()
        {
            using (Fault.ActionThrow())
            {
                Assert.Throws<InvalidOperationException>(() => Fails());
                using (Fault.ActionNone())
                {
                    Assert.False(Fails());
                    Fault.Try(() => { throw new IOException(); });
                }
                // inner scope closed: rethrows again
                Assert.Throws<IOException>(() => Fault.Try(() => { throw new IOException(); }));
            }
            Assert.False(Fails());
        }

        [Fact]
        public void FaultScopesArePerThread()
        {
            using (Fault.ActionThrow())
            {
                bool swallowed = false;
                var t = new System.Threading.Thread(() => swallowed = !Fails());
                t.Start(); t.Join();
                Assert.True(swallowed);
            }
        }
    }
}
