/*
 * Base serialization state for a toolbar item. It keeps the owning item and its serialization
 * name, and offers empty hooks that subclasses override around serialize and deserialize passes.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
public class ToolbarItemSerializationInfo {
	public ToolbarItemSerializationInfo(ToolbarItem owner) {
		Owner = owner;
	}
	protected ToolbarItem Owner { get; }
	public string SerializationName { get; set; }
	public virtual void OnStartDeserializing() {
	}
	public virtual void OnEndDeserializing() {
	}
	public virtual void OnStartSerializing() {
	}
	public virtual void OnEndSerializing() {
	}
}
