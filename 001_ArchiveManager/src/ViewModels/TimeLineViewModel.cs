/*
 * Lays documents out on a horizontal time axis for a view. The constructor finds the earliest and
 * latest reference times, gives documents rows in time order, picks a tick scale and sets
 * StartTime to the earliest time. Setting ViewSize or a new StartTime recomputes every document's
 * X and Y and rebuilds Ticks, but only once ViewSize is known. Move pans by a pixel distance, and
 * Zoom changes the visible span, possibly switching scale, while keeping the middle time in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ArchiveManager.Models;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Input;

namespace ArchiveManager.ViewModels
{
    /// <summary>
    /// A labelled mark on the axis, with X in the same pixel units as document positions.
    /// </summary>
    public class TickItem
    {
        public string Label { get; private set; }
        public double X { get; private set; }

        public TickItem(string label, double x)
        {
            Label = label;
            X = x;
        }
    }

    /// <summary>
    /// 时间线管理器
    /// </summary>
    public class TimeLineViewModel : CollectionViewModel
    {
        private ObservableCollection<TickItem> _ticks = new ObservableCollection<TickItem>();
        /// <summary>
        /// The code steps this by adding or subtracting one, treating the values as consecutive
        /// from Decades, the coarsest, up to Seconds, the finest.
        /// </summary>
        private TickScale _scale = TickScale.Years;
        /// <summary>
        /// Documents cycle through this many rows so that neighbours in time sit on different rows.
        /// </summary>
        const int TotalRows = 9;
        /// <summary>
        /// Bounds on how many tick widths the visible span should hold; Zoom and AutoScaling switch
        /// scale outside them.
        /// </summary>
        const double maxDensity = 20;
        const double minDensity = 2;

        Size? _viewSize;
        /// <summary>
        /// Null until the view reports a size; no positions or ticks are computed before then.
        /// </summary>
        public Size? ViewSize
        {
            get { return _viewSize; }
            set
            {
                if (_viewSize != value)
                {
                    _viewSize = value;
                    UpdateDocumentLocation();
                }
            }
        }

        public DateTime MinTime { get; private set; }

        public DateTime MaxTime { get; private set; }

        /// <summary>
        /// The length of time shown across the full view width.
        /// </summary>
        public TimeSpan TimeSpan { get; set; }
        
        DateTime _startTime;
        /// <summary>
        /// Time at the left edge of the view; setting it repositions documents and ticks.
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime != value)
                {
                    _startTime = value;
                    UpdateDocumentLocation();
                    NotifyPropertyChanged("StartTime");
                }
            }
        }

        public ObservableCollection<TickItem> Ticks
        {
            get { return _ticks; }
        }

        /// <summary>
        /// Loads the documents of a fixed local folder, with no folder view model.
        /// </summary>
        public TimeLineViewModel()
            : this(FolderViewModel.FromFileFolder(@"c:\temp\set1"), null)
        {
        }

        public TimeLineViewModel(IList<DocumentViewModel> documents, FolderViewModel folder)
            : base(documents, folder)
        {
            // With no documents the constructor stops here, leaving the times, TimeSpan and the
            // scale at their defaults.
            if (_documents.Count == 0)
            {
                return;
            }
            MinTime = _documents.Min(x => x.ReferenceTime);
            MaxTime = _documents.Max(x => x.ReferenceTime);
            // In time order rows run 0 to 8 and wrap, so eleven documents get rows 0 to 8, then 0
            // and 1.
            int row = 0;
            foreach (DocumentViewModel doc in _documents.OrderBy(x => x.ReferenceTime))
            {
                doc.Row = row;
                if (++row >= TotalRows)
                {
                    row = 0;
                }
            }
            // If all documents share one time, the span is given a width so GetLocation does not
            // divide by zero.
            TimeSpan = MaxTime - MinTime;
            if (TimeSpan == TimeSpan.Zero)
                TimeSpan = TimeSpan.FromSeconds(maxDensity);
            // The scale is picked from the full range; ViewSize is still null here, so setting
            // StartTime lays nothing out yet.
            AutoScaling(TimeSpan);
            StartTime = MinTime;
        }

        //使用视口宽度和最小最大时间更新显示比例
        void UpdateDocumentLocation()
        {
            if (ViewSize != null && _documents != null)
            {
                foreach (DocumentViewModel doc in _documents)
                {
                    doc.X = GetLocation(doc.ReferenceTime);
                    // Rows split the height into nine equal bands with a 9-unit top margin: at
                    // height 450, row 2 sits at 450 / 9 * 2 + 9 = 109.
                    doc.Y = ViewSize.Value.Height / TotalRows * doc.Row + 9;
                }
                UpdateTicks();
            }
        }

        double GetLocation(DateTime t)
        {
            // Linear map from time to pixels: with width 900 and a 10-day span, a time 2.5 days
            // after StartTime lands at 225. Times before StartTime give negative X, and times past
            // the span exceed the width.
            return ViewSize.Value.Width * (t - StartTime).TotalMilliseconds / TimeSpan.TotalMilliseconds;
        }

        public void Move(double dx)
        {
            // Converts a pixel distance into time at the current scale: dx 90 on a 900-wide view
            // with a 10-day span moves StartTime 1 day later.
            StartTime = StartTime.AddMilliseconds(dx / ViewSize.Value.Width * TimeSpan.TotalMilliseconds);
        }

        public void Zoom(bool zoomIn)
        {
            TimeSpan delta;
            if (zoomIn)
            {
                delta = TimeSpan - TickWidth(_scale);
            }
            else
            {
                delta = TimeSpan + TickWidth(_scale);
            }

            // The middle time is saved first so the new span can be centred on it at the end.
            DateTime mid = _startTime.AddMilliseconds(TimeSpan.TotalMilliseconds / 2);

            //尝试修改比例
            double cnt = (delta.TotalMilliseconds / TickWidth(_scale).TotalMilliseconds);
            // cnt is how many tick widths the new span would hold. Below 2 the scale gets finer
            // and the span becomes 20 of the finer widths; above 20 it gets coarser with a span of
            // 2 widths; at Seconds or Decades such a step is refused and nothing changes. With
            // Years and a 10-year span, zooming in gives 3285 days, 9 widths, so the span just
            // shrinks by one year.
            if (cnt < minDensity)
            {
                if (_scale != TickScale.Seconds)
                {
                    _scale = (TickScale)((int)_scale + 1);
                    TimeSpan = TimeSpan.FromMilliseconds(maxDensity * TickWidth(_scale).TotalMilliseconds);
                }
                else return;
            }
            else if (cnt > maxDensity)
            {
                if (_scale != TickScale.Decades)
                {
                    _scale = (TickScale)((int)_scale - 1);
                    TimeSpan = TimeSpan.FromMilliseconds(minDensity * TickWidth(_scale).TotalMilliseconds);
                }
                else return;
            }
            else
            {
                TimeSpan = delta;
            }

            StartTime = mid.AddMilliseconds(-TimeSpan.TotalMilliseconds / 2);
        }
        /// <summary>
        /// 根据时间戳和时间刻度生成左侧刻度的Label
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        string TickLabel(DateTime t)
        {
            // At a boundary the label names the larger unit: Months shows the year in January, and
            // Days shows the year on 1 January and the month name on other first days. Decades
            // rounds the year down, so 1987 shows 1980.
            switch (_scale)
            {
                case TickScale.Decades: return (t.Year / 10 * 10).ToString();
                case TickScale.Years: return t.ToString("yyyy");
                case TickScale.Months: return t.ToString(t.Month == 1 ? "yyyy" : "MMM");
                case TickScale.Days: return t.ToString(t.Day == 1 ? (t.Month == 1 ? "yyyy" : "MMM") : "dd");
                case TickScale.Hours: return t.ToString("HH");
                case TickScale.Minutes: return t.ToString("mm");
                case TickScale.Seconds: return t.ToString("ss");
                default: throw new ArgumentException();
            }
        }

        DateTime NextTick(DateTime current)
        {
            switch (_scale)
            {
                // Decade and year ticks start from FloorTime, so adding to the year keeps them on
                // 1 January of aligned years; months follow the calendar, while days and smaller
                // units add fixed lengths.
                case TickScale.Decades: return new DateTime(current.Year + 10, 1, 1);
                case TickScale.Years: return new DateTime(current.Year+1, 1, 1);
                case TickScale.Months:
                    if (current.Month != 12) return new DateTime(current.Year, current.Month + 1, 1);
                    else return new DateTime(current.Year + 1, 1, 1);
                case TickScale.Days: return current + TimeSpan.FromDays(1);
                case TickScale.Hours: return current + TimeSpan.FromHours(1);
                case TickScale.Minutes: return current + TimeSpan.FromMinutes(1);
                case TickScale.Seconds: return current + TimeSpan.FromSeconds(1);
                default: throw new ArgumentException();
            }
        }

        TimeSpan TickWidth(TickScale scale)
        {
            // Approximate widths, 365 and 30 days for years and months, used only for density
            // arithmetic; the ticks themselves come from NextTick.
            switch (scale)
            {
                case TickScale.Decades: return TimeSpan.FromDays(365 * 10);
                case TickScale.Years: return TimeSpan.FromDays(365);
                case TickScale.Months: return TimeSpan.FromDays(30);
                case TickScale.Days: return TimeSpan.FromDays(1);
                case TickScale.Hours: return TimeSpan.FromHours(1);
                case TickScale.Minutes: return TimeSpan.FromMinutes(1);
                case TickScale.Seconds: return TimeSpan.FromSeconds(1);
                default: throw new ArgumentException();
            }
        }

        DateTime FloorTime(DateTime t)
        {
            // Truncates to the start of the current unit so the first tick candidate lies at or
            // before StartTime.
            switch (_scale)
            {
                case TickScale.Decades: return new DateTime(t.Year / 10 * 10, 1, 1);
                case TickScale.Years: return new DateTime(t.Year, 1, 1);
                case TickScale.Months: return new DateTime(t.Year, t.Month, 1);
                case TickScale.Days: return new DateTime(t.Year, t.Month, t.Day);
                case TickScale.Hours: return new DateTime(t.Year, t.Month, t.Day, t.Hour, 0, 0);
                case TickScale.Minutes: return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, 0);
                case TickScale.Seconds: return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second);
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// 根据显示的时间范围，生成所有可视的Ticks
        /// </summary>
        void UpdateTicks()
        {
            int cnt = 0;
            // Walks ticks from the floored start through the end of the span, skipping any before
            // StartTime.
            for(DateTime t = FloorTime(StartTime); t<= StartTime+TimeSpan; t = NextTick(t))
            {
                if (t >= _startTime)
                {
                    TickItem item = new TickItem(TickLabel(t), GetLocation(t));

                    // Existing items are replaced by index and new ones appended, then surplus
                    // items are trimmed from the end, so the collection is reused instead of
                    // cleared.
                    if (cnt == _ticks.Count)
                    {
                        _ticks.Add(item);
                    }
                    else
                    {
                        _ticks[cnt] = item;
                    }
                    cnt++;
                }
            }

            while (_ticks.Count > cnt)
            {
                _ticks.RemoveAt(_ticks.Count - 1);
            }
        }

        /// <summary>
        /// 自动寻找合适的Scale
        /// </summary>
        private void AutoScaling(TimeSpan ts)
        {
            TickScale tmp;
            // Starts at Seconds and moves coarser until the span holds fewer than 20 widths; if
            // that is also below 2, it steps back one finer. A 90-day span stops at Months with 3
            // widths; a 25-day span holds 25 days, then under one month, so it returns to Days.
            // Decades is never tested, only reached when every finer scale is too dense.
            for (tmp = TickScale.Seconds; tmp != TickScale.Decades; tmp-- )
            {
                double cnt = ts.TotalMilliseconds / TickWidth(tmp).TotalMilliseconds;
                if (cnt < maxDensity)
                {
                    if (cnt < minDensity && tmp != TickScale.Seconds)
                    {
                        tmp++;
                    }
                    break;
                }
            }
            _scale = tmp;
        }

        ICommand _bringToFront;
        public ICommand BringToFront
        {
            get
            {
                if (_bringToFront == null)
                {
                    // Each use raises a shared counter, so the document passed as the parameter is
                    // drawn above every document brought forward before it.
                    _bringToFront = new RelayCommand(p =>
                        {
                            DocumentViewModel doc = p as DocumentViewModel;
                            doc.ZIndex = ++_zIndex;
                        });
                }
                return _bringToFront;
            }
        }

        /// <summary>
        /// Starts at 1 and only grows through BringToFront.
        /// </summary>
        private int _zIndex = 1;
    }
}
