using System;
using System.Linq;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Converters;
#if SCRIPT_VIEWMODEL_PAGE
using TallaRen.Vesta.Common.ViewModels;
#endif
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed partial class ScriptGridUserControl : UserControl
{
// The handlers below belong to another version's page (ScriptViewModel, ConditionElementViewModel,
// DragDropType exist nowhere); this page adds, changes and removes elements through ScriptGridViewModel's
// commands, which BuildScriptOperatorElement binds, and drags conditions with ScriptDragDropBehavior.
#if SCRIPT_VIEWMODEL_PAGE
    public IDataTemplate? ConditionTemplate
    {
        get => GetValue(ConditionTemplateProperty);
        set => SetValue(ConditionTemplateProperty, value);
    }

    public IDataTemplate? OperatorTemplate
    {
        get => GetValue(OperatorTemplateProperty);
        set => SetValue(OperatorTemplateProperty, value);
    }

    private void GridDragOver(object? sender, DragEventArgs e)
    {
        // Only drags carrying the Condition format are highlighted and accepted as Move. Other
        // payloads leave the effects untouched but are still marked handled.
        if (sender is Border border && e.Data is IDataObject data && data.Contains(ViewModels.DragDropType.Condition.ToString()))
        {
            // Update the UI to reflect the item being dragged over
            border.Classes.Add("dragOver");
            e.DragEffects = DragDropEffects.Move;
        }

        // Marked handled even when the payload is rejected, so parent controls never see this
        // DragOver.
        e.Handled = true;
    }

    private void GridDragLeave(object? sender, DragEventArgs e)
    {
        if (sender is Border border)
        {
            // Revert the UI to its original state
            border.Classes.Remove("dragOver");
        }

        e.Handled = true;
    }

    private void OnDropped(object? sender, DragEventArgs e) { }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        // Seeds a fresh script with one condition and exactly one shared operator. The operator
        // list is cleared first so a reused view model never ends up with two shared operators.
        // Nothing is added when a condition already exists.
        if (DataContext is ScriptViewModel viewModel)
        {
            if (!viewModel.ScriptElements.Any(x => x is ConditionElementViewModel))
            {
                var conditionElement = new ConditionElementViewModel()
                {
                    IterationNumber = viewModel.IterationCount
                };

                var operat = new LogicOperatorElementViewModel();

                viewModel.ScriptElements.Add(conditionElement);

                viewModel.ScriptOperator.Clear();
                viewModel.ScriptOperator.Add(operat);
            }
        }
    }

    private void ChangeLogicOperatorElementsCommand(object? source, RoutedEventArgs e)
    {
        e.Handled = true;

        if (DataContext is ScriptViewModel viewModel)
        {
            ScriptOperatorType operatorType = ScriptOperatorType.And;

            // Only the first shared operator is read to pick the new type; the toggle then writes
            // that type to every operator, so they stay uniform. Throws if ScriptOperator is
            // empty, which OnDataContextChanged prevents only when it seeds the first condition.
            if (viewModel.ScriptOperator[0].Type == ScriptOperatorType.And)
            {
                operatorType = ScriptOperatorType.Or;
            }

            var operatorsCount = viewModel.ScriptOperator.Count;

            for (int i = 0; i < operatorsCount; i++)
            {
                viewModel.ScriptOperator[i].Type = operatorType;
            }

            foreach (var element in viewModel.ScriptElements.OfType<LogicOperatorElementViewModel>())
            {
                element.Type = operatorType;
            }
        }
    }

    private void AddConditionScriptElement(object? source, RoutedEventArgs e)
    {
        e.Handled = true;

        if (DataContext is ScriptViewModel viewModel &&
            source is Button button &&
            button.CommandParameter is ScriptElementViewModel parameter)
        {
            // A condition is inserted only when one already exists; seeding the first condition is
            // left to OnDataContextChanged.
            if (viewModel.ScriptElements.Any(x => x is ConditionElementViewModel))
            {
                var index = viewModel.ScriptElements.IndexOf(parameter);

                // IndexOf returns -1 when the parameter is not in this script, such as a stale
                // item left from another DataContext. Nothing is inserted in that case.
                if (index != -1)
                {
                    var condition = new ConditionElementViewModel()
                    {
                        IterationNumber = viewModel.IterationCount
                    };

                    // Inserted directly after the clicked element. Example: clicking the element
                    // at index 2 puts the new condition at index 3.
                    viewModel.ScriptElements.Insert(index + 1, condition);
                }
            }
        }
    }

    private void AddLogicOperatorElements(object? source, RoutedEventArgs e)
    {
        e.Handled = true;

        if (DataContext is ScriptViewModel viewModel &&
            source is Button button &&
            button.CommandParameter is ScriptElementViewModel parameter)
        {
            var operators = viewModel.ScriptElements.Where(x => x is LogicOperatorElementViewModel);

            // Does nothing until at least one condition or operator element is already in
            // ScriptElements.
            if (operators.Count() > 0 || viewModel.ScriptElements.Any(x => x is ConditionElementViewModel))
            {
                var index = viewModel.ScriptElements.IndexOf(parameter);

                if (index != -1)
                {
                    // Recreates the shared operator if the list was emptied, so reading index 0
                    // below cannot throw. The new element copies that shared type, so a script
                    // mixing AND and OR is never produced here.
                    if (viewModel.ScriptOperator.Count == 0)
                    {
                        var newScriptOperator = new LogicOperatorElementViewModel();

                        viewModel.ScriptOperator.Add(newScriptOperator);
                    }

                    var scriptOperatorType = viewModel.ScriptOperator[0].Type;

                    var logicOperator = new LogicOperatorElementViewModel()
                    {
                        Type = scriptOperatorType
                    };

                    // Inserts at the parameter's own index, so the new operator lands before the
                    // clicked element. AddConditionScriptElement uses index + 1 and lands after
                    // it. Example: with elements [C0, C1] and C1 clicked, the operator goes to
                    // index 1 and C1 moves to index 2.
                    viewModel.ScriptElements.Insert(index, logicOperator);
                }
            }
        }
    }

    private void RemoveLogicOperatorElements(object? source, RoutedEventArgs e)
    {
        e.Handled = true;

        if (DataContext is ScriptViewModel viewModel &&
            source is Button button &&
            button.CommandParameter is ScriptElementViewModel parameter)
        {
            var index = viewModel.ScriptElements.IndexOf(parameter);

            // The IndexOf check only guards the removal; Remove already ignores a missing item. No
            // rule here stops the last condition or operator from being removed.
            if (index != -1)
            {
                viewModel.ScriptElements.Remove(parameter);
            }
        }
    }

