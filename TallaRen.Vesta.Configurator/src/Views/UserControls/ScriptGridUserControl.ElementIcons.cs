using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls {
    public sealed partial class ScriptGridUserControl : UserControl {
        private partial class TemplateBuilders {
            public static object BuildAddImage(IServiceProvider serviceProvider)
            {
                return new Image
                {
                    Height = 20D,
                    Width = 20D,
                    Source = TallaRen.Vesta.Common.UI.Icons.Command.Add
                };
            }
            
            public static object BuildAddFileImage(IServiceProvider serviceProvider)
            {
                return new Image
                {
                    Height = 20D,
                    Width = 20D,
                    Source = TallaRen.Vesta.Common.UI.Icons.Command.AddFile
                };
            }
            
            public static object BuildRemoveImage(IServiceProvider serviceProvider)
            {
                return new Image
                {
                    Height = 20D,
                    Width = 20D,
                    Source = TallaRen.Vesta.Common.UI.Icons.Command.Remove
                };
            }

            public static object BuildElementPresenter(IServiceProvider serviceProvider)
            {
                var presenter = new ContentPresenter
                {
                    Margin = new Thickness(5D, 0D, 5D, 0D)
                };
                // An empty Binding binds to the whole DataContext, so the presenter
                // shows the item itself rather than one of its members.
                presenter.Bind(ContentPresenter.ContentProperty, new Binding());
                return presenter;
            }
            
            public static object BuildMenuItem(IServiceProvider serviceProvider)
            {
                // Each property binds to a member of the item's DataContext by name. A missing
                // member leaves that property at its default instead of failing.
                var item = new ToolbarButtonItem();
                item.Bind(ToolbarItem.HeaderProperty, new Binding("HeaderName"));
                item.Bind(ToolbarItem.GlyphProperty, new Binding("Glyph"));
                item.Bind(Visual.IsVisibleProperty, new Binding("Visible"));
                item.Bind(ToolbarItem.CommandProperty, new Binding("Command"));
                item.Bind(ToolbarItem.HotKeyProperty, new Binding("KeyGesture"));
                return item;
            }
            
            public static object BuildNameEditor(IServiceProvider serviceProvider)
            {
                var editor = new TextEditor { Name = "PART_Editor" };
                (serviceProvider?.GetService(typeof(INameScope)) as INameScope)?.Register("PART_Editor", editor);
                // PropertyChanged triggers keep the isLight class and background in step with the
                // row as soon as its values change.
                editor.BindClass("isLight", new Binding("Row.IsLight") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged }, null);
                editor.Bind(TemplatedControl.BackgroundProperty, new Binding("Row.LightCell") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                return editor;
            }

            // The code cell's memo popup (BuildCodeMemoEditor, BuildCodeMemoPopupContent) needs a BuildCodeMemoPopupFooter and a MemoEditorScrollBarVisibilityConverter
            // that exist nowhere; the page shows the code as a plain column.
#if SCRIPT_CODE_MEMO_CELL
            public static object BuildCodeMemoEditor(IServiceProvider serviceProvider)
            {
                var editor = new MemoEditor { Name = "PART_Editor" };
                (serviceProvider?.GetService(typeof(INameScope)) as INameScope)?.Register("PART_Editor", editor);
                // Text editing, read-only mode and wrapping are all fixed here, so the cell only
                // displays the script and its popup cannot write back to Row.Code.
                editor.IsTextEditable = false;
                editor.MemoTextWrapping = TextWrapping.Wrap;
                editor.ReadOnly = true;

                // The popup content and footer are set only while the editor carries the
                // :activeMode class, so inactive cells build no popup.
                var activeModeStyle = new Style(x => x.OfType<MemoEditor>().Class(":activeMode"));
                activeModeStyle.Setters.Add(new Setter(PopupEditor.PopupContentProperty,
                    new FuncTemplate<Control>(() => (Control)BuildCodeMemoPopupContent(serviceProvider))));
                activeModeStyle.Setters.Add(new Setter(PopupEditor.PopupFooterTemplateProperty,
                    new FuncControlTemplate((templatedParent, nameScope) => (Control)BuildCodeMemoPopupFooter(serviceProvider))));
                editor.Styles.Add(activeModeStyle);
                return editor;
            }

            public static object BuildCodeMemoPopupContent(IServiceProvider serviceProvider)
            {
                var textBlock = new TextBlock { Name = "PART_MemoTextBlock" };
                // The text block gets its own name scope so that each popup instance can register
                // PART_MemoTextBlock without clashing with the grid's scope.
                var nameScope = new NameScope();
                NameScope.SetNameScope(textBlock, nameScope);
                nameScope.Register("PART_MemoTextBlock", textBlock);

                textBlock.Bind(TextBlock.TextProperty, new Binding("Row.Code"));
                // A fully transparent brush still makes the whole stretched area hit-testable,
                // unlike a null background.
                textBlock.Background = new ImmutableSolidColorBrush(0x00FFFFFFu);
                textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBlock.VerticalAlignment = VerticalAlignment.Stretch;
                textBlock.Bind(TextBlock.TextWrappingProperty, MemoEditorBinding("MemoTextWrapping"));
                textBlock.Bind(ScrollViewer.VerticalScrollBarVisibilityProperty, MemoEditorBinding("MemoVerticalScrollBarVisibility"));

                var horizontalScrollBinding = new MultiBinding
                {
                    Converter = (IMultiValueConverter)new Zenlavo.AvaloniaUI.Controls.Editors.Visuals.MemoEditorScrollBarVisibilityConverter().ProvideValue(serviceProvider)
                };
                // The converter receives the values in this order: wrapping, accepts-return, then
                // the requested horizontal visibility. Reordering these bindings changes which
                // value it reads as which.
                horizontalScrollBinding.Bindings.Add(MemoEditorBinding("MemoTextWrapping"));
                horizontalScrollBinding.Bindings.Add(MemoEditorBinding("MemoAcceptsReturn"));
                horizontalScrollBinding.Bindings.Add(MemoEditorBinding("MemoHorizontalScrollBarVisibility"));
                textBlock.Bind(ScrollViewer.HorizontalScrollBarVisibilityProperty, horizontalScrollBinding);

                // These styles remove the focus border and keep the background transparent on
                // hover for any TextBox template nested under the text block.
                var focusStyle = new Style(x => x.OfType<TextBox>().Class(":focus").Template().OfType<Border>().Name("PART_BorderElement"));
                focusStyle.Setters.Add(new Setter(Border.BorderThicknessProperty, new Thickness(0D, 0D, 0D, 0D)));
                focusStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("TransparentBrush").ProvideValue(serviceProvider)));
                textBlock.Styles.Add(focusStyle);

                var pointerOverStyle = new Style(x => x.OfType<TextBox>().Class(":pointerover").Template().OfType<Border>().Name("PART_BorderElement"));
                pointerOverStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("TransparentBrush").ProvideValue(serviceProvider)));
                textBlock.Styles.Add(pointerOverStyle);

                return textBlock;
            }

#endif

            /// <summary>
            /// Every popup setting is read from the nearest MemoEditor up the logical tree, so the
            /// popup follows the editor's own wrapping and scroll properties instead of its own
            /// DataContext.
            /// </summary>
            private static Binding MemoEditorBinding(string path)
            {
                return new Binding(path)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(MemoEditor),
                        Tree = TreeType.Logical
                    }
                };
            }
        }
    }
}
