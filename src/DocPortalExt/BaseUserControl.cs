/*
 * Provides shared helpers for user controls that display documents and turn grid filter and sort
 * requests into query conditions. AddViewer fills a container with a viewer panel for an existing
 * file and returns that file's icon. Each filter value goes through CreateExpression, which
 * handles booleans and strings in their own ways. The GetFilterCondition overloads and
 * GetSearchAllTextField combine the per-column expressions, and the last two read column types and
 * visibility from an opened archive. Errors inside these helpers are passed to Fault, and the
 * result is whatever expression had been built up to that point.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Web.UI;
using Ext.Net;
using System.Collections.Generic;

using ValroVex;
using ValroVex.Data;
using ValroVex.Web;
using ValroVex.EDM;
using ValroVex.OS;

namespace DocPortalExt
{
    public class BaseUserControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Marker that a filter value may contain, matched in any letter case, to also ask for rows
        /// where the column is empty or null, alongside any other value given.
        /// </summary>
        protected const string MACRO_FILTER_NULL = "@ISNULL()";

        // VISUALIZZATORI E FILES
        protected Icon AddViewer(string id, PathItem path, AbstractContainer item, bool render = false)
        {
            // Default icon, returned when the path is unset, the file is missing or building the
            // viewer fails; only the viewer's own icon replaces it.
            Icon icon = (Icon)1137;
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    // The container is emptied first, so a call for a missing file leaves it blank
                    // instead of still showing an earlier viewer.
                    item.Items.Clear();
                    if (!path.IsSet || !path.FileExists())
                        return icon;

                    // aggiungo viewer
                    DocPortalExt.UI.ViewerPanel viewer = LoadControl("~/UI/ViewerPanel.ascx") as DocPortalExt.UI.ViewerPanel;
                    // Child IDs join the caller's id with this control's ID, so several controls
                    // on one page can each host viewers without clashing.
                    viewer.ID = id + ID;
                    viewer.Path = path;
                    icon = viewer.GetIcon();

                    // aggiungo al container
                    Ext.Net.Panel pnl = new Ext.Net.Panel();
                    pnl.ID = "pnlViewer" + id + ID;
                    pnl.Layout = "FitLayout";
                    pnl.ContentControls.Add(viewer);
                    // render is passed on to the container's Add call, so callers can ask for the
                    // panel to be rendered as it is added.
                    item.Add(pnl, render);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported to Fault, and the method still returns whichever icon had
                // been set before the failure.
                Fault.Catch(ex);
            }
            return icon;
        }


        /// <summary>
        /// Builds the condition for one column from its filter text, choosing the form by the
        /// column's type: booleans get a single equality, strings may carry the null macro, and all
        /// other types go through QueryExpression.FromValues.
        /// </summary>
        protected QueryExpression CreateExpression(string name, string value, Type type)
        {
            QueryExpression exp = new QueryExpression();

            // solo per valori booleani
            if (type == typeof(bool))
            {
                QueryExpression exp2 = new QueryExpression();
                // The equality is wrapped in its own nested expression, which is then ANDed into
                // the result.
                exp2.And(new QueryCondition().SetColumn(name, QueryOperator.Equal, value, new Any(), type));

                exp.And(exp2);
            }

            // sostituisco una stringa "@ISNULL()" con i caratteri null per filtrare i campi vuoti
            // (u.firstname='nome' or u.firstname='' or u.firstname is null)
            else if (type == typeof(string))
            {
                // Example: the value "Mario" has no macro, so it is passed whole to FromValues.
                if (!value.ToUpper().Contains(MACRO_FILTER_NULL))
                {
                    exp.And(QueryExpression.FromValues(type, name, value));
                }
                else
                {
                    // Example: "mario;@isnull()" becomes "MARIO;@ISNULL()". The two conditions
                    // below match an empty or null column, and the rest, "MARIO", is ORed in after
                    // the macro is removed and spaces and semicolons are trimmed, so that part is
                    // compared in upper case.
                    value = value.ToUpper();
                    QueryExpression exp2 = new QueryExpression();
                    if (value.Contains(MACRO_FILTER_NULL))
                    {
                        exp2.Or(new QueryCondition().SetColumn(name, QueryOperator.Equal, "", new Any(), type));
                        exp2.Or(new QueryCondition().SetColumn(name, QueryOperator.IsNull, new Any(), new Any(), type));
                    }
                    // il valore insieme alla macro
                    string rest = value.Replace(MACRO_FILTER_NULL, "").Trim(' ', ';');
                    // When the value held only the macro, the rest is empty and only the
                    // empty-or-null test is left.
                    if (rest.Length > 0) exp2.Or(QueryExpression.FromValues(type, name, rest));
                    // The OR group replaces the empty starting expression instead of being ANDed
                    // into it.
                    exp = exp2;
                }
            }

            // in tutti gli altri casi faccio l'operatore '='
            // u.firstname='nome'
            else
            {
				exp = QueryExpression.FromValues(type, name, value);
			}

			return exp;
        }

        /// <summary>
        /// ANDs every filter together, reading the column name and type from the filter's Property
        /// in the form name|TypeName, with String as the default type. Example: "Active|Boolean"
        /// gives column Active of type System.Boolean, and "Title" gives Title as System.String.
        /// </summary>
        protected string GetFilterCondition(ICollection<DataFilter> filters)
        {
            QueryExpression expr = new QueryExpression();
                
            // filtro per colonne
            if (filters.Count > 0)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        foreach (DataFilter f in filters)
                        {
                            string[] attribs = f.Property.Split('|');
                            string name = attribs[0];
                            string text = f.Value;
                            // The type name is prefixed with "System.", so only types from that
                            // namespace, such as Int32 or DateTime, can be named here.
                            Type type = Type.GetType("System." + (attribs.Length > 1 ? attribs[1].To<string>("String") : "String"));
			
                            expr.And(CreateExpression(name, text, type));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Fault.Catch(ex);
                }
            }

            // With no filters, or after a failure, the expression holds only what was added so
            // far; it is returned where a string is expected.
            return expr;
        }
        
        /// <summary>
        /// Combines the filters with AND in the same way, but takes column types from the archive
        /// identified by serial and skips filters on columns its layout hides.
        /// </summary>
        protected string GetFilterCondition(ICollection<DataFilter> filters, string serial)
        {
            QueryExpression expr = new QueryExpression();

            // filtro per colonne
            if (filters.Count > 0)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        using (Archivio arc = new Archivio(serial))
                        {
                            // The archive is opened with SkipLoad set, and its layout is then
                            // enabled, because each filter's column visibility is read from
                            // arc.Layout below.
                            arc.SkipLoad = true;

                            if (arc.Open())
                            {
                                arc.EnableLayout();
                                arc.Layout.FontWidth = "MI0".StringWidth();

                                foreach (DataFilter f in filters)
                                {
                                    string name = f.Property;
                                    string text = f.Value;
								
                                    // controllo che la colonna sia visibile
                                    IColumnLayout col = arc.Layout[name];
								
                                    if (!col.IsVisible)
                                        continue;
								
                                    // The archive column's declared DataType decides which branch
                                    // of CreateExpression is used.
                                    Type type = arc.Columns[name].DataType;
								
                                    expr.And(CreateExpression(name, text, type));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Fault.Catch(ex);
                }
            }

            return expr;
        }

        /// <summary>
        /// Builds a search over every visible string column of the archive, ORing one condition per
        /// column, so a row matches when any such column matches. An empty word or serial gives the
        /// empty expression.
        /// </summary>
        protected string GetSearchAllTextField(string serial, string word)
        {
            QueryExpression expr = new QueryExpression();

            if (!word.IsNullOrEmpty() && !serial.IsNullOrEmpty())
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        using (Archivio arc = new Archivio(serial))
                        {
                            arc.SkipLoad = true;

                            if (arc.Open())
                            {
                                arc.EnableLayout();
                                arc.Layout.FontWidth = "MI0".StringWidth();

                                foreach (DataColumn col in arc.Table.Columns)
                                {
                                    // controllo che la colonna sia visibile
                                    IColumnLayout colLay = arc.Layout[col];
                                    if (!colLay.IsVisible)
                                        continue;
								
                                    Type type = col.DataType;
                                    string name = col.ColumnName;
								
                                    // solo per tipo stringa
                                    if (type != typeof(string))
                                        continue;
								
                                    // facendo found="cal" ricerca anche found="CalPO-1233" ed anche found="altro vale Cal"
                                    if (!word.ToUpper().Contains(MACRO_FILTER_NULL))
                                    {
                                        // Each visible string column adds its own partial LIKE
                                        // condition, ORed into the result.
                                        QueryCondition cond = new QueryCondition().SetColumn(name, QueryOperator.Like, Query.FormatLikeValue(word, QueryLikeMode.Partial), new Any());
                                        expr.Or(cond);
                                    }
                                    else
                                    {
                                        // With the macro present, each string column adds only an
                                        // empty-or-null test, grouped and ORed into the result.
                                        word = word.ToUpper();
                                        QueryExpression exp2 = new QueryExpression();
                                        if (word.Contains(MACRO_FILTER_NULL))
                                        {
                                            exp2.Or(new QueryCondition().SetColumn(name, QueryOperator.Equal, "", new Any(), type));
                                            exp2.Or(new QueryCondition().SetColumn(name, QueryOperator.IsNull, new Any(), new Any(), type));
                                        }
                                        expr.Or(exp2);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Fault.Catch(ex);
                }
            }

            return expr;
        }

        /// <summary>
        /// Turns the grid sorters into a QuerySort in the order given. A DESC direction sorts
        /// descending and any other direction sorts ascending.
        /// </summary>
        protected string GetSortCondition(IEnumerable<DataSorter> sorters)
        {
            QuerySort qs = new QuerySort();

            foreach (DataSorter sorter in sorters)
            {
                QueryDirection dir = QueryDirection.Asc;
                if (sorter.Direction == Ext.Net.SortDirection.DESC)
                    dir = QueryDirection.Desc;
                qs.Add(new QuerySortItem(sorter.Property, dir));
            }

            // Returned where a string is expected, in the same way as the filter helpers.
            return qs;
        }
    }
}
