using System;
using System.Data;

namespace ValroVex.Data
{
  static class DataColumnExtensions
  {
    /// <summary>
    /// Verifica se una colonna è parte (o meno) della chiave primaria della tabella contenitore.
    /// </summary>
    /// <param name="column">Colonna da verificare.</param>
    /// <returns>True se la colonna è contenuta nella chiave primaria.</returns>
    public static bool IsInPrimaryKey(this DataColumn column)
    {
      return (column != null) && (Array.IndexOf(column.Table.PrimaryKey, column) >= 0);
    }

    /// <summary>
    /// Restituisce il TypeKind equivalente al tipo dati della colonna.
    /// </summary>
    /// <param name="column">Colonna.</param>
    /// <returns>TypeKind della colonna.</returns>
    public static TypeKind GetDataTypeKind(this DataColumn column)
    {
      return (column != null) ? Any.GetTypeKind(column.DataType) : TypeKind.Empty;
    }
  } // class DataColumnExtensions
}
