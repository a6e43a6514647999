/*
 * Wraps a data object, or a list of objects edited together, as the DataContext of a property grid
 * row's cell content, and mediates between that content and the grid. The content edits the proxy,
 * which raises property and error notifications, and PostValues writes the edits back through the
 * subclass. When the underlying object changes, the change is forwarded to the subclass and
 * re-raised, unless a post is running or the user is editing this row. The same proxies form a
 * chain of IPropertyGridEditableNode parents, which lets nested values reach the object that owns
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

#nullable enable
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.DataContextProxy {
    /// <summary>
    /// Subclasses supply the pending-value storage, posting, reset and error lookup; this base
    /// class owns the locking, the change routing and the parent chain.
    /// </summary>
    abstract class DataContextProxyBase : INotifyPropertyChanged, INotifyDataErrorInfo, IPropertyGridEditableNode {
        readonly PropertyChangedHandler propertyChangedHandler;
        protected abstract bool HasErrorsCore { get; }

        protected abstract bool PostValuesCore();
        protected abstract void ResetValuesCore();
        protected abstract void OnDataObjectPropertyChangedCore(string? propertyName);
        public abstract IEnumerable GetErrors(string? propertyName);

        public object DataObject { get; private set; }
        protected PropertyGridControl PropertyGridControl { get; }
        protected string? Name { get; }
        protected PropertyGridRow? Row { get; }
        protected IPropertyGridEditableNode? ParentNode { get; }

        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;
        public event PropertyChangedEventHandler? PropertyChanged;
        public bool HasErrors => HasErrorsCore;
        /// <summary>
        /// Held while PostValues runs, so that notifications raised by the proxy's own writes do
        /// not reset or re-raise the values being posted.
        /// </summary>
        Locker updateValueLocker = new Locker();

        public DataContextProxyBase(object dataObject, PropertyGridControl propertyGridControl, IPropertyGridEditableNode? parentNode, string? name, PropertyGridRow? row) {
            DataObject = dataObject;
            PropertyGridControl = propertyGridControl;
            ParentNode = parentNode;
            Name = name;
            Row = row;
            // A list is treated as a selection of several objects; a single object is wrapped in a
            // one-element array so that the handler always receives a list.
            propertyChangedHandler = new PropertyChangedHandler(OnDataObjectPropertyChanged, OnDataObjectErrorsChanged);
            IList objects = dataObject as IList ?? new object[] { dataObject };
            propertyChangedHandler.SetDataObjects(objects);
        }

        /// <summary>
        /// Posts only for the focused row, and only when immediate posting resolves to true; a null
        /// setting counts as "do not post".
        /// </summary>
        protected void OnValueChanged() {
            if (PropertyGridControl.FocusedRow == Row)
                if (ShouldPostValueImmediately == true)
                    PostValues();
        }
        protected virtual bool? ShouldPostValueImmediately => Row!.ActualImmediateEditorPosting;
        public bool PostValues() {
            bool result = true;
            // The result is assigned inside the lambda, so it stays true unless PostValuesCore
            // actually runs and reports failure.
            updateValueLocker.DoLockedAction(() => result = PostValuesCore());
            return result;
        }
        public void ResetValues() {
            // Skipped while a post holds the locker. The empty property name tells bindings that
            // every property may have changed.
            updateValueLocker.DoLockedActionIfNotLocked(() => {
                ResetValuesCore();
                InvokePropertyChanged(string.Empty);
            });
        }

        void OnDataObjectPropertyChanged(string? propertyName) {
            // These are echoes of this proxy's own write-back during PostValues.
            if (updateValueLocker.IsLocked)
                return;
            // Ignored while an editor is open on this row, so an outside change does not overwrite
            // what the user is typing.
            if (PropertyGridControl.ActiveEditor != null && PropertyGridControl.FocusedRow == Row)
                return;
            OnDataObjectPropertyChangedCore(propertyName);
            InvokePropertyChanged(propertyName);
        }

        void OnDataObjectErrorsChanged(string? propertyName) {
            InvokeErrorsChanged(propertyName);
        }

        protected void InvokePropertyChanged(string? propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        protected void InvokeErrorsChanged(string? propertyName) {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        object IPropertyGridEditableNode.DataObject => DataObject;
        IPropertyGridEditableNode? IPropertyGridEditableNode.ParentNode => ParentNode;
        string? IPropertyGridEditableNode.Name => Name;

        /// <summary>
        /// Objects that implement INotifyPropertyChanged are left to their own notifications. For
        /// any other object, the change is passed up to the parent row first and then re-raised
        /// here as a change of all properties.
        /// </summary>
        void IPropertyGridEditableNode.ProcessNotificationIfNeeded(string? propertyName) {
            if (DataObject is INotifyPropertyChanged)
                return;
            ((IPropertyGridEditableNode)Row!.ParentRow!).ProcessNotificationIfNeeded(propertyName);
            InvokePropertyChanged(string.Empty);
        }
        void IPropertyGridEditableNode.UpdateData(object value) {
            DataObject = value;
        }

        /// <summary>
        /// The interface exposes the subclass descriptors as non-null, although the default
        /// implementation below returns null.
        /// </summary>
        IEnumerable<PropertyDescriptor> IPropertyGridEditableNode.PropertyDescriptors => PropertyDescriptorsCore!;
        protected virtual IEnumerable<PropertyDescriptor>? PropertyDescriptorsCore => null;
    }
}
