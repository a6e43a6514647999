/*
 * Base view-model for every property grid row. It wraps one PropertyGridRowBase and mirrors its
 * caption. It routes each property change on the row to OnRowPropertyChanged, which subclasses
 * extend. CreateRowControl builds the row's visual through CreateRowControlCore and binds itself
 * as that visual's DataContext. RecycleKey groups rows whose controls are of the same type.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using ObservablePropertyAttribute = CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute;
using System;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public abstract partial class PropertyGridRowDataBase : ViewModelBase
    {
        [ObservableProperty]
        private string caption;

        [ObservableProperty]
        private bool isVisible;

        [ObservableProperty]
        private bool isFocused;

        [ObservableProperty]
        private int level;

        [ObservableProperty]
        private bool showSeparator;

        public PropertyGridControl PropertyGridControl => PropertyGridRow.PropertyGrid;
        public PropertyGridRowBase PropertyGridRow { get; }

        public PropertyGridRowDataBase(PropertyGridRowBase propertyGridRow)
        {
            PropertyGridRow = propertyGridRow;
            // The caption is filled in before subscribing, so the row starts with a value even if
            // no caption change ever comes.
            UpdateCaption();
            // This is a weak subscription, so the row's event does not keep this view-model alive.
            Avalonia.Utilities.WeakEventHandlerManager.Subscribe<Avalonia.AvaloniaObject, Avalonia.AvaloniaPropertyChangedEventArgs, PropertyGridRowDataBase>(propertyGridRow, nameof(propertyGridRow.PropertyChanged), this.PropertyGridRow_PropertyChanged);
        }

        private void PropertyGridRow_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            OnRowPropertyChanged(e);
        }

        protected virtual void OnRowPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            if (e.Property == PropertyGridRowBase.CaptionProperty)
                UpdateCaption();
        }

        protected void UpdateCaption()
        {
            // Reads ActualCaption rather than the raw caption property.
            Caption = PropertyGridRow.ActualCaption;
        }

        internal PropertyGridRowControlBase CreateRowControl()
        {
            var control = CreateRowControlCore();
            // Setting DataContext fires the control's data-context handling, which updates its
            // appearance and, for property rows, subscribes to the row.
            control.DataContext = this;
            return control;
        }

        protected abstract PropertyGridRowControlBase CreateRowControlCore();

        protected internal abstract object RecycleKey { get; }
    }
}
