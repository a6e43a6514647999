/*
 * Declares two observable fields; the CommunityToolkit generator turns each into a public property
 * that raises change notifications, presumably bounding the right edge of the displayed spectrum.
 */
using System.Diagnostics.CodeAnalysis;
using NationalInstruments.DAQmx;

namespace SolriTra
{
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;
    using Zenlavo.AvaloniaUI.Controls;
    using System.ComponentModel.DataAnnotations;

    public partial class MainWindowsViewModel
    {

        [ObservableProperty] private double rightRangeSpectrum;
        [ObservableProperty] private double maximumRightRangeSpectrum;
    }
}
