/*
 * Holds the data used to save and restore a DockManager layout: screen rectangles, dock items and
 * dock-info entries. Each private Create...CollectionItem method builds one entry from a
 * serialized property node, adds it to the matching list and returns it. Clear removes the
 * Serializer attached property from every item in Items, but it leaves all three lists as they
 * are.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Serialization;
namespace Zenlavo.AvaloniaUI.Controls.Docking;

internal sealed class DockManagerSerializationInfo {
    readonly DockManager dockManager;
    public DockManagerSerializationInfo(DockManager dockManager) {
        this.dockManager = dockManager;
    }
    public DockManagerSerializationInfo(DockManager dockManager, IEnumerable<DockItemBase> items, IEnumerable<PixelRect> screens, IEnumerable<DockInfoSerializationInfo> dockInfos) : this(dockManager) {
        Screens.AddRange(screens);
        Items.AddRange(items);
        DockInfos.AddRange(dockInfos);
    }
    public List<PixelRect> Screens { get; } = new List<PixelRect>();
    public List<DockItemBase> Items { get; } = new List<DockItemBase>();
    public List<DockInfoSerializationInfo> DockInfos { get; } = new List<DockInfoSerializationInfo>();
    public void Clear() {
        Items.ForEach(x => x.ClearValue(DockManagerSerializer.SerializerProperty));
    }
    /// <summary>
    /// A null or empty value, or one that does not convert, returns null and adds nothing. A
    /// converted value that is not a PixelRect is returned but not added to Screens.
    /// </summary>
    object CreateScreensCollectionItem(CreateCollectionItemEventArgs eventArgs) {
        object item = null;
        string substring = eventArgs.PropertyInfo.Value;
        if (!string.IsNullOrEmpty(substring)) {
            if (SerializationTypeHelper.TryConvertFromString(typeof(PixelRect), substring, out item)) {
                if (item is PixelRect rect)
                    Screens?.Add(rect);
            }
        }
        return item;
    }
    /// <summary>
    /// Without a SerializationInfo child, this returns null. Otherwise it reuses the item found by
    /// Id. If none is found, it creates one from the TypeName child and names it with the Id, which
    /// is null when the Id is absent. Any resulting DockItemBase is recorded and linked to this
    /// manager.
    /// </summary>
    object CreateItemsCollectionItem(CreateCollectionItemEventArgs eventArgs) {
        var pInfo = eventArgs.PropertyInfo;
        object item = null;
        var itemInfo = pInfo.Children.FirstOrDefault(x => x.Name == nameof(DockItemBase.SerializationInfo));
        if (itemInfo != null) {
            var idInfo = itemInfo.Children.FirstOrDefault(x => x.Name == nameof(ItemSerializationInfo.Id));
            // An entry whose SerializationInfo lacks an Id child is not looked up by id.
            if (!string.IsNullOrEmpty(idInfo?.Value))
                item = dockManager.FindCollectionItem(idInfo.Value);
            if (item == null) {
                var typeNameInfo = itemInfo.Children.FirstOrDefault(x => x.Name == "TypeName");
                var createdItem = dockManager.CreateCollectionItem(typeNameInfo?.Value);
                if (createdItem is not null) {
                    createdItem.Name = createdItem.SerializableName = idInfo?.Value;
                }
                item = createdItem;
            }
            if (item is DockItemBase dockItem) {
                Items.Add(dockItem);
                DockManagerSerializer.SetSerializer(dockItem, dockManager);
            }
        }
        return item;
    }
    /// <summary>
    /// The node's contents are not read here. Every call adds a new empty entry and returns it.
    /// </summary>
    object CreateDockInfosCollectionItem(CreateCollectionItemEventArgs eventArgs) {
        var obj = new DockInfoSerializationInfo();
        DockInfos.Add(obj);
        return obj;
    }
}
