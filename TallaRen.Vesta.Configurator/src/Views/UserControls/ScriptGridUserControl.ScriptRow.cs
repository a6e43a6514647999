/*
 * Builds, in code rather than markup, the controls for one script row: a horizontal panel whose
 * children bind to the row object in the data context. Two combo boxes pick a condition and an
 * action, and each lists its items through the text templates the other two methods build. A
 * content presenter then picks its template from the row, an action selector and both picked
 * values, so the shown editor follows either choice. Bindings by element name reach the element
 * named "Scripts" for the selector and the remove command, and the provider is handed to every
 * markup extension created here.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Configurator.Services.Converters;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed partial class ScriptGridUserControl : UserControl
{
    private partial class TemplateBuilders
    {
        public static object BuildActionRow(IServiceProvider provider)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            row.Bind(Panel.BackgroundProperty, new Binding("LightCell") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var errorImage = new Image
            {
                Source = Zenlavo.AvaloniaUI.Icons.Basic.Error,
                Width = 20,
                Margin = new Thickness(3)
            };
            // The error icon is shown only while the row reports HasErrors, so rows without errors
            // leave its space empty.
            errorImage.Bind(Visual.IsVisibleProperty, new Binding("HasErrors"));
            row.Children.Add(errorImage);

            var conditionEditor = new ComboBoxEditor
            {
                IsTextEditable = false,
                Width = 170,
                Height = 30
            };
            conditionEditor.Bind(BaseEditor.EditorValueProperty, new Binding("ConditionElement"));
            conditionEditor.SetValue(BaseEditor.DisplayTextConverterProperty, new EnumNameConverter().ProvideValue(provider));
            conditionEditor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("ConditionElements"));
            // The template ignores its arguments and creates a new TextBlock for each item; the
            // item reaches that TextBlock as its data context, which the path-less binding inside
            // reads.
            conditionEditor.ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)BuildConditionItem(provider));
            row.Children.Add(conditionEditor);

            var executeText = new TextBlock
            {
                Padding = new Thickness(10, 0, 10, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            // Toggles the "isLight" style class on the label from the row's IsLight value instead
            // of setting a colour directly.
            executeText.BindClass("isLight", new Binding("IsLight") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, null);
            executeText.Text = ResManager.Execute;
            row.Children.Add(executeText);

            var actionEditor = new ComboBoxEditor
            {
                IsTextEditable = false,
                Width = 170,
                Height = 30,
                Margin = new Thickness(10, 0, 10, 0)
            };
            actionEditor.Bind(BaseEditor.EditorValueProperty, new Binding("EActionScript"));
            actionEditor.SetValue(BaseEditor.DisplayTextConverterProperty, new EnumNameConverter().ProvideValue(provider));
            actionEditor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("ActionScripts"));
            actionEditor.ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)BuildActionItem(provider));
            row.Children.Add(actionEditor);

            var actionPresenter = new ContentPresenter();
            // A binding with no path makes the row itself the content, so whatever template is
            // chosen receives the whole row.
            actionPresenter.Bind(ContentPresenter.ContentProperty, new Binding());
            // The converter gets the four bound values by position: row, selector, condition,
            // action. Reordering the Bindings.Add calls changes what it sees at each index.
            var actionTemplate = new MultiBinding
            {
                Converter = (IMultiValueConverter)new ActionElementConverter().ProvideValue(provider)
            };
            actionTemplate.Bindings.Add(new Binding());
            // Resolved by reflection on the DataContext of the element named "Scripts", so it only
            // yields a value where such an element is reachable from this row.
            actionTemplate.Bindings.Add(new ReflectionBindingExtension("DataContext.ActionSelector") { ElementName = "Scripts" }.ProvideValue(provider));
            actionTemplate.Bindings.Add(new Binding("ConditionElement"));
            actionTemplate.Bindings.Add(new Binding("EActionScript"));
            actionPresenter.Bind(ContentPresenter.ContentTemplateProperty, actionTemplate);
            row.Children.Add(actionPresenter);

            var removeButton = new ToolbarButtonItem
            {
                Height = 30,
                Width = 30,
                Margin = new Thickness(5, 0, 5, 0),
                BorderThickness = new Thickness(0),
                Hint = ResManager.RemoveActionScriptElement,
                Glyph = Zenlavo.AvaloniaUI.Icons.Other._12.Close
            };
            removeButton.Bind(ToolbarItem.CommandProperty, new ReflectionBindingExtension("DataContext.RemoveActionScriptElementCommand") { ElementName = "Scripts" }.ProvideValue(provider));
            // Passes the row itself as the command parameter, so the remove command receives the
            // element this button belongs to.
            removeButton.Bind(ToolbarItem.CommandParameterProperty, new Binding());
            row.Children.Add(removeButton);

            return row;
        }

        /// <summary>
        /// Serves as the item template of the condition list; the path-less binding takes the item
        /// and feeds it through EnumNameConverter for its text.
        /// </summary>
        public static object BuildConditionItem(IServiceProvider provider)
        {
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding
            {
                Converter = (IValueConverter)new EnumNameConverter().ProvideValue(provider)
            });
            return text;
        }

        /// <summary>
        /// Same shape as the condition item, kept separate for the action list.
        /// </summary>
        public static object BuildActionItem(IServiceProvider provider)
        {
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding
            {
                Converter = (IValueConverter)new EnumNameConverter().ProvideValue(provider)
            });
            return text;
        }
    }
}
