using System;
using System.Data;
using System.Linq;
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.EDM;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>DatabaseSql, DatabaseConnection, Recordset and DatabaseManagerSql on the demo database in the SQL Server stand-in.</summary>
  [Collection("Demo")]
  public class DbTests
  {
    readonly Database m_db;

    public DbTests(EdmFixture fx)
    {
      using (var config = new EDMConfig())
      {
        Assert.True(config.Init(fx.Shared));
        m_db = config.Database.Clone();
      }
    }

    [Fact]
    public void RecordsetFilterSortAndPage()
    {
      using (var rs = new Recordset(m_db, "ARC00001") { Filter = "[SYS_RECORD] > 1", Sort = "[SYS_RECORD] DESC", PageSize = 2, PageIndex = 1 })
      {
        Assert.True(rs.Open());
        Assert.Equal(new[] { 4, 3 }, rs.Table.Rows.Cast<DataRow>().Select(r => (int)r["SYS_RECORD"]).ToArray());
        Assert.Equal(5, rs.GetSourceCount());
      }
    }

    [Fact]
    public void UpdaterAddsChangesAndDeletesARow()
    {
      int count = Recordset.GetRecordCount(m_db, "ARC00002");
      using (var rs = new Recordset(m_db, "ARC00002") { Access = DataAccess.Updatable, Filter = "[SYS_RECORD] = 0" })
      {
        Assert.True(rs.Open());
        var row = rs.NewRow();
        row["SYS_DESCR"] = "Nuovo";
        rs.Add(row);
        Assert.True(rs.Update());
        int id = (int)row["SYS_RECORD"];
        Assert.True(id > count);
        row["SYS_DESCR"] = "Cambiato";
        Assert.True(rs.Update());
        using (var dc = new DatabaseConnection(m_db))
          Assert.Equal("Cambiato", dc.ExecuteScalar<string>("SELECT [SYS_DESCR] FROM [ARC00002] WHERE [SYS_RECORD] = " + id, null));
        row.Delete();
        Assert.True(rs.Update());
      }
      Assert.Equal(count, Recordset.GetRecordCount(m_db, "ARC00002"));
    }

    [Fact]
    public void ManagerFindsTablesAndKeys()
    {
      using (var dm = m_db.NewDatabaseManager())
      {
        Assert.True(dm.TableExists("ARC00001"));
        Assert.False(dm.TableExists("ARC99999"));
        var keys = dm.GetTableKeys("ARC00001");
        Assert.Contains(keys, k => k.Name == "CUR_ARC00001Documento");
        Assert.Contains(keys, k => k.Type == TableKeyType.Primary && k.Columns.Any(c => c.Name == "SYS_RECORD"));
      }
    }

    [Fact]
    public void ManagerCreatesReadsAndAltersColumns()
    {
      var table = new TableSchema("DbTestsColonne");
      table.Columns.Add("X", QueryValueType.String).ContainsXml = true;
      table.Columns.Add("T", QueryValueType.DateTime).DateTimeKind = TableColumnDateTime.DateTimeOffset;
      table.Columns.Add("D", QueryValueType.DateTime).DefaultFunction = QueryFunction.Now;
      table.Columns.Add("N", QueryValueType.Int).Default = 1;
      using (var dm = m_db.NewDatabaseManager(DataAccess.Updatable))
      {
        dm.CreateTable(table);
        try
        {
          var columns = dm.GetTableColumns(table.Name);
          Assert.True(columns["X"].ContainsXml && columns["X"].Type == QueryValueType.String);
          Assert.Equal(TableColumnDateTime.DateTimeOffset, columns["T"].DateTimeKind);
          Assert.Equal(QueryFunction.Now, columns["D"].DefaultFunction);
          Assert.Equal(1, (int)columns["N"].Default);
          dm.AlterColumn(table, new TableColumnChanges { NewColumn = new TableColumn("N", QueryValueType.Int) { Default = 2 }, OldColumn = columns["N"], DefaultValue = true });
          using (var dc = new DatabaseConnection(m_db, DataAccess.Updatable))
          {
            dc.Execute("INSERT INTO [DbTestsColonne] ([X]) VALUES ('<a/>')");
            Assert.Equal(2, dc.ExecuteScalar<int>("SELECT [N] FROM [DbTestsColonne]", 0));
            Assert.True(dc.ExecuteScalar("SELECT [D] FROM [DbTestsColonne]").To<DateTime>() > DateTime.Today.AddDays(-1));
          }
        }
        finally { dm.DropTable(table.Name); }
      }
    }

    [Fact]
    public void DatabaseCreateAndDrop()
    {
      var db = (DatabaseSql)m_db.Clone();
      db.Name = "DbTestsScratch";
      Assert.False(db.CheckExists());
      db.Create();
      Assert.True(db.CheckExists());
      db.Drop();
      Assert.False(db.CheckExists());
    }
  }
}
