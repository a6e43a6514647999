using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Common;

/// <summary>
/// <c>{v:Res Key}</c> in XAML: the ResManager text of that key (the key itself when there is none).
/// </summary>
public sealed class ResExtension : MarkupExtension
{
    public ResExtension(string key)
    {
        Key = key;
    }

    public string Key { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider) =>
        ResManager.ResourceManager.GetString(Key, ResManager.Culture) ?? Key;
}
