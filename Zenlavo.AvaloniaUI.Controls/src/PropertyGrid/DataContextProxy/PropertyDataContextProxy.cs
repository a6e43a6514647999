/*
 * Edits a single named property of the parent node's object through one Value. The value is loaded
 * from the grid on reset and converted and compared when set; the changed flag marks it for
 * posting. PostValuesCore validates the value through the row and writes it into the parent node,
 * keeping any validation or write failure as the one error reported for every property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

#nullable enable
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.DataContextProxy {
    class PropertyDataContextProxy : DataContextProxyBase {
        ValidationInfo? validationInfo;
        object? value;
        bool changed;

        /// <summary>
        /// Calls the core reset directly, so no property change is raised during construction.
        /// </summary>
        public PropertyDataContextProxy(object dataObject, PropertyGridControl propertyGridControl, IPropertyGridEditableNode parentNode, string name, PropertyGridRow row) : base(dataObject, propertyGridControl, parentNode, name, row) {
            ResetValuesCore();
        }
        protected override bool HasErrorsCore => validationInfo != null;

        public object? Value {
            get { return value; }
            set {
                try {
                    value = PropertyGridControl.GetConvertedValue(this, Name!, value);
                }
                catch {
                }
                // Equal values, including a value that converts to the current one, neither mark
                // the proxy changed nor notify.
                if (Equals(this.value, value))
                    return;
                changed = true;
                this.value = value;
                InvokePropertyChanged("Value");
                OnValueChanged();
            }
        }
        protected override bool? ShouldPostValueImmediately {
            get {
                bool? shouldPostValueImmediately = base.ShouldPostValueImmediately;
                // When the row gives no setting, the active editor decides whether its values must
                // be posted immediately.
                return shouldPostValueImmediately ?? EditorsHelper.RequiresImmediateValuePost(PropertyGridControl.ActiveEditor as BaseEditor);
            }
        }

        protected override bool PostValuesCore() {
            // A proxy without a name, or without an unposted change, posts nothing and reports
            // success.
            if (string.IsNullOrEmpty(Name) || !changed)
                return true;
            validationInfo = Row!.ValidateEditor(value);
            if (validationInfo == null)
                try {
                    // The value is written into the parent node, not into this proxy, because the
                    // name refers to a property of the parent's object.
                    PropertyGridControl.SetCellValue(ParentNode!, Name!, value, Row!);
                    // Left true when validation or the write fails, so the next post tries again.
                    changed = false;
                }
                catch (Exception e) {
                    validationInfo = new ValidationInfo(e.Message);
                }
            InvokeErrorsChanged(string.Empty);
            return validationInfo == null;
        }

        protected override void ResetValuesCore() {
            value = PropertyGridControl.GetValue(this, Name!);
            changed = false;
            // The row's current data error replaces any earlier commit error.
            validationInfo = Row!.GetDataError();
            InvokeErrorsChanged(string.Empty);
        }

        protected override void OnDataObjectPropertyChangedCore(string? propertyName) {
            // An empty name means that all properties changed, so the proxy reloads whenever its
            // own property may be affected.
            if (string.IsNullOrEmpty(propertyName) || Name == propertyName)
                ResetValues();
        }

        /// <summary>
        /// The single error is returned whatever property name is asked for.
        /// </summary>
        public override IEnumerable GetErrors(string? propertyName) {
            if(validationInfo == null)
                return Enumerable.Empty<string>();
            return new[] { validationInfo.ErrorContent.ToString()! };
        }

        protected override IEnumerable<PropertyDescriptor>? PropertyDescriptorsCore => ParentNode!.PropertyDescriptors;
    }
}
