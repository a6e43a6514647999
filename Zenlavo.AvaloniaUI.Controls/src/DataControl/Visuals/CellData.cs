/*
 * Holds the per-cell state that a CellControl exposes for binding: value, row object, column,
 * index and validation info. Each setter raises PropertyChanged only when the new value differs,
 * and value changes are also passed on to the owning CellControl.
 */
using System;
using System.ComponentModel;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using System.Runtime.CompilerServices;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class CellData : INotifyPropertyChanged {
        object value, row;
        ColumnBase column;
        /// <summary>
        /// Stays -1 until an index is assigned through the internal setter.
        /// </summary>
        int index = -1;
        ValidationInfo validationInfo;
        public CellData(CellControl cellControl) {
            this.CellControl = cellControl;
        }
        public object Value {
            get { return value; }
            set {
                // Object.Equals compares by value, so setting a boxed 5 over another boxed 5
                // returns early; null over null does too.
                if(Object.Equals(Value, value)) return;
                this.value = value;
                // The CellControl is told before PropertyChanged is raised, so it reacts to the
                // new value ahead of any bound listener.
                OnValueChanged();
                NotifyPropertyChanged(nameof(Value));
            }
        }
        public object Row {
            get { return row; }
            internal set {
                // Row is typed object, so == is a reference comparison: a different instance that
                // is equal by value still notifies.
                if(Row == value) return;
                row = value;
                NotifyPropertyChanged(nameof(Row));
            }
        }
        public ColumnBase Column {
            get { return column; }
            internal set {
                if(Column == value) return;
                column = value;
                NotifyPropertyChanged(nameof(Column));
            }
        }
        public int Index {
            get { return index; }
            internal set {
                if(index == value) return;
                index = value;
                NotifyPropertyChanged(nameof(Index));
            }
        }
        public ValidationInfo ValidationInfo {
            get { return validationInfo; }
            internal set {
                if(ValidationInfo == value) return;
                validationInfo = value;
                NotifyPropertyChanged(nameof(ValidationInfo));
            }
        }
        public DataControlBase DataControl {
            // Read through CellControl on every access rather than cached here.
            get { return CellControl.DataControl; }
        }
        protected CellControl CellControl { get; }

        protected virtual void OnValueChanged() {
            CellControl.OnValueChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Runs synchronously; with no handler attached, nothing happens.
        /// </summary>
        void NotifyPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
