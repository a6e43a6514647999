/*
 * Contract for controlling a TreeList grid: data updates and refresh, node expansion, file export,
 * the search panel, focus, checked-node queries, selection and command notification.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Common.UI.Services.Interfaces
{
    public interface IGridUpdateService
    {
        void BeginDataUpdate();
        void EndDataUpdate();
        void RefreshData();

        void ExpandAllNodes();
        void CollapseAllNodes();

        void ExportToFile(string path);

        void UpdateData(Action action);

        void SwitchSearchPanelState();
        void ClearFocus();
        TreeListColumn GetFocusedColumn();

        List<TreeListNode> GetAllCheckedNodes();

        /// <summary>
        /// Takes plain data objects rather than TreeListNode values, plus a flag for hierarchical
        /// selection mode.
        /// </summary>
        void SelectAndCheckNodes(List<object> items, bool hierarchicalSelectionMode);

        void MoveSelectionOneElementBack<T>(List<T> items);

        void NotifyCommands(List<IRelayCommand> commandList);

        Func<TreeListNode, bool> HierarchyRule { get; set; }
    }
}
