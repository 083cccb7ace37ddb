// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): the data grid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.UI
{
    public class GridPageIndexChangedEventArgs : EventArgs
    {
        public GridPageIndexChangedEventArgs(int newIndex)
        {
            NewIndex = newIndex;
        }

        public int NewIndex { get; private set; }
    }

    public class GridSortCommandEventArgs : EventArgs
    {
        public GridSortCommandEventArgs(string sortExpression)
        {
            SortExpression = sortExpression;
        }

        /// <summary>"&lt;DataField&gt; ASC" or "&lt;DataField&gt; DESC".</summary>
        public string SortExpression { get; private set; }
    }

    /// <summary>
    /// Renders the bound rows (the caller pages) as a table of the visible columns of Levels[0].
    /// window[ClientID].Page(n) / NextPage() / PreviousPage() / Sort(field, desc) GET the page URL
    /// plus cagrid=UniqueID, caaction=page|sort, caarg=index|"field ASC|DESC", capage=current
    /// index. On that request IsCallback is true; in its Load the grid raises PageIndexChanged or
    /// SortCommand, then NeedDataSource and NeedRebind, and after PreRender answers with its own
    /// HTML only. When more rows are bound than PageSize, the browser pages and sorts them itself.
    /// </summary>
    public class Grid : WebControl, INamingContainer
    {
        public delegate void PageIndexChangedEventHandler(object sender, GridPageIndexChangedEventArgs e);

        public delegate void SortCommandEventHandler(object sender, GridSortCommandEventArgs e);

        public delegate void NeedRebindEventHandler(object sender, EventArgs e);

        public delegate void NeedDataSourceEventHandler(object sender, EventArgs e);

        public event PageIndexChangedEventHandler PageIndexChanged;

        public event SortCommandEventHandler SortCommand;

        public event NeedRebindEventHandler NeedRebind;

        public event NeedDataSourceEventHandler NeedDataSource;

        private readonly Dictionary<string, Control> m_cells = new Dictionary<string, Control>();
        private readonly List<DataRowView> m_rows = new List<DataRowView>();
        private string m_sort = "";
        private string m_pagerTextCssClass = "";

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridLevelCollection Levels { get; } = new GridLevelCollection();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ClientTemplateCollection ClientTemplates { get; } = new ClientTemplateCollection();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridServerTemplateCollection ServerTemplates { get; } = new GridServerTemplateCollection();

        /// <summary>True on this grid's own paging or sorting request.</summary>
        public bool IsCallback
        {
            get { return UniqueID != null && Query("cagrid") == UniqueID && HttpContext.Current.Request.HttpMethod == "GET"; }
        }

        /// <summary>Rows per page; 0 means all rows.</summary>
        public int PageSize { get; set; }

        public int CurrentPageIndex { get; set; }

        /// <summary>The full row count; DataBind sets it to the bound row count.</summary>
        public int RecordCount { get; set; }

        public int PageCount
        {
            get { return RecordCount <= 0 ? 0 : PageSize <= 0 ? 1 : (RecordCount + PageSize - 1) / PageSize; }
        }

        public int RecordOffset { get; set; }

        public string Sort
        {
            get { return m_sort; }
            set { m_sort = value ?? ""; }
        }

        [Browsable(false)]
        public object DataSource { get; set; }

        public bool ShowFooter { get; set; } = true;

        public string PagerTextCssClass
        {
            get { return m_pagerTextCssClass; }
            set { m_pagerTextCssClass = value ?? ""; }
        }

        public string PreHeaderClientTemplateId { get; set; }

        public string PagerInfoClientTemplateId { get; set; }

        public string DataAreaCssClass { get; set; }

        public int CellSpacing { get; set; }

        /// <summary>
        /// AllowEditing and AllowMultipleSelect are stored but never read; this stub renders no row
        /// editing or selection, which the library's grid turns on through these settings.
        /// </summary>
        public bool AllowEditing { get; set; }

        public bool AllowMultipleSelect { get; set; }

        /// <summary>
        /// Takes the rows of DataSource (DataTable, DataView or DataSet) and builds the
        /// server-template cells: each is instantiated and data-bound, then added to Controls, so
        /// its controls have their values before their own Load.
        /// </summary>
        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            Controls.Clear();
            m_cells.Clear();
            m_rows.Clear();
            DataSet set = DataSource as DataSet;
            object source = set == null ? DataSource : set.Tables.Count > 0 ? set.Tables[0] : null;
            DataView view = source is DataTable ? ((DataTable)source).DefaultView : source as DataView;
            if (view != null)
            {
                foreach (DataRowView row in view)
                {
                    m_rows.Add(row);
                }
            }
            RecordCount = m_rows.Count;
            GridColumnCollection columns = Levels[0].Columns;
            for (int i = 0; i < m_rows.Count; i++)
            {
                foreach (GridColumn column in columns)
                {
                    GridServerTemplate template = ServerTemplates.Find(column.DataCellServerTemplateId);
                    if (template != null && template.Template != null && column.DataField != null)
                    {
                        GridServerTemplateContainer cell = new GridServerTemplateContainer(m_rows[i], i);
                        cell.ID = "c" + i + "_" + columns.IndexOf(column);
                        cell.Page = Page;
                        cell.EnableViewState = false;
                        template.Template.InstantiateIn(cell);
                        cell.DataBind();
                        Controls.Add(cell);
                        m_cells[i + "\n" + column.DataField.ToLowerInvariant()] = cell;
                    }
                }
            }
        }

        private static string Query(string name)
        {
            return HttpContext.Current == null ? null : HttpContext.Current.Request.QueryString[name];
        }

        /// <summary>The page index the browser had carries over to its callback.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            int index;
            if (IsCallback && int.TryParse(Query("capage"), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                CurrentPageIndex = index;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsCallback)
            {
                return;
            }
            int index;
            if (Query("caaction") == "page" && PageIndexChanged != null
                && int.TryParse(Query("caarg"), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                PageIndexChanged(this, new GridPageIndexChangedEventArgs(index));
            }
            else if (Query("caaction") == "sort" && SortCommand != null)
            {
                SortCommand(this, new GridSortCommandEventArgs(Query("caarg") ?? ""));
            }
            if (NeedDataSource != null)
            {
                NeedDataSource(this, EventArgs.Empty);
            }
            if (NeedRebind != null)
            {
                NeedRebind(this, EventArgs.Empty);
            }
            else
            {
                DataBind();
            }
            Page.PreRenderComplete += delegate { ClientScript.Answer(RenderControl); };
        }

        /// <summary>The visible columns of Levels[0] in ColumnDisplayOrder (all when it is empty).</summary>
        private List<GridColumn> ShownColumns(GridColumnCollection columns, string order)
        {
            List<GridColumn> shown = new List<GridColumn>();
            if (string.IsNullOrEmpty(order))
            {
                order = "";
                for (int i = 0; i < columns.Count; i++)
                {
                    order += i + ",";
                }
            }
            foreach (string part in order.Split(','))
            {
                int index;
                if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index)
                    && index >= 0 && index < columns.Count && columns[index].Visible && !shown.Contains(columns[index]))
                {
                    shown.Add(columns[index]);
                }
            }
            return shown;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            ClientScript.EnsureRuntime(writer);
            GridLevel level = Levels[0];
            List<GridColumn> columns = ShownColumns(level.Columns, level.ColumnDisplayOrder);
            ClientTemplate preHeader = ClientTemplates.Find(PreHeaderClientTemplateId);
            ClientTemplate pagerInfo = ShowFooter ? ClientTemplates.Find(PagerInfoClientTemplateId) : null;
            Hashtable used = new Hashtable();
            List<ClientTemplate> templates = new List<ClientTemplate> { preHeader, pagerInfo };
            foreach (GridColumn column in columns)
            {
                templates.Add(ClientTemplates.Find(column.HeadingCellClientTemplateId));
                templates.Add(ClientTemplates.Find(column.DataCellClientTemplateId));
            }
            foreach (ClientTemplate template in templates)
            {
                if (template != null)
                {
                    used[template.ID] = template.GetContent();
                }
            }

            ClientScript.Attr(writer, "id", ClientID);
            ClientScript.Attr(writer, "class", CssClass);
            ClientScript.Attr(writer, "data-ca", "grid");
            ClientScript.Attr(writer, "data-uid", UniqueID);
            ClientScript.Attr(writer, "data-page", CurrentPageIndex.ToString(CultureInfo.InvariantCulture));
            ClientScript.Attr(writer, "data-pagecount", PageCount.ToString(CultureInfo.InvariantCulture));
            ClientScript.Attr(writer, "data-records", RecordCount.ToString(CultureInfo.InvariantCulture));
            // PageSize 0 is one page holding every row, so the client's PageSize is that row count.
            ClientScript.Attr(writer, "data-pagesize", (PageSize > 0 ? PageSize : m_rows.Count).ToString(CultureInfo.InvariantCulture));
            ClientScript.Attr(writer, "data-cp", PageSize > 0 && m_rows.Count > PageSize ? "1" : null);
            ClientScript.Attr(writer, "data-tpls", ClientScript.Json(used));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            if (preHeader != null)
            {
                writer.Write("<div data-ct=\"{0}\"></div>", HttpUtility.HtmlAttributeEncode(preHeader.ID));
            }
            ClientScript.Attr(writer, "class", DataAreaCssClass);
            ClientScript.Attr(writer, "cellspacing", CellSpacing.ToString(CultureInfo.InvariantCulture));
            writer.RenderBeginTag(HtmlTextWriterTag.Table);
            writer.RenderBeginTag(HtmlTextWriterTag.Thead);
            ClientScript.Attr(writer, "class", level.HeadingRowCssClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (GridColumn column in columns)
            {
                string heading = column.HeadingText ?? column.DataField ?? "";
                bool templated = ClientTemplates.Find(column.HeadingCellClientTemplateId) != null;
                ClientScript.Attr(writer, "class", level.HeadingCellCssClass);
                ClientScript.Attr(writer, "width", column.Width > 0 ? column.Width.ToString(CultureInfo.InvariantCulture) : null);
                ClientScript.Attr(writer, "data-f", column.DataField ?? "");
                ClientScript.Attr(writer, "data-ct", templated ? column.HeadingCellClientTemplateId : null);
                ClientScript.Attr(writer, "data-h", templated ? heading : null);
                ClientScript.Attr(writer, "onclick", "CA.hs(this)");
                writer.RenderBeginTag(HtmlTextWriterTag.Th);
                writer.WriteEncodedText(heading);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
            for (int i = 0; i < m_rows.Count; i++)
            {
                RenderRow(writer, level, columns, i);
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
            if (pagerInfo != null)
            {
                writer.Write("<div data-ct=\"{0}\"></div>", HttpUtility.HtmlAttributeEncode(pagerInfo.ID));
            }
            writer.RenderEndTag();
        }

        /// <summary>A row: data-row holds all its values as JSON for the client templates.</summary>
        private void RenderRow(HtmlTextWriter writer, GridLevel level, List<GridColumn> columns, int index)
        {
            DataRowView row = m_rows[index];
            Hashtable values = new Hashtable();
            foreach (DataColumn dataColumn in row.Row.Table.Columns)
            {
                values[dataColumn.ColumnName] = row[dataColumn.ColumnName];
            }
            ClientScript.Attr(writer, "class", index % 2 == 1 && !string.IsNullOrEmpty(level.AlternatingRowCssClass)
                ? level.AlternatingRowCssClass : level.RowCssClass);
            ClientScript.Attr(writer, "data-row", ClientScript.Json(values));
            writer.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (GridColumn column in columns)
            {
                string field = column.DataField ?? "";
                object value = row.Row.Table.Columns.Contains(field) ? row[field] : null;
                Control cell;
                m_cells.TryGetValue(index + "\n" + field.ToLowerInvariant(), out cell);
                bool templated = cell == null && ClientTemplates.Find(column.DataCellClientTemplateId) != null;
                ClientScript.Attr(writer, "class", level.DataCellCssClass);
                ClientScript.Attr(writer, "align", column.Align == TextAlign.Right ? "right" : "left");
                ClientScript.Attr(writer, "data-ct", templated ? column.DataCellClientTemplateId : null);
                ClientScript.Attr(writer, "data-v", templated ? (value is DateTime ? ((DateTime)value).ToString("s", CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture)) : null);
                writer.RenderBeginTag(HtmlTextWriterTag.Td);
                if (cell != null)
                {
                    cell.RenderControl(writer);
                }
                else
                {
                    writer.WriteEncodedText(Convert.ToString(value is DBNull ? null : value, CultureInfo.CurrentCulture));
                }
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
