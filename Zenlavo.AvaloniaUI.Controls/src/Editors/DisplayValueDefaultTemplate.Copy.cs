/*
 * Supplies a fallback item template that shows one property of any non-null item as read-only text
 * through a one-way binding.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;

namespace Zenlavo.AvaloniaUI.Controls.Editors;

class DisplayValueDefaultTemplate : IDataTemplate {
    /// <summary>
    /// This is read on each Build call, so changing it affects only controls built afterwards.
    /// </summary>
    internal string DisplayPropertyName { get; set; } = string.Empty;
    public Control Build(object param) {
        return new TextBlock() {
            [!TextBlock.TextProperty] = new Binding(DisplayPropertyName) {
                Source = param,
                Mode = BindingMode.OneWay
            },
            Name = "PART_ItemDefaultPresenter"
        };
    }
    /// <summary>
    /// Null items never match.
    /// </summary>
    public bool Match(object data) {
        return data != null;
    }
}
