/*
 * Maps the AREE table into a tree of areas linked by ID_AREA and ID_PARENT, with a synthetic root
 * of id 0 that is never read from the table. Aree answers single-area and child lookups. ToSection
 * walks the tree depth-first through SaveToSection and SelectChildren, writing one nested config
 * section per area, named by its id, with its description under the @Area key. The static helpers
 * treat keys that start with '@' as metadata, so SectionIsEmpty and SkipFirstArea judge a section
 * only by its ordinary keys and subsections.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ValroVex;
using ValroVex.OS;
using ValroVex.Data;
using ValroVex.Threading;

using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Image = System.Drawing.Image;

namespace ValroVex.EDM
{
    internal sealed class Aree : EDMRecordset<Aree, AreeRecord>
    {
        #region [ Public Constant ]

        public const String _TABLE_ = "AREE";
        /// <summary>
        /// Metadata key that holds an area's description. Its leading '@' makes CheckName reject
        /// it, so it never counts as content.
        /// </summary>
        public const String DescriptionKey = "@Area";

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Registers the column roles that the base recordset uses for id, parent and description
        /// lookups.
        /// </summary>
        public Aree(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = AreeRecord._ID_AREA_;
            ParentIdColumn = AreeRecord._ID_PARENT_;
            DescColumn = AreeRecord._AREA_;
        }
        #endregion


        #region [ Public Methods ]

        /// <summary>
        /// Id 0 is answered with a fresh Root object and no query. Any other id goes to
        /// SelectRowById. A disposed recordset or a missing row yields null.
        /// </summary>
        public AreeRecord SelectArea(Int32 id)
        {
            AreeRecord row = null;
            if (!IsDisposed)
            {
                if (id == AreeRecord.RootId)
                {
                    row = AreeRecord.Root;
                }
                else
                {
                    using (Fault.ActionNone(FaultSeverity.Information))
                    {
                        row = SelectRowById(id);
                    }
                }
            }

            return row;
        }

        /// <summary>
        /// Gathers the current rows whose ID_PARENT equals id. For the root, rows whose parent
        /// SelectArea cannot resolve are added as well, so orphans appear under the root. Rows
        /// whose parent is 0 are not added twice, because SelectArea(0) returns Root rather than
        /// null.
        /// </summary>
        public AreeRecord[] SelectChildren(Int32 id)
        {
            var list = new List<AreeRecord>();

            if (!IsDisposed)
            {
                using (Fault.ActionNone(FaultSeverity.Information))
                {
                    list.AddRange(SelectByParentId(id, null, DataViewRowState.CurrentRows));
                }
                
                if (id == AreeRecord.RootId)
                {
                    foreach (var row in this)
                        if (SelectArea(row.IdParent) == null)
                            list.Add(row);
                }
            }

            return list.ToArray();
        }

        public static Boolean CheckName(String name)
        {
            return !name.IsNullOrEmpty() && name[0] != '@';
        }

        /// <summary>
        /// Creates the child section named by the area id converted through Any and stores the
        /// description. It then recurses into each child, so the section nesting mirrors the parent
        /// chain.
        /// </summary>
        private void SaveToSection(ConfigXmlSection parent, AreeRecord area)
        {
            var section = parent.Section((String)new Any(area.Id, null));
            section.SetValue(DescriptionKey, area.Area);

            var childs = SelectChildren(area.Id);
            for (var i = 0; i < childs.Length; i++)
                SaveToSection(section, childs[i]);
        }

        /// <summary>
        /// Needs an open recordset and a non-null section. An unknown id throws inside the
        /// ActionThrow scope; the exception is caught, passed to Fault.Catch and turned into false.
        /// </summary>
        public Boolean ToSection(ConfigXmlSection section, Int32 id = AreeRecord.RootId)
        {
            Boolean ok = IsOpen && section != null;

            if (ok)
            {
                try
                {
                    using (Fault.ActionThrow(FaultSeverity.Warning))
                    {
                        AreeRecord row;
                        
                        row = SelectArea(id);
                        if (row == null)
                            throw new ArgumentException(String.Format("Area {0} inesistente", id));

                        SaveToSection(section, row);
                    }
                }
                catch (Exception ex)
                {
                    ok = false;
                    Fault.Catch(ex);
                }
            }

            return ok;
        }

        public static Boolean SectionIsEmpty(ConfigXmlSection section)
        {
            Boolean ok = true;

            if (section != null)
            {
                foreach (var p in section.GetSectionNames())
                    if (CheckName(p))
                    {
                        ok = false;
                        break;
                    }
                if (ok)
                {
                    foreach (var p in section.GetKeys())
                        if (CheckName(p))
                        {
                            ok = false;
                            break;
                        }
                }
            }

            return ok;
        }

        /// <summary>
        /// Descends exactly one level when the section has a single subsection and either no keys
        /// or one key that fails CheckName. Otherwise the same section is returned unchanged.
        /// </summary>
        public static ConfigXmlSection SkipFirstArea(ConfigXmlSection section)
        {
            if (section != null)
            {
                var keys = section.GetSectionNames();
                if (keys.Length == 1)
                {
                    var vals = section.GetKeys();
                    if (vals.Length == 0 || (vals.Length == 1 && !CheckName(vals[0])))
                        section = section.Section(keys[0]);
                }
            }

            return section;
        }

        #endregion
    }

    internal sealed class AreeRecord : EDMRecord<Aree, AreeRecord>
    {
        #region [ Constants ]

        /// <summary>
        /// Id of the synthetic root. It is also the default area for ToSection and for the DbElenco
        /// export methods.
        /// </summary>
        public const Int32 RootId = 0;

        public const String _ID_AREA_ = "ID_AREA";
        public const String _ID_PARENT_ = "ID_PARENT";
        public const String _AREA_ = "AREA";

        #endregion

        #region [ Static Methods ]

        /// <summary>
        /// Each read builds a new detached record that is its own parent.
        /// </summary>
        public static AreeRecord Root
        {
            get
            {
                return new AreeRecord
                {
                    Id = RootId,
                    IdParent = RootId,
                    Area = "Tutte le aree"
                };
            }
        }

        #endregion

        #region [ Properties ]

        public Int32 Id
        {
            // Returns -1 when ID_AREA holds no value.
            get { return GetValue<Int32>(_ID_AREA_, -1); }
            private set { SetValue(_ID_AREA_, value); }
        }

        public Int32 IdParent
        {
            get { return (Int32)GetValue(_ID_PARENT_); }
            set { SetValue(_ID_PARENT_, value); }
        }

        public String Area
        {
            get { return (String)GetValue(_AREA_); }
            set { SetValue(_AREA_, value); }
        }

        #endregion
    }
}
