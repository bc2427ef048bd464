using System.Data;
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using Xunit;

namespace DocPortalExt.Tests
{
    public class RowsetTests
    {
        private static Rowset NewAree()
        {
            var t = new DataTable("AREE");
            t.Columns.Add("ID_AREA", typeof(int));
            t.Columns.Add("ID_PARENT", typeof(int));
            t.Columns.Add("AREA", typeof(string));
            t.Rows.Add(1, 0, "Fatture");
            t.Rows.Add(2, 1, "Attive");
            t.Rows.Add(3, 1, "Passive");
            t.AcceptChanges();
            return new Rowset(t) { IdColumn = "ID_AREA", ParentIdColumn = "ID_PARENT", DescColumn = "AREA" };
        }

        [Fact]
        public void NavigatesFromBofToEof()
        {
            var rs = NewAree();
            Assert.True(rs.IsBOF);
            Assert.Null(rs.Row);
            int n = 0;
            while (rs.MoveNext()) n += (int)rs.Row["ID_AREA"];
            Assert.Equal(6, n);
            Assert.Null(rs.Row);
            Assert.True(rs.MoveFirst());
            Assert.Equal("Fatture", rs.Row["AREA"]);
            rs.MoveBOF();
            Assert.True(rs.MoveNext());
            Assert.Equal(1, rs.Row["ID_AREA"]);
        }

        [Fact]
        public void EditsOnlyWhenWritable()
        {
            var rs = NewAree();
            rs.IsReadOnly = true;
            Assert.Throws<RowsetException>(() => rs.NewRow());
            rs.Table.Rows[0]["AREA"] = "x";
            Assert.False(rs.Update());
            rs.CancelUpdate();
            Assert.Equal("Fatture", rs[0]["AREA"]);

            rs.IsReadOnly = false;
            var row = rs.NewRow();
            row.SetValue("ID_AREA", "4");
            row.SetValue("ID_PARENT", 1);
            row.SetValue("AREA", "Note");
            rs.Add(row);
            Assert.True(rs.Update());
            Assert.Equal(DataRowState.Unchanged, row.RowState);
            Assert.Equal(4, row["ID_AREA"]);
            Assert.Equal(4, rs.Count);
        }

        [Fact]
        public void KeyConditionsUseColumnTypes()
        {
            var rs = NewAree();
            Assert.Equal("[ID_AREA] = 2", rs.IdIs(QueryOperator.Equal, "2").ToString());
            Assert.Equal("[AREA] LIKE '%tt%'", rs.DescIs(QueryOperator.Like, "%tt%").ToString());
            var e = Assert.Throws<RowsetException>(() => rs.NameIs(QueryOperator.Equal, "x"));
            Assert.Equal(RowsetExceptionCode.MissingNameColumn, e.Code);
        }

        private sealed class Batch : Rowset
        {
            public int Begins, Updates, Ends;
            protected override void OnBeginUpdates() => Begins++;
            protected override void OnUpdate() { Updates++; base.OnUpdate(); }
            protected override void OnEndUpdates() => Ends++;
        }

        [Fact]
        public void UpdatesInsideABatchShareOneBeginAndEnd()
        {
            var rs = new Batch();
            rs.BeginUpdates();
            Assert.True(rs.Update());
            Assert.True(rs.Update());
            Assert.Equal(0, rs.Ends);
            rs.EndUpdates();
            Assert.True(rs.Update());
            Assert.Equal(new[] { 2, 3, 2 }, new[] { rs.Begins, rs.Updates, rs.Ends });
        }

        public sealed class AreaRecord : Record<Aree, AreaRecord>
        {
            public string Area => GetValue("AREA");
        }

        public sealed class Aree : Recordset<Aree, AreaRecord>
        {
            public Aree() : base(null, "AREE") { IdColumn = "ID_AREA"; ParentIdColumn = "ID_PARENT"; }
        }

        [Fact]
        public void TypedRecordsetSelectsRecords()
        {
            using (var rs = new Aree())
            {
                var src = NewAree().Table;
                rs.RowEvents = false;
                rs.Table.Merge(src);
                rs.RowEvents = true;
                Assert.Equal("Attive", rs.SelectRowById(2).Area);
                Assert.Null(rs.SelectRowById(9));
                Assert.Equal(new[] { "Attive", "Passive" }, System.Array.ConvertAll(rs.SelectByParentId(1, "AREA"), _r => _r.Area));
                Assert.True(rs.MoveNext());
                Assert.Equal("Fatture", rs.Row.Area);
                Assert.Same(rs, rs.Row.Source);
            }
        }

        [Fact]
        public void SqlDatabaseRoundTripsItsConnectionString()
        {
            var db = new DatabaseSql("Data Source=127.0.0.1,1433;Initial Catalog=EDM;User ID=sa;Password=;Connect Timeout=5");
            Assert.True(db.IsSet);
            Assert.False(db.IntegratedSecurity);
            Assert.Equal("Sql: 'EDM' su '127.0.0.1,1433'", db.Description);
            var copy = new DatabaseSql(db.ToString(DataAccess.Read));
            Assert.Equal(new[] { "sa", "", "EDM" }, new[] { copy.User, copy.Password, copy.Name });
            Assert.Equal(5, ((DatabaseSql)copy.Clone()).Timeout);
            Assert.Equal(SqlVersion.SQL2008R2, new SqlServerVersion("10.50.1600").Version);
        }
    
        [Fact]
        public void LayoutIsSavedLoadedAndReset()
        {
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + "_Layout.xml");
            try
            {
                var rs = NewAree();
                rs.EnableLayout(new RowsetLayout(rs, file, "AREE"));
                rs.Layout.FontWidth = 8;
                rs.Layout["AREA"].Width = 120;
                rs.Layout["AREA"].Position = 0;
                rs.Layout["ID_PARENT"].IsVisible = false;
                Assert.True(rs.Layout.Save());

                var other = NewAree();
                other.EnableLayout(new RowsetLayout(other, file, "AREE"));
                Assert.True(other.Layout.Load());
                Assert.Equal(120, other.Layout["AREA"].Width);
                other.Layout.FontWidth = 10;                  // a font a quarter wider widens the columns as much
                Assert.Equal(150, other.Layout["AREA"].Width);
                Assert.True(other.Layout["AREA"].IsManualWidth);
                Assert.False(other.Layout["ID_PARENT"].IsVisible);
                Assert.Equal("AREA", other.Layout.Sorted()[0].Column.ColumnName);

                Assert.True(other.Layout.Reset());
                var reset = NewAree();
                reset.EnableLayout(new RowsetLayout(reset, file, "AREE"));
                reset.Layout.Load();
                Assert.True(reset.Layout["ID_PARENT"].IsVisible);
                Assert.Equal("ID_AREA", reset.Layout.Sorted()[0].Column.ColumnName);
            }
            finally { System.IO.File.Delete(file); }
        }
    }
}
