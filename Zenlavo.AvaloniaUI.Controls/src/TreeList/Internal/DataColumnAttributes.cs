/*
 * Collects column metadata from the data annotations on a column's property descriptor into
 * nullable properties, so a caller can tell an undeclared attribute (null) from an explicit value.
 * The constructor runs one lookup per attribute type, and each lookup hands the matching
 * attribute, if any, to a setter that copies its values.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal;

public class DataColumnAttributes {
	/// <summary>
	/// Null when the property carries no EditableAttribute.
	/// </summary>
	public bool? AllowEditing { get; private set; }
	public bool? AutoGenerateField { get; private set; }
	public bool? ReadOnly { get; private set; }
	public int? Order { get; private set; }
	public string? ShortName { get; private set; }

	public DataColumnAttributes(DataColumnInfo columnInfo) {
		ReadAttribute<EditableAttribute>(columnInfo, attribute => { UpdateEditableProperty(attribute); });
		ReadAttribute<ReadOnlyAttribute>(columnInfo, attribute => { UpdateReadonlyProperty(attribute); });
		ReadAttribute<DisplayAttribute>(columnInfo, attribute => { UpdateDisplayProperties(attribute); });
	}

	void ReadAttribute<AttributeType>(DataColumnInfo columnInfo, Action<AttributeType> updateProperties) where AttributeType : Attribute {
		// Only the first attribute of the requested type is used; when none exists the matching
		// properties stay null.
		if(columnInfo.PropertyDescriptor.Attributes.OfType<AttributeType>().FirstOrDefault() is AttributeType attribute) {
			updateProperties(attribute);
		}
	}
	void UpdateDisplayProperties(DisplayAttribute attribute) {
		AutoGenerateField = attribute.GetAutoGenerateField();
		ShortName = attribute.GetShortName();
		Order = attribute.GetOrder();
	}
	void UpdateEditableProperty(EditableAttribute attribute) {
		AllowEditing = attribute.AllowEdit;
	}
	void UpdateReadonlyProperty(ReadOnlyAttribute attribute) {
		ReadOnly = attribute.IsReadOnly;
	}
}
