  /*
   * A user control that exposes two styleable widths and reruns its chart color update once at
   * construction and again whenever the application's theme variant changes.
   */
  using Avalonia.Controls;
  using Avalonia.Media;
  using CommunityToolkit.Mvvm.Input;
  using CommunityToolkit.Mvvm.ComponentModel;
  using Avalonia;
  using Parnas.Managers;
  using SolriTra;
  using PelriLix;
  using ParnasCharts;
  using Avalonia.Platform.Storage;
  using Parnas.Models;
  using System.Collections.Concurrent;
  using ParnasData;
  using Zenlavo.AvaloniaUI.Controls.Editors;
  using Zenlavo.AvaloniaUI.Controls.Editors.Native;
  using Key = Parnas.Models.Key;
  using SOLBELIA.Properties;
  using SyvaRa;

  namespace SOLBELIA.Tabs;
  public partial class TabFindAEP : UserControl {
    /// <summary>
    /// A styled property, so XAML styles and bindings can set it; it reads 65 when nothing does.
    /// </summary>
    public static readonly StyledProperty<double> WidthLabelProperty = AvaloniaProperty.Register<TabFindAEP, double>(
      nameof(WidthLabel),
      65);

    public double WidthLabel {
      get { return GetValue(WidthLabelProperty); }
      set { SetValue(WidthLabelProperty, value); }
    }

    /// <summary>
    /// Same pattern as the label width, with a default of 200.
    /// </summary>
    public static readonly StyledProperty<double> WidthSetValueProperty = AvaloniaProperty.Register<TabFindAEP, double>(
      nameof(WidthSetValue),
      200);

    public double WidthSetValue {
      get { return GetValue(WidthSetValueProperty); }
      set { SetValue(WidthSetValueProperty, value); }
    }

    void UpdateColorChart() {
    }

    public TabFindAEP() {
        InitializeComponent();

        // Called after InitializeComponent so the controls loaded from XAML exist before the
        // update runs.
        UpdateColorChart();
        // Reruns the update on each theme switch so the colors follow the active variant.
        Application.Current.ActualThemeVariantChanged += (s, a) => {
            UpdateColorChart();
        };
    }
  }
