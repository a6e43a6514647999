/*
 * Code-behind for a settings control. It exposes the list of settings pages and the selected page
 * as Avalonia styled properties, so the XAML can bind a list of headers and show the selected
 * page's View. The constructor fills the list with a single entry that hosts an AveragingView.
 * SettingsViewModel gets change notification from the MVVM toolkit's source generator.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace SyvaRa
{
    public partial class MainSettingsView : UserControl
    {
        /// <summary>
        /// Registered as styled properties so bindings, styles and code can all set them through
        /// the Avalonia property system.
        /// </summary>
        public static readonly StyledProperty<ObservableCollection<SettingsViewModel>> AllSettingsProperty =
           AvaloniaProperty.Register<MainSettingsView, ObservableCollection<SettingsViewModel>>(nameof(AllSettings));

        public static readonly StyledProperty<SettingsViewModel> SelectedSettingProperty =
           AvaloniaProperty.Register<MainSettingsView, SettingsViewModel>(nameof(SelectedSetting));

        public ObservableCollection<SettingsViewModel> AllSettings
        {
            get => GetValue(AllSettingsProperty); set => SetValue(AllSettingsProperty, value);
        }

        public SettingsViewModel SelectedSetting
        {
            get => GetValue(SelectedSettingProperty); set => SetValue(SelectedSettingProperty, value);
        }

        /// <summary>
        /// InitializeComponent loads the XAML first, and then the list is assigned. SelectedSetting
        /// stays null until a binding or code sets it.
        /// </summary>
        public MainSettingsView()
        {
            InitializeComponent();

            AllSettings = new ObservableCollection<SettingsViewModel>()
            {
                new SettingsViewModel() { Header= "111",View= new AveragingView() },

            };
        }
    }

    public partial class SettingsViewModel : ObservableObject
    {
        /// <summary>
        /// The generator creates public Header and View properties from these fields. Code should
        /// assign the properties rather than the fields so that bindings are notified.
        /// </summary>
        [ObservableProperty]
        private string header = "";
        [ObservableProperty]
        private Control view;
    }
}
