/*
 * Hosts series on a Smith diagram, using exactly one X axis and one Y axis that are created on
 * first use. It builds a SmithSeriesCollection fed from Series, SeriesSource and SeriesTemplate,
 * and hands it to the controller's series controller. CreateViewData supplies
 * SmithDrawingAreaViewData, whose Mapping drives both coordinate conversion methods. The
 * conversion methods return an empty or null result until that mapping exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class SmithChart : ChartControl
    {
        public static readonly DirectProperty<SmithChart, SmithSeriesCollection> SeriesProperty =
            AvaloniaProperty.RegisterDirect<SmithChart, SmithSeriesCollection>(nameof(Series), o => o.Series);

        public static readonly DirectProperty<SmithChart, IEnumerable> SeriesSourceProperty =
            AvaloniaProperty.RegisterDirect<SmithChart, IEnumerable>(nameof(SeriesSource), o => o.SeriesSource, (o, v) => o.SeriesSource = v);

        public static readonly StyledProperty<IDataTemplate> SeriesTemplateProperty =
            AvaloniaProperty.Register<SmithChart, IDataTemplate>(nameof(SeriesTemplate));

        readonly SmithSeriesCollection series;
        IEnumerable seriesSource;

        SmithAxisX defaultAxisX;
        SmithAxisY defaultAxisY;

        SmithDrawingAreaViewData SmithViewData => (SmithDrawingAreaViewData)ViewData;

        /// <summary>
        /// Created on the first read and added to LogicalChildren only then; the null check keeps
        /// repeated reads from adding a second axis to the logical tree.
        /// </summary>
        SmithAxisX DefaultAxisX { 
            get {
                if (defaultAxisX == null)
                {
                    defaultAxisX = new SmithAxisX();
                    LogicalChildren.Add(defaultAxisX);
                }
                return defaultAxisX;
            }
        }

        SmithAxisY DefaultAxisY { 
            get
            {
                if (defaultAxisY == null)
                {
                    defaultAxisY = new SmithAxisY();
                    LogicalChildren.Add(defaultAxisY);
                }
                return defaultAxisY;
            }
        }

        /// <summary>
        /// Each read allocates a new one-element array, but the array always holds the same lazily
        /// created axis instance.
        /// </summary>
        protected internal override IReadOnlyList<Axis> ActualAxesX => new[] { DefaultAxisX };
        protected internal override IReadOnlyList<Axis> ActualAxesY => new[] { DefaultAxisY };

        [Content]
        public SmithSeriesCollection Series => series;
        public IEnumerable SeriesSource
        {
            get => seriesSource;
            set => SetAndRaise(SeriesSourceProperty, ref seriesSource, value);
        }
        public IDataTemplate SeriesTemplate
        {
            get { return GetValue(SeriesTemplateProperty); }
            set { SetValue(SeriesTemplateProperty, value); }
        }

        public SmithChart()
        {
            // Must run in the constructor because the field is readonly; the collection's
            // constructor also registers itself on the series controller.
            series = new SmithSeriesCollection(Controller.SeriesController, this, SeriesSourceProperty, SeriesTemplateProperty);
            // Passes every add, remove or reset to UpdateLogicalTree, so series added after
            // construction are handled like initial ones.
            series.CollectionChanged += (_, args) => UpdateLogicalTree(args);
        }

        protected override PaneDrawingAreaViewData CreateViewData(ChartController controller, IScaleProvider scaleProvider)
        {
            return new SmithDrawingAreaViewData(controller, scaleProvider);
        }

        protected internal override double GetAxisXLength(Rect viewport)
        {
            // Half the shorter viewport side, which is the radius of the largest circle that fits;
            // a 400×300 viewport gives 150.
            return Math.Min(viewport.Width, viewport.Height) * 0.5;
        }

        protected internal override double GetAxisYLength(Rect viewport)
        {
            // Pi times the shorter side, which is the circumference of that same circle; a 400×300
            // viewport gives about 942.5.
            return Math.Min(viewport.Width, viewport.Height) * Math.PI;
        }

        /// <summary>
        /// The axis argument is ignored, and both axes report Left.
        /// </summary>
        protected internal override ChartElementPosition GetAxisXPosition(Axis axis)
        {
            return ChartElementPosition.Left;
        }

        protected internal override ChartElementPosition GetAxisYPosition(Axis axis)
        {
            return ChartElementPosition.Left;
        }

        public SmithDiagramCoordinates ScreenPointToDiagramPoint(Point position)
        {
            // TranslatePoint yields null when the two visuals share no common ancestor, which is
            // treated like a missing mapping.
            Point? point = this.TranslatePoint(position, (Visual)ViewData.DrawingArea);
            if(point != null && SmithViewData.Mapping != null)
            {
                Point dpoint = SmithViewData.Mapping.ScreenToRefined(point.Value);
                // Coordinates are computed even outside the viewport; the third argument only
                // records whether the point lay inside it.
                return new SmithDiagramCoordinates(dpoint.X, dpoint.Y, ViewData.Viewport.Contains(point.Value));
            }
            // Default coordinates are returned when the translation or the mapping is unavailable.
            return new SmithDiagramCoordinates();
        }

        public Point? DiagramPointToScreenPoint(double argument, double value)
        {
            if(SmithViewData.Mapping != null)
            {
                // The inverse of ScreenToRefined; the translation back to this control can still
                // yield null.
                Point screenPoint = SmithViewData.Mapping.RefinedToScreen(argument, value);
                return ((Visual)ViewData.DrawingArea).TranslatePoint(screenPoint, this);
            }
            return null;
        }
    }
}
