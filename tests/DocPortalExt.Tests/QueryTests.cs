using System;
using System.Data;
using ValroVex;
using ValroVex.Data;
using Xunit;

namespace DocPortalExt.Tests
{
    public class QueryTests
    {
        [Fact]
        public void ConditionsFormatTypedValues()
        {
            Assert.Equal("[Cod] = 'O''Brien'", new QueryCondition().SetColumn("dbo.Cod", QueryOperator.Equal, "O'Brien").ToString());
            Assert.Equal("[SYS_DATA] = '2024-01-02 03:04:05'", new QueryCondition().SetColumn("SYS_DATA", QueryOperator.Equal, new DateTime(2024, 1, 2, 3, 4, 5)).ToString());
            Assert.Equal("[SYS_ATTIVO] = 1", new QueryCondition().SetColumn("SYS_ATTIVO", QueryOperator.Equal, true).ToString());
            Assert.Equal("[ANNO] >= 2000 AND [ANNO] <= 2010", new QueryCondition().SetColumn("ANNO", QueryOperator.Between, 2000, 2010).ToString());
            Assert.Equal("[SYS_SERIALE] IS NULL", new QueryCondition().SetColumn("SYS_SERIALE", QueryOperator.IsNull).ToString());
            Assert.Equal("[X] IS NOT NULL", new QueryCondition().SetColumn("X", QueryOperator.NotEqual, DBNull.Value).ToString());
            Assert.Equal("[SYS_RECORD] IN (1, 2, 3)", new QueryCondition().SetColumn("SYS_RECORD", QueryOperator.In, "1, 2, 3").ToString());
        }

        [Fact]
        public void LikeValuesAreEscapedForTSql()
        {
            Assert.Equal("%a[_]b[%]c[[]1]%", Query.FormatLikeValue("a_b%c[1]", QueryLikeMode.Partial));
            Assert.Equal("ab%", Query.FormatLikeValue("ab", QueryLikeMode.Initial));
            Assert.Equal("%ab", Query.FormatLikeValue("ab", QueryLikeMode.Final));
            Assert.Equal("a_b%c[1]", (string)Query.ParseLikeValue("%a[_]b[%]c[[]1]%"));
        }

        [Fact]
        public void ExpressionsJoinAndBracketNestedGroups()
        {
            var e = new QueryExpression();
            e.And(new QueryCondition().SetColumn("TIPO_QUERY", QueryOperator.Equal, 1));
            var n = new QueryExpression();
            n.And(new QueryCondition().SetColumn("SYS_SERIALE", QueryOperator.IsNull));
            n.Or(new QueryCondition().SetColumn("SYS_SERIALE", QueryOperator.Equal, ""));
            e.And(n);
            Assert.Equal("[TIPO_QUERY] = 1 AND ([SYS_SERIALE] IS NULL OR [SYS_SERIALE] = '')", e.ToString());
            Assert.Equal("(a) OR (b)", QueryExpression.Concat("a", "b", QueryJunction.Or));
            Assert.Equal("b", QueryExpression.Concat(" ", "b"));
        }

        [Fact]
        public void UserFilterValuesBecomeConditions()
        {
            Assert.Equal("[N] = 1 OR [N] >= 3 AND [N] <= 5", QueryExpression.FromValues(typeof(int), "N", "1;3#5").ToString());
            Assert.Equal("[D] LIKE '%a%' OR [D] LIKE '%b[_]%'", QueryExpression.FromValues(typeof(string), "D", "a;b_").ToString());
            Assert.Equal("1 = 0", QueryExpression.FromValues(typeof(int), "N", "x").ToString());
        }

        [Fact]
        public void SavedFilterParsesAndFixesByColumns()
        {
            const string text = "[ANNO] = '2020' AND ([SYS_DESCR] LIKE '%a[_]b%' OR [Cod] BETWEEN 'A' AND 'C')";
            var q = new QueryExpression();
            Assert.True(q.Parse(text));
            var rs = new Rowset(new DataTable());
            rs.Columns.Add("ANNO", typeof(int));
            rs.Columns.Add("SYS_DESCR", typeof(string));
            rs.Columns.Add("Cod", typeof(string));
            Assert.True(q.FixByRecordset(rs));
            Assert.Equal("[ANNO] = 2020 AND ([SYS_DESCR] LIKE '%a[_]b%' OR [Cod] >= 'A' AND [Cod] <= 'C')", q.ToString());

            var c = new QueryCondition();
            Assert.True(c.Parse("[X] >= 1 AND [X] <= 9"));
            Assert.Equal(QueryOperator.Between, c.Operator);
            string notBetween = new QueryCondition().SetColumn("X", QueryOperator.NotBetween, 1, 9).ToString();
            Assert.True(c.Parse(notBetween));
            Assert.Equal(QueryOperator.NotBetween, c.Operator);
            Assert.Equal(notBetween, c.ToString());
        }

        [Fact]
        public void SortParsesAndFormatsDirections()
        {
            var s = new QuerySort();
            Assert.True(s.Parse("[Anno] DESC, Num_Doc"));
            Assert.Equal(2, s.Count);
            Assert.Equal(QueryDirection.Desc, s[0].Direction);
            Assert.Equal("[Anno] DESC, [Num_Doc]", s.ToString());
        }
    }
}
