/*
 * Builds an Ext.Net grid column from a column layout. Header text and data index come from the
 * column name, and type-specific formatting comes from its data type.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex;
using Ext.Net;

namespace ValroVex.Data
{
    public static class IColumnLayoutExtensions
    {
        public static ColumnBase GetColumnBase(this IColumnLayout layout)
        {
            string fieldName = layout.Column.ColumnName;
            ColumnBase column = new Ext.Net.Column();

            // A DateTime column replaces the plain Column with a DateColumn, formatted HH:mm for
            // SYS_CLOCK and dd/MM/yyyy otherwise. Only non-date columns can reach the boolean
            // renderer branch.
            if (layout.Column.DataType == typeof(DateTime))
            {
                column = new Ext.Net.DateColumn() { Format = (fieldName.EqualsNoCase("SYS_CLOCK")) ? "HH:mm" : "dd/MM/yyyy" };
            }
            else if (layout.Column.DataType == typeof(bool))
            {
                column.Renderer = new Renderer()
                {
                    Fn = "booleanFormat"
                };
            }

            column.Align = layout.Column.DataType.GetAlignment();

            if (layout.Column.IsInPrimaryKey())
                column.Cls = "HeaderCellRequired";

            // set column properties
            column.Text = fieldName;
            column.DataIndex = fieldName;
            column.Hidden = !layout.IsVisible;
            // bool.ToString gives "True" or "False". The attribute is recorded whether or not a
            // manual width is applied.
            column.Attributes.Add("isWidthSet", layout.IsManualWidth.ToString());
            if (layout.IsManualWidth)
                column.Width = layout.Width;

            // hide menu
            column.MenuDisabled = true;

            // set columns data type
            column.CustomConfig.Add(new ConfigItem("dataType", layout.Column.DataType.ToString()));

            return column;
        }
    }
}
