// Stand-in for the outside UI library ComponentArt.Web.UI (a rendering library replaced with plain
// HTML, no look): the grid's levels, columns and server templates.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web.UI;

namespace ComponentArt.Web.UI
{
    public enum TextAlign
    {
        Left,
        Right
    }

    /// <summary>One level of a grid (only level 0 is shown). Markup: &lt;Columns&gt; inside.</summary>
    [ParseChildren(true)]
    public class GridLevel
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        /// <summary>Comma-separated 0-based indexes into Columns; columns not named are hidden.</summary>
        public string ColumnDisplayOrder { get; set; }

        public string HeadingCellCssClass { get; set; }

        public string HeadingTextCssClass { get; set; }

        public string HeadingRowCssClass { get; set; }

        public string RowCssClass { get; set; }

        public string AlternatingRowCssClass { get; set; }

        public string SelectedRowCssClass { get; set; }

        public string DataCellCssClass { get; set; }

        public bool AllowReordering { get; set; }

        public string ColumnReorderIndicatorImageUrl { get; set; }

        public string SortAscendingImageUrl { get; set; }

        public string SortDescendingImageUrl { get; set; }

        public int SortImageWidth { get; set; }

        public int SortImageHeight { get; set; }
    }

    public class GridLevelCollection : CollectionBase
    {
        /// <summary>Level 0 is created on first use when no level exists.</summary>
        public GridLevel this[int index]
        {
            get
            {
                if (index == 0 && Count == 0)
                {
                    Add(new GridLevel());
                }
                return (GridLevel)List[index];
            }
        }

        public void Add(GridLevel level)
        {
            List.Add(level);
        }
    }

    /// <summary>A grid column; the cell shows the row's DataField value.</summary>
    [ParseChildren(true)]
    public class GridColumn
    {
        public string DataField { get; set; }

        public bool Visible { get; set; } = true;

        public TextAlign Align { get; set; }

        /// <summary>Width in pixels; 0 leaves it to the browser.</summary>
        public int Width { get; set; }

        public string HeadingText { get; set; }

        public string HeadingCellClientTemplateId { get; set; }

        public string DataCellClientTemplateId { get; set; }

        public string DataCellServerTemplateId { get; set; }
    }

    public class GridColumnCollection : CollectionBase
    {
        public GridColumn this[int index]
        {
            get { return (GridColumn)List[index]; }
        }

        /// <summary>The column whose DataField matches, ignoring case; null when none does.</summary>
        public GridColumn this[string dataField]
        {
            get
            {
                foreach (GridColumn column in List)
                {
                    if (string.Equals(column.DataField, dataField, StringComparison.OrdinalIgnoreCase))
                    {
                        return column;
                    }
                }
                return null;
            }
        }

        public void Add(GridColumn column)
        {
            List.Add(column);
        }

        public int IndexOf(GridColumn column)
        {
            return List.IndexOf(column);
        }
    }

    /// <summary>
    /// A server template for data cells, chosen by GridColumn.DataCellServerTemplateId = ID.
    /// Markup: &lt;ComponentArt:GridServerTemplate ID="x"&gt;&lt;Template&gt;...&lt;/Template&gt;.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class GridServerTemplate : Control
    {
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridServerTemplateContainer))]
        public ITemplate Template { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
        }
    }

    public class GridServerTemplateCollection : CollectionBase
    {
        public GridServerTemplate this[int index]
        {
            get { return (GridServerTemplate)List[index]; }
        }

        public void Add(GridServerTemplate template)
        {
            List.Add(template);
        }

        internal GridServerTemplate Find(string id)
        {
            foreach (GridServerTemplate template in List)
            {
                if (template.ID == id)
                {
                    return template;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Holds one data cell's server template; DataItem is the row, so template markup reads
    /// &lt;%# Container.DataItem["event_type"] %&gt; or &lt;%# Eval("event_type") %&gt;.
    /// </summary>
    public class GridServerTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        public GridServerTemplateContainer(DataRowView dataItem, int index)
        {
            DataItem = dataItem;
            DataItemIndex = index;
        }

        public DataRowView DataItem { get; private set; }

        object IDataItemContainer.DataItem
        {
            get { return DataItem; }
        }

        public int DataItemIndex { get; private set; }

        public int DisplayIndex
        {
            get { return DataItemIndex; }
        }
    }
}
