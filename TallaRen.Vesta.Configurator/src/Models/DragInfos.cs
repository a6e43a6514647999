/*
 * Holds the observable state for dragging one entity: the entity itself plus a brush, a name, a
 * message and flags. Setting Message keeps MessageVisible in step, so the message only shows when
 * there is text.
 */
namespace TallaRen.Vesta.Configurator.Models
{
  using Avalonia.Media;
  using CommunityToolkit.Mvvm.ComponentModel;
  using Vesta.DB.Entities.Base;

  public sealed partial class DragInfos : ObservableObject
  {
    private Entity dcs;

    /// <summary>
    /// Fields are set directly here, so no change notifications fire and MessageVisible stays
    /// false, which matches the empty message.
    /// </summary>
    public DragInfos(Entity entity)
    {
      this.dcs = entity;
      this.color = Brushes.Transparent;
      this.dragName = string.Empty;
      this.message = string.Empty;
      this.isElementDrop = true;
    }

    public Entity Element => dcs;

    [ObservableProperty]
    private IImmutableSolidColorBrush color;

    [ObservableProperty]
    private string dragName;

    [ObservableProperty]
    private string message;

    [ObservableProperty]
    private bool messageVisible;

    [ObservableProperty]
    private bool isElementDrop;

    /// <summary>
    /// For example, null or "" gives false and "x" gives true.
    /// </summary>
    partial void OnMessageChanged(string value) => this.MessageVisible = !string.IsNullOrEmpty(value);
  }
}
