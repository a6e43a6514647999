/*
 * Panel that overlays adorner controls on the DataControl's focused row and focused cell.
 * UpdateFocusedElements resolves those target controls whenever focus-within changes. The target
 * setters create or drop the matching adorner child and request a new layout. ArrangeOverride
 * places each adorner at its target's position and size, measured in the panel's parent, and clips
 * the cell adorner against fixed columns and both adorners against the top of the scroll viewport.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class FocusedElementAdornerPanel : Panel {
        Control? focusedRowControl;
        Control? focusedCellControl;

        Control? focusedRowAdorner;
        Control? focusedCellAdorner;

        /// <summary>
        /// An adorner is created only when a target first appears and removed when the target goes
        /// to null. Switching from one target to another reuses the same adorner.
        /// </summary>
        Control? FocusedRowControl {
            get { return focusedRowControl; }
            set {
                if (FocusedRowControl == value)
                    return;

                focusedRowControl = value;
                if (focusedRowControl != null && focusedRowAdorner == null) {
                    focusedRowAdorner = new FocusedRowAdornerControl();
                    Children.Add(focusedRowAdorner);
                }
                if (focusedRowControl == null && focusedRowAdorner != null) {
                    Children.Remove(focusedRowAdorner);
                    focusedRowAdorner = null;
                }
                InvalidateMeasure();
            }
        }

        Control? FocusedCellControl {
            get { return focusedCellControl; }
            set {
                if (focusedCellControl == value)
                    return;
                focusedCellControl = value;
                if (focusedCellControl != null && focusedCellAdorner == null) {
                    focusedCellAdorner = new FocusedCellAdornerControl();
                    Children.Add(focusedCellAdorner);
                }
                if (focusedCellControl == null && focusedCellAdorner != null) {
                    Children.Remove(focusedCellAdorner);
                    focusedCellAdorner = null;
                }
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Assumes the panel has a visual parent, because adorner offsets are computed in its
        /// coordinates.
        /// </summary>
        Visual ParentVisual => (Visual)Parent!;

        public DataControlBase? DataControl { get; set; }

        public void UpdateFocusedElements() {
            if (!DataControlBase.GetIsFocusWithin(this) || DataControl == null) {
                FocusedRowControl = null;
                FocusedCellControl = null;
                return;
            }
            RowControlBase? rowControl;
            // The sentinel index set by the auto-filter editor stands for the auto-filter row. Any
            // other index is looked up as a container in the virtualizing control.
            if (DataControl.FocusedVisibleIndex == -2147483548)
                rowControl = DataControl.AutoFilterRowControl;
            else 
                rowControl = (RowControlBase?)DataControl?.VirtualizingControl?.ContainerFromIndex(DataControl.FocusedVisibleIndex);

            // The auto-filter row never gets a row adorner. Other rows get one only when they are
            // selected or when navigation is not by cell.
            var isValidRowControl = DataControl.FocusedVisibleIndex != -2147483548 && rowControl != null && (rowControl.IsRowSelected || !DataControl.IsCellNavigation);

            FocusedRowControl = isValidRowControl ? rowControl : null;
            FocusedCellControl = (rowControl as DataRowControlBase)?.GetCell(DataControl!.FocusedColumnCore);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            void ArrangeElement(Control element, Control adornedElement, bool clipToFixedElements) {
                var offset = adornedElement.TranslatePoint(new Point(), ParentVisual)!.Value;
                element.Arrange(new Rect(offset.X, offset.Y, adornedElement.Bounds.Width, adornedElement.Bounds.Height));

                double clipLeftBound = -1;
                // The default clip spans from one pixel left of the adorner to its right edge, so
                // a width of 100 gives a clip starting at -1 that is 101 wide.
                double clipWidth = adornedElement.Bounds.Width + 1;
                // Only the cell adorner of a non-fixed column is trimmed. A left fixed width of 80
                // with offset.X 50 trims 30, giving a clip left of 29 and width 71. A cell at X
                // 420 with width 100, presenter width 500 and right fixed width 60 trims
                // 420+100-500+60 = 80 from the right.
                if (clipToFixedElements && DataControl!.FocusedColumnCore.FixedMode == FixedMode.None) {
                    //Prevent Focused Cell Adorner from being shown when focused cell is scrolled out.
                    var movingToLeft = DataControl.FixedLeftColumnWidthCore > 0
                        ? Math.Max(DataControl.FixedLeftColumnWidthCore - offset.X, 0) : 0;

                    var movingToRight = DataControl.FixedRightColumnWidthCore > 0
                        ? Math.Max(offset.X + adornedElement.Bounds.Width - DataControl.ScrollViewer.Presenter.Bounds.Width + DataControl.FixedRightColumnWidthCore, 0) : 0;

                    clipLeftBound += movingToLeft;
                    clipWidth += -movingToLeft - movingToRight;   
                }

                var relativePoint = adornedElement.TranslatePoint(new Point(), DataControl!.ScrollViewer.Presenter);
                // When the target's top is above the scroll presenter and it is not the
                // auto-filter row, the clip starts below the hidden part. For example, Y -10 and
                // height 30 give a clip from 10 that is 21 tall. Otherwise the clip reaches one
                // pixel past the top and the bottom.
                if (relativePoint!.Value.Y < 0 && DataControl!.FocusedVisibleIndex != -2147483548) {    
                    element.Clip = new RectangleGeometry(new Rect(clipLeftBound, -relativePoint.Value.Y, clipWidth, adornedElement.Bounds.Height + relativePoint.Value.Y + 1));
                }
                else {
                    element.Clip = new RectangleGeometry(new Rect(clipLeftBound, -1, clipWidth, adornedElement.Bounds.Height + 2));
                }                
            };

            // The adorner fields are non-null here because the setters create one whenever a
            // target is set.
            if (FocusedRowControl != null)
                ArrangeElement(focusedRowAdorner!, FocusedRowControl, false);
            if (FocusedCellControl != null)
                ArrangeElement(focusedCellAdorner!, FocusedCellControl, true);

            return finalSize;
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == DataControlBase.IsFocusWithinProperty) {
                UpdateFocusedElements();
            }
        }    
    }
}
