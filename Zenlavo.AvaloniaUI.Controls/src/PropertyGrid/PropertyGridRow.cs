/*
 * Represents one property of a data object as a row in a property grid. The row reads its value
 * through a PropertyDescriptor from the parent's DataObject. When several objects are selected, it
 * compares their values and shows a shared value only when all of them match. Child rows are built
 * lazily through RowsGenerator when the row is expanded. Change notifications from the row's value
 * refresh the matching child rows. Editing, conversion and validation are forwarded to the owning
 * PropertyGrid. AssignData must run before the row can read data, because UpdateDataCore and
 * DescriptorContext read ParentRow and PropertyDescriptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Metadata;
using DynamicData;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Acts as a child of another row owner and as an owner of its own child rows, so notifications
    /// travel both up and down the row tree.
    /// </summary>
    public class PropertyGridRow : PropertyGridExpandableRowBase, IPropertyGridRowsOwner, IPropertyGridEditableNode {
        public static readonly DirectProperty<PropertyGridRow, string> FieldNameProperty = AvaloniaProperty.RegisterDirect<PropertyGridRow, string>("FieldName",
            o => o.FieldName, (o, v) => o.FieldName = v);
        public static readonly DirectProperty<PropertyGridRow, object?> RowValueProperty = AvaloniaProperty.RegisterDirect<PropertyGridRow, object?>("RowValue",
            o => o.RowValue);
        public static readonly DirectProperty<PropertyGridRow, bool> HasChildrenProperty = AvaloniaProperty.RegisterDirect<PropertyGridRow, bool>("HasChildren",
            o => o.HasChildren);
        public static readonly DirectProperty<PropertyGridRow, BaseEditorProperties?> EditorPropertiesProperty = AvaloniaProperty.RegisterDirect<PropertyGridRow, BaseEditorProperties?>("EditorProperties",
            o => o.EditorProperties, (o, v) => o.EditorProperties = v);
        public static readonly DirectProperty<PropertyGridRow, BaseEditorProperties?> ActualEditorPropertiesProperty = AvaloniaProperty.RegisterDirect<PropertyGridRow, BaseEditorProperties?>("ActualEditorProperties",
            o => o.ActualEditorProperties);
        public static readonly StyledProperty<IDataTemplate?> RowTemplateProperty =
            AvaloniaProperty.Register<PropertyGridRow, IDataTemplate?>("RowTemplate");
        public static readonly StyledProperty<IDataTemplate?> CellTemplateProperty =
            AvaloniaProperty.Register<PropertyGridRow, IDataTemplate?>("CellTemplate");
        public static readonly StyledProperty<bool?> AllowEditingProperty =
            AvaloniaProperty.Register<PropertyGridRow, bool?>("AllowEditing");
        public static readonly StyledProperty<bool?> AllowImmediateEditorValuePostingProperty =
            AvaloniaProperty.Register<PropertyGridRow, bool?>("AllowImmediateEditorValuePosting");
        public static readonly StyledProperty<bool> ReadOnlyProperty =
            AvaloniaProperty.Register<PropertyGridRow, bool>("ReadOnly", false);

        static PropertyGridRow() {
            // The class handlers route each property change to an instance method, so any setter
            // (binding, style or code) triggers the same refresh logic.
            RowValueProperty.Changed.AddClassHandler<PropertyGridRow>((x, e) => x.OnRowValueChanged(e.OldValue));
            FieldNameProperty.Changed.AddClassHandler<PropertyGridRow>((x, e) => x.OnFieldNameChanged());
            EditorPropertiesProperty.Changed.AddClassHandler<PropertyGridRow>((x, e) => x.OnEditorPropertiesChanged((BaseEditorProperties)e.OldValue));
            RowTemplateProperty.Changed.AddClassHandler<PropertyGridRow>((x, e) => x.OnRowTemplateChanged());
            AllowEditingProperty.Changed.AddClassHandler<PropertyGridRow>((x, e) => x.OnAllowEditingChanged());
        }

        ObservableCollection<PropertyGridRow>? rows;
        string? fieldName;
        object? rowValue;
        /// <summary>
        /// Non-null only while PropertyDescriptor is a MultiObjectPropertyDescriptor; it then holds
        /// one value per selected object and replaces RowValue as the children's DataObject.
        /// </summary>
        List<object?>? rowValues;
        bool hasChildren;
        BaseEditorProperties? editorProperties;
        BaseEditorProperties? actualEditorProperties;
        /// <summary>
        /// While locked, Rows_CollectionChanged ignores collection events, so internal clears and
        /// rebuilds are not reported to the parent as user edits.
        /// </summary>
        readonly Locker rowsCollectionLocker = new Locker();
        /// <summary>
        /// While locked, OnRowValueChanged returns immediately; UpdateData(true) uses this and
        /// refreshes child rows itself afterwards.
        /// </summary>
        readonly Locker updateRowValueLocker = new Locker();
        /// <summary>
        /// Filled by LoadRowsIfNeeded and exposed to editing code through
        /// IPropertyGridEditableNode.PropertyDescriptors; null until the children are first loaded.
        /// </summary>
        IEnumerable<PropertyDescriptor?>? cachedPropertyDescriptors;
        readonly PropertyChangedHandler propertyChangedHandler;
        /// <summary>
        /// Reset by ClearRowsIfNeeded, so the next expand regenerates the children.
        /// </summary>
        bool areChildrenLoaded;
        /// <summary>
        /// Computed once from PropertyDescriptor on first access and then cached; it is not
        /// recomputed if the descriptor changes.
        /// </summary>
        ReadOnlyCollection<ValidationAttribute> validationAttributes;
        internal event EventHandler DataUpdated;

        public PropertyGridRow() {
            // The handler calls back here with a property name when the bound value reports a
            // property change or an error change.
            this.propertyChangedHandler = new PropertyChangedHandler(OnDataObjectPropertyChanged, OnDataObjectErrorsChanged);
        }

        public string? FieldName {
            get => fieldName;
            set => SetAndRaise(FieldNameProperty, ref fieldName, value);
        }
        public object? RowValue {
            get => rowValue;
            private set => SetAndRaise(RowValueProperty, ref rowValue, value);
        }
        public bool HasChildren {
            get => hasChildren;
            private set => SetAndRaise(HasChildrenProperty, ref hasChildren, value);
        }
        public BaseEditorProperties? EditorProperties {
            get => editorProperties;
            set => SetAndRaise(EditorPropertiesProperty, ref editorProperties, value);
        }
        public BaseEditorProperties? ActualEditorProperties {
            get => actualEditorProperties;
            private set => SetAndRaise(ActualEditorPropertiesProperty, ref actualEditorProperties, value);
        }
        public IDataTemplate? RowTemplate {
            get => GetValue(RowTemplateProperty);
            set => SetValue(RowTemplateProperty, value);
        }
        public IDataTemplate? CellTemplate {
            get => GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }
        public bool? AllowEditing {
            get => GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }
        public bool? AllowImmediateEditorValuePosting {
            get => GetValue(AllowImmediateEditorValuePostingProperty);
            set => SetValue(AllowImmediateEditorValuePostingProperty, value);
        }
        public bool ReadOnly {
            get => GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }
        /// <summary>
        /// Resolves as row setting, then grid setting; it stays null when both are unset.
        /// </summary>
        internal bool? ActualImmediateEditorPosting => AllowImmediateEditorValuePosting ?? PropertyGrid?.AllowImmediateEditorValuePosting;

        [Content]
        public ObservableCollection<PropertyGridRow> Rows {
            // Created on first access with add and remove callbacks, so rows declared as content
            // are wired to this row as soon as they are added.
            get {
                if (rows == null)
                    this.rows = new PropertyGridItemsCollection<PropertyGridRow>(OnRowAdded, OnRowRemoved);
                return rows;
            }
        }
        protected internal override IEnumerable<PropertyGridRowBase> RowsCore => Rows;
        /// <summary>
        /// From the base class's view a PropertyGridRow yields only itself as a child row; its
        /// nested rows are reached through RowsCore.
        /// </summary>
        protected internal override IEnumerable<PropertyGridRow> ChildRows => new[] { this };
        internal PropertyDescriptor? PropertyDescriptor { get; private set; }
        internal IPropertyGridRowsOwner? ParentRow { get; private set; }
        internal TypeConverter? Converter => PropertyDescriptor?.Converter;
        /// <summary>
        /// A row with no descriptor, such as one not yet assigned, is always treated as read-only.
        /// </summary>
        internal bool ActualReadOnly {
            get { return ReadOnly || PropertyDescriptor == null || PropertyDescriptor.IsReadOnly; }
        }
        public override string? ActualCaption => base.ActualCaption ?? FieldName;
        /// <summary>
        /// Resolves as row setting, then grid setting, then false when neither is set.
        /// </summary>
        internal bool ActualAllowEditing => AllowEditing ?? PropertyGrid?.AllowEditing ?? false;
        internal bool IsTextEditable => Converter != null && Converter.CanConvertFrom(typeof(string));
        internal bool SupportChildProperties => Converter?.GetPropertiesSupported() ?? false;
        public ReadOnlyCollection<ValidationAttribute> ValidationAttributes {
            get {
                return validationAttributes ?? (validationAttributes = DataValidationHelper.GetValidationAttributes(PropertyDescriptor));
            }
        }
        /// <summary>
        /// Dereferences ParentRow without a null check, so it is only usable after AssignData has
        /// set the parent.
        /// </summary>
        ITypeDescriptorContext DescriptorContext => PropertyGridControl.GetDescriptorContext(ParentRow.DataObject, PropertyDescriptor);

        /// <summary>
        /// Children read their values from the list of per-object values in multi-selection mode,
        /// otherwise from this row's single value.
        /// </summary>
        object IPropertyGridRowsOwner.DataObject => rowValues ?? RowValue;
        IEnumerable<PropertyGridRow?> IPropertyGridRowsOwner.ChildRows => Rows;
        /// <summary>
        /// Builds a dotted path by walking up the parents; for example, parent path "Address" and
        /// field "City" give "Address.City". An empty parent path yields just FieldName.
        /// </summary>
        public string FullPropertyPath {
            get {
                if (this.ParentRow is PropertyGridRow row) {
                    string parentPath = row.FullPropertyPath;
                    if(!string.IsNullOrEmpty(parentPath))
                        return parentPath + "." + FieldName;
                }
                return FieldName;
            }
        }

        /// <summary>
        /// The row adds nothing of its own and passes nested collection changes up the chain
        /// unchanged.
        /// </summary>
        void IPropertyGridRowsOwner.OnRowsCollectionChanged(NotifyCollectionChangedEventArgs e, IPropertyGridRowsOwner parentRow, bool updateRowData) {
            ParentRow?.OnRowsCollectionChanged(e, parentRow, updateRowData);
        }
        void IPropertyGridRowsOwner.UpdateRow(PropertyGridRow row) {
            RowsGenerator.UpdateRows(new[] { row }, this.PropertyGrid, this);
        }

        object IPropertyGridEditableNode.DataObject => rowValues ?? RowValue;
        IPropertyGridEditableNode IPropertyGridEditableNode.ParentNode => (IPropertyGridEditableNode)ParentRow;
        string IPropertyGridEditableNode.Name => FieldName;
        /// <summary>
        /// Values that implement INotifyPropertyChanged are skipped here; other values get child
        /// rows refreshed by name on request.
        /// </summary>
        void IPropertyGridEditableNode.ProcessNotificationIfNeeded(string propertyName) {
            if (RowValue is INotifyPropertyChanged)
                return;
            OnDataObjectPropertyChanged(propertyName);
        }
        void IPropertyGridEditableNode.UpdateData(object value) {
        }

        IEnumerable<PropertyDescriptor?> IPropertyGridEditableNode.PropertyDescriptors => cachedPropertyDescriptors;

        /// <summary>
        /// An empty or null name refreshes every child row; otherwise only the row whose FieldName
        /// matches is refreshed.
        /// </summary>
        private void OnDataObjectPropertyChanged(string propertyName) {
            foreach (var row in Rows) {
                if (string.IsNullOrEmpty(propertyName) || row.FieldName == propertyName)
                    row.UpdateData();
            }
        }
        /// <summary>
        /// Only child rows that currently have a PropertyGridRowControl refresh their editor error
        /// display.
        /// </summary>
        private void OnDataObjectErrorsChanged(string? propertyName) {
            foreach (var row in Rows) {
                if (string.IsNullOrEmpty(propertyName) || row.FieldName == propertyName)
                    (this.PropertyGrid?.GetRowControl(row) as PropertyGridRowControl)?.UpdateEditorError();
            }
        }
        /// <summary>
        /// A caption set beforehand is kept. The descriptor and parent are stored before the editor
        /// properties and data are computed, because both of those read them.
        /// </summary>
        protected internal void AssignData(PropertyDescriptor propertyDescriptor, IPropertyGridRowsOwner parentRow) {
            if (string.IsNullOrEmpty(this.Caption))
                this.Caption = GetCaption(propertyDescriptor);
            this.PropertyDescriptor = propertyDescriptor;
            this.ParentRow = parentRow;

            UpdateActualEditorProperties();
            UpdateData();
        }
        /// <summary>
        /// Prefers DisplayAttribute's Name, then its ShortName, and falls back to the descriptor's
        /// DisplayName.
        /// </summary>
        string? GetCaption(PropertyDescriptor? propertyDescriptor) {
            if (propertyDescriptor == null)
                return null;
            var displayAttribute = propertyDescriptor.Attributes.OfType<DisplayAttribute>().FirstOrDefault();
            if (displayAttribute != null) {
                return displayAttribute.GetName() ?? displayAttribute.GetShortName();
            }
            return propertyDescriptor.DisplayName;
        }
        /// <summary>
        /// Null values display as an empty string. A specialised converter formats the value unless
        /// the row uses a standard-values combo box; in every other case the supplied display text
        /// is returned unchanged.
        /// </summary>
        internal string GetDisplayText(object? value, string? displayText) {
            if (value == null)
                return String.Empty;
            if (Converter != null && Converter.GetType() != typeof(TypeConverter) && !IsStandardValuesSupported()) {
                return Converter.ConvertToString(DescriptorContext, value);
            }
            return displayText;
        }
        /// <summary>
        /// True only for a non-enum converter with a live parent object, no explicit
        /// EditorProperties and a derived ComboBoxEditorProperties, and only when the converter
        /// itself reports standard values.
        /// </summary>
        bool IsStandardValuesSupported() {
            if (Converter == null || Converter.GetType() == typeof(EnumConverter) || ParentRow.DataObject == null)
                return false;
            if (EditorProperties != null || ActualEditorProperties is not ComboBoxEditorProperties)
                return false;
            return Converter.GetStandardValuesSupported(DescriptorContext);

        }
        /// <summary>
        /// A non-null editor value is first looked up in the standard-values cache of the current
        /// editor. If there is no match, or the value is null, the grid converts it.
        /// </summary>
        internal object? ConvertEditorValue(object? value) {
            if (value != null) {
                Dictionary<object, object?>? standardValues = EditorsHelper.GetStandardValuesCache(ActualEditorProperties);
                if (standardValues != null && standardValues.TryGetValue(value, out object? convertedValue))
                    return convertedValue;
            }
            return this.PropertyGrid.GetConvertedValue(((IPropertyGridEditableNode)this).ParentNode, FieldName, value);
        }
        /// <summary>
        /// Writes go through the grid, keyed by the parent node and field name, rather than
        /// straight to the descriptor.
        /// </summary>
        internal void SetValue(object? value) {
            this.PropertyGrid?.SetCellValue(((IPropertyGridEditableNode)this).ParentNode!, FieldName!, value, this);
        }
        /// <summary>
        /// With forceUpdateChildRows, RowValue is updated under the lock, so OnRowValueChanged
        /// neither clears rows nor rebinds the change handler. The child rows are then refreshed
        /// directly.
        /// </summary>
        internal void UpdateData(bool forceUpdateChildRows = false) {
            if (forceUpdateChildRows) {
                updateRowValueLocker.DoLockedAction(UpdateDataCore);
                UpdateChildRows();
            } else
                UpdateDataCore();
        }
        void UpdateDataCore() {
            // For a multi-selection, RowValue is the common value, or null if any value differs;
            // for example, values 5, 5, 7 give null and 5, 5, 5 give 5. The method reads element
            // 0, so GetAllValues must return at least one value.
            if (PropertyDescriptor is MultiObjectPropertyDescriptor multiPropertyDescriptor) {
                this.rowValues = multiPropertyDescriptor.GetAllValues(ParentRow.DataObject);
                object? firstElement = this.rowValues[0];
                for (int i = 1; i < this.rowValues.Count; i++) {
                    if (!Equals(firstElement, this.rowValues[i])) {
                        firstElement = null;
                        break;
                    }
                }
                this.RowValue = firstElement;
                if (IsAutoGenerated)
                    this.HasChildren = SupportChildProperties && rowValues.All(x => x != null);
            } else {
                this.rowValues = null;
                this.RowValue = PropertyDescriptor?.GetValue(ParentRow.DataObject);
                if(IsAutoGenerated)
                    this.HasChildren = SupportChildProperties && RowValue != null;
            }
            // Raised after every refresh, even when the value did not change.
            DataUpdated?.Invoke(this, EventArgs.Empty);
        }
        void UpdateActualEditorProperties() {
            ActualEditorProperties = GetActualEditorProperties();
        }
        /// <summary>
        /// Explicit EditorProperties always win. Otherwise the editor is chosen from the property
        /// type, and the converter is passed only when the parent has a data object. The context is
        /// supplied lazily through a delegate.
        /// </summary>
        BaseEditorProperties? GetActualEditorProperties() {
            if (PropertyDescriptor == null || EditorProperties != null)
                return EditorProperties;
            return EditorsHelper.GetActualEditorProperties(PropertyDescriptor.PropertyType, ParentRow?.DataObject != null ? Converter : null, () => DescriptorContext);
        }
        /// <summary>
        /// When the row edits through a standard-values combo box, the editor receives the
        /// converter's string form of the value; otherwise it receives the raw value.
        /// </summary>
        internal object? GetEditorValue() {
            if (RowValue != null) {
                if (ParentRow?.DataObject != null && PropertyDescriptor != null && IsStandardValuesSupported()) {
                    var context = PropertyGridControl.GetDescriptorContext(ParentRow.DataObject, PropertyDescriptor);
                    return Converter.ConvertToString(context, RowValue);
                }
            }
            return RowValue;
        }
        /// <summary>
        /// Does nothing for rows without children or rows not attached to a grid. The grid is told
        /// about newly populated rows only when LoadRowsIfNeeded reports that it rebuilt them.
        /// </summary>
        protected override void OnIsExpandedChanged() {
            if (HasChildren && PropertyGrid != null) {
                if (LoadRowsIfNeeded(false))
                    PropertyGrid.OnChildRowsPopulated(this);
                PropertyGrid.UpdateRowData();
            }
        }
        protected internal override int GetInnerRowsLevel(int level) {
            return level + 1;
        }
        protected internal override PropertyGridRowDataBase CreateRowData() {
            return new PropertyGridRowData(this);
        }
        /// <summary>
        /// Declared rows derive HasChildren from their own collection; changes made by internal
        /// rebuilds are filtered out by the locker.
        /// </summary>
        protected override void Rows_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            if (rowsCollectionLocker.IsLocked)
                return;
            if (!IsAutoGenerated)
                this.HasChildren = Rows.Count > 0;
            ParentRow?.OnRowsCollectionChanged(e, this, true);
        }
        internal bool LoadRowsIfNeeded(bool forceUpdate) {
            if (!IsExpanded && IsAutoGenerated)
                return false;
            if (!areChildrenLoaded || forceUpdate) {
                if (rowValues != null) {
                    this.cachedPropertyDescriptors = RowsGenerator.GetPropertyDescriptors(rowValues, Converter);
                } else {
                    this.cachedPropertyDescriptors = RowsGenerator.GetObjectPropertyDescriptors(RowValue, Converter);
                }
                // Without a descriptor the flag stays false, so the children are generated again
                // on the next call.
                this.areChildrenLoaded = PropertyDescriptor != null;
                if (IsAutoGenerated) {
                    var rows = RowsGenerator.CreateRows(cachedPropertyDescriptors, this);
                    rowsCollectionLocker.DoLockedAction(() => {
                        Rows.Clear();
                        Rows.AddRange(rows);
                    });
                    return true;
                } else {
                    RowsGenerator.UpdateRows(Rows, this.PropertyGrid, this);
                }
            }
            return false;
        }
        /// <summary>
        /// Stale children are cleared before the change handler is rebound to the new value. Child
        /// refresh is skipped while the grid is switching its selected object.
        /// </summary>
        void OnRowValueChanged(object? oldValue) {
            if (updateRowValueLocker.IsLocked)
                return;
            if (IsAutoGenerated) {
                ClearRowsIfNeeded(oldValue);
            }
            propertyChangedHandler.SetDataObjects(new[] { RowValue });
            if (this.PropertyGrid?.IsSelectedObjectChanging ?? false)
                return;
            UpdateChildRows();
        }
        void UpdateChildRows() {
            foreach (var row in Rows)
                row.UpdateData();
        }
        void OnFieldNameChanged() {
            ParentRow?.UpdateRow(this);
            UpdateActualEditorProperties();
            UpdateData();
        }
        void OnEditorPropertiesChanged(BaseEditorProperties? oldEditorProperties) {
            if (oldEditorProperties != null)
                LogicalChildren.Remove(oldEditorProperties);
            if (EditorProperties != null)
                LogicalChildren.Add(EditorProperties);
            UpdateActualEditorProperties();
        }
        void OnRowTemplateChanged() {
            this.PropertyGrid?.OnRowTemplateChanged(this);
        }
        void OnAllowEditingChanged() {
            this.PropertyGrid?.OnAllowEditingChanged();
        }
        /// <summary>
        /// Children are kept only when the old and new values are non-null, of the same type and
        /// not ICustomTypeDescriptor, because the property set then cannot differ. Otherwise an
        /// expanded row regenerates its children and collapses if none result.
        /// </summary>
        void ClearRowsIfNeeded(object? oldValue) {
            if(Rows.Count == 0)
                return;
            if (RowValue == null || oldValue == null || this.RowValue.GetType() != oldValue.GetType() || RowValue is ICustomTypeDescriptor) {
                this.PropertyGrid?.OnChildRowsRemoved(this);
                rowsCollectionLocker.DoLockedAction(() =>
                    Rows.Clear());
                areChildrenLoaded = false;
                if (IsExpanded) {
                    OnIsExpandedChanged();
                    if (Rows.Count == 0)
                        IsExpanded = false;
                }
            }
        }
        /// <summary>
        /// Returns null when the row is not attached to a grid.
        /// </summary>
        protected internal ValidationInfo GetDataError() {
            return this.PropertyGrid?.GetDataError(this, this.ParentRow, this.ValidationAttributes, this.FieldName, this.RowValue);
        }
        protected internal ValidationInfo ValidateEditor(object? editorValue) {
            return this.PropertyGrid?.ValidateEditor(this, this.FieldName, editorValue);
        }
        /// <summary>
        /// Requests to expand a row without children are ignored.
        /// </summary>
        protected internal override void ChangeExpanded(bool expanded) {
            if (HasChildren)
                IsExpanded = expanded;
        }
    }
}
