/*
 * Draws a focus frame over the focused row and the focused cell of a DataControlBase, using two
 * adorner children that are created and removed on demand. UpdateFocusedElements reads the owner's
 * focused visible index, focused column and navigation mode, then picks the row and cell controls
 * to frame. Assigning those controls adds or removes the matching adorner and requests layout.
 * ArrangeOverride then places each adorner over its target in the parent's coordinates and clips
 * it against fixed columns and the top of the scroll presenter.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    public class FocusedElementAdornerPanel : Panel
    {
        /// <summary>
        /// Sentinel value of DataControl.FocusedVisibleIndex that marks the auto-filter row, which
        /// is taken from AutoFilterRowControl instead of the virtualizing container.
        /// </summary>
        const int AutoFilterRowIndex = -2147483548;

        Control focusedRowControl;
        Control focusedCellControl;
        Control focusedRowAdorner;
        Control focusedCellAdorner;
        /// <summary>
        /// A non-null value lazily adds one FocusedRowAdornerControl child, and null removes it
        /// again, so the panel never holds more than one row adorner; every real change invalidates
        /// measure so ArrangeOverride repositions it.
        /// </summary>
        Control FocusedRowControl
        {
            get => focusedRowControl;
            set
            {
                if (FocusedRowControl == value) return;
                focusedRowControl = value;
                if (focusedRowControl != null && focusedRowAdorner == null)
                {
                    focusedRowAdorner = new FocusedRowAdornerControl();
                    Children.Add(focusedRowAdorner);
                }
                if (focusedRowControl == null && focusedRowAdorner != null)
                {
                    Children.Remove(focusedRowAdorner);
                    focusedRowAdorner = null;
                }
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Same lifecycle as FocusedRowControl, applied to the single cell adorner.
        /// </summary>
        Control FocusedCellControl
        {
            get => focusedCellControl;
            set
            {
                if (focusedCellControl == value) return;
                focusedCellControl = value;
                if (focusedCellControl != null && focusedCellAdorner == null)
                {
                    focusedCellAdorner = new FocusedCellAdornerControl();
                    Children.Add(focusedCellAdorner);
                }
                if(focusedCellControl == null && focusedCellAdorner != null)
                {
                    Children.Remove(focusedCellAdorner);
                    focusedCellAdorner = null;
                }
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Adorner positions are computed in this coordinate space, and the cast assumes Parent is
        /// a Visual.
        /// </summary>
        Visual ParentVisual => (Visual)Parent;

        public DataControlBase DataControl { get; set; }

        public void UpdateFocusedElements()
        {
            // Without focus inside the control, or without an owner, both adorners are removed.
            if (!DataControlBase.GetIsFocusWithin(this) || DataControl == null)
            {
                FocusedRowControl = null;
                FocusedCellControl = null;
                return;
            }

            RowControlBase rowControl;
            if (DataControl.FocusedVisibleIndex == AutoFilterRowIndex)
                rowControl = DataControl.AutoFilterRowControl;
            else
                rowControl = (RowControlBase)(DataControl?.VirtualizingControl)?.ContainerFromIndex(DataControl.FocusedVisibleIndex);

            // The row frame needs a realized row that is not the auto-filter row and is either
            // selected or shown in row navigation. The cell is resolved independently, so the
            // auto-filter row can still get a cell frame.
            bool visibleFocusedRow = DataControl.FocusedVisibleIndex != AutoFilterRowIndex && 
                rowControl != null && (rowControl.IsRowSelected || !DataControl.IsCellNavigation);
            FocusedRowControl = visibleFocusedRow ? rowControl : null;
            FocusedCellControl = (rowControl as DataRowControlBase)?.GetCell(DataControl.FocusedColumnCore);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Places adornedElement over element, shifted right by additionalWidth and left by
            // newOffset. It then clips horizontally against the fixed areas when canClip is set,
            // and clips vertically against the top edge of the scroll presenter.
            void ArrangeElement(Control element, Control adornedElement, double additionalWidth, double newOffset, double leftFixedWidth, double rightFixedWidth, bool canClip)
            {
                // Value throws if element and ParentVisual have no common visual root.
                var point = element.TranslatePoint(new Point(), ParentVisual).Value;
                adornedElement.Arrange(new Rect(point.X + additionalWidth - newOffset, point.Y,
                    element.Bounds.Width - additionalWidth, element.Bounds.Height));

                double leftOffset = -1;
                // The default clip starts one pixel left of and above the adorner and is one pixel
                // wider and two pixels taller, leaving a margin for the frame's edges.
                double width = element.Bounds.Width - additionalWidth + 1;
                if (canClip)
                {
                    double leftClipSize = Math.Max(leftFixedWidth - point.X, 0);
                    // Example: point.X 500, adorner width 100, presenter width 550 and a right
                    // fixed width of 80 give 500+100-550+80 = 130 clipped on the right. A left
                    // fixed width of 120 with point.X 80 clips 40 on the left.
                    double rightClipSize = rightFixedWidth > 0 ? Math.Max(point.X + adornedElement.Bounds.Width - newOffset - DataControl.ScrollViewer.Presenter.Bounds.Width + rightFixedWidth, 0) : 0;
                    leftOffset += leftClipSize;
                    width -= leftClipSize + rightClipSize;
                }

                var pointInScrollable = element.TranslatePoint(new Point(), DataControl.ScrollViewer.Presenter).Value;
                double topOffset = -1;
                double height = element.Bounds.Height + 2;
                // Example: a 30-pixel element whose top is 10 above the presenter gets topOffset
                // 10 and height 21, so only its visible part is framed. The auto-filter row is
                // exempt.
                if (pointInScrollable.Y < 0 && DataControl.FocusedVisibleIndex != AutoFilterRowIndex)
                {
                    topOffset = -pointInScrollable.Y;
                    height = element.Bounds.Height + pointInScrollable.Y + 1;
                }

                adornedElement.Clip = new RectangleGeometry(new Rect(leftOffset, topOffset, width, height));
            }

            if(FocusedRowControl != null)
            {
                // For the row, the indicator width is skipped, and the horizontal scroll offset is
                // both subtracted from the position and used as the left clip width. Clipping
                // applies only while the indicator is shown.
                ArrangeElement(FocusedRowControl, focusedRowAdorner, DataControl.ActualRowIndicatorWidth, DataControl.ScrollViewer.Offset.X, DataControl.ScrollViewer.Offset.X, 0, DataControl.ActualRowIndicatorWidth > 0);
            }

            if (FocusedCellControl != null)
            {
                // Cells in fixed columns are never clipped. Scrollable cells are clipped by the
                // left fixed columns plus the indicator, and by the right fixed columns.
                ArrangeElement(FocusedCellControl, focusedCellAdorner, 0, 0, DataControl.FixedLeftColumnWidthCore + DataControl.ActualRowIndicatorWidth, DataControl.FixedRightColumnWidthCore, DataControl.FocusedColumnCore.FixedMode == FixedMode.None);
            }

            return finalSize;
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if(change.Property == DataControlBase.IsFocusWithinProperty)
            {
                UpdateFocusedElements();
            }
        }
    }

    public class FocusedRowAdornerControl : TemplatedControl { }

    public class FocusedCellAdornerControl : TemplatedControl { }
}
