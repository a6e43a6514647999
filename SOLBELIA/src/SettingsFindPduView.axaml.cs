/*
 * Code-behind for a user control that exposes two styled double properties, a label width and a
 * value width, which styles, bindings or parent markup can set, and loads its markup in the
 * constructor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using CommunityToolkit.Mvvm.Input;
using Avalonia.Interactivity;
using Avalonia.Controls.ApplicationLifetimes;
using Zenlavo.AvaloniaUI.Controls.Grid.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Search;
using Zenlavo.AvaloniaUI.Controls.SearchControl.Filtering.Editor;
using TreeList;
using DynamicData;
using Avalonia.Data;
using Avalonia.Collections;
using Avalonia.VisualTree;
using ParnasData;

namespace SOLBELIA
{
    public partial class SettingsFindPduView : UserControl
    {
        /// <summary>
        /// Registered with a default of 65, so the width is 65 until a style, binding or local
        /// value sets it.
        /// </summary>
        public static readonly StyledProperty<double> WidthLabelProperty =
                                               AvaloniaProperty.Register<SettingsFindPduView, double>(nameof(WidthLabel), 65);

        public double WidthLabel
        {
            get => GetValue(WidthLabelProperty);
            set => SetValue(WidthLabelProperty, value);
        }

        /// <summary>
        /// Registered with a default of 200; it works the same way as the label width.
        /// </summary>
        public static readonly StyledProperty<double> WidthSetValueProperty =
                                               AvaloniaProperty.Register<SettingsFindPduView, double>(nameof(WidthSetValue), 200);

        public double WidthSetValue
        {
            get => GetValue(WidthSetValueProperty);
            set => SetValue(WidthSetValueProperty, value);
        }

        public SettingsFindPduView()
        {
            // Builds the controls from the paired markup file; named controls are only available
            // after this call.
            InitializeComponent();
        }
    }
}
