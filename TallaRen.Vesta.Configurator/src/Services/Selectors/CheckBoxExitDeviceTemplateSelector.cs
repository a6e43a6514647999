/*
 * Data template for check cells in a grid that picks one of the templates registered in
 * AvailableTemplates by row type: rows holding an AMKDevice get "ButtonCheckEditorTemplate", and
 * all other cells get "CheckEditorTemplate".
 */
using System.Collections.Generic;

using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Metadata;

using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

using TallaRen.Vesta.Vesta.DB.Entities.Devices;

namespace TallaRen.Vesta.Configurator.Services.Selectors;

internal sealed class CheckBoxExitDeviceTemplateSelector : IDataTemplate
{
    public Control Build(object param)
    {
        string typeTemplate = param is CellData cellData && cellData.Row is AMKDevice
            ? "ButtonCheckEditorTemplate"
            : "CheckEditorTemplate";

        // A missing key throws from the dictionary indexer. A template that builds null yields an
        // empty Control.
        Control c = AvailableTemplates[typeTemplate].Build(param) ?? new Control();

        return c;
    }

    public bool Match(object data)
    {
        return data is CellData;
    }

    /// <summary>
    /// The Content attribute lets templates declared as XAML children fill this dictionary, keyed
    /// by name.
    /// </summary>
    [Content]
    internal Dictionary<string, IDataTemplate> AvailableTemplates { get; } = new();
}
