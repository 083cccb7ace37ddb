/*
 * Shows a paged, sortable audit report in a ComponentArt grid and writes the report out as a zip
 * of tab-separated UTF-16 text files. Page_Load sorts each request into a load type: first load,
 * Refresh or Download postback, or grid callback. For each type, onPageLoadGrid fetches one page
 * of rows from the remote reporting object through BuildPagedTable. BuildPagedTable also rebuilds
 * the grid columns and applies display filters before the grid binds. The load type then decides
 * whether the column visibility, order and widths saved in page.param are pushed onto the grid,
 * both there and in OnNeedRebind. Sort and page events store their state on the grid, and
 * BuildPagedTable reads it on the next fetch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data;

using ComponentArt.Web.UI;

using ICSharpCode.SharpZipLib.Checksums;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

using AuditRemoting;
using WebAuditReport.TimezoneConverter;
using StringHelper;
using Resources;

namespace WebAuditReport.ReportCtrl
{
    public partial class ReportCtrl : UserControl
    {
        

        /// <summary>
        /// Kind of request recognised by Page_Load. It decides whether onPageLoadGrid and
        /// OnNeedRebind reapply the saved column settings, and whether BuildPagedTable saves the
        /// selected columns.
        /// </summary>
        private enum GridLoadType
        {
            /// <summary>
            /// Stays in place when a request matches none of the Page_Load branches, for example a
            /// postback whose hidden field holds some other value.
            /// </summary>
            UNKNOWN = 0,
            INIT = 1,
            POSTBACK = 2,
            DOWNLOAD = 3,
            CALLBACK = 4
        }

        /// <summary>
        /// Host page, cast at the start of Page_Load. Every grid and export method reads the report
        /// parameters through it, so the control expects to sit on an AuditPage.
        /// </summary>
        private AuditPage page;

        /// <summary>
        /// Repository name passed to every remote reporting call: the record count, the page fetch
        /// and the export.
        /// </summary>
        private string m_repositoryName;
        public string RepositoryName
        {
            get { return m_repositoryName; }
            set { m_repositoryName = value; }
        }

        private int m_pagerType;
        public int pagerType
        {
            get { return m_pagerType; }
            set { m_pagerType = value; }
        }

        /// <summary>
        /// Set in Page_Load before any grid loading. Grid events raised later in the same request
        /// read it to choose what to reapply.
        /// </summary>
        private GridLoadType m_loadType = GridLoadType.UNKNOWN;

        /// <summary>
        /// Client ID of the hidden field whose value Page_Load reads as the requested action,
        /// Refresh or Download.
        /// </summary>
        public string PostBackEventClientID { get { return PostBackEvent.ClientID; } }
        /// <summary>
        /// Total set from GetRecordCount during the last bind in this request.
        /// </summary>
        public int RecordCount { get { return ReportGrid.RecordCount; } }

        /// <summary>
        /// When true, the export adds a time zone cell after event_time, both in the header and in
        /// every data row.
        /// </summary>
        private bool m_displayTimeZoneCSV = true;

        /// <summary>
        /// Row limit per split file. The row counter starts at 1 and rises after each data row, so
        /// with 65000 the first file holds the header plus 64999 data rows, and each later file
        /// holds 64999 data rows with no header.
        /// </summary>
        private int m_SplitRowSize = 65000;
        public int SplitRowSize { get { return m_SplitRowSize; } }
        /// <summary>
        /// Picks the load type from IsPostBack, the grid's callback flag and the hidden field, then
        /// loads the grid for that type. It then wires the grid events, starts a download if one
        /// was asked for, clears the field, and registers the client scripts and browser-specific
        /// styles.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            page = this.Page as AuditPage;

            // First request: no postback, no callback and no pending action in the hidden field.
            if (!IsPostBack && !ReportGrid.IsCallback
                && string.IsNullOrEmpty(PostBackEvent.Value))
            {
                m_loadType = GridLoadType.INIT;
                onPageLoadGrid();
            }
            else if (IsPostBack && !ReportGrid.IsCallback && PostBackEvent.Value.Equals("Refresh"))
            {
                // For a Refresh postback, the grid's levels are rebuilt empty first, so the
                // columns come only from the freshly fetched table.
                m_loadType = GridLoadType.POSTBACK;
                RebuildGridLevel0();
                onPageLoadGrid();
            }
            else if (IsPostBack && !ReportGrid.IsCallback && PostBackEvent.Value.Equals("Download"))
            {
                // A Download postback loads the grid as usual; the export itself is started
                // further down, after the events are registered.
                m_loadType = GridLoadType.DOWNLOAD;
                onPageLoadGrid();
            }
            else if (!IsPostBack && ReportGrid.IsCallback)
            {
                // For a grid callback, the CALLBACK type makes BuildPagedTable keep the column
                // selection saved earlier, and lets OnNeedRebind reapply the saved order and
                // widths.
                m_loadType = GridLoadType.CALLBACK;
                onPageLoadGrid();
            }

            // ensure the grid is aligned - 4-10-13
            lString.alignGrid(ReportGrid);

            // register events
            registerEvents();

            // Checked before the field is cleared below. The download is delegated to the host
            // page, so this path expects that page to be a ReportMain.
            if (PostBackEvent.Value == "Download")
            {
                ((ReportMain)this.Page).DownloadCSV(null, null);
            }
            // Cleared so that the next request isn't read as a repeat Refresh or Download.
            PostBackEvent.Value = "";

            RegisterJSTypes();

            // The browser type string selects the grid CSS. Firefox types and most IE versions get
            // the GridContent data area class, IE7 also gets Grid_ie7, IE6 keeps the defaults, and
            // any other browser gets GridContent.
            string browserType = Request.Browser.Type;

            if (browserType.StartsWith("Firefox"))
            {
                ReportGrid.CellSpacing = 1;
                ReportGrid.DataAreaCssClass = "GridContent";
            }
            else if (browserType.StartsWith("IE"))
            {
                // The version is the text after the first two characters, so IE7 gives 7; a bare
                // IE gives 0 and falls through to the default case.
                var browser_ver = browserType.Length > 2 ? int.Parse(browserType.Substring(2)) : 0;

                switch (browser_ver)
                {
                    case 6:
                        break;
                    case 7:
                        ReportGrid.CssClass = "Grid_ie7";
                        ReportGrid.DataAreaCssClass = "GridContent";
                        break;
                    default:
                        ReportGrid.DataAreaCssClass = "GridContent";
                        break;
                }
            }
            else
                ReportGrid.DataAreaCssClass = "GridContent";
        }

        /// <summary>
        /// Rebuild grid level 0
        /// </summary>
        private void RebuildGridLevel0()
        {
            // Columns are emptied on each old level before the level list is cleared. A fresh
            // level 0 with the standard row, heading and sort-image styles and no columns replaces
            // them, and InitGridColumns fills it from the next fetched table.
            foreach (GridLevel level in ReportGrid.Levels)
            {
                level.Columns.Clear();
            }

            ReportGrid.Levels.Clear();
            GridLevel level0 = new GridLevel();
            level0.HeadingCellCssClass = "HeadingCell";
            level0.HeadingTextCssClass = "";
            level0.AlternatingRowCssClass = "AlternatingRow";
            level0.AllowReordering = true;
            level0.HeadingRowCssClass = "HeadingRow";
            level0.DataCellCssClass = "DataCell";
            level0.RowCssClass = "Row";
            level0.SelectedRowCssClass = "SelectedRow";
            level0.ColumnReorderIndicatorImageUrl = "reorder.gif";
            level0.SortAscendingImageUrl = "asc.gif";
            level0.SortDescendingImageUrl = "desc.gif";
            level0.SortImageWidth = 10;
            level0.SortImageHeight = 10;
            level0.Columns.Clear();
            ReportGrid.Levels.Add(level0);

        }

        /// <summary>
        /// Get visible columns from the grid
        /// </summary>
        /// <returns></returns>
        private string[] getGridVisibleColumns()
        {
            // Collects the DataField of each visible level-0 column, in grid order. onPageLoadGrid
            // uses the result as the default column set when the saved display state is empty.
            List<string> results = new List<string>();
            GridColumnCollection columns = ReportGrid.Levels[0].Columns;
            foreach (GridColumn column in columns)
            {
                if (column.Visible)
                {
                    results.Add(column.DataField);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// register events
        /// </summary>
        private void registerEvents()
        {
            // Handlers are attached on each request because event wiring isn't kept between
            // requests.
            ReportGrid.PageIndexChanged += new Grid.PageIndexChangedEventHandler(this.OnPageIndexChanged);
            ReportGrid.SortCommand += new Grid.SortCommandEventHandler(this.OnSortCommand);
            ReportGrid.NeedRebind += new Grid.NeedRebindEventHandler(this.OnNeedRebind);
            ReportGrid.NeedDataSource += new Grid.NeedDataSourceEventHandler(this.OnNeedDataSource);
        }

        /// <summary>
        /// On load page hander
        /// </summary>

        private void onPageLoadGrid()
        {

            // setup the grid - size, counts, load data, overall report headers and column names (check if this is expensive)
            ReportGrid.PageSize = page.param.PageSize;

            // load datatable for paged report and bind the grid to that datatable
            DataTable dtReport = this.BuildPagedTable();

            // bind grid to the datatable
            ReportGrid.DataSource = dtReport;
            // Binding happens before the rank column is hidden and the column state is applied,
            // because InitGridColumns, called inside BuildPagedTable, has just replaced the
            // level-0 columns.
            ReportGrid.DataBind();

            // hide the cur_rank_ column if it has been added
            this.HideCurRankCol();

            // set the number of records in the report, formatted
            ReportGrid.RecordCount = GetRecordCount();

            // The pager is rebuilt on every load from the pager state kept in view state.
            LoadPager();

            // Only first loads and Refresh postbacks touch the column state here; callbacks
            // reapply it in OnNeedRebind instead.
            if (m_loadType == GridLoadType.INIT || m_loadType == GridLoadType.POSTBACK)
            {
                // context menu load
                if (page.param.columnDisplayState.isEmpty())
                {
                    // set default columns
                    page.param.columnDisplayState.ShowColumns(getGridVisibleColumns());
                }
                else
                {
                    // A pending show-hidden request makes every column visible except cur_rank_,
                    // then clears the flag so that it applies to a single load only.
                    if (page.param.ShowHidden)
                    {
                        GridColumnCollection columns = ReportGrid.Levels[0].Columns;
                        foreach (GridColumn column in columns)
                        {
                            if (column.DataField != "cur_rank_")
                                column.Visible = true;
                        }
                        page.param.ShowHidden = false;
                    }
                    // Saved widths replace the widths that InitGridColumns computed.
                    page.param.columnDisplayState.SetGridColumnWidths(ReportGrid.Levels[0].Columns);
                }

                // The display order comes from the saved state matched against the current
                // columns. On a first load it reflects the default columns just recorded.
                ReportGrid.Levels[0].ColumnDisplayOrder = page.param.columnDisplayState.ToGridColumnDisplayOrder(ReportGrid.Levels[0].Columns);
            }

        }

        /// <summary>
        /// Hides the rank column, found by name, whenever the fetched table contains it.
        /// </summary>
        private void HideCurRankCol()
        {
            if (ReportGrid.Levels[0] != null
                && ReportGrid.Levels[0].Columns["Cur_Rank_"] != null)
            {
                ReportGrid.Levels[0].Columns["Cur_Rank_"].Visible = false;
            }
        }

        private void LoadPager()
        {
            // The template object isn't kept. Only the constructor call matters here; it is given
            // the grid, the pagerTemplate id, the view-state pager setting and the page.
            new GridPagerTemplate(
                ReportGrid,
                "pagerTemplate",
                this.Pagerstate, Page);
        }     

        /// <summary>
        /// on page index changed handler
        /// </summary>
        public void OnPageIndexChanged(Object sender, GridPageIndexChangedEventArgs args)
        {
            // Only the index is stored. BuildPagedTable turns it into the 1-based page number it
            // fetches.
            ReportGrid.CurrentPageIndex = args.NewIndex;
        }

        /// <summary>
        /// on sort command event handler
        /// </summary>
        public void OnSortCommand(Object sender, GridSortCommandEventArgs args)
        {
            // Sort holds the full expression, such as event_time DESC, until BuildPagedTable
            // splits it and clears it.
            ReportGrid.Sort = args.SortExpression;

            // toggles the heading cell for each column
            // display the sortDescending (HeaderTemplateDESC) or sortAscending (HeaderTemplateASC) accordingly

            string sortField = args.SortExpression;
            // The expression must contain a space. Splitting at the last space turns event_time
            // DESC into the column event_time and the direction DESC.
            int lastSpaceIndex = sortField.LastIndexOf(" ");
            string sortFieldCol = sortField.Substring(0, lastSpaceIndex);
            string sortFieldDir = sortField.Substring(lastSpaceIndex + 1);

            foreach (GridColumn oCol in ReportGrid.Levels[0].Columns)
            {
                // resets heading for that column
                oCol.HeadingCellClientTemplateId = "HeaderTemplate";

                // Every heading is reset to HeaderTemplate above. Only the sorted column gets
                // HeaderTemplateASC or HeaderTemplateDESC, by appending the direction.
                if (oCol.DataField == sortFieldCol)
                {
                    // update that column's heading to either descending or ascending arrow
                    oCol.HeadingCellClientTemplateId += sortFieldDir;
                }
            }

        }
        /// <summary>
        /// on need datasource handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="oArgs"></param>
        public void OnNeedDataSource(Object sender, EventArgs oArgs)
        {
            // Fetches the current page again, which also rebuilds the columns and reapplies the
            // display filters.
            ReportGrid.DataSource = BuildPagedTable();
        }

        /// <summary>
        /// on need rebind handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="oArgs"></param>
        public void OnNeedRebind(Object sender, EventArgs oArgs)
        {
            // Repeats the tail of onPageLoadGrid: bind, hide the rank column, and refresh the
            // total count.
            ReportGrid.DataBind();

            // hide the cur_rank_ column if it has been added
            this.HideCurRankCol();

            ReportGrid.RecordCount = GetRecordCount();

            // Callbacks and Refresh postbacks reapply the saved order and widths, because
            // BuildPagedTable has rebuilt the columns from scratch.
            if (m_loadType == GridLoadType.CALLBACK || m_loadType == GridLoadType.POSTBACK)
            {
                ReportGrid.Levels[0].ColumnDisplayOrder = page.param.columnDisplayState.ToGridColumnDisplayOrder(ReportGrid.Levels[0].Columns);
                page.param.columnDisplayState.SetGridColumnWidths(ReportGrid.Levels[0].Columns);
            }
        }

        /// <summary>
        /// get record count
        /// </summary>
        /// <returns></returns>
        private int GetRecordCount()
        {
            // With no report parameters the count is 0 and no remote call is made.
            if (page.param == null) return 0;

            // The count covers the whole report, not just the page that was loaded.
            return Client.GetReportingObject().GetRecordCount(page.param.getRemotableOverallReportParams(), m_repositoryName);
        }

        /// <summary>
        /// build paged table
        /// </summary>
        /// <returns></returns>
        private DataTable BuildPagedTable()
        {
            // Returns null when there are no report parameters.
            if (page.param == null) return null;

            // called when grid needs to be built/rebuilt:
            //      1. on init and post back grid is rebuilt from scratch
            //      2. on items/page changed events
            
            // get and remove sort cmd
            string[] oArr = ReportGrid.Sort.Split(' ');
            // The sort command is used up here. Later fetches without a new sort command rely only
            // on the sort columns saved in page.param.
            ReportGrid.Sort = "";
            string sortExpr = "";
            string sortDir = "";
            // Only a column and direction pair is used. An empty Sort splits into one empty
            // element, so both parts stay empty and the saved sort is left unchanged.
            if (2 == oArr.Length)
            {
                sortExpr = oArr[0];
                sortDir = oArr[1];
            }  

            // get 1-base page index to retrieve
            int iPageIndex = ReportGrid.CurrentPageIndex + 1;
            // If the index is past the last page, for example index 5 with a PageCount of 3, the
            // grid goes back to the first page and page 1 is fetched.
            if (ReportGrid.CurrentPageIndex >= ReportGrid.PageCount)
            {
                iPageIndex = 1;
                ReportGrid.CurrentPageIndex = 0;
                ReportGrid.RecordOffset = 0;
            }

            // Callbacks skip this step, so the column selection saved on the last full request
            // stays in force.
            if (m_loadType != GridLoadType.CALLBACK)
            {
                // save the selection in the param
                page.param.postbackSelectedCols = page.param.options.GetAllSelectedColumns();
            }

            // set primary + secondary sorting
            if (!string.IsNullOrEmpty(sortExpr))
            {
                // Sorting the current primary column again only updates its direction. Sorting
                // another column demotes the current primary, with its direction, to secondary.
                // Example: with primary event_time ASC, sorting event_type DESC gives primary
                // event_type DESC and secondary event_time ASC.
                if (sortExpr.Equals(page.param.PrimarySortColumn))
                {
                    page.param.PrimarySortColumn = sortExpr;
                    page.param.PrimarySortDir = sortDir;
                }
                else if (!sortExpr.Equals(page.param.PrimarySortColumn))
                {
                    // take current primary sort as secondary
                    page.param.SecondarySortColumn = page.param.PrimarySortColumn;
                    page.param.SecondarySortDir = page.param.PrimarySortDir;

                    // set new primary
                    page.param.PrimarySortColumn = sortExpr;
                    page.param.PrimarySortDir = sortDir;
                }
            }
            // ENDS set primary + secondary sorting

            // get the report {IReporting} from OverallReportParams : OverallReportParams(page.param) contains all info on reports, and other info like specific pages, sorting. Used to lookup report or generate report specified by the input parameters like specific page with sorted colums
            DataTable dtReport = Client.GetReportingObject().GetReport(
                                    page.param.getRemotableOverallReportParams(),
                                    m_repositoryName, 
                                    iPageIndex, 
                                    ReportGrid.PageSize, 
                                    NumRows);

            // Grid columns are built before the filters run. ApplyFiltersForHTML renames each
            // filtered column with a # prefix and adds a string display column under the original
            // name, so the grid columns bound to the original names show the formatted text.
            InitGridColumns(dtReport);

            // apply filters for html -> the query param alreads have had time zone conversion applied, the displayfilter row contains the displayfilter item type and this type is then used to apply the right display filter object to the column by geting displayfilter property
            ApplyFiltersForHTML(dtReport);
            
            return dtReport;

        }

        /// <summary>
        /// get and set column temporary name
        /// </summary>
        private string GetColTempName(string name)
        {
            // Frees the original name for the display column; for example, event_type becomes
            // #event_type.
            return "#" + name;
        }

        /// <summary>
        /// get the target column's name
        /// </summary>
        private string GetTargetColName(string name)
        {
            if (name[0] != '#')
                return name;
            else
                return name.Substring(1);
        }

        /// <summary>
        /// Replaces all level-0 columns with one grid column per table column, in table order. Each
        /// column gets a cell template chosen by its name or by its field type and display filter,
        /// plus a heading and a width.
        /// </summary>
        protected void InitGridColumns(DataTable dtReport)
        {
            ReportGrid.Levels[0].Columns.Clear();

            // column names check if needs to be converted to datetimes or something like that
            foreach (DataColumn oCol in dtReport.Columns)
            {
                // The DataTable's own column is renamed, so ApplyFiltersForHTML and the grid
                // binding also see the lowercase name.
                oCol.ColumnName = oCol.ColumnName.ToLower();

                var sColName = oCol.ColumnName;

                GridColumn column = new GridColumn();
                column.DataField = sColName;

                // Columns holding known type codes get server templates, and event_time gets the
                // TimeTemplateLocal client template.
                if (sColName == "event_type")
                {
                    column.DataCellServerTemplateId = "EventTypeServerTemplate";
                }
                else if (sColName == "annot_type")
                {
                    column.DataCellServerTemplateId = "AnnotationTypeTemplate";
                }
                else if (sColName == "event_time")
                {
                    column.DataCellClientTemplateId = "TimeTemplateLocal";
                }
                else if (sColName == "auth_type")
                {
                    column.DataCellServerTemplateId = "EventSubTypeServerTemplate";
                }
                else if (sColName == "prop_type")
                {
                    column.DataCellServerTemplateId = "FieldTypeTemplate";
                }
                else if (sColName == "new_prop_type")
                {
                    column.DataCellServerTemplateId = "FieldTypeTemplate2";
                }
                else if (sColName == "page_part")
                {
                    column.DataCellServerTemplateId = "PagePartServerTemplate";
                }
                else if (sColName == "prop_data")
                {
                    column.DataCellServerTemplateId = "SerializedFieldDataTemplate";
                }
                else if (page.param.DataDescriptor.dfm.FindFromID(sColName) != null
                    && page.param.DataDescriptor.dfm.FindFromID(sColName).type == DataFieldType.DATETIME
                    && page.param.DataDescriptor.dfm.FindFromID(sColName).DisplayFilter != null
                    && page.param.DataDescriptor.dfm.FindFromID(sColName).DisplayFilter.type == DisplayFilterType.DATE)
                {
                    // use temp formatting until display filter implemented.  use datetime for sorting
                    // note: column.FormatString = "d"; is a string sort which formats the date
                    ComponentArt.Web.UI.ClientTemplate template = new ComponentArt.Web.UI.ClientTemplate();
                    // The template id is built from the column name, so a column x gets
                    // x_DateTemplate, and a null value renders as null rather than being
                    // formatted.
                    template.ID = sColName + "_DateTemplate";
                    template.Text = "## (DataItem.GetMember('" + sColName + "').get_value() == null)?null:DataItem.GetMember('" + sColName + "').get_value().localeFormat('d') ##";
                    ReportGrid.ClientTemplates.Add(template);
                    column.DataCellClientTemplateId = template.ID;
                }
                else
                {
                    // Among the other known fields, a STRING field with no display filter, or with
                    // a PATH filter, gets a template that HTML-encodes the cell text on the
                    // client. All other fields keep the grid's default cell.
                    var field = page.param.DataDescriptor.dfm.FindFromID(sColName);
                    if (field != null)
                    {
                        if (field.DisplayFilter == null || field.DisplayFilter.type == DisplayFilterType.PATH)
                        {
                            // for HTML escaping
                            if (field.type == DataFieldType.STRING)
                            {
                                ComponentArt.Web.UI.ClientTemplate template = new ComponentArt.Web.UI.ClientTemplate();
                                template.ID = sColName + "_HTMLEncodedTemplate";
                                template.Text = "## (DataItem.GetMember('" + sColName + "').get_value() == null)?null:HTMLEncode(DataItem.GetMember('" + sColName + "').get_text()) ##";
                                ReportGrid.ClientTemplates.Add(template);
                                column.DataCellClientTemplateId = template.ID;
                            }
                        }
                    }
                }

                //grid column sorts possible - 4-10-13; the primary sort column keeps its arrow (HeaderTemplateASC/DESC)
                column.HeadingCellClientTemplateId = sColName == page.param.PrimarySortColumn ? "HeaderTemplate" + page.param.PrimarySortDir : "HeaderTemplate";

                ReportGrid.Levels[0].Columns.Add(column);

                DataField dataField = page.param.DataDescriptor.dfm.FindFromID(sColName);
                if (dataField != null)
                {
                    // The width is the field's configured width when positive; otherwise it is 9
                    // per character of the heading. Example: a 10-character heading gives 90.
                    column.Width = dataField.width > 0 ? dataField.width : 9 * (dataField.Name == null ? sColName.Length : dataField.Name.Length);
                    column.HeadingText = dataField.Name == null ? sColName : dataField.Name;
                }
                else
                {
                    // Fields unknown to the descriptor use the column name for both heading and
                    // width; for example, cur_rank_ has 9 characters and gets 81.
                    column.Width = 9 * sColName.Length;
                    column.HeadingText = sColName;
                }

            }

        }

        /// <summary>
        /// Apply column filters that will be used for HTML or CSV
        /// </summary>
        /// <param name="dtReport"></param>
        private void ApplyFiltersForHTML(DataTable dtReport)
        {

            // new columns for display filter
            List<DataColumn> cols = new List<DataColumn>();

            // needs to be decoded before sending to grid
            List<string> htmlEncoded = new List<string>();

            // add a display column for every column which has a display filter
            foreach (DataColumn col in dtReport.Columns)
            {
                // Names here were already lowercased by InitGridColumns, which must run first so
                // the grid columns and the display columns share the same names.
                String colName = col.ColumnName;
                var displayColumn = page.param.DataDescriptor.dfm.FindFromID(colName);

                if (displayColumn != null)
                {
                    // DATETIME fields keep their column and value type, even when they also have a
                    // display filter; they are only listed for the time zone conversion further
                    // down.
                    if (displayColumn.type == DataFieldType.DATETIME)
                        htmlEncoded.Add(colName);
                    else if (displayColumn.DisplayFilter != null)
                    {
                        // rename original column
                        col.ColumnName = GetColTempName(colName);

                        // add display column
                        DataColumn displayCol = new DataColumn(colName, typeof(string));
                        // Display columns are collected and added after the loop, because the
                        // Columns collection can't be added to while it is being enumerated.
                        cols.Add(displayCol);
                    }
                }
            }
            // The new string columns come after all the original ones, so the # columns keep their
            // places.
            dtReport.Columns.AddRange(cols.ToArray());

            // apply display filters and convert datetimes to browser timezone
            foreach (DataRow row in dtReport.Rows)
            {
                // apply display filters
                foreach (DataColumn displayCol in cols)
                {
                    String colName = displayCol.ColumnName;
                    var displayColumn = page.param.DataDescriptor.dfm.FindFromID(colName);
                    // Each display cell holds the filter's report text for the raw value now
                    // stored under the # name; for example, column x reads #x and writes the
                    // string result into x.
                    row[displayCol] = displayColumn.DisplayFilter.FormatForReport(page.param, row[GetColTempName(colName)]);
                }

                // convert the date times to the browser timezone
                foreach (string colName in htmlEncoded)
                {
                    // Cells that aren't DateTime, such as DBNull, are left as they are.
                    DataColumn col = dtReport.Columns[colName];
                    if (row[col] is DateTime)
                    {
                        // Only fields whose filter is UTC_TIME are converted, using the time zone
                        // settings in page.param; other date fields keep the stored value.
                        var df = page.param.DataDescriptor.dfm.FindFromID(colName).DisplayFilter;
                        if (df != null
                            && df.type == DisplayFilterType.UTC_TIME)
                        {
                            DateTime rawTime = (DateTime)row[col];
                            row[col] = TimeZoneHelper.ConvertUTCToDisplay(page.param.TimezoneSettings, rawTime);
                        }
                    }
                }
            }
        }

        #region PUBLIC

        /// <summary>
        /// Returns false when there are no parameters or no exported table, or when writing fails.
        /// </summary>
        public bool Export(string filename, bool bSplit)
        {
            return export_to_CSV(filename, bSplit);
        }

        #endregion PUBLIC

        #region PRIVATE

        /// <summary>
        /// export to zipped csv. Format: attachment file name.zip which contains the csv
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="bSplit"></param>
        protected bool export_to_CSV(string filename, bool bSplit)
        {
            // Fields are separated by tabs. Every field is wrapped in double quotes, and any
            // double quote inside it is doubled.
            char charSeparator = '\t';
            // Written at the start of every zip entry, including each split file, before any text.
            byte[] utf16Intro = new byte[] { 0xFF, 0xFE };

            // When the parameters or the exported table are missing, nothing is written to the
            // response; the caller only sees false.
            if (page.param == null) return false;

            DataTable dtReport =
                Client.GetReportingObject().ExportToCSV(
                    page.param.getRemotableOverallReportParams(),
                    m_repositoryName);

            if (dtReport == null)
            {
                return false;
            }

            // The whole zip is built in memory and copied to the response only after Finish, so no
            // zip bytes reach the response before the last row has been written.
            try
            {
                // response object must be cleared each time before download started
                // which performed during reload
                Response.Clear();

                // set up the response type and content encoding
                Response.AddHeader("Content-disposition", "attachment; filename=" + filename + ".zip");
                Response.ContentType = "application/zip";
                Response.ContentEncoding = System.Text.Encoding.Unicode;
                Response.Charset = "UTF-16";

                // create the encoding object
                UnicodeEncoding unicodeEncoding = new UnicodeEncoding();

                // stream where compressed bytes with be stored
                MemoryStream memoryStream = new MemoryStream();

                // create a stream which will do the compression
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zippedStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(memoryStream);

                // Maximum compression. The whole export is held in memory, so the size of the
                // table bounds memory use.
                zippedStream.SetLevel(9);   // "set the compression level (0-9)"

                // containes line number of the overall report to handle the spliting for xlrecords->65 000
                int iRowNumber = 1;

                // number of csv files
                int iCounter = 1;

                // output stream
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                // An unsplit export gets one filename.csv entry. A split export numbers its
                // entries with six digits; for example, report gives report000001.csv, then
                // report000002.csv.
                if (false == bSplit)
                    entry = new ZipEntry(filename + ".csv");
                else
                    entry = new ZipEntry(string.Format("{0}{1}.{2}", filename, iCounter.ToString("000000"), "csv"));

                entry.DateTime = DateTime.Now;
                // Each entry must be opened before its bytes are written; opening the next entry
                // closes the current one.
                zippedStream.PutNextEntry(entry);

                zippedStream.Write(utf16Intro, 0, utf16Intro.Length);

                // header text for columns
                var csvRow = new StringBuilder();
                // displayFilterColumns records, per column index, whether the field has a display
                // filter, so the row loop doesn't repeat that lookup for the test.
                var columnCount = dtReport.Columns.Count;
                var displayFilterColumns = new Boolean[columnCount];
                for (var i = 0; i < columnCount; ++i)
                {
                    var dfcname = dtReport.Columns[i].ColumnName;
                    // Header cells use the localized string column_property_NAME_name; for
                    // example, event_time looks up column_property_event_time_name.
                    var csvColName = lString.localize("column_property_" + dfcname + "_name");

                    if (i > 0)
                    {
                        csvRow.Append(charSeparator);
                    }
                    csvRow.AppendFormat("\"{0}\"", csvColName.Replace("\"", "\"\""));

                    // The time zone header cell goes right after event_time and, unlike the other
                    // header cells, isn't wrapped in quotes.
                    if (m_displayTimeZoneCSV && (dtReport.Columns[i].ColumnName.ToLower() == "event_time"))
                    {
                        csvRow.Append(charSeparator);
                        csvRow.Append(LocalizeStrings.EVENT_TIMEZONE);
                    }

                    var column = page.param.DataDescriptor.dfm.FindFromID(dfcname);
                    if (column != null && column.DisplayFilter != null)
                    {
                        displayFilterColumns[i] = true;
                    }
                    else
                    {
                        displayFilterColumns[i] = false;
                    }
                }

                // Rows end with a bare newline. Each row is encoded with UnicodeEncoding and
                // written straight into the current zip entry.
                csvRow.Append('\n');
                byte[] compressedData = unicodeEncoding.GetBytes(csvRow.ToString());
                zippedStream.Write(compressedData, 0, compressedData.Length);


                // each data rows
                foreach (DataRow row in dtReport.Rows)
                {
                    csvRow = new StringBuilder();
                    // go through the columns
                    for (var i = 0; i < columnCount; ++i)
                    {
                        var colname = dtReport.Columns[i].ColumnName.ToLower();

                        if (i > 0)
                        {
                            csvRow.Append(charSeparator);
                        }

                        // event_time values are converted from UTC to the display time zone, then
                        // followed by the time zone name cell when that option is on. This branch
                        // takes precedence over any display filter on the column.
                        if (colname == "event_time" && row[i] is DateTime)
                        {
                            csvRow.AppendFormat("\"{0}\"", (TimeZoneHelper.ConvertUTCToDisplay(page.param.TimezoneSettings, (DateTime)row[i])).ToString().Replace("\"", "\"\""));
                            if (this.m_displayTimeZoneCSV)
                            {
                                csvRow.Append(charSeparator);
                                var timezone = TimeZoneHelper.GetTZDisplayString(page.param.TimezoneSettings).Replace("\"", "\"\"");
                                csvRow.AppendFormat("\"{0}\"", timezone);
                            }
                        }
                        else if (displayFilterColumns[i] && colname != "auth_type" && !row[i].ToString().Equals(""))
                        {
                            // Non-empty filtered cells use the filter's CSV text. auth_type is
                            // excluded because its text depends on the event_type in the same row.
                            var field = page.param.DataDescriptor.dfm.FindFromID(colname);
                            csvRow.AppendFormat("\"{0}\"", field.DisplayFilter.FormatForCSV(page.param, row[i]).Replace("\"", "\"\""));
                        }
                        else if (colname == "auth_type")
                        {
                            // The table must contain an event_type column whenever auth_type is
                            // present. If either code is empty, the raw auth_type value is written
                            // instead of a display string.
                            var sEventtype = row["event_type"].ToString();
                            var sAuthtype = row["auth_type"].ToString();
                            if (string.IsNullOrEmpty(sEventtype) || string.IsNullOrEmpty(sAuthtype))
                            {
                                csvRow.AppendFormat("\"{0}\"", row[i].ToString().Replace("\"", "\"\""));
                            }
                            else
                            {
                                // Enum.Parse accepts either an EventType name or its number as
                                // text, and the auth type must parse as an int.
                                EventType enumET = (EventType)Enum.Parse(typeof(EventType), sEventtype);
                                int enumAT = int.Parse(sAuthtype);
                                String sCSV = EventSubTypeDisplay.GetAuditSubTypeDisplayString(enumAT, enumET);
                                csvRow.AppendFormat("\"{0}\"", sCSV.Replace("\"", "\"\""));
                            }
                        }
                        else
                        {
                            // Everything else, including DBNull, which prints as empty, is written
                            // as quoted text.
                            csvRow.AppendFormat("\"{0}\"", row[i].ToString().Replace("\"", "\"\""));
                        }

                        // an empty event time still has its time zone cell under the heading
                        if (colname == "event_time" && !(row[i] is DateTime) && this.m_displayTimeZoneCSV)
                            csvRow.Append(charSeparator);
                    }

                    // finish the row
                    csvRow.Append('\n');
                    compressedData = unicodeEncoding.GetBytes(csvRow.ToString());
                    zippedStream.Write(compressedData, 0, compressedData.Length);

                    // Example with the default 65000: the entry switches after the 64999th data
                    // row, and the new entry gets its own intro bytes but no header row.
                    if (bSplit)
                    {
                        iRowNumber++;
                        if (iRowNumber >= m_SplitRowSize)
                        {
                            iRowNumber = 1;

                            iCounter++;
                            ICSharpCode.SharpZipLib.Zip.ZipEntry newEntry = new ZipEntry(string.Format("{0}{1}.{2}", filename, iCounter.ToString("000000"), "csv"));
                            newEntry.DateTime = DateTime.Now;

                            zippedStream.PutNextEntry(newEntry);

                            zippedStream.Write(utf16Intro, 0, utf16Intro.Length);
                        }
                    }
                }

                // Finish writes the zip's closing records into memoryStream before it is copied to
                // the output.
                zippedStream.Finish();
                memoryStream.WriteTo(Response.OutputStream);

                Response.Flush();
                zippedStream.Close();
            }
            catch (Exception exception)
            {
                // Errors are logged and the response is ended; the method then reports false.
                ErrorPage.Log(exception);
                Response.End();
                return false;
            }

            Response.End();
            return true;
        }



        /// <summary>
        /// Register the JS anywhere in the page
        /// </summary>
        private void RegisterJSTypes()
        {
            // Each block is registered under its own key, so calling this again in the same
            // request doesn't add a second copy.
            RegisterJSEventTypeNames();
            RegisterJSAnnotationTypeNames();
            RegisterJSPagePartTypeNames();
            RegisterFieldTypeNames();
        }

        private void RegisterJSEventTypeNames()
        {
            // Builds a JavaScript array of event type names in the order Enum.GetValues returns
            // them. A type with no descriptor entry gets an empty string so later entries keep
            // their positions; for example, names A, none and C give an array of A, empty and C.
            var sb = new StringBuilder();
            sb.Append("<script language=\"javascript\">");
            var varName = "EventTypeName";
            // The variable is assigned without var, so in the page script it becomes a global.
            sb.AppendFormat("{0} = [", varName);
            var first = true;

            foreach (EventType eventType in Enum.GetValues(typeof(EventType)))
            {
                var eventTypeInfo = page.param.DataDescriptor.em.FindEventType(eventType);
                var sEsc = string.Empty;
                if (eventTypeInfo != null)
                {
                    sEsc = StringUtil.JsEscape(eventTypeInfo.name);
                }

                if (!first)
                {
                    sb.AppendFormat(",'{0}'", sEsc);
                    continue;
                }
                
                first = false;

                sb.AppendFormat("'{0}'", sEsc);
            }
            

            sb.Append("]");
            sb.Append("</script>");

            var type = this.GetType();
            this.Page.ClientScript.RegisterClientScriptBlock(type, "EventTypeNames", sb.ToString());
        }

        private void RegisterJSAnnotationTypeNames()
        {
            var sb = new StringBuilder();
            sb.Append("<script language=\"javascript\">");
            // Builds an object keyed by annotation type number, with the names from
            // AnnotationTypeToString as values; a comma goes before every entry except the first.
            sb.Append("var AnnotationTypeName = {");

            var first = true;

            foreach (int annotationType in AnnotationTypeUtil.AnnotationTypes)
            {
                if (!first)
                    sb.Append(", ");
                first = false;
                sb.AppendFormat("{0}: '{1}'", annotationType,
                    AnnotationTypeUtil.AnnotationTypeToString(annotationType));

            }

            sb.Append("}");
            sb.Append("</script>");

            var type = this.GetType();
            this.Page.ClientScript.RegisterClientScriptBlock(type, "AnnotationTypeName", sb.ToString());
        }

        private void RegisterJSPagePartTypeNames()
        {
            var sb = new StringBuilder();
            sb.Append("<script language=\"javascript\">");
            // Same shape as the annotation map: page part numbers as keys and the names from
            // PagePartToString as values.
            sb.Append("var PagePartTypeName = {");

            var first = true;

            foreach (int pagePartType in PagePartUtil.PageParts)
            {
                if (!first)
                    sb.Append(", ");
                first = false;
                sb.AppendFormat("{0}: '{1}'", pagePartType,
                    PagePartUtil.PagePartToString(pagePartType));

            }

            sb.Append("}");
            sb.Append("</script>");

            var type = this.GetType();
            this.Page.ClientScript.RegisterClientScriptBlock(type, "PagePartTypeName", sb.ToString());
        }

        private void RegisterFieldTypeNames()
        {
            var sb = new StringBuilder();
            sb.Append("<script language=\"javascript\">");
            var varName = "FieldTypeName";
            // The doubled brace escapes it in AppendFormat, producing FieldTypeName = { in the
            // script.
            sb.AppendFormat("{0} = {{", varName);
            var first = true;
            foreach (FieldTypeUtil.PropType ptype in Enum.GetValues(typeof(FieldTypeUtil.PropType)))
            {
                var typeName = FieldTypeUtil.FieldTypeToString(ptype);
                if (!first)
                    sb.Append(", ");
                else
                    first = false;

                // Keys are each PropType value converted to a char and quoted, so the client
                // object is keyed by one-character strings.
                sb.AppendFormat("'{0}': '{1}'", (char)ptype, typeName);
            }
            sb.Append("}");
            sb.Append("</script>");

            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "FieldTypeNames", sb.ToString());
        }

        #endregion PRIVATE

        #region properties

        /// <summary>
        /// Row count kept in view state, 0 when never set, and passed to GetReport with each page
        /// fetch. Setting it also hides the grid footer.
        /// </summary>
        public int NumRows
        {
            get
            {
                if (this.ViewState["NumRows"] != null)
                    return (int)this.ViewState["NumRows"];
                return 0;
            }

            set
            {
                this.ViewState["NumRows"] = value;
                this.ReportGrid.ShowFooter = false;
            }
        }

        /// <summary>
        /// Pager display mode kept in view state under the reportCtrlHideFooter key. It defaults to
        /// SHOW_PAGER_INFO and LoadPager passes it to GridPagerTemplate.
        /// </summary>
        public PagerType Pagerstate
        {
            get
            {
                if (this.ViewState["reportCtrlHideFooter"] != null)
                    return (PagerType)this.ViewState["reportCtrlHideFooter"];
                return PagerType.SHOW_PAGER_INFO;
            }

            set
            {
                this.ViewState["reportCtrlHideFooter"] = value;
            }
        }
        #endregion properties
    }

}
