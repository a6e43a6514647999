/*
 * Hosts an editor's inactive visuals in a Grid. An optional decorator built from a data template
 * sits first among the children and spans every column. The first and last column minimum widths
 * follow the left and right button placeholder widths. The editor presenter can be wrapped in a
 * generated DockPanel in column 1 and unwrapped again later.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.Metadata;

using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals;

public class EditorInactiveContainer : Grid {
	public static readonly StyledProperty<IDataTemplate> InactiveDecoratorTemplateProperty =
		AvaloniaProperty.Register<EditorInactiveContainer, IDataTemplate>(nameof(InactiveDecoratorTemplate));

	public IDataTemplate InactiveDecoratorTemplate {
		get => GetValue(InactiveDecoratorTemplateProperty);
		set => SetValue(InactiveDecoratorTemplateProperty, value);
	}

	public static readonly StyledProperty<double> InactiveRightButtonsPlaceholderWidthProperty =
		AvaloniaProperty.Register<EditorInactiveContainer, double>(nameof(InactiveRightButtonsPlaceholderWidth));

	public double InactiveRightButtonsPlaceholderWidth {
		get => GetValue(InactiveRightButtonsPlaceholderWidthProperty);
		set => SetValue(InactiveRightButtonsPlaceholderWidthProperty, value);
	}

	public static readonly StyledProperty<double> InactiveLeftButtonsPlaceholderWidthProperty =
		AvaloniaProperty.Register<EditorInactiveContainer, double>(nameof(InactiveLeftButtonsPlaceholderWidth));

	public double InactiveLeftButtonsPlaceholderWidth {
		get => GetValue(InactiveLeftButtonsPlaceholderWidthProperty);
		set => SetValue(InactiveLeftButtonsPlaceholderWidthProperty, value);
	}

	private const string PART_RealEditorPresenterContainer_Generated = "PART_RealEditorPresenterContainer_Generated";

	private ContentPresenter inactiveDecorator;

	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if (change.Property == InactiveDecoratorTemplateProperty)
			UpdateInactiveDecorator();
		// Assumes at least one column definition exists, since Last and First throw on an empty
		// collection. With a single column, both widths target the same column, and the most
		// recent change wins.
		if (change.Property == InactiveRightButtonsPlaceholderWidthProperty)
			ColumnDefinitions.Last().MinWidth = InactiveRightButtonsPlaceholderWidth;
		if (change.Property == InactiveLeftButtonsPlaceholderWidthProperty)
			ColumnDefinitions.First().MinWidth = InactiveLeftButtonsPlaceholderWidth;
	}

	private void UpdateInactiveDecorator() {
		// Clearing the template removes and drops the decorator, and a later template builds a new
		// one.
		if (InactiveDecoratorTemplate == null && inactiveDecorator != null) {
			Children.Remove(inactiveDecorator);
			inactiveDecorator.ContentTemplate = null;
			inactiveDecorator = null;
		}
		else if (InactiveDecoratorTemplate != null) {
			if (inactiveDecorator == null) {
				// Inserting at index 0 puts the decorator before every other child, so it is drawn
				// beneath them in shared cells. Its span is taken from the column count at
				// creation and is not updated if columns change afterwards.
				inactiveDecorator = new() { BorderThickness = new() };
				Grid.SetColumnSpan(inactiveDecorator, ColumnDefinitions.Count);
				Children.Insert(0, inactiveDecorator);
			}
			inactiveDecorator.ContentTemplate = InactiveDecoratorTemplate;
		}
	}

	public Panel GetOrCreatePresenterContainer(Control presenter, bool forceCreate) {
		// Matches either a container named in markup or one generated here, and returns it even
		// when forceCreate is false. Null comes back when none exists and forceCreate is false, or
		// when the presenter is not a direct child.
		var container = Children.FirstOrDefault(x => x.Name == "PART_RealEditorPresenterContainer" || x.Name == PART_RealEditorPresenterContainer_Generated) as Panel;
		if (container != null || !forceCreate)
			return container;
		if (Children.Contains(presenter)) {
			Children.Remove(presenter);
			container = new DockPanel { Name = PART_RealEditorPresenterContainer_Generated };
			// The wrapper always goes into column 1, whatever column the presenter occupied.
			Grid.SetColumn(container, 1);
			container.Children.Add(presenter);
			Children.Add(container);
			return container;
		}
		return null;
	}

	public void RemoveGeneratedPresenterContainer(Control presenter) {
		// Only the generated wrapper is undone; a markup container is left alone. The presenter is
		// re-added at the end of Children and keeps whatever Grid.Column it carries itself.
		var container = Children.FirstOrDefault(x => x.Name == PART_RealEditorPresenterContainer_Generated) as Panel;
		if (container != null && container.Children.Contains(presenter)) {
			container.Children.Remove(presenter);
			Children.Remove(container);
			Children.Add(presenter);
		}
	}
}
