/*
 * Holds the bindable state of one list view group row and raises PropertyChanged only for
 * properties whose value actually changes. Initialize copies expansion, level and value from a
 * GroupNode. It finds the group-by field by level in the list view's SortInfoCore and asks the
 * list view for the display text. All of this runs inside updateLocker, so IsLockUpdate is true
 * while those changes are raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using System.Runtime.CompilerServices;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.ListView.Data {
	public class ListViewGroupData : INotifyPropertyChanged {
		private string text;
		private bool isExpanded;
		private int level;
		private object groupValue;
		private string groupValueDisplayText;
		private string fieldName;
		public ListViewGroupData(ListViewGroupControl groupControl) {
			GroupControl = groupControl;
		}
		public ListViewGroupControl GroupControl { get; }

		public event PropertyChangedEventHandler? PropertyChanged;
		
		public string Text {
			get { return text; }
			set { SetField(ref text, value); }
		}
		public bool IsExpanded {
			get { return isExpanded; }
			set { SetField(ref isExpanded, value); }
		}
		public int Level {
			get { return level; }
			set { SetField(ref level, value); }
		}
		public object GroupValue {
			get { return groupValue; }
			set { SetField(ref groupValue, value); }
		}
		public string GroupValueDisplayText {
			get { return groupValueDisplayText; }
			set { SetField(ref groupValueDisplayText, value); }
		}
		public string FieldName {
			get { return fieldName; }
			set { SetField(ref fieldName, value); }
		}
		protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		/// <summary>
		/// Equality uses the default comparer for T; setting IsExpanded to true twice raises one
		/// event and the second call returns false.
		/// </summary>
		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null) {
			if (EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}
		/// <summary>
		/// Guards Initialize so listeners can tell its property changes apart through IsLockUpdate.
		/// </summary>
		Locker updateLocker = new Locker();
		int Index { get; set; }
		GroupNode GroupNode { get; set; }
		public void Initialize(ListViewControl listView, GroupNode groupNode, int index) {
			updateLocker.DoLockedAction(() => {
				GroupNode = groupNode;
				Index = index;
				IsExpanded = groupNode.IsExpanded;
				// Level is assigned before it serves as the SortInfoCore index on the next line.
				Level = groupNode.Level;
				DataGrid.IDataFieldInfo groupByFieldInfo = listView.SortInfoCore[Level];
				GroupValue = groupNode.GroupValue;
				FieldName = groupByFieldInfo.FieldName;
				// The list view builds the text from the group index, the group-by field info and
				// the raw group value.
				GroupValueDisplayText = listView.GetGroupValueDisplayText(index, groupByFieldInfo, groupNode.GroupValue);
			});
		}
		public bool IsLockUpdate => updateLocker.IsLocked;
	}
}
