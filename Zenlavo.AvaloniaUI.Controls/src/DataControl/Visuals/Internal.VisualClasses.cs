/*
 * Declares visual-layer contracts for data controls, with warning CS1591 for undocumented public
 * members turned off across the file. They cover a container kind for data and group rows,
 * pseudo-class names for header sort and drag states, and the update calls a cell control answers
 * to. A scroll panel exposes its viewport change and wheel events, container and item counts, the
 * first and last index in view, and scrolling to an index.
 */
#pragma warning disable CS1591 
using System;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Avalonia.Styling;
using SkiaSharp;
using Avalonia.Media.Imaging;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using System.Runtime.CompilerServices;
using Avalonia.Utilities;
using System.Reactive;
using System.ComponentModel.Design;
using Avalonia.Controls.Generators;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Controls;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public enum ContainerType {
        DataRow,
        GroupRow
    }

    public static class HeaderControlClasses
    {
        /// <summary>
        /// The leading colon is the form Avalonia pseudo-classes take, so styles match these as
        /// :sortascending, :sortdescending and :dragging.
        /// </summary>
        public const string SortAscending = ":sortascending";
        public const string SortDescending = ":sortdescending";
        public const string Dragging = ":dragging";
    }
    public interface ICellControl {
        bool IsAutoWidth { get; }
        void UpdateAdditionalElements();
        void UpdateVerticalLineVisibility();
        void UpdateContainerProperties(int index);
    }
    public interface IScrollPanelInfo
    {
        event EventHandler<Avalonia.Layout.EffectiveViewportChangedEventArgs>? EffectiveViewportChanged;
        event EventHandler<PointerWheelEventArgs> PointerWheelChanged;
        int ContainerCount { get; }
        int ItemCount { get; }
        int FirstIndexInViewport { get; }
        int LastIndexInViewport { get;  }
        bool IsInViewport(int index);
        void ScrollIntoView(int index);
    }

}

#pragma warning restore CS1591
