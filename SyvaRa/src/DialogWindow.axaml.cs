/*
 * Shows a chromeless, non-resizable dialog whose button row is bound to a list of button view
 * models, which defaults to OK and Cancel. OK and Cancel record the outcome before closing, and
 * the Closed handler turns any other way of closing into a negative result. SetScale stores a
 * static scale and pushes it through a shared delegate to every window built so far, and each new
 * window starts with that scale.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Common;
using System;
using System.Collections.Generic;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Icons;

namespace SyvaRa;

public partial class DialogWindow : MxWindow
{
	public static readonly StyledProperty<Double> ScaleProperty =
		AvaloniaProperty.Register<DialogWindow, double>("Scale", 1.0);

	static double _scale = 1.0;

	public Double Scale
	{
		get { return GetValue(ScaleProperty); }
		set { SetValue(ScaleProperty, value); }
	}

	static Action<Double> ScaleChanged = new((sacle) => { });

	public static void SetScale(Double value)
	{
		_scale = value;
		ScaleChanged(value);
	}

	public static readonly StyledProperty<List<ButtonDialogWindowViewModel>> ButtonsProperty =
		AvaloniaProperty.Register<DialogWindow, List<ButtonDialogWindowViewModel>>(nameof(Buttons), new());

	public List<ButtonDialogWindowViewModel> Buttons
	{
		get { return GetValue(ButtonsProperty); }
		set { SetValue(ButtonsProperty, value); }
	}

	bool closed = false;
	bool result = false;
	public void OK()
	{
		result = true;
		closed = true;
		Close();
	}

	public void Cancel()
	{
		result = false;
		closed = true;
		Close();
	}

	public DialogWindow()
	{
		InitializeComponent();
		WindowStartupLocation = WindowStartupLocation.CenterOwner;
		ExtendClientAreaChromeHints = Avalonia.Platform.ExtendClientAreaChromeHints.NoChrome;
		CanResize = false;

		Buttons = new()
		{
			new("ОК", Basic.Check, () => {
				OK();
			}),
			new("Отмена", Basic.Cancel, () =>
			{
				Cancel();
			}),
		};

		// GetObservable also emits the current value on subscribe, so this binds the initial list
		// and rebinds whenever Buttons is replaced.
		this.GetObservable(ButtonsProperty).Subscribe(value =>
		{
			itemsControl.ItemsSource = Buttons;
		});

		Scale = _scale;

		ScaleChanged += (scale) => {
			Scale = scale;
		};

		Closed += (sender, args) =>
		{
			if (!closed)
			{
				result = false;
			}
		};

	}

}
