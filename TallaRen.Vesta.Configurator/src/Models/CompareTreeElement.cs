/*
 * Observable tree node for a comparison view. Each node holds identity, address and display text,
 * an optional keyboard element or device, a compare message and child nodes. It also flags whether
 * it matched.
 */
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.UI.Interfaces;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed partial class CompareTreeElement : ObservableObject, ISvgImage, ISortPriority, ISortAddress
{
	[ObservableProperty] private string id				= string.Empty;
	[ObservableProperty] private string parentId		= string.Empty;
	[ObservableProperty] private int address;
	[ObservableProperty] private string name			= string.Empty;
	[ObservableProperty] private string serialNumber	= string.Empty;
	[ObservableProperty] private string addressString	= string.Empty;
	[ObservableProperty] private string textForLoading	= string.Empty;

	/// <summary>
	/// Changing Coincide also raises a change for LightCell, so the highlight brush refreshes with
	/// it.
	/// </summary>
	[ObservableProperty][NotifyPropertyChangedFor(nameof(LightCell))] private bool coincide;

	[ObservableProperty] private int priority;
	[ObservableProperty] private IImage svg;
	[ObservableProperty] private KeyboardElement keyboardElement;
	[ObservableProperty] private Device device;
	[ObservableProperty] private string compareMessage = string.Empty;

	public ObservableCollection<CompareTreeElement> Children { get; } = [];

	internal CompareTreeElement(IImage svg, int priority)
	{
		Svg = svg;
		Priority = priority;
		// New nodes start as matching, so they show no highlight until Coincide is cleared.
		Coincide = true;
	}

	public IImmutableSolidColorBrush LightCell => Coincide ? Brushes.Transparent : Brushes.Yellow;

	/// <summary>
	/// Computed from Children on each read; no change event is raised for it when Children changes.
	/// </summary>
	public bool HasChildren => Children.Any();
}
