using System;
using System.Collections.Generic;
using System.Data;

namespace ValroVex.DB
{
  /// <summary>Schema delle colonne restituite da una select (GetSchemaTable).</summary>
  public sealed class RecordsetSchema
  {
    private RecordsetSchema(DataTable schemaTable)
    { var columns = new List<RecordsetColumn>();
      foreach (DataRow row in schemaTable.Rows) columns.Add(new RecordsetColumn((string)row["ColumnName"]));
      Columns = columns.ToArray();
    }

    public RecordsetColumn[] Columns { get; private set; }

    public static explicit operator RecordsetSchema(DataTable schemaTable) => schemaTable == null ? null : new RecordsetSchema(schemaTable);
  }

  public sealed class RecordsetColumn
  {
    public RecordsetColumn(string columnName) { ColumnName = columnName; }
    public string ColumnName { get; private set; }
  }

  [Serializable]
  public sealed class RecordsetException : Exception
  {
    public RecordsetException(RecordsetExceptionCode code = RecordsetExceptionCode.Undefined, Exception innerException = null)
      : base(EnumStringAttribute.FirstStringOf(code), innerException)
    { Code = code;
    }

    public RecordsetExceptionCode Code { get; private set; }
  }

  /// <summary>Versione di SQL Server dalla stringa "major.minor.build" del server.</summary>
  public sealed class SqlServerVersion
  {
    public SqlServerVersion(string version)
    { Text = version;
      System.Version parsed;
      if (!System.Version.TryParse(version ?? "", out parsed)) Version = SqlVersion.Untested;
      else switch (parsed.Major)
      { case 8:  Version = SqlVersion.SQL2000; break;
        case 9:  Version = SqlVersion.SQL2005; break;
        case 10: Version = parsed.Minor >= 50 ? SqlVersion.SQL2008R2 : SqlVersion.SQL2008; break;
        case 11: Version = SqlVersion.SQL2012; break;
        default: Version = parsed.Major < 8 ? SqlVersion.TooOld : SqlVersion.Untested; break;
      }
    }

    public string Text { get; private set; }
    public SqlVersion Version { get; private set; }
  }
}
