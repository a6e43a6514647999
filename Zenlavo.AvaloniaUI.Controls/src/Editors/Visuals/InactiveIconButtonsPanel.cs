/*
 * Lays out one side's inactive icon buttons horizontally. Each ButtonSettings whose IsLeft matches
 * the panel's IsLeft supplies one button, and an optional default button built from a template is
 * kept at index 0. Children are rebuilt on logical-tree attach, when Buttons is replaced or its
 * contents change, and when the default template changes; they are torn down on detach.
 * ClearCollection relies on the default button being first so it can remove everything after it.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Metadata;

using Zenlavo.AvaloniaUI.Controls.Utils;

using System;
using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals;

public class InactiveIconButtonsPanel : StackPanel {
	public static readonly DirectProperty<InactiveIconButtonsPanel, IAvaloniaList<ButtonSettings>> ButtonsProperty =
		AvaloniaProperty.RegisterDirect<InactiveIconButtonsPanel, IAvaloniaList<ButtonSettings>>(nameof(Buttons), o => o.Buttons, (o, v) => o.Buttons = v);

	public static readonly StyledProperty<DataTemplate> DefaultButtonTemplateProperty =
		AvaloniaProperty.Register<InactiveIconButtonsPanel, DataTemplate>(nameof(DefaultButtonTemplate));

	/// <summary>
	/// When present, it is the child at index 0, and ClearCollection spares only that slot.
	/// </summary>
	internal ContentPresenter defaultButton;

	private IAvaloniaList<ButtonSettings> buttons = new AvaloniaList<ButtonSettings>();

	public InactiveIconButtonsPanel() {
		Orientation = Orientation.Horizontal;
	}
	public IAvaloniaList<ButtonSettings> Buttons {
		get { return buttons; }
		set { SetAndRaise(ButtonsProperty, ref buttons, value); }
	}

	public DataTemplate DefaultButtonTemplate {
		get => GetValue(DefaultButtonTemplateProperty);
		set => SetValue(DefaultButtonTemplateProperty, value);
	}

	public bool IsLeft {
		get; set;
	}
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if (change.Property == DefaultButtonTemplateProperty) {
			// The old presenter is discarded because AddDefaultButton sets the template only when
			// it creates the presenter.
			RemoveDefaultButton();
			AddDefaultButton();
		}
		if (change.Property == ButtonsProperty) {
			var oldButtons = change.GetOldValue<IAvaloniaList<ButtonSettings>>();
			var newButtons = change.GetNewValue<IAvaloniaList<ButtonSettings>>();
			RemoveButtons(oldButtons);
			AddButtons(newButtons);
			// The collection handler moves from the old list to the new one, so edits to a list no
			// longer assigned stop rebuilding this panel.
			if (oldButtons != null)
				oldButtons.CollectionChanged -= OnButtonsCollectionChanged;
			if (newButtons != null)
				newButtons.CollectionChanged += OnButtonsCollectionChanged;
		}
	}

	protected override void OnAttachedToLogicalTree(Avalonia.LogicalTree.LogicalTreeAttachmentEventArgs e) {
		base.OnAttachedToLogicalTree(e);
		// Clearing first avoids duplicates left from an earlier attach. The default button is
		// added last but inserted at index 0.
		Children.Clear();
		AddButtons(Buttons);
		AddDefaultButton();
	}

	protected override void OnDetachedFromLogicalTree(Avalonia.LogicalTree.LogicalTreeAttachmentEventArgs e) {
		RemoveButtons(Buttons);
		RemoveDefaultButton();
		base.OnDetachedFromLogicalTree(e);
	}

	private void RemoveButtons(IAvaloniaList<ButtonSettings> buttons) {
		// Each settings object deletes its inactive button only if that button is currently a
		// child here. Afterwards every non-default child is removed.
		if (buttons != null)
			buttons.ForEach(settings => RemoveButtonFromSettings(settings));
		ClearCollection();
	}

	private void AddButtons(IAvaloniaList<ButtonSettings> buttons) {
		if (buttons == null)
			return;
		buttons.ForEach(settings => {
			ContentControl button;
			if (settings.IsLeft == IsLeft && (button = settings.GetOrCreateInactiveButton()) != null)
				Children.Add(button);
		});
	}

	private void OnButtonsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
		// Removed items get their buttons deleted, then the non-default part is rebuilt from the
		// whole current list. For example, adding one item to a list of three clears three buttons
		// and re-adds up to four.
		if (e.OldItems != null) {
			foreach (ButtonSettings settigns in e.OldItems)
				RemoveButtonFromSettings(settigns);
		}
		ClearCollection();
		AddButtons(Buttons);
	}

	private void RemoveButtonFromSettings(ButtonSettings settings) {
		var button = settings.InactiveButton;
		if (button != null && Children.Contains(button))
			settings.DeleteInactiveButton();
	}
	private void ClearCollection() {
		// With a default button and four children, maxIndex is 1 and removeCount is 3, which
		// leaves only the default button. Without a default button, every child is removed.
		var maxIndex = defaultButton != null && Children.Contains(defaultButton) ? 1 : 0;
		var removeCount = Children.Count - maxIndex;
		if (removeCount > 0)
			Children.RemoveRange(maxIndex, removeCount);
	}

	private void AddDefaultButton() {
		if (DefaultButtonTemplate != null) {
			if (defaultButton == null)
				defaultButton = new ContentPresenter() { ContentTemplate = DefaultButtonTemplate };
			// Inserted without a membership check, so callers clear it first through
			// RemoveDefaultButton or Children.Clear.
			Children.Insert(0, defaultButton);
		}
	}
	private void RemoveDefaultButton() {
		if (defaultButton != null) {
			Children.Remove(defaultButton);
			defaultButton = null;
		}
	}
}
