/*
 * Chart stand-in (written for this project, not the framework's library).
 *
 * Mono's System.Windows.Forms.DataVisualization throws NotImplementedException as soon as a Chart is
 * initialised, so the programs reference this small managed library instead. It has the namespace
 * System.Windows.Forms.DataVisualization.Charting and holds only the members the programs call
 * (002, 003, 004, 006, 017). It really draws with System.Drawing: chart areas with axes, labels and
 * grid, the series as lines, step lines, fast lines or points with markers and colours, titles and
 * legends. SaveImage writes the picture in the format asked; HitTest finds the data point under the
 * mouse, so GetToolTipText can show tooltips; a mouse selection zooms where the cursors allow it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace System.Windows.Forms.DataVisualization.Charting
{
  public enum SeriesChartType { Point = 0, FastPoint = 1, Line = 3, Spline = 4, StepLine = 5, FastLine = 6 }
  public enum ChartValueType { Auto, Double, Single, Int32, Int64, UInt32, UInt64, String, DateTime, Date, Time, DateTimeOffset }
  public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }
  public enum ChartElementType { Nothing, Title, PlottingArea, Axis, TickMarks, Gridlines, StripLines, AxisLabelImage, AxisLabels, AxisTitle, ScrollBarThumbTracker, ScrollBarSmallDecrement, ScrollBarSmallIncrement, ScrollBarLargeDecrement, ScrollBarLargeIncrement, ScrollBarZoomReset, DataPoint, DataPointLabel, LegendArea, LegendTitle, LegendHeader, LegendItem, Annotation }
  public enum Docking { Top, Right, Bottom, Left }
  public enum TextOrientation { Auto, Horizontal, Rotated90, Rotated270, Stacked }
  public enum ChartImageFormat { Jpeg, Png, Bmp, Tiff, Gif, Emf, EmfDual, EmfPlus }
  public enum AxisType { Primary, Secondary }
  public enum ChartColorPalette { None, Bright, Grayscale, Excel, Light, Pastel, EarthTones, SemiTransparent, Berry, Chocolate, Fire, SeaGreen, BrightPastel }

  /// <summary>Base of every chart element: knows its chart so that changes redraw it.</summary>
  public abstract class ChartElement
  {
    internal Chart Owner;
    internal void Changed() { Owner?.RequestRedraw(); }
  }

  /// <summary>Position in percent of the chart (or, for an inner plot, of the area).</summary>
  public class ElementPosition : ChartElement
  {
    bool _auto = true;
    float _x, _y, _width, _height;
    public bool Auto { get { return _auto; } set { _auto = value; Changed(); } }
    public float X { get { return _x; } set { _x = value; _auto = false; Changed(); } }
    public float Y { get { return _y; } set { _y = value; _auto = false; Changed(); } }
    public float Width { get { return _width; } set { _width = value; _auto = false; Changed(); } }
    public float Height { get { return _height; } set { _height = value; _auto = false; Changed(); } }
    internal RectangleF ToPixels(RectangleF r) => new RectangleF(r.X + r.Width * _x / 100f, r.Y + r.Height * _y / 100f, r.Width * _width / 100f, r.Height * _height / 100f);
  }

  public class ChartArea3DStyle { public int WallWidth { get; set; } public bool Enable3D { get; set; } }

  public class Grid : ChartElement
  {
    internal Grid(bool enabled) { Enabled = enabled; }
    public bool Enabled { get; set; }
    public Color LineColor { get; set; } = Color.Black;
    public double Interval { get; set; } = double.NaN;
  }

  public class TickMark : Grid { internal TickMark(bool enabled) : base(enabled) { } }

  public class LabelStyle : ChartElement
  {
    public bool Enabled { get; set; } = true;
    public Color ForeColor { get; set; } = Color.Black;
    public string Format { get; set; } = string.Empty;
    public Font Font { get; set; }
  }

  public class AxisScrollBar : ChartElement
  {
    public bool Enabled { get; set; } = true;
    public Color ButtonColor { get; set; } = Color.LightGray;
    public Color BackColor { get; set; } = Color.White;
  }

  /// <summary>The visible part of an axis. A zoomed view shows Position .. Position + Size.</summary>
  public class AxisScaleView : ChartElement
  {
    public double SmallScrollMinSize { get; set; } = 1.0;
    public double SmallScrollSize { get; set; } = double.NaN;
    public bool Zoomable { get; set; } = true;
    public double Position { get; set; } = double.NaN;
    public double Size { get; set; } = double.NaN;
    public bool IsZoomed => !double.IsNaN(Size) && !double.IsNaN(Position);
    public void Zoom(double viewStart, double viewEnd) { Position = Math.Min(viewStart, viewEnd); Size = Math.Abs(viewEnd - viewStart); Changed(); }
    public void ZoomReset() { Position = double.NaN; Size = double.NaN; Changed(); }
  }

  public class Axis : ChartElement
  {
    internal Axis() { }
    public Grid MajorGrid { get; } = new Grid(true);
    public Grid MinorGrid { get; } = new Grid(false);
    public TickMark MajorTickMark { get; } = new TickMark(true);
    public TickMark MinorTickMark { get; } = new TickMark(false);
    public Color LineColor { get; set; } = Color.Black;
    public int LineWidth { get; set; } = 1;
    public bool IsLabelAutoFit { get; set; } = true;
    public bool Enabled { get; set; } = true;
    public LabelStyle LabelStyle { get; } = new LabelStyle();
    public string Title { get; set; } = string.Empty;
    public Color TitleForeColor { get; set; } = Color.Black;
    public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
    public AxisScaleView ScaleView { get; } = new AxisScaleView();
    /// <summary>NaN lets the chart take the limit from the data.</summary>
    public double Minimum { get; set; } = double.NaN;
    public double Maximum { get; set; } = double.NaN;
    /// <summary>0 lets the chart choose the interval.</summary>
    public double Interval { get; set; }
    public double IntervalOffset { get; set; }

    // Scale in use after the last layout.
    internal double ViewMin, ViewMax, ScaleMin, ScaleMax, Step, First;
    internal bool Used;
  }

  public class Cursor : ChartElement
  {
    public bool IsUserSelectionEnabled { get; set; }
    public double Interval { get; set; } = 1.0;
  }

  public class ChartArea : ChartElement
  {
    public ChartArea() { Init(); }
    public ChartArea(string name) { Name = name; Init(); }
    void Init()
    {
      AxisX2.Enabled = false;
      AxisY2.Enabled = false;
    }
    public string Name { get; set; } = string.Empty;
    public Color BackColor { get; set; } = Color.Empty;
    public ElementPosition Position { get; } = new ElementPosition();
    public ChartArea3DStyle Area3DStyle { get; } = new ChartArea3DStyle();
    public Axis AxisX { get; } = new Axis();
    public Axis AxisY { get; } = new Axis();
    public Axis AxisX2 { get; } = new Axis();
    public Axis AxisY2 { get; } = new Axis();
    public Cursor CursorX { get; } = new Cursor();
    public Cursor CursorY { get; } = new Cursor();
    public void RecalculateAxesScale() { Changed(); }

    internal RectangleF Plot;
  }

  public class DataPoint
  {
    public DataPoint() { }
    public DataPoint(double xValue, double yValue) { XValue = xValue; YValues = new[] { yValue }; }
    public double XValue { get; set; }
    public double[] YValues { get; set; } = new double[1];
    public string AxisLabel { get; set; } = string.Empty;
  }

  /// <summary>Element collection; SuspendUpdates/ResumeUpdates hold off redrawing in between.</summary>
  public class ChartElementCollection<T> : Collection<T>
  {
    internal Chart Owner;
    int _suspend;
    public void SuspendUpdates() { _suspend++; }
    public void ResumeUpdates() { if (_suspend > 0) _suspend--; if (_suspend == 0) Owner?.RequestRedraw(); }
    protected virtual void Attach(T item) { if (item is ChartElement e) e.Owner = Owner; }
    internal void Touch() { if (_suspend == 0) Owner?.RequestRedraw(); }
    protected override void InsertItem(int index, T item) { Attach(item); base.InsertItem(index, item); Touch(); }
    protected override void SetItem(int index, T item) { Attach(item); base.SetItem(index, item); Touch(); }
    protected override void RemoveItem(int index) { base.RemoveItem(index); Touch(); }
    protected override void ClearItems() { base.ClearItems(); Touch(); }
  }

  /// <summary>Collection of named elements: unnamed ones get "Prefix1", "Prefix2", ... when added.</summary>
  public class ChartNamedElementCollection<T> : ChartElementCollection<T> where T : ChartElement
  {
    readonly string _prefix;
    readonly Func<T, string> _getName;
    readonly Action<T, string> _setName;
    internal ChartNamedElementCollection(string prefix, Func<T, string> getName, Action<T, string> setName) { _prefix = prefix; _getName = getName; _setName = setName; }
    protected override void Attach(T item)
    {
      base.Attach(item);
      if (string.IsNullOrEmpty(_getName(item)))
      {
        int i = 1;
        while (FindByName(_prefix + i) != null) i++;
        _setName(item, _prefix + i);
      }
    }
    public T FindByName(string name) { foreach (T item in this) if (_getName(item) == name) return item; return null; }
    public int IndexOf(string name) { for (int i = 0; i < Count; i++) if (_getName(this[i]) == name) return i; return -1; }
    public T this[string name] { get { return FindByName(name) ?? throw new ArgumentException("No element named " + name); } }
  }

  public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
  {
    internal ChartAreaCollection() : base("ChartArea", a => a.Name, (a, n) => a.Name = n) { }
    protected override void Attach(ChartArea item)
    {
      base.Attach(item);
      foreach (ChartElement e in new ChartElement[] { item.Position, item.AxisX, item.AxisY, item.AxisX2, item.AxisY2, item.AxisX.ScaleView, item.AxisY.ScaleView, item.AxisX2.ScaleView, item.AxisY2.ScaleView, item.CursorX, item.CursorY }) e.Owner = Owner;
    }
    public ChartArea Add(string name) { var a = new ChartArea(name); Add(a); return a; }
  }

  public class SeriesCollection : ChartNamedElementCollection<Series>
  {
    internal SeriesCollection() : base("Series", s => s.Name, (s, n) => s.Name = n) { }
    protected override void Attach(Series item) { base.Attach(item); item.Points.Owner = Owner; }
    public Series Add(string name) { var s = new Series(name); Add(s); return s; }
  }

  public class LegendCollection : ChartNamedElementCollection<Legend>
  {
    internal LegendCollection() : base("Legend", l => l.Name, (l, n) => l.Name = n) { }
    public Legend Add(string name) { var l = new Legend(name); Add(l); return l; }
  }

  public class TitleCollection : ChartNamedElementCollection<Title>
  {
    internal TitleCollection() : base("Title", t => t.Name, (t, n) => t.Name = n) { }
    protected override void Attach(Title item) { base.Attach(item); item.Position.Owner = Owner; }
    public Title Add(string text) { var t = new Title(text); Add(t); return t; }
  }

  public class DataPointCollection : ChartElementCollection<DataPoint>
  {
    public DataPoint AddXY(double xValue, double yValue) { var dp = new DataPoint(xValue, yValue); Add(dp); return dp; }
    public DataPoint AddY(double yValue) { var dp = new DataPoint(Count, yValue); Add(dp); return dp; }
  }

  public class Series : ChartElement
  {
    public Series() { }
    public Series(string name) { Name = name; }
    public string Name { get; set; } = string.Empty;
    /// <summary>Name of the chart area; empty means the first one.</summary>
    public string ChartArea { get; set; } = string.Empty;
    public SeriesChartType ChartType { get; set; } = SeriesChartType.Point;
    public Color Color { get; set; } = Color.Empty;
    public int BorderWidth { get; set; } = 1;
    public MarkerStyle MarkerStyle { get; set; } = MarkerStyle.None;
    public int MarkerSize { get; set; } = 5;
    public ChartValueType XValueType { get; set; } = ChartValueType.Auto;
    public ChartValueType YValueType { get; set; } = ChartValueType.Auto;
    /// <summary>True: points are placed by their index, not by their X value.</summary>
    public bool IsXValueIndexed { get; set; }
    public AxisType XAxisType { get; set; } = AxisType.Primary;
    public AxisType YAxisType { get; set; } = AxisType.Primary;
    public string Legend { get; set; } = string.Empty;
    public string LegendText { get; set; } = string.Empty;
    public bool IsVisibleInLegend { get; set; } = true;
    public bool Enabled { get; set; } = true;
    public DataPointCollection Points { get; } = new DataPointCollection();

    // Screen positions of the points after the last layout (for HitTest).
    internal PointF[] Screen;
    internal Color DrawColor;
  }

  public class Legend : ChartElement
  {
    public Legend() { }
    public Legend(string name) { Name = name; }
    public string Name { get; set; } = string.Empty;
    public Color ForeColor { get; set; } = Color.Black;
    public Color BackColor { get; set; } = Color.Empty;
    public string DockedToChartArea { get; set; } = "NotSet";
    public bool IsDockedInsideChartArea { get; set; } = true;
    public Docking Docking { get; set; } = Docking.Right;
    public bool Enabled { get; set; } = true;
  }

  public class Title : ChartElement
  {
    public Title() { }
    public Title(string text) { Text = text; }
    public string Name { get; set; } = string.Empty;
    public string Text { get; set; } = string.Empty;
    public ElementPosition Position { get; } = new ElementPosition();
    public ContentAlignment Alignment { get; set; } = ContentAlignment.MiddleCenter;
    public Docking Docking { get; set; } = Docking.Top;
    public string DockedToChartArea { get; set; } = "NotSet";
    public bool IsDockedInsideChartArea { get; set; } = true;
    public Color ForeColor { get; set; } = Color.Black;
    public Font Font { get; set; }
    public TextOrientation TextOrientation { get; set; } = TextOrientation.Auto;
  }

  public class HitTestResult
  {
    public ChartElementType ChartElementType { get; internal set; } = ChartElementType.Nothing;
    public Series Series { get; internal set; }
    public int PointIndex { get; internal set; } = -1;
    public ChartArea ChartArea { get; internal set; }
    public Axis Axis { get; internal set; }
    public object Object { get; internal set; }
  }

  public class ToolTipEventArgs : EventArgs
  {
    public ToolTipEventArgs(int x, int y, string text, HitTestResult result) { X = x; Y = y; Text = text; HitTestResult = result; }
    public int X { get; }
    public int Y { get; }
    public string Text { get; set; }
    public HitTestResult HitTestResult { get; }
  }

  public class Chart : Control, ISupportInitialize
  {
    static readonly Dictionary<ChartColorPalette, Color[]> Palettes = new Dictionary<ChartColorPalette, Color[]>
    {
      { ChartColorPalette.Pastel, new[] { Color.SkyBlue, Color.LimeGreen, Color.MediumOrchid, Color.LightCoral, Color.SteelBlue, Color.YellowGreen, Color.Turquoise, Color.HotPink, Color.Khaki, Color.Tan, Color.DarkSeaGreen, Color.CornflowerBlue, Color.Plum, Color.CadetBlue, Color.PeachPuff, Color.LightSalmon } },
      { ChartColorPalette.BrightPastel, new[] { Color.FromArgb(65, 140, 240), Color.FromArgb(252, 180, 65), Color.FromArgb(224, 64, 10), Color.FromArgb(5, 100, 146), Color.FromArgb(191, 191, 191), Color.FromArgb(26, 59, 105), Color.FromArgb(255, 227, 130), Color.FromArgb(18, 156, 221), Color.FromArgb(202, 107, 75), Color.FromArgb(0, 92, 219) } },
    };

    readonly ToolTip _toolTip = new ToolTip();
    string _lastToolTip;
    int _initCount;
    bool _layoutValid;
    Point? _selStart;
    Point _selEnd;

    public Chart()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
      BackColor = Color.White;
      ChartAreas = new ChartAreaCollection { Owner = this };
      Series = new SeriesCollection { Owner = this };
      Legends = new LegendCollection { Owner = this };
      Titles = new TitleCollection { Owner = this };
    }

    public ChartAreaCollection ChartAreas { get; }
    public SeriesCollection Series { get; }
    public LegendCollection Legends { get; }
    public TitleCollection Titles { get; }
    public ChartColorPalette Palette { get; set; } = ChartColorPalette.BrightPastel;

    /// <summary>Raised while the mouse moves over the chart; a non-empty Text is shown as tooltip.</summary>
    public event EventHandler<ToolTipEventArgs> GetToolTipText;

    public void BeginInit() { _initCount++; }
    public void EndInit() { if (_initCount > 0) _initCount--; RequestRedraw(); }

    internal void RequestRedraw()
    {
      _layoutValid = false;
      if (_initCount == 0 && IsHandleCreated) Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      Draw(e.Graphics, ClientRectangle);
      if (_selStart.HasValue)
      {
        using (var pen = new Pen(Color.Gray) { DashStyle = DashStyle.Dash })
          e.Graphics.DrawRectangle(pen, Rectangle.FromLTRB(Math.Min(_selStart.Value.X, _selEnd.X), Math.Min(_selStart.Value.Y, _selEnd.Y), Math.Max(_selStart.Value.X, _selEnd.X), Math.Max(_selStart.Value.Y, _selEnd.Y)));
      }
    }

    #region Saving

    public void SaveImage(string imageFileName, ChartImageFormat format)
    {
      using (var fs = new FileStream(imageFileName, FileMode.Create, FileAccess.Write))
        SaveImage(fs, format);
    }

    public void SaveImage(Stream imageStream, ChartImageFormat format)
    {
      int w = Width > 0 ? Width : 300, h = Height > 0 ? Height : 300;
      using (var bmp = new Bitmap(w, h))
      {
        using (Graphics g = Graphics.FromImage(bmp)) Draw(g, new Rectangle(0, 0, w, h));
        bmp.Save(imageStream, ToImageFormat(format));
      }
    }

    static ImageFormat ToImageFormat(ChartImageFormat format)
    {
      switch (format)
      {
        case ChartImageFormat.Jpeg: return ImageFormat.Jpeg;
        case ChartImageFormat.Bmp: return ImageFormat.Bmp;
        case ChartImageFormat.Tiff: return ImageFormat.Tiff;
        case ChartImageFormat.Gif: return ImageFormat.Gif;
        case ChartImageFormat.Png: return ImageFormat.Png;
        default: return ImageFormat.Emf;
      }
    }

    #endregion

    #region Hit test, tooltips, zoom

    public HitTestResult HitTest(int x, int y) => HitTest(x, y, false, null);
    public HitTestResult HitTest(int x, int y, ChartElementType requestedElement) => HitTest(x, y, false, requestedElement);
    public HitTestResult HitTest(int x, int y, bool ignoreTransparent) => HitTest(x, y, ignoreTransparent, null);

    HitTestResult HitTest(int x, int y, bool ignoreTransparent, ChartElementType? only)
    {
      EnsureLayout();
      var r = new HitTestResult();
      ChartArea area = AreaAt(x, y);
      if (area == null) return r;
      r.ChartArea = area;
      bool want(ChartElementType t) => only == null || only == t;

      if (want(ChartElementType.DataPoint))
      {
        double best = double.MaxValue;
        foreach (Series s in SeriesOf(area))
        {
          if (s.Screen == null) continue;
          double radius = Math.Max(6, s.MarkerSize);
          for (int i = 0; i < s.Screen.Length; i++)
          {
            double dx = s.Screen[i].X - x, dy = s.Screen[i].Y - y, d = dx * dx + dy * dy;
            if (d <= radius * radius && d < best) { best = d; r.Series = s; r.PointIndex = i; }
          }
        }
        if (r.Series != null) { r.ChartElementType = ChartElementType.DataPoint; r.Object = r.Series.Points[r.PointIndex]; return r; }
      }
      RectangleF p = area.Plot;
      if ((want(ChartElementType.Axis) || want(ChartElementType.TickMarks)) && y >= p.Top && y <= p.Bottom && Math.Abs(x - p.Left) <= 4)
      { r.ChartElementType = Math.Abs(x - p.Left) <= 1 || !want(ChartElementType.TickMarks) ? ChartElementType.Axis : ChartElementType.TickMarks; r.Axis = area.AxisY; return r; }
      if ((want(ChartElementType.Axis) || want(ChartElementType.TickMarks)) && x >= p.Left && x <= p.Right && Math.Abs(y - p.Bottom) <= 4)
      { r.ChartElementType = Math.Abs(y - p.Bottom) <= 1 || !want(ChartElementType.TickMarks) ? ChartElementType.Axis : ChartElementType.TickMarks; r.Axis = area.AxisX; return r; }
      if (want(ChartElementType.PlottingArea) && p.Contains(x, y)) { r.ChartElementType = ChartElementType.PlottingArea; return r; }
      if (want(ChartElementType.AxisLabels) && !p.Contains(x, y)) { r.ChartElementType = ChartElementType.AxisLabels; r.Axis = x < p.Left ? area.AxisY : area.AxisX; }
      return r;
    }

    ChartArea AreaAt(int x, int y)
    {
      foreach (ChartArea a in ChartAreas)
      {
        RectangleF outer = RectangleF.Inflate(a.Plot, 8, 8);
        if (outer.Contains(x, y)) return a;
      }
      return null;
    }

    void EnsureLayout()
    {
      if (_layoutValid) return;
      int w = Math.Max(1, Width), h = Math.Max(1, Height);
      using (var bmp = new Bitmap(w, h))
      using (Graphics g = Graphics.FromImage(bmp))
        Draw(g, new Rectangle(0, 0, w, h));
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (_selStart.HasValue) { _selEnd = e.Location; Invalidate(); return; }
      if (GetToolTipText == null) return;
      var args = new ToolTipEventArgs(e.X, e.Y, string.Empty, HitTest(e.X, e.Y));
      GetToolTipText(this, args);
      if (args.Text != _lastToolTip)
      {
        _lastToolTip = args.Text;
        if (string.IsNullOrEmpty(args.Text)) _toolTip.Hide(this);
        else _toolTip.Show(args.Text, this, e.X + 12, e.Y + 16);
      }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      _lastToolTip = null;
      _toolTip.Hide(this);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button != MouseButtons.Left) return;
      ChartArea a = AreaAt(e.X, e.Y);
      if (a == null) return;
      if (e.Clicks > 1)
      {
        // A double click shows the whole data again.
        a.AxisX.ScaleView.ZoomReset();
        a.AxisY.ScaleView.ZoomReset();
        return;
      }
      if (a.Plot.Contains(e.X, e.Y) && (a.CursorX.IsUserSelectionEnabled || a.CursorY.IsUserSelectionEnabled))
      {
        _selStart = e.Location;
        _selEnd = e.Location;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (!_selStart.HasValue) return;
      Point s = _selStart.Value;
      _selStart = null;
      ChartArea a = AreaAt(s.X, s.Y);
      if (a != null)
      {
        if (a.CursorX.IsUserSelectionEnabled && a.AxisX.ScaleView.Zoomable && Math.Abs(e.X - s.X) > 3)
          a.AxisX.ScaleView.Zoom(ToValue(a.AxisX, a.Plot, s.X, true), ToValue(a.AxisX, a.Plot, e.X, true));
        if (a.CursorY.IsUserSelectionEnabled && a.AxisY.ScaleView.Zoomable && Math.Abs(e.Y - s.Y) > 3)
          a.AxisY.ScaleView.Zoom(ToValue(a.AxisY, a.Plot, s.Y, false), ToValue(a.AxisY, a.Plot, e.Y, false));
      }
      Invalidate();
    }

    static double ToValue(Axis axis, RectangleF plot, int pixel, bool horizontal)
    {
      double f = horizontal ? (pixel - plot.Left) / plot.Width : (plot.Bottom - pixel) / plot.Height;
      f = Math.Max(0, Math.Min(1, f));
      return axis.ViewMin + f * (axis.ViewMax - axis.ViewMin);
    }

    #endregion

    #region Drawing

    IEnumerable<Series> SeriesOf(ChartArea area)
    {
      string first = ChartAreas.Count > 0 ? ChartAreas[0].Name : null;
      foreach (Series s in Series)
      {
        string name = string.IsNullOrEmpty(s.ChartArea) ? first : s.ChartArea;
        if (s.Enabled && name == area.Name) yield return s;
      }
    }

    static bool UsesIndex(Series s)
    {
      if (s.IsXValueIndexed) return true;
      foreach (DataPoint p in s.Points) if (p.XValue != 0) return false;
      return true;
    }

    static double XOf(Series s, bool indexed, int i) => indexed ? i + 1 : s.Points[i].XValue;

    Color SeriesColor(Series s, int index)
    {
      if (!s.Color.IsEmpty) return s.Color;
      if (!Palettes.TryGetValue(Palette, out Color[] colors)) colors = Palettes[ChartColorPalette.BrightPastel];
      return colors[index % colors.Length];
    }

    Font TextFont => Font ?? SystemFonts.DefaultFont;

    void Draw(Graphics g, Rectangle bounds)
    {
      g.SmoothingMode = SmoothingMode.AntiAlias;
      using (var bg = new SolidBrush(BackColor)) g.FillRectangle(bg, bounds);
      RectangleF free = bounds;
      free.Inflate(-4, -4);

      // Titles: positioned ones where they are asked to be, the others docked at the chart's edges;
      // both keep their strip free of chart areas.
      foreach (Title t in Titles)
      {
        Font f = t.Font ?? TextFont;
        SizeF sz = g.MeasureString(t.Text ?? string.Empty, f);
        bool vertical = t.TextOrientation == TextOrientation.Rotated270 || t.TextOrientation == TextOrientation.Rotated90;
        float thick = (vertical ? sz.Width : sz.Height) + 2;
        RectangleF r;
        if (!t.Position.Auto) r = t.Position.ToPixels(bounds);
        else
        {
          switch (t.Docking)
          {
            case Docking.Bottom: r = new RectangleF(free.Left, free.Bottom - thick, free.Width, thick); break;
            case Docking.Left: r = new RectangleF(free.Left, free.Top, thick, free.Height); break;
            case Docking.Right: r = new RectangleF(free.Right - thick, free.Top, thick, free.Height); break;
            default: r = new RectangleF(free.Left, free.Top, free.Width, thick); break;
          }
        }
        switch (t.Docking)
        {
          case Docking.Bottom: free = RectangleF.FromLTRB(free.Left, free.Top, free.Right, Math.Min(free.Bottom, r.Top)); break;
          case Docking.Left: free = RectangleF.FromLTRB(Math.Max(free.Left, r.Right), free.Top, free.Right, free.Bottom); break;
          case Docking.Right: free = RectangleF.FromLTRB(free.Left, free.Top, Math.Min(free.Right, r.Left), free.Bottom); break;
          default: free = RectangleF.FromLTRB(free.Left, Math.Max(free.Top, r.Bottom), free.Right, free.Bottom); break;
        }
        DrawText(g, t.Text, f, t.ForeColor, r, t.Alignment, vertical ? (t.TextOrientation == TextOrientation.Rotated270 ? 270 : 90) : 0);
      }

      // Chart areas: positioned ones in percent of the chart, the others stacked in the free space.
      int autoCount = 0;
      foreach (ChartArea a in ChartAreas) if (a.Position.Auto) autoCount++;
      int autoIndex = 0;
      int seriesIndex = 0;
      foreach (ChartArea a in ChartAreas)
      {
        RectangleF r = a.Position.Auto
          ? new RectangleF(free.Left, free.Top + free.Height * autoIndex++ / autoCount, free.Width, free.Height / autoCount)
          : a.Position.ToPixels(bounds);
        DrawArea(g, a, r, ref seriesIndex);
      }
      _layoutValid = true;
    }

    void DrawArea(Graphics g, ChartArea a, RectangleF r, ref int seriesIndex)
    {
      var series = new List<Series>(SeriesOf(a));
      Font f = TextFont;
      float lineH = g.MeasureString("0", f).Height;

      // Scales from the data (or the limits the program set).
      Scale(a.AxisX, series, true, AxisType.Primary);
      Scale(a.AxisY, series, false, AxisType.Primary);
      Scale(a.AxisX2, series, true, AxisType.Secondary);
      Scale(a.AxisY2, series, false, AxisType.Secondary);

      var yLabels = Labels(a.AxisY, null);
      float yLabelW = 0;
      foreach (var l in yLabels) yLabelW = Math.Max(yLabelW, g.MeasureString(l.Value, f).Width);
      var y2Labels = a.AxisY2.Used ? Labels(a.AxisY2, null) : new List<KeyValuePair<double, string>>();
      float y2LabelW = 0;
      foreach (var l in y2Labels) y2LabelW = Math.Max(y2LabelW, g.MeasureString(l.Value, f).Width);

      float left = r.Left + yLabelW + 6 + (string.IsNullOrEmpty(a.AxisY.Title) ? 0 : lineH + 2);
      float right = r.Right - Math.Max(8, y2LabelW + 6);
      float top = r.Top + Math.Max(lineH / 2, a.AxisX2.Used ? lineH + 6 : 0) + 2;
      float bottom = r.Bottom - lineH - 6 - (string.IsNullOrEmpty(a.AxisX.Title) ? 0 : lineH + 2);
      if (right - left < 10) right = left + 10;
      if (bottom - top < 10) bottom = top + 10;
      RectangleF p = RectangleF.FromLTRB(left, top, right, bottom);
      a.Plot = p;

      if (!a.BackColor.IsEmpty && a.BackColor != Color.Transparent)
        using (var b = new SolidBrush(a.BackColor)) g.FillRectangle(b, p);

      // Grid, tick marks and labels.
      DrawVerticalAxis(g, a.AxisY, yLabels, p, f, p.Left, true);
      if (a.AxisY2.Used) DrawVerticalAxis(g, a.AxisY2, y2Labels, p, f, p.Right, false);
      DrawHorizontalAxis(g, a.AxisX, series, AxisType.Primary, p, f, p.Bottom, true);
      if (a.AxisX2.Used) DrawHorizontalAxis(g, a.AxisX2, series, AxisType.Secondary, p, f, p.Top, false);
      if (!string.IsNullOrEmpty(a.AxisY.Title))
        DrawText(g, a.AxisY.Title, f, a.AxisY.TitleForeColor, new RectangleF(r.Left, p.Top, lineH + 2, p.Height), ContentAlignment.MiddleCenter, 270);
      if (!string.IsNullOrEmpty(a.AxisX.Title))
        DrawText(g, a.AxisX.Title, f, a.AxisX.TitleForeColor, new RectangleF(p.Left, r.Bottom - lineH - 2, p.Width, lineH + 2), ContentAlignment.MiddleCenter, 0);

      // Series.
      GraphicsState state = g.Save();
      g.SetClip(RectangleF.Inflate(p, 1, 1));
      foreach (Series s in series)
      {
        s.DrawColor = SeriesColor(s, seriesIndex++);
        Axis ax = s.XAxisType == AxisType.Secondary ? a.AxisX2 : a.AxisX;
        Axis ay = s.YAxisType == AxisType.Secondary ? a.AxisY2 : a.AxisY;
        bool indexed = UsesIndex(s);
        int n = s.Points.Count;
        var pts = new PointF[n];
        for (int i = 0; i < n; i++)
        {
          double[] ys = s.Points[i].YValues;
          pts[i] = new PointF(Pixel(ax, p, XOf(s, indexed, i), true), Pixel(ay, p, ys != null && ys.Length > 0 ? ys[0] : 0, false));
        }
        s.Screen = pts;
        bool lines = s.ChartType == SeriesChartType.Line || s.ChartType == SeriesChartType.FastLine || s.ChartType == SeriesChartType.Spline || s.ChartType == SeriesChartType.StepLine;
        if (lines && n > 1)
        {
          PointF[] path = pts;
          if (s.ChartType == SeriesChartType.StepLine)
          {
            path = new PointF[2 * n - 1];
            for (int i = 0; i < n; i++)
            {
              path[2 * i] = pts[i];
              if (i + 1 < n) path[2 * i + 1] = new PointF(pts[i + 1].X, pts[i].Y);
            }
          }
          using (var pen = new Pen(s.DrawColor, Math.Max(1, s.BorderWidth))) g.DrawLines(pen, path);
        }
        MarkerStyle marker = s.MarkerStyle;
        if (marker == MarkerStyle.None && (!lines || n == 1)) marker = MarkerStyle.Circle;
        if (marker != MarkerStyle.None)
          foreach (PointF pt in pts) DrawMarker(g, marker, s.DrawColor, pt, s.MarkerSize);
      }
      g.Restore(state);

      // Legends docked to this area (or to none: then the first area) inside its top-right corner.
      foreach (Legend l in Legends)
      {
        if (!l.Enabled) continue;
        bool mine = l.DockedToChartArea == a.Name || ((string.IsNullOrEmpty(l.DockedToChartArea) || l.DockedToChartArea == "NotSet" || ChartAreas.FindByName(l.DockedToChartArea) == null) && ChartAreas[0] == a);
        if (mine) DrawLegend(g, l, p, f);
      }
    }

    void DrawLegend(Graphics g, Legend l, RectangleF p, Font f)
    {
      string first = Legends.Count > 0 ? Legends[0].Name : null;
      var items = new List<Series>();
      foreach (Series s in Series)
      {
        string name = string.IsNullOrEmpty(s.Legend) ? first : s.Legend;
        if (s.Enabled && s.IsVisibleInLegend && name == l.Name) items.Add(s);
      }
      if (items.Count == 0) return;
      float lineH = g.MeasureString("0", f).Height, w = 0;
      foreach (Series s in items) w = Math.Max(w, g.MeasureString(LegendText(s), f).Width);
      var box = new RectangleF(p.Right - w - 34, p.Top + 4, w + 30, items.Count * lineH + 4);
      if (!l.BackColor.IsEmpty && l.BackColor != Color.Transparent)
        using (var b = new SolidBrush(l.BackColor)) g.FillRectangle(b, box);
      for (int i = 0; i < items.Count; i++)
      {
        Series s = items[i];
        float y = box.Top + 2 + i * lineH + lineH / 2;
        Color c = s.DrawColor.IsEmpty ? SeriesColor(s, Series.IndexOf(s)) : s.DrawColor;
        bool isPoint = s.ChartType == SeriesChartType.Point || s.ChartType == SeriesChartType.FastPoint;
        if (!isPoint) using (var pen = new Pen(c, 2)) g.DrawLine(pen, box.Left + 4, y, box.Left + 22, y);
        if (s.MarkerStyle != MarkerStyle.None || isPoint) DrawMarker(g, s.MarkerStyle, c, new PointF(box.Left + 13, y), s.MarkerSize);
        using (var b = new SolidBrush(l.ForeColor)) g.DrawString(LegendText(s), f, b, box.Left + 26, y - lineH / 2);
      }
    }

    static string LegendText(Series s) => string.IsNullOrEmpty(s.LegendText) ? s.Name : s.LegendText;

    static void Scale(Axis axis, List<Series> series, bool isX, AxisType type)
    {
      double min = double.PositiveInfinity, max = double.NegativeInfinity;
      bool used = false;
      foreach (Series s in series)
      {
        if ((isX ? s.XAxisType : s.YAxisType) != type) continue;
        used = true;
        bool indexed = UsesIndex(s);
        for (int i = 0; i < s.Points.Count; i++)
        {
          double[] ys = s.Points[i].YValues;
          double v = isX ? XOf(s, indexed, i) : (ys != null && ys.Length > 0 ? ys[0] : 0);
          if (double.IsNaN(v) || double.IsInfinity(v)) continue;
          min = Math.Min(min, v);
          max = Math.Max(max, v);
        }
      }
      axis.Used = used || type == AxisType.Primary;
      if (double.IsInfinity(min)) { min = 0; max = isX ? 1 : 100; }
      if (!double.IsNaN(axis.Minimum)) min = axis.Minimum;
      if (!double.IsNaN(axis.Maximum)) max = axis.Maximum;
      if (max <= min)
      {
        double d = min == 0 ? 1 : Math.Abs(min) * 0.1;
        if (double.IsNaN(axis.Minimum)) min -= d;
        if (double.IsNaN(axis.Maximum)) max += d;
        if (max <= min) max = min + d;
      }
      double step = axis.Interval > 0 ? axis.Interval : NiceStep((max - min) / 5);
      // Limits left to the chart are widened to whole steps (the Y axis only: X ends at the data).
      if (!isX && double.IsNaN(axis.Minimum)) min = Math.Floor(min / step) * step;
      if (!isX && double.IsNaN(axis.Maximum)) max = Math.Ceiling(max / step) * step;
      axis.ScaleMin = min;
      axis.ScaleMax = max;
      if (axis.ScaleView.IsZoomed)
      {
        min = axis.ScaleView.Position;
        max = axis.ScaleView.Position + axis.ScaleView.Size;
        step = NiceStep((max - min) / 5);
      }
      axis.ViewMin = min;
      axis.ViewMax = max;
      axis.Step = step;
      axis.First = axis.Interval > 0 && !axis.ScaleView.IsZoomed
        ? min + axis.IntervalOffset
        : Math.Ceiling((min - 1e-9 * step) / step) * step;
    }

    static double NiceStep(double raw)
    {
      if (raw <= 0 || double.IsNaN(raw) || double.IsInfinity(raw)) return 1;
      double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
      double n = raw / mag;
      return (n <= 1 ? 1 : n <= 2 ? 2 : n <= 5 ? 5 : 10) * mag;
    }

    static float Pixel(Axis axis, RectangleF p, double v, bool horizontal)
    {
      double f = (v - axis.ViewMin) / (axis.ViewMax - axis.ViewMin);
      double px = horizontal ? p.Left + f * p.Width : p.Bottom - f * p.Height;
      return (float)Math.Max(-1e6, Math.Min(1e6, px));
    }

    static List<KeyValuePair<double, string>> Labels(Axis axis, Func<double, string> text)
    {
      var list = new List<KeyValuePair<double, string>>();
      if (axis.Step <= 0) return list;
      for (int k = 0; k < 1000; k++)
      {
        double v = axis.First + k * axis.Step;
        if (v > axis.ViewMax + axis.Step * 1e-9) break;
        if (Math.Abs(v) < axis.Step * 1e-9) v = 0;
        list.Add(new KeyValuePair<double, string>(v, text != null ? text(v) : FormatValue(v, axis.LabelStyle.Format, axis.Step)));
      }
      return list;
    }

    static string FormatValue(double v, string format, double step)
    {
      if (!string.IsNullOrEmpty(format))
      {
        try { return format.Contains("{") ? string.Format(CultureInfo.CurrentCulture, format, v) : v.ToString(format, CultureInfo.CurrentCulture); }
        catch (FormatException) { }
      }
      int decimals = Math.Max(0, Math.Min(15, (int)Math.Ceiling(-Math.Log10(step) - 1e-9)));
      return Math.Round(v, decimals).ToString(CultureInfo.CurrentCulture);
    }

    void DrawVerticalAxis(Graphics g, Axis axis, List<KeyValuePair<double, string>> labels, RectangleF p, Font f, float x, bool labelsLeft)
    {
      if (!axis.Enabled) return;
      using (var grid = new Pen(axis.MajorGrid.LineColor))
      using (var minor = new Pen(axis.MinorGrid.LineColor) { DashStyle = DashStyle.Dot })
      using (var tick = new Pen(axis.MajorTickMark.LineColor))
      using (var brush = new SolidBrush(axis.LabelStyle.ForeColor))
      {
        foreach (var l in labels)
        {
          float y = Pixel(axis, p, l.Key, false);
          if (axis.MinorGrid.Enabled)
          {
            float ym = Pixel(axis, p, l.Key + axis.Step / 2, false);
            if (ym >= p.Top) g.DrawLine(minor, p.Left, ym, p.Right, ym);
          }
          if (axis.MajorGrid.Enabled && labelsLeft) g.DrawLine(grid, p.Left, y, p.Right, y);
          if (axis.MajorTickMark.Enabled) g.DrawLine(tick, labelsLeft ? x - 4 : x, y, labelsLeft ? x : x + 4, y);
          if (axis.LabelStyle.Enabled)
          {
            SizeF sz = g.MeasureString(l.Value, f);
            g.DrawString(l.Value, f, brush, labelsLeft ? x - 5 - sz.Width : x + 5, y - sz.Height / 2);
          }
        }
      }
      using (var pen = new Pen(axis.LineColor, Math.Max(1, axis.LineWidth))) g.DrawLine(pen, x, p.Top, x, p.Bottom);
    }

    void DrawHorizontalAxis(Graphics g, Axis axis, List<Series> series, AxisType type, RectangleF p, Font f, float y, bool labelsBelow)
    {
      if (!axis.Enabled) return;
      // Points that carry an AxisLabel show it at their position instead of the number.
      Series labelled = null;
      foreach (Series s in series)
        if (s.XAxisType == type && s.Points.Count > 0 && !string.IsNullOrEmpty(s.Points[0].AxisLabel)) { labelled = s; break; }
      Func<double, string> text = null;
      if (labelled != null)
      {
        bool indexed = UsesIndex(labelled);
        text = v =>
        {
          int i = indexed ? (int)Math.Round(v) - 1 : FindX(labelled, v);
          return i >= 0 && i < labelled.Points.Count ? labelled.Points[i].AxisLabel : string.Empty;
        };
        // Whole-number steps, so that each label belongs to a point.
        axis.Step = Math.Max(1, Math.Round(axis.Step));
        axis.First = Math.Ceiling(axis.ViewMin);
      }
      var labels = Labels(axis, text);
      // Fewer labels when they would overlap.
      float widest = 0;
      foreach (var l in labels) widest = Math.Max(widest, g.MeasureString(l.Value, f).Width);
      int every = 1;
      if (labels.Count > 1) while (every < labels.Count && widest + 6 > (p.Width / labels.Count) * every) every++;
      using (var grid = new Pen(axis.MajorGrid.LineColor))
      using (var minor = new Pen(axis.MinorGrid.LineColor) { DashStyle = DashStyle.Dot })
      using (var tick = new Pen(axis.MajorTickMark.LineColor))
      using (var brush = new SolidBrush(axis.LabelStyle.ForeColor))
      {
        for (int i = 0; i < labels.Count; i++)
        {
          float x = Pixel(axis, p, labels[i].Key, true);
          if (axis.MinorGrid.Enabled)
          {
            float xm = Pixel(axis, p, labels[i].Key + axis.Step / 2, true);
            if (xm <= p.Right) g.DrawLine(minor, xm, p.Top, xm, p.Bottom);
          }
          if (axis.MajorGrid.Enabled && labelsBelow) g.DrawLine(grid, x, p.Top, x, p.Bottom);
          if (axis.MajorTickMark.Enabled) g.DrawLine(tick, x, labelsBelow ? y : y - 4, x, labelsBelow ? y + 4 : y);
          if (axis.LabelStyle.Enabled && i % every == 0)
          {
            SizeF sz = g.MeasureString(labels[i].Value, f);
            g.DrawString(labels[i].Value, f, brush, x - sz.Width / 2, labelsBelow ? y + 5 : y - 5 - sz.Height);
          }
        }
      }
      using (var pen = new Pen(axis.LineColor, Math.Max(1, axis.LineWidth))) g.DrawLine(pen, p.Left, y, p.Right, y);
    }

    static int FindX(Series s, double v)
    {
      for (int i = 0; i < s.Points.Count; i++) if (Math.Abs(s.Points[i].XValue - v) < 1e-9) return i;
      return -1;
    }

    static void DrawMarker(Graphics g, MarkerStyle style, Color color, PointF c, int size)
    {
      float r = Math.Max(2, size) / 2f;
      using (var b = new SolidBrush(color))
      using (var pen = new Pen(color, 1.5f))
      {
        switch (style)
        {
          case MarkerStyle.Square: g.FillRectangle(b, c.X - r, c.Y - r, 2 * r, 2 * r); break;
          case MarkerStyle.Diamond: g.FillPolygon(b, new[] { new PointF(c.X, c.Y - r), new PointF(c.X + r, c.Y), new PointF(c.X, c.Y + r), new PointF(c.X - r, c.Y) }); break;
          case MarkerStyle.Triangle: g.FillPolygon(b, new[] { new PointF(c.X, c.Y - r), new PointF(c.X + r, c.Y + r), new PointF(c.X - r, c.Y + r) }); break;
          case MarkerStyle.Cross: g.DrawLine(pen, c.X - r, c.Y, c.X + r, c.Y); g.DrawLine(pen, c.X, c.Y - r, c.X, c.Y + r); break;
          case MarkerStyle.Star4: g.FillPolygon(b, Star(c, r, 4)); break;
          case MarkerStyle.Star5: g.FillPolygon(b, Star(c, r, 5)); break;
          case MarkerStyle.Star6: g.FillPolygon(b, Star(c, r, 6)); break;
          case MarkerStyle.Star10: g.FillPolygon(b, Star(c, r, 10)); break;
          default: g.FillEllipse(b, c.X - r, c.Y - r, 2 * r, 2 * r); break;
        }
      }
    }

    static PointF[] Star(PointF c, float r, int spikes)
    {
      var pts = new PointF[2 * spikes];
      for (int i = 0; i < pts.Length; i++)
      {
        double angle = Math.PI * i / spikes - Math.PI / 2;
        float rr = i % 2 == 0 ? r : r * 0.45f;
        pts[i] = new PointF(c.X + (float)(rr * Math.Cos(angle)), c.Y + (float)(rr * Math.Sin(angle)));
      }
      return pts;
    }

    static void DrawText(Graphics g, string text, Font f, Color color, RectangleF r, ContentAlignment alignment, int rotation)
    {
      if (string.IsNullOrEmpty(text) || r.Width <= 0 || r.Height <= 0) return;
      var fmt = new StringFormat();
      string a = alignment.ToString();
      fmt.Alignment = a.EndsWith("Left") ? StringAlignment.Near : a.EndsWith("Right") ? StringAlignment.Far : StringAlignment.Center;
      fmt.LineAlignment = a.StartsWith("Top") ? StringAlignment.Near : a.StartsWith("Bottom") ? StringAlignment.Far : StringAlignment.Center;
      using (var b = new SolidBrush(color))
      {
        if (rotation == 0) { g.DrawString(text, f, b, r, fmt); return; }
        GraphicsState state = g.Save();
        g.TranslateTransform(r.Left + r.Width / 2, r.Top + r.Height / 2);
        g.RotateTransform(rotation);
        // Rotated text is centred along the strip.
        fmt.Alignment = StringAlignment.Center;
        g.DrawString(text, f, b, new RectangleF(-r.Height / 2, -r.Width / 2, r.Height, r.Width), fmt);
        g.Restore(state);
      }
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing) _toolTip.Dispose();
      base.Dispose(disposing);
    }
  }
}
