/*
 * Pushes playback samples from the Data property to the selected playback device of a ManagerAudio
 * data context whenever Data changes. The samples are narrowed to floats, and Time_ms is converted
 * to seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace PelriLix
{
    public partial class PlaybackDataView : UserControl
    {
        /// <summary>
        /// Default label width of 65 units.
        /// </summary>
        public static readonly StyledProperty<double> WidthLabelProperty = AvaloniaProperty.Register<PlaybackDataView, double>(
        nameof(WidthLabel), 65.0);
        public double WidthLabel { get => GetValue(WidthLabelProperty); set => SetValue(WidthLabelProperty, value); }

        public static readonly StyledProperty<List<double>> DataProperty = AvaloniaProperty.Register<PlaybackDataView, List<double>>(nameof(Data), []);
        public List<double> Data { get => GetValue(DataProperty); set => SetValue(DataProperty, value); }

        /// <summary>
        /// Duration in milliseconds, defaulting to 1; it is read only when Data changes.
        /// </summary>
        public static readonly StyledProperty<double> Time_msProperty = AvaloniaProperty.Register<PlaybackDataView, double>(nameof(Time_ms), 1.0);
        public double Time_ms { get => GetValue(Time_msProperty); set => SetValue(Time_msProperty, value); }
        public PlaybackDataView()
        {
            InitializeComponent();
            // GetObservable also emits the current value on subscribe, but the default empty list
            // is ignored by the Count check.
            this.GetObservable(DataProperty).Subscribe(value =>
            {
                if (value != null)
                    if (DataContext is ManagerAudio managerAudio)
                        if (managerAudio.SelectedDeviceForPlaybackData != null)
                            if(value.Count >0 && Time_ms>0 / 1000)
                            {
                                // For example, 250 ms becomes 0.25.
                                managerAudio.SelectedDeviceForPlaybackData.Time = Time_ms / 1000;
                                // Copies the list to an array and narrows each double to float.
                                managerAudio.SelectedDeviceForPlaybackData.Buffer = Array.ConvertAll(value.ToArray(), x => (float)x);
                            }
            });
        }

    }
}
