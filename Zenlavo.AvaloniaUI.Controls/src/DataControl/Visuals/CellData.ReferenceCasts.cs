/*
 * Holds the state of one cell (value, row, column, index and validation info) and raises
 * PropertyChanged only when a setter gets a different value. Value alone compares with Equals and
 * first tells the owning CellControl through OnValueChanged. The other setters compare by
 * reference or integer and are internal.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class CellData : INotifyPropertyChanged {
        object value;
        object row;
        ColumnBase column;

        private ValidationInfo validationInfo;

        /// <summary>
        /// Starts at -1 until internal code assigns a position.
        /// </summary>
        private int index = -1;

        public CellData(CellControl cellControl) {
            CellControl = cellControl;
        }

        public object Value {
            get { return value; }
            set {
                // The static Equals also handles null on either side, so two boxed 5s count as
                // equal and raise nothing.
                if(Equals(Value, value))
                    return;
                this.value = value;
                // The CellControl reacts before PropertyChanged listeners see the new value.
                OnValueChanged();
                NotifyPropertyChanged(nameof(Value));
            }
        }

        public object Row {
            get { return row; }
            internal set {
                // Both sides are object, so this is a reference comparison.
                if(Row == value)
                    return;
                row = value;
                NotifyPropertyChanged(nameof(Row));
            }
        }
        public ColumnBase Column {
            get { return column; }
            internal set {
                if((object)Column == (object)value)
                    return;
                column = value;
                NotifyPropertyChanged(nameof(Column));
            }
        }

        public int Index {
            get {
                return index;
            }
            internal set {
                if(index == value)
                    return;
                index = value;
                NotifyPropertyChanged(nameof(Index));
            }
        }
        public ValidationInfo ValidationInfo {
            get {
                return validationInfo;
            }
            internal set {
                if((object)ValidationInfo == (object)value)
                    return;
                validationInfo = value;
                NotifyPropertyChanged(nameof(ValidationInfo));
            }
        }
        /// <summary>
        /// Read through the CellControl on every access, so it is never cached here.
        /// </summary>
        public DataControlBase DataControl { get { return CellControl.DataControl; }}
        protected CellControl CellControl { get; }

        /// <summary>
        /// An override that skips the base call leaves the CellControl unnotified.
        /// </summary>
        protected virtual void OnValueChanged() {
            CellControl.OnValueChanged();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
