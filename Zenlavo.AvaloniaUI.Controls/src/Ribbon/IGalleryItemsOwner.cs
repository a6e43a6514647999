namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    /// <summary>
    /// Marks a control that owns a GalleryItemCollection (the in-ribbon gallery and its popup).
    /// </summary>
    public interface IGalleryItemsOwner {
    }
}
