/*
 * Turns docking commands such as close, pin, auto-hide, float, dock, window state and
 * document-group moves into checks and actions on DockManager for a given dock item. Per-item
 * commands are cached in a two-level dictionary keyed by item and then by command type. An item
 * must be passed to RegisterItem before GetOrCreateCommand returns anything for it. The shared
 * Commands object builds parameterised commands whose parameter may be a single item or a sequence
 * of items. CanExecuteCore and ExecuteCore dispatch each command type to a matching Can* check and
 * action method, and bulk closes run inside one DockManager update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public class DockManagerCommandService : DockManagerServiceBase
{
	/// <summary>
	/// Outer keys are the registered items. Each inner dictionary starts empty and is filled lazily
	/// by GetOrCreateCommand, and UnregisterItem drops all of an item's cached commands at once.
	/// </summary>
	private readonly Dictionary<DockItemBase, Dictionary<DockManagerCommandType, IDelegateCommand>> commands =
		new Dictionary<DockItemBase, Dictionary<DockManagerCommandType, IDelegateCommand>>();

	public DockManagerCommands Commands { get; }

	public DockManagerCommandService(DockManager dockManager)
		: base(dockManager)
	{
		Commands = new DockManagerCommands(CreateCommand);
	}

	public bool CanExecute(DockItemBase dockItem, DockManagerCommandType commandType)
	{
		// A null item is never executable, while the Execute overloads treat a null item as
		// handled and return true.
		if (dockItem == null)
		{
			return false;
		}
		return CanExecuteCore(dockItem, commandType);
	}

	/// <summary>
	/// Runs the action without consulting CanExecute; only the overload with raiseCanExecute checks
	/// first.
	/// </summary>
	public bool Execute(DockItemBase dockItem, DockManagerCommandType commandType)
	{
		if (dockItem == null)
		{
			return true;
		}
		return ExecuteCore(dockItem, commandType);
	}

	public bool Execute(DockItemBase dockItem, DockManagerCommandType commandType, bool raiseCanExecute)
	{
		if (dockItem == null)
		{
			return true;
		}
		// When raiseCanExecute is true, a disabled command returns false and the action is
		// skipped.
		if (raiseCanExecute && !CanExecute(dockItem, commandType))
		{
			return false;
		}
		return Execute(dockItem, commandType);
	}

	public void RegisterItem(DockItemBase item)
	{
		// Registering twice keeps the existing inner dictionary and its cached commands.
		if (!commands.TryGetValue(item, out var _))
		{
			var value = new Dictionary<DockManagerCommandType, IDelegateCommand>();
			commands[item] = value;
		}
	}

	public void UnregisterItem(DockItemBase item)
	{
		if (commands.ContainsKey(item))
		{
			commands.Remove(item);
		}
	}

	/// <summary>
	/// Returns null for an unregistered item. For a registered one, the command is created on first
	/// request and cached, so later calls get the same instance.
	/// </summary>
	public ICommand GetOrCreateCommand(DockItemBase item, DockManagerCommandType commandType)
	{
		IDelegateCommand delegateCommand = null;
		Dictionary<DockManagerCommandType, IDelegateCommand> dictionary;
		if (commands.TryGetValue(item, out dictionary))
		{
			if (!dictionary.TryGetValue(commandType, out delegateCommand))
			{
				delegateCommand = CreateCommand(item, commandType);
				dictionary[commandType] = delegateCommand;
			}
			return delegateCommand;
		}
		return delegateCommand;
	}

	/// <summary>
	/// Raises CanExecuteChanged on every cached command of the item so bound controls query it
	/// again. Nothing happens for an unregistered item.
	/// </summary>
	public void UpdateCommand(DockItemBase item)
	{
		if (commands.TryGetValue(item, out var value))
		{
			value.ForEach(delegate(KeyValuePair<DockManagerCommandType, IDelegateCommand> x)
			{
				x.Value.NotifyCanExecuteChanged();
			});
		}
	}

	/// <summary>
	/// The closures capture the item and the command type. The bool returned by Execute is
	/// discarded.
	/// </summary>
	private IDelegateCommand CreateCommand(DockItemBase item, DockManagerCommandType commandType)
	{
		return new DelegateCommand(delegate
		{
			Execute(item, commandType);
		}, () => CanExecute(item, commandType));
	}

	/// <summary>
	/// The command parameter comes from the caller or binding and is resolved on each call by the
	/// object overloads below.
	/// </summary>
	private ICommand CreateCommand(DockManagerCommandType commandType)
	{
		return new DelegateCommand<object>(delegate(object x)
		{
			Execute(x, commandType);
		}, (object x) => CanExecute(x, commandType));
	}

	/// <summary>
	/// Parameters that are neither a dock item nor a sequence of them are ignored.
	/// </summary>
	private void Execute(object param, DockManagerCommandType commandType)
	{
		if (param is DockItemBase dockItem)
		{
			Execute(dockItem, commandType);
		}
		else if (param is IEnumerable<DockItemBase> items)
		{
			Execute(items, commandType);
		}
	}

	/// <summary>
	/// Close is the only command handled for a sequence of items; other types do nothing.
	/// </summary>
	private void Execute(IEnumerable<DockItemBase> items, DockManagerCommandType commandType)
	{
		if (commandType == DockManagerCommandType.Close)
		{
			Close(items);
		}
	}

	private bool CanExecute(object param, DockManagerCommandType commandType)
	{
		if (param is DockItemBase dockItem)
		{
			return CanExecute(dockItem, commandType);
		}
		if (param is IEnumerable<DockItemBase> items)
		{
			return CanExecute(items, commandType);
		}
		return false;
	}

	/// <summary>
	/// A sequence is closable when at least one item is, so an empty sequence gives false.
	/// </summary>
	private bool CanExecute(IEnumerable<DockItemBase> items, DockManagerCommandType commandType)
	{
		if (commandType == DockManagerCommandType.Close)
		{
			return items.Any((DockItemBase x) => CanExecuteCore(x, commandType));
		}
		return false;
	}

	private bool CanExecuteCore(DockItemBase item, DockManagerCommandType commandType)
	{
		// Command types not listed here fall through to true.
		return commandType switch
		{
			DockManagerCommandType.Close => CanClose(item),
			DockManagerCommandType.CloseAllButThis => CanCloseAllButThis(item),
			DockManagerCommandType.CloseAllTabs => CanCloseAllTabs(item),
			DockManagerCommandType.CloseAllDocuments => CanCloseAllDocuments(item),
			DockManagerCommandType.ToggleMaximize => CanToggleMaximize(item),
			DockManagerCommandType.Maximize => CanMaximize(item),
			DockManagerCommandType.Minimize => CanMinimize(item),
			DockManagerCommandType.Restore => CanRestore(item),
			DockManagerCommandType.ToggleAutoHide => CanToggleAutoHide(item),
			DockManagerCommandType.Pin => CanPin(item),
			DockManagerCommandType.Unpin => CanUnpin(item),
			DockManagerCommandType.Expand => CanExpand(item),
			DockManagerCommandType.Dock => CanDock(item),
			DockManagerCommandType.Float => CanFloat(item),
			DockManagerCommandType.FloatAll => CanFloatAll(item),
			DockManagerCommandType.NewHorizontalDocumentGroup => CanCreateNewDocumentGroup(item, isHorizontal: true),
			DockManagerCommandType.NewVerticalDocumentGroup => CanCreateNewDocumentGroup(item, isHorizontal: false),
			DockManagerCommandType.MoveToNextDocumentGroup => CanMoveToDocumentGroup(item, next: true),
			DockManagerCommandType.MoveToPreviousDocumentGroup => CanMoveToDocumentGroup(item, next: false),
			_ => true,
		};
	}

	private bool ExecuteCore(DockItemBase item, DockManagerCommandType commandType)
	{
		// Close returns the result of the close path. Every other known command returns true after
		// its action, and an unknown type throws.
		switch (commandType)
		{
		case DockManagerCommandType.ToggleAutoHide:
			ToggleAutoHide(item);
			break;
		case DockManagerCommandType.Pin:
			Pin(item);
			break;
		case DockManagerCommandType.Unpin:
			Unpin(item);
			break;
		case DockManagerCommandType.Close:
			return Close(item);
		case DockManagerCommandType.CloseAllButThis:
			CloseAllButThis(item);
			break;
		case DockManagerCommandType.CloseAllTabs:
			CloseAllTabs(item);
			break;
		case DockManagerCommandType.CloseAllDocuments:
			CloseAllDocuments(item);
			break;
		case DockManagerCommandType.Float:
			Float(item);
			break;
		case DockManagerCommandType.FloatAll:
			FloatAll(item);
			break;
		case DockManagerCommandType.Dock:
			Dock(item);
			break;
		case DockManagerCommandType.ToggleMaximize:
			ToggleMaximize(item);
			break;
		case DockManagerCommandType.Maximize:
			Maximize(item);
			break;
		case DockManagerCommandType.Minimize:
			Minimize(item);
			break;
		case DockManagerCommandType.Restore:
			Restore(item);
			break;
		case DockManagerCommandType.Expand:
			Expand(item);
			break;
		case DockManagerCommandType.NewHorizontalDocumentGroup:
			CreateNewDocumentGroup(item, isHorizontal: true);
			break;
		case DockManagerCommandType.NewVerticalDocumentGroup:
			CreateNewDocumentGroup(item, isHorizontal: false);
			break;
		case DockManagerCommandType.MoveToNextDocumentGroup:
			MoveToDocumentGroup(item, next: true);
			break;
		case DockManagerCommandType.MoveToPreviousDocumentGroup:
			MoveToDocumentGroup(item, next: false);
			break;
		default:
			throw new ArgumentOutOfRangeException(nameof(commandType));
		}
		return true;
	}

	private bool CanClose(DockItemBase item)
	{
		// Unless CloseOnlyActivePane is set, a tab in a non-document tabbed group stands for its
		// whole group. For example, closing one tool tab in a group of three checks all three.
		if (item.DockParent is TabbedGroup && !(item.DockParent is DocumentGroup) && !DockManager.CloseOnlyActivePane)
		{
			item = item.DockParent;
		}
		if (item is DockGroup dockGroup)
		{
			// A group is closable only if every nested pane allows closing. A pane with no
			// CloseCommand counts as closable, and a group with no panes passes because All is
			// true on an empty set.
			return dockGroup.GetNestedItems<DockPane>().All((DockPane x) => x.AllowClose && (x.CloseCommand?.CanExecute(x.CloseCommandParameter) ?? true));
		}
		// Items that are neither groups nor panes are treated as closable.
		if (!(item is DockPane dockPane))
		{
			return true;
		}
		if (dockPane.AllowClose)
		{
			return dockPane.CloseCommand?.CanExecute(dockPane.CloseCommandParameter) ?? true;
		}
		return false;
	}

	private bool CanCloseAllButThis(DockItemBase item)
	{
		if (item.IsInDocumentHost())
		{
			DockGroup documentHostRoot = item.GetDocumentHostRoot();
			// True when at least one other pane anywhere under the document host root can be
			// closed.
			if (documentHostRoot != null && (from x in documentHostRoot.GetNestedItems<DockPane>()
				where x != item
				select x).Any(CanClose))
			{
				return true;
			}
		}
		return false;
	}

	private bool CanToggleMaximize(DockItemBase item)
	{
		if (!CanMaximize(item))
		{
			// The toggle also stays enabled when the floating window is already maximized and can
			// be restored.
			return (item.GetRoot() as FloatGroup)?.WindowState == WindowState.Maximized && CanRestore(item);
		}
		return true;
	}

	private bool CanMaximize(DockItemBase item)
	{
		// Needs a floating root item whose window is not maximized yet, and every pane in that
		// window must allow maximizing.
		if (IsFloatingRootItem(item) && item.GetRoot() is FloatGroup floatGroup && floatGroup.WindowState != WindowState.Maximized)
		{
			return floatGroup.GetNestedItems<DockPane>().All((DockPane x) => x.AllowMaximize);
		}
		return false;
	}

	private bool CanMinimize(DockItemBase item)
	{
		if (IsFloatingRootItem(item) && item.GetRoot() is FloatGroup floatGroup && floatGroup.WindowState != WindowState.Minimized)
		{
			return floatGroup.GetNestedItems<DockPane>().All((DockPane x) => x.AllowMinimize);
		}
		return false;
	}

	private bool CanRestore(DockItemBase item)
	{
		if (IsFloatingRootItem(item) && item.GetRoot() is FloatGroup floatGroup)
		{
			// Restore applies to a floating window in any state other than Normal.
			return floatGroup.WindowState != WindowState.Normal;
		}
		return false;
	}

	private bool CanToggleAutoHide(DockItemBase item)
	{
		// An auto-hidden item can always be toggled back, because it can be pinned. Otherwise the
		// toggle follows the unpin rules.
		if (!item.IsAutoHidden())
		{
			return CanUnpin(item);
		}
		return true;
	}

	private bool CanPin(DockItemBase item)
	{
		return item.IsAutoHidden();
	}

	private bool CanUnpin(DockItemBase item)
	{
		// Unpinning is refused for non-panes, panes that disallow auto-hide, document panes, and
		// panes already auto-hidden or floating.
		if (!(item is DockPane dockPane) || !dockPane.AllowAutoHide || dockPane is DocumentPane || dockPane.IsAutoHidden() || dockPane.IsFloating())
		{
			return false;
		}
		// Without AutoHideOnlyActivePane the whole tabbed group is hidden together, so every pane
		// in it must allow auto-hide.
		if (dockPane.DockParent is TabbedGroup tabbedGroup && !DockManager.AutoHideOnlyActivePane)
		{
			return tabbedGroup.GetNestedItems<DockPane>().All((DockPane x) => x.AllowAutoHide);
		}
		return true;
	}

	private bool CanExpand(DockItemBase item)
	{
		return item.IsAutoHidden();
	}

	private bool CanDock(DockItemBase item)
	{
		// Docking applies to items that are auto-hidden or floating.
		if (!item.IsAutoHidden())
		{
			return item.IsFloating();
		}
		return true;
	}

	private bool CanFloat(DockItemBase item)
	{
		return DockOperationHelper.CanFloat(item);
	}

	private bool CanCreateNewDocumentGroup(DockItemBase item, bool isHorizontal)
	{
		// The parent needs at least two visible items so that one still remains after the move.
		// When the parent is the document host root itself, a split is always allowed.
		if (item.IsInDocumentHost() && item.DockParent.VisibleItems.Count > 1)
		{
			DockGroup documentHostRoot = item.GetDocumentHostRoot();
			if (documentHostRoot == item.DockParent)
			{
				return true;
			}
			// Otherwise the split is allowed when no visible panes exist outside the current
			// parent, when AllowFreeDocumentLayout is set, or when the root's orientation matches
			// the split. A horizontal group needs a Vertical root and a vertical group needs a
			// Horizontal root.
			if (!(from x in documentHostRoot.GetNestedItems<DockPane>().Except(item.DockParent.Items)
				where x.ActualIsVisible
				select x).Any() || (documentHostRoot.Orientation == (isHorizontal ? Orientation.Vertical : Orientation.Horizontal) || DockManager.AllowFreeDocumentLayout))
			{
				return true;
			}
		}
		return false;
	}

	private bool CanMoveToDocumentGroup(DockItemBase item, bool next)
	{
		if (item.IsInDocumentHost())
		{
			DockGroup documentHostRoot = item.GetDocumentHostRoot();
			if (documentHostRoot != null && documentHostRoot != item.DockParent)
			{
				IEnumerable<DocumentGroup> source = documentHostRoot.GetNestedVisibleItems<DocumentGroup>();
				// With visible groups A, B, C and the parent B, "next" gives B, C after SkipWhile,
				// then C after Skip(1), so it is true; "previous" gives A. With the parent A,
				// "previous" is empty and the result is false.
				return (next ? source.SkipWhile((DocumentGroup x) => x != item.DockParent).Skip(1) : source.TakeWhile((DocumentGroup x) => x != item.DockParent)).Any();
			}
		}
		return false;
	}

	private void ToggleAutoHide(DockItemBase item)
	{
		if (item.IsAutoHidden())
		{
			Pin(item);
		}
		else
		{
			Unpin(item);
		}
	}

	private void Pin(DockItemBase item)
	{
		// Without AutoHideOnlyActivePane, pinning docks the whole auto-hide group rather than only
		// the one pane.
		if (item.DockParent is AutoHideGroup && !DockManager.AutoHideOnlyActivePane)
		{
			item = item.DockParent;
		}
		DockManager.Dock(item);
	}

	private void Unpin(DockItemBase item)
	{
		// Mirrors Pin: without AutoHideOnlyActivePane, the pane's whole tabbed group is
		// auto-hidden.
		if (item.DockParent is TabbedGroup && !DockManager.AutoHideOnlyActivePane)
		{
			item = item.DockParent;
		}
		DockManager.AutoHide(item);
	}

	private bool Close(DockItemBase item)
	{
		// Applies the same redirect to the whole tabbed group as CanClose, so the check and the
		// action act on the same item.
		if (item.DockParent is TabbedGroup && !(item.DockParent is DocumentGroup) && !DockManager.CloseOnlyActivePane)
		{
			item = item.DockParent;
		}
		if (item is DockPane dockPane)
		{
			// A pane that has a CloseCommand is closed only by that command. It returns true
			// without calling DockManager.Close, and a pane without one falls through to
			// DockManager.Close.
			if (dockPane.CloseCommand != null)
			{
				dockPane.CloseCommand.Execute(dockPane.CloseCommandParameter);
				return true;
			}
		}
		else if (item is DockGroup dockGroup)
		{
			// For a group, each nested pane's CloseCommand runs first, and then DockManager.Close
			// closes the group itself.
			dockGroup.GetNestedItems<DockPane>().ForEach(delegate(DockPane x)
			{
				x.CloseCommand?.Execute(x.CloseCommandParameter);
			});
		}
		return DockManager.Close(item);
	}

	private void CloseAllButThis(DockItemBase item)
	{
		if (!item.IsInDocumentHost())
		{
			return;
		}
		DockGroup documentHostRoot = item.GetDocumentHostRoot();
		if (documentHostRoot != null)
		{
			// ToList fixes the set of panes before any of them is closed and the layout tree
			// changes.
			IEnumerable<DockPane> items = (from x in documentHostRoot.GetNestedItems<DockPane>()
				where x != item && CanClose(x)
				select x).ToList();
			Close(items);
		}
	}

	private void Float(DockItemBase item)
	{
		DockManager.Float(item);
	}

	private void Dock(DockItemBase item)
	{
		DockManager.Dock(item);
	}

	private void ToggleMaximize(DockItemBase item)
	{
		(item.GetRoot() as FloatGroup)?.ToggleWindowState();
	}

	private void Maximize(DockItemBase item)
	{
		if (item.GetRoot() is FloatGroup floatGroup)
		{
			floatGroup.WindowState = WindowState.Maximized;
		}
	}

	private void Minimize(DockItemBase item)
	{
		if (item.GetRoot() is FloatGroup floatGroup)
		{
			floatGroup.WindowState = WindowState.Minimized;
		}
	}

	private void Restore(DockItemBase item)
	{
		if (item.GetRoot() is FloatGroup floatGroup)
		{
			floatGroup.WindowState = WindowState.Normal;
		}
	}

	private void Expand(DockItemBase item)
	{
		if (item is DockPane dockPane)
		{
			DockManager.ExpandAutoHidePanel(dockPane);
		}
	}

	private void CreateNewDocumentGroup(DockItemBase item, bool isHorizontal)
	{
		// A horizontal group is docked with DockType.Bottom and a vertical one with DockType.Left,
		// relative to the item's current parent.
		if (item.IsInDocumentHost())
		{
			// A horizontal group is created with DockType.Bottom, and a vertical one with
			// DockType.Left.
			DockManager.DockAsDocumentHost(item, item.DockParent, isHorizontal ? DockType.Bottom : DockType.Left);
		}
	}

	private void MoveToDocumentGroup(DockItemBase item, bool next)
	{
		if (!item.IsInDocumentHost())
		{
			return;
		}
		DockGroup documentHostRoot = item.GetDocumentHostRoot();
		if (documentHostRoot != null && documentHostRoot != item.DockParent)
		{
			IEnumerable<DocumentGroup> nestedVisibleItems = documentHostRoot.GetNestedVisibleItems<DocumentGroup>();
			// The target is the first visible group after the parent or the last one before it,
			// using the same ordering as CanMoveToDocumentGroup.
			DocumentGroup documentGroup = next ? nestedVisibleItems.SkipWhile((DocumentGroup x) => x != item.DockParent).Skip(1).FirstOrDefault() : nestedVisibleItems.TakeWhile((DocumentGroup x) => x != item.DockParent).LastOrDefault();
			if (documentGroup != null)
			{
				// The item is docked into the chosen group with DockType.Fill.
				DockManager.Dock(item, documentGroup, DockType.Fill);
			}
		}
	}

	private bool IsFloatingRootItem(DockItemBase item)
	{
		if (!item.IsFloatingRoot())
		{
			// Also counts a tab whose non-document tabbed parent is the floating root, so window
			// commands work from any tab in that window.
			return item.DockParent is TabbedGroup && !(item.DockParent is DocumentGroup) && item.DockParent.IsFloatingRoot();
		}
		return true;
	}

	private bool CanCloseAllTabs(DockItemBase item)
	{
		if (item.IsInDocumentHost())
		{
			// Looks only at the direct pane items of each DocumentGroup known to the DockManager,
			// not at panes nested more deeply.
			return DockManager.GetItems().OfType<DocumentGroup>().Any((DocumentGroup x) => x.Items.OfType<DockPane>().Any(CanClose));
		}
		return false;
	}

	private void CloseAllTabs(DockItemBase item)
	{
		if (item.IsInDocumentHost())
		{
			List<DockPane> items = (from x in DockManager.GetItems().OfType<DocumentGroup>().SelectMany((DocumentGroup x) => x.Items.OfType<DockPane>())
				where CanClose(x)
				select x).ToList();
			Close(items);
		}
	}

	private bool CanFloatAll(DockItemBase item)
	{
		if (item.IsInDocumentHost() && !item.IsFloating())
		{
			DockItemBase dockItemBase = item;
			// The target is the item itself when it is a DocumentGroup, otherwise its parent if
			// that is one.
			if (!(dockItemBase is DocumentGroup documentGroup))
			{
				DockGroup dockParent = item.DockParent;
				documentGroup = dockParent as DocumentGroup;
			}
			if (documentGroup != null)
			{
				// Floating all needs more than one visible item in the group and at least one
				// visible pane that can float.
				if (documentGroup.VisibleItems.Count > 1)
				{
					return documentGroup.GetNestedVisibleItems<DockPane>().Any(CanFloat);
				}
				return false;
			}
		}
		return false;
	}

	private void FloatAll(DockItemBase item)
	{
		// Unlike CanFloatAll, this also requires GetDocumentHost to return a host. It does not
		// check whether the item is floating.
		if (!item.IsInDocumentHost() || item.GetDocumentHost() == null)
		{
			return;
		}
		DockItemBase dockItemBase = item;
		if (!(dockItemBase is DocumentGroup documentGroup))
		{
			DockGroup dockParent = item.DockParent;
			documentGroup = dockParent as DocumentGroup;
		}
		if (documentGroup != null)
		{
			DockManager.FloatAll(documentGroup);
		}
	}

	private bool CanCloseAllDocuments(DockItemBase item)
	{
		if (item.IsInDocumentHost())
		{
			return DockManager.GetItems().OfType<DocumentPane>().Any(CanClose);
		}
		return false;
	}

	private void CloseAllDocuments(DockItemBase item)
	{
		if (item.IsInDocumentHost())
		{
			// Every DocumentPane known to the DockManager that passes CanClose is collected before
			// closing, so later closes do not change the list being walked.
			List<DocumentPane> items = (from x in DockManager.GetItems().OfType<DocumentPane>()
				where CanClose(x)
				select x).ToList();
			Close(items);
		}
	}

	private void Close(IEnumerable<DockItemBase> items)
	{
		// All closes run inside a single update; the using block ends the update even if a close
		// throws. Each item goes through the single-item Close, so the tabbed-group redirect and
		// CloseCommand handling apply to every item.
		using (DockManager.BeginUpdate(true))
		{
			items.ForEach(delegate(DockItemBase x)
			{
				Close(x);
			});
		}
	}
}
