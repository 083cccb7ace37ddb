// Stand-in for the outside chart library ComponentArt.Charting (a chart renderer replaced with a
// plain HTML table, no look).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Charting
{
    public enum TextOrientation
    {
        Horizontal,
        VerticalLeftFacing
    }

    public enum ProjectionKind
    {
        TwoDimensional,
        CentralProjection
    }

    public enum CompositionKind
    {
        Merged,
        Sections
    }

    public enum TextReferencePoint
    {
        BottomCenter
    }

    public enum LabelPositionKind
    {
        TopMaximum
    }

    public class DataPoint
    {
        private readonly Hashtable m_parameters = new Hashtable();

        /// <summary>The named value: "x" as given, "y" as a boxed double.</summary>
        public object Parameter(string name)
        {
            return m_parameters[name];
        }

        internal void SetParameter(string name, object value)
        {
            m_parameters[name] = value;
        }

        public bool Visible { get; set; } = true;
    }

    public class SeriesBase
    {
        public SeriesBase(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>Filled by WebChart.DataBind.</summary>
        public List<DataPoint> DataPoints { get; } = new List<DataPoint>();
    }

    public class Series : SeriesBase
    {
        public Series(string name)
            : base(name)
        {
        }

        public bool HasIndependentYAxis { get; set; }

        /// <summary>Labels each point's value with the named style (the table shows the values anyway).</summary>
        public void CreateAnnotation(string parameterName, string styleName)
        {
        }
    }

    public class DataPointLabelStyle
    {
        public string Name { get; set; }

        public Color ForeColor { get; set; }

        public Font Font { get; set; }

        public TextReferencePoint ReferencePoint { get; set; }

        public LabelPositionKind LabelPosition { get; set; }

        public TextOrientation Orientation { get; set; }
    }

    public class DataPointLabelStyleCollection
    {
        private readonly List<DataPointLabelStyle> m_styles = new List<DataPointLabelStyle>();

        public DataPointLabelStyle CreateNew(string name)
        {
            DataPointLabelStyle style = new DataPointLabelStyle { Name = name };
            m_styles.Add(style);
            return style;
        }
    }

    public class AxisLabel
    {
        public string Text { get; set; }
    }

    public class AxisAnnotation
    {
        public double RotationAngle { get; set; }

        public TextOrientation TextOrientation { get; set; }

        public List<AxisLabel> Labels { get; } = new List<AxisLabel>();
    }

    public class AxisAnnotationCollection
    {
        private readonly Dictionary<string, AxisAnnotation> m_items = new Dictionary<string, AxisAnnotation>();

        /// <summary>The annotation with this key, e.g. "X@Ymin"; null when there is none.</summary>
        public AxisAnnotation this[string key]
        {
            get
            {
                AxisAnnotation annotation;
                return key != null && m_items.TryGetValue(key, out annotation) ? annotation : null;
            }
            internal set { m_items[key] = value; }
        }
    }

    public class ChartAxis
    {
        public AxisAnnotationCollection AxisAnnotations { get; } = new AxisAnnotationCollection();
    }

    public class ChartCoordinateSystem
    {
        public ChartAxis XAxis { get; } = new ChartAxis();

        public ChartAxis ZAxis { get; } = new ChartAxis();
    }

    public class ChartMargins
    {
        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }
    }

    public class ChartView
    {
        public ProjectionKind Kind { get; set; }

        public ChartMargins Margins { get; } = new ChartMargins();
    }

    public class ChartLegend
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// Keeps the defined values ("x" and "&lt;series&gt;:y") and series; DataBind builds the points
    /// and the x labels. Renders &lt;div class="chart" data-style=MainStyle&gt;&lt;table&gt;: the x
    /// labels as the heading row, then one row per series (name, then counts; a point with
    /// Visible false is an empty cell).
    /// </summary>
    public class WebChart : WebControl
    {
        private readonly Dictionary<string, IEnumerable> m_values = new Dictionary<string, IEnumerable>();

        public void DefineValue(string name, IEnumerable values)
        {
            m_values[name] = values;
        }

        public List<SeriesBase> Series { get; } = new List<SeriesBase>();

        public DataPointLabelStyleCollection DataPointLabelStyles { get; } = new DataPointLabelStyleCollection();

        public ChartCoordinateSystem CoordinateSystem { get; } = new ChartCoordinateSystem();

        public ChartView View { get; } = new ChartView();

        public ChartLegend Legend { get; } = new ChartLegend();

        public string MainStyle { get; set; }

        public CompositionKind CompositionKind { get; set; }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            List<object> xs = Values("x");
            AxisAnnotation bottom = new AxisAnnotation();
            AxisAnnotation top = new AxisAnnotation();
            foreach (object x in xs)
            {
                string text = Convert.ToString(x, CultureInfo.CurrentCulture);
                bottom.Labels.Add(new AxisLabel { Text = text });
                top.Labels.Add(new AxisLabel { Text = text });
            }
            AxisAnnotation depth = new AxisAnnotation();
            for (int s = 0; s < Series.Count; s++)
            {
                SeriesBase series = Series[s];
                depth.Labels.Add(new AxisLabel { Text = series.Name });
                List<object> ys = Values(series.Name + ":y");
                series.DataPoints.Clear();
                for (int i = 0; i < xs.Count || i < ys.Count; i++)
                {
                    DataPoint point = new DataPoint();
                    point.SetParameter("x", i < xs.Count ? xs[i] : null);
                    point.SetParameter("y", i < ys.Count && ys[i] != null
                        ? Convert.ToDouble(ys[i], CultureInfo.InvariantCulture) : 0.0);
                    series.DataPoints.Add(point);
                }
            }
            CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"] = bottom;
            CoordinateSystem.XAxis.AxisAnnotations["X@Zmax"] = top;
            CoordinateSystem.ZAxis.AxisAnnotations["Z@Xmax"] = depth;
        }

        private List<object> Values(string name)
        {
            List<object> list = new List<object>();
            IEnumerable values;
            if (m_values.TryGetValue(name, out values) && values != null)
            {
                foreach (object value in values)
                {
                    list.Add(value);
                }
            }
            return list;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\" class=\"chart\" data-style=\"{1}\">", ClientID, HttpUtility.HtmlAttributeEncode(MainStyle));
            AxisAnnotation labels = CoordinateSystem.XAxis.AxisAnnotations["X@Ymin"];
            if (labels != null)
            {
                writer.Write("<table><tr><th></th>");
                foreach (AxisLabel label in labels.Labels)
                {
                    Cell(writer, "th", label.Text);
                }
                writer.Write("</tr>");
                foreach (SeriesBase series in Series)
                {
                    writer.Write("<tr>");
                    Cell(writer, "th", series.Name);
                    foreach (DataPoint point in series.DataPoints)
                    {
                        Cell(writer, "td", point.Visible ? Convert.ToString(point.Parameter("y"), CultureInfo.CurrentCulture) : "");
                    }
                    writer.Write("</tr>");
                }
                writer.Write("</table>");
            }
            writer.Write("</div>");
        }

        private static void Cell(HtmlTextWriter writer, string tag, string text)
        {
            writer.Write("<{0}>{1}</{0}>", tag, HttpUtility.HtmlEncode(text));
        }
    }
}

namespace ComponentArt.Charting.Drawing.Charts
{
    /// <summary>Present so that a using of this namespace compiles; nothing uses it.</summary>
    public enum ChartDrawingKind
    {
        Default
    }
}