#endif

    private Control BuildScriptOperatorElement()
    {
        var operatorBorder = new Border()
        {
            BorderThickness = new Thickness(2),
            CornerRadius = new CornerRadius(4),
            Padding = new Thickness(4),
            Margin = new Thickness(2)
        };

        operatorBorder.Classes.Add("operatorBorder");
        // Binds to the current item so the bindings below resolve against the operator element
        // view model.
        operatorBorder.Bind(DataContextProperty, new Binding());

        var layoutGrid = new Grid()
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*")
        };

        operatorBorder.Child = layoutGrid;

        // Scoped to layoutGrid, so these operatorGrid styles reach only borders built inside this
        // element.
        layoutGrid.Styles.Add(new Style(x => x.OfType<Border>().Class("operatorGrid"))
        {
            Setters =
            {
                new Setter(Border.BackgroundProperty, Brushes.Transparent),
                new Setter(Border.BorderBrushProperty, Brushes.Transparent),
                new Setter(Border.BorderThicknessProperty, new Thickness(2)),
                new Setter(Border.CornerRadiusProperty, new CornerRadius(4)),
                new Setter(Border.PaddingProperty, new Thickness(2)),
                new Setter(Layoutable.MarginProperty, new Thickness(2))
            }
        });

        // Pairs with ScriptDragDropBehavior, which toggles the dragOver class to show the
        // orange drop target.
        layoutGrid.Styles.Add(new Style(x => x.OfType<Border>().Class("operatorGrid").Class("dragOver"))
        {
            Setters =
            {
                new Setter(Border.BorderBrushProperty, Brushes.Orange)
            }
        });

        // Keeps the button on OperatorColor while pointer-over, focus, pressed or accent is
        // active. Without it the theme's state backgrounds would replace the bound color.
        var stateStyle = new Style(x => Selectors.Or(
            x.Nesting().Class(":pointerover"),
            x.Nesting().Class(":focus"),
            x.Nesting().Class(":pressed"),
            x.Nesting().Class("accent")))
        {
            Children =
            {
                new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BackgroundBorder"))
                {
                    Setters = { new Setter(Border.BackgroundProperty, new Binding("OperatorColor")) }
                },
                new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                {
                    Setters = { new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("Text/Neutral/Primary")) }
                }
            }
        };

        layoutGrid.Styles.Add(new Style(x => x.OfType<Button>().Class("operatorButton"))
        {
            Children =
            {
                new Style(x => x.Nesting().Template().OfType<Border>().Name("PART_BackgroundBorder"))
                {
                    Setters = { new Setter(Border.BackgroundProperty, new Binding("OperatorColor")) }
                },
                new Style(x => x.Nesting().Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"))
                {
                    Setters = { new Setter(ContentPresenter.ForegroundProperty, new DynamicResourceExtension("Text/Neutral/Primary")) }
                },
                stateStyle
            }
        });

        var dropBorder = new Border();

        dropBorder.Classes.Add("operatorGrid");
        // Without AllowDrop the border never receives the DragOver or DragLeave events that drive
        // the highlight.
        DragDrop.SetAllowDrop(dropBorder, true);
        layoutGrid.Children.Add(dropBorder);

        var dropGrid = new Grid()
        {
            RowDefinitions = new RowDefinitions("*,Auto")
        };

        dropBorder.Child = dropGrid;

        var operatorButton = new Button()
        {
            FontWeight = FontWeight.Bold,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        operatorButton.Classes.Add("operatorButton");
        operatorButton.Bind(ContentControl.ContentProperty, new Binding("OperatorScript") { Converter = new EnumNameConverter() });
        operatorButton.Bind(Button.BackgroundProperty, new Binding("OperatorColor"));
        // Commands resolve through the element named "Scripts", not this item. These buttons
        // therefore need an ancestor with that name whose DataContext exposes the commands.
        operatorButton.Bind(Button.CommandProperty, new Binding("DataContext.ChangeLogicOperatorScriptElementCommand") { ElementName = "Scripts", NameScope = new WeakReference<INameScope>(NameScope.GetNameScope(this)) });
        operatorButton.Bind(Button.CommandParameterProperty, new Binding());
        dropGrid.Children.Add(operatorButton);

        var buttonsPanel = new StackPanel()
        {
            Orientation = Orientation.Horizontal
        };

        Grid.SetRow(buttonsPanel, 1);
        dropGrid.Children.Add(buttonsPanel);

        var addConditionButton = new Button()
        {
            BorderThickness = new Thickness(0),
            Background = Brushes.Transparent,
            ContentTemplate = new FuncDataTemplate<object>((_, _) => BuildAddConditionIcon())
        };

        ToolTip.SetTip(addConditionButton, ResManager.AddConditionScriptElement);
        addConditionButton.Bind(Button.CommandProperty, new Binding("DataContext.AddConditionScriptElementCommand") { ElementName = "Scripts", NameScope = new WeakReference<INameScope>(NameScope.GetNameScope(this)) });
        addConditionButton.Bind(Button.CommandParameterProperty, new Binding());
        buttonsPanel.Children.Add(addConditionButton);

        var addLogicOperatorButton = new Button()
        {
            BorderThickness = new Thickness(0),
            Background = Brushes.Transparent,
            ContentTemplate = new FuncDataTemplate<object>((_, _) => BuildAddLogicOperatorIcon())
        };

        ToolTip.SetTip(addLogicOperatorButton, ResManager.AddLogicOperatorScriptElement);
        // Shown only when the item reports CanAddLogicOperator, and the remove button below
        // depends on CanRemove the same way.
        addLogicOperatorButton.Bind(IsVisibleProperty, new Binding("CanAddLogicOperator"));
        addLogicOperatorButton.Bind(Button.CommandProperty, new Binding("DataContext.AddLogicOperatorScriptElementCommand") { ElementName = "Scripts", NameScope = new WeakReference<INameScope>(NameScope.GetNameScope(this)) });
        addLogicOperatorButton.Bind(Button.CommandParameterProperty, new Binding());
        buttonsPanel.Children.Add(addLogicOperatorButton);

        var removeButton = new Button()
        {
            BorderThickness = new Thickness(0),
            Background = Brushes.Transparent,
            ContentTemplate = new FuncDataTemplate<object>((_, _) => BuildRemoveIcon())
        };

        ToolTip.SetTip(removeButton, ResManager.Remove);
        removeButton.Bind(IsVisibleProperty, new Binding("CanRemove"));
        removeButton.Bind(Button.CommandProperty, new Binding("DataContext.RemoveLogicOperatorScriptElementCommand") { ElementName = "Scripts", NameScope = new WeakReference<INameScope>(NameScope.GetNameScope(this)) });
        removeButton.Bind(Button.CommandParameterProperty, new Binding());
        buttonsPanel.Children.Add(removeButton);

        var elementsViewer = new ScrollViewer()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            MinHeight = 30,
            MinWidth = 100
        };

        Grid.SetColumn(elementsViewer, 1);

        elementsViewer.Styles.Add(new Style(x => x.OfType<ScrollViewer>())
        {
            Setters =
            {
                new Setter(ScrollViewer.BackgroundProperty, new DynamicResourceExtension("SystemControlBackgroundAltLowBrush"))
            }
        });

        layoutGrid.Children.Add(elementsViewer);

        var elementsRepeater = new ItemsRepeater()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Layout = new StackLayout()
            {
                Orientation = Orientation.Vertical,
                Spacing = 2
            },
            ItemTemplate = new FuncDataTemplate<object>((_, _) => BuildScriptElement())
        };

        // Each operator group lists its own ScriptElements, with each row built by
        // BuildScriptElement.
        elementsRepeater.Bind(ItemsRepeater.ItemsSourceProperty, new Binding("ScriptElements"));
        elementsViewer.Content = elementsRepeater;

        return operatorBorder;
    }
}
