/*
 * Shows a data control's column chooser in its own window, owned by the window at the data
 * control's visual root, and only under a desktop application lifetime. Closing the window from
 * its title bar does not destroy it. OnClosingWindow clears the data control's
 * IsColumnChooserVisible and cancels the close unless closingLocker is held. Only Close, called
 * from Dispose, holds that locker, so only Dispose really closes the window. SaveSettings and
 * ApplySettings carry the window's position and size between sessions.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Shapes;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class ColumnChooser : AvaloniaObject, IDisposable {
        readonly Locker closingLocker = new();

        public ColumnChooser(DataControlBase dataControl) {
            if(!PlatformHelper.IsDesktop())
                throw new NotSupportedException("ColumnChooser is not supported in a current application lifetime");
            DataControl = dataControl;
            // Manual startup location leaves placement to Position, which ApplySettings sets.
            Window = new MxWindow() {
                Width = DefaultWidth,
                Height = DefaultHeight,
                Title = ControlsResources.DataControl_ColumnChooser_Caption,
                ShowMinimizeButton = false,
                ShowMaximizeButton = false,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Content = ColumnChooserControl = CreateColumnChooserControl()
            };
            Window.Closing += OnClosingWindow;
        }
        public static readonly double DefaultWidth = 300;
        public static readonly double DefaultHeight = 300;
        protected internal DataControlBase? DataControl { get; private set; }
        protected internal ColumnChooserControl ColumnChooserControl { get; }
        protected internal Window Window { get; }
        /// <summary>
        /// Null when the data control's visual root is not a Window, for example before it is
        /// attached to one.
        /// </summary>
        protected Window? RootWindow => Avalonia.VisualTree.VisualExtensions.GetVisualRoot(DataControl) as Window;

        protected virtual ColumnChooserControl CreateColumnChooserControl() => new(this);

        public void Show() {
            // Without a root window to own it, the chooser is not shown.
            if(RootWindow == null)
                return;
            Window.Show(RootWindow);
        }
        public void Hide() {
            // While Close holds the locker, Hide does nothing, so it cannot interfere with the
            // real close.
            if(closingLocker.IsLocked)
                return;
            Window.Hide();
        }

        void OnClosingWindow(object? sender, WindowClosingEventArgs e) {
            if(DataControl != null)
                DataControl.IsColumnChooserVisible = false;
            // A close that Close did not start is cancelled and only reports the chooser as
            // hidden, which keeps the window reusable for the next Show.
            e.Cancel = !closingLocker.IsLocked;
        }
        public void Dispose() {
            Close();
            // Clearing the reference stops later closing events from writing to the data control
            // and makes RootWindow stop resolving through it.
            DataControl = null;
        }
        void Close() {
            closingLocker.DoLockedAction(() => {
                Window.Close();
            });
        }

        public void UpdateColumnChooserColumnsSortIndicator()
            => ColumnChooserControl.UpdateContainers(x => x.UpdateSortIndicator());

        public void UpdateHeaderContent(ColumnBase column)
            => ColumnChooserControl.UpdateContainer(column, x => x.UpdateHeaderContent());

        public void ApplySettings(ColumnChooserSettings columnChooserSettings) {
            Window.Position = columnChooserSettings.Position;
            Window.Width = columnChooserSettings.Width;
            Window.Height = columnChooserSettings.Height;
        }
        public ColumnChooserSettings SaveSettings()
            => new(Window.Position, Window.Bounds.Width, Window.Bounds.Height);

        /// <summary>
        /// Plain holder for the window position in pixels and its width and height, filled by
        /// SaveSettings and read by ApplySettings.
        /// </summary>
        public class ColumnChooserSettings {
            public ColumnChooserSettings(PixelPoint postion, double width, double height) {
                Position = postion;
                Width = width;
                Height = height;
            }
            public PixelPoint Position { get; set; }
            public double Width { get; set; }
            public double Height { get; set; }
        }
    }
}
