/*
 * A text editor that chooses its error icon from the validation error type recorded for the field
 * named by ValidateFieldName on the row entity of the cell's data context. The icon size comes
 * from the ErrorIconSize resource, and no indicator is created when that resource is missing. An
 * MxTextBlock presenter takes the icon directly. Otherwise an Image is docked left as the first
 * child of the given container.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Icons;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using DevExpress.XtraEditors.DXErrorProvider;
using Avalonia.Layout;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using Avalonia.Svg.Skia;

namespace TallaRen.Vesta.Configurator.Controls.Editors;

public sealed class ValidateTextEditor : TextEditor
{
    /// <summary>
    /// Registered with TextEditor as the owner type and null as the default value.
    /// </summary>
    public static readonly StyledProperty<string?> ValidateFieldNameProperty = AvaloniaProperty.Register<TextEditor, string?>(
        nameof(ValidateFieldName));

    public string ValidateFieldName
    {
        get => GetValue(ValidateFieldNameProperty)!;
        set => SetValue(ValidateFieldNameProperty, value);
    }

    // The theme has no ControlTheme of its own for this editor: it takes the text editor's (template and styles).
    protected override Type StyleKeyOverride => typeof(TextEditor);

    protected override void TryCreateErrorIndicator(Panel? container)
    {
        if (!this.TryFindResource("ErrorIconSize", out var sizeRes))
        {
            return;
        }

        // The cast throws if the resource is found but is not a double.
        var res = (double)sizeRes!;

        // The Warning icon stays when the data context is not CellData or its row is not an
        // Entity.
        var errorImage = Basic.Warning;

        var data = DataContext as CellData;

        if (data?.Row is Entity entity)
        {
            // Information maps to Info and Warning maps to Warning. Every other defined type, None
            // included, maps to Error, and a value outside the enum throws.
            errorImage = entity.Errors[ValidateFieldName].ErrorType switch
            {
                ErrorType.None => Basic.Error,
                ErrorType.Default => Basic.Error,
                ErrorType.Information => Basic.Info,
                ErrorType.Warning => Basic.Warning,
                ErrorType.Critical => Basic.Error,
                ErrorType.User1 => Basic.Error,
                ErrorType.User2 => Basic.Error,
                ErrorType.User3 => Basic.Error,
                ErrorType.User4 => Basic.Error,
                ErrorType.User5 => Basic.Error,
                ErrorType.User6 => Basic.Error,
                ErrorType.User7 => Basic.Error,
                ErrorType.User8 => Basic.Error,
                ErrorType.User9 => Basic.Error,
                _ => throw new System.ArgumentOutOfRangeException()
            };
        }

        // Если в наших классах встречается не дефолтный текст эдитор, то просто сразу ставим картинку в баннер и выход из метода
        if (realEditorPresenter is MxTextBlock textBlock)
        {
            textBlock.Image = errorImage;
            textBlock.ImageSize = new Size(res, res);
            // For an SVG image, copies the Css value read from this editor onto the icon so it is
            // styled in the editor's context.
            UpdateImageIfNeeded(errorImage);
            return;
        }

        // Если текст эдитор дефолтный, то добавляем иконочку ошибки внутрь
        if (container is null)
        {
            return;
        }

        // The image is sized from the resource value, for example 16 by 16 when ErrorIconSize is
        // 16.
        errorIndicator = new Image()
        {
            Source = errorImage,
            Height = res,
            Width = res,
            VerticalAlignment = VerticalAlignment.Center
        };
        DockPanel.SetDock(errorIndicator, Dock.Left);
        // Inserting at index 0 with Dock.Left places the icon before the panel's existing
        // children.
        container.Children.Insert(0, errorIndicator);
    }
    
    private void UpdateImageIfNeeded(IImage image)
    {
        if (image is CachedSvgImage c)
        {
            c.Css = global::Avalonia.Svg.Skia.Svg.GetCss(this);
        }
    }
}
