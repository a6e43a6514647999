/*
 * Declares the contracts and enums shared by the bar controls. They cover main-menu activation,
 * key-tip placement, and the internal interfaces through which navigable containers, their items,
 * container generators and popup holders are reached. An INavigatable exposes its items by index
 * and hands out its SelectionManager, KeyTipManager and NavigationBase. Each INavigationItem
 * reports its visibility, enabled and editing state and key-tip geometry, and accepts calls for
 * entering, leaving, keyboard clicks and key-tip execution. The remaining enums name drop
 * positions, preprocessing outcomes, drop-target and container kinds, rotation modes, holder
 * kinds, measure modes and toolbar element kinds.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Avalonia.Input;
using System.Collections.Generic;
using Avalonia.Controls;
using SkiaSharp;
using System;
using Avalonia.Controls.Chrome;
using Zenlavo.AvaloniaUI.Controls.Bars.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Base {
    public interface IMxMainMenu {
        bool IsActivated { get; }
        void Activate();
        void Deactivate();
        Control Control { get; }
    }
}

namespace Zenlavo.AvaloniaUI.Controls.Bars.Controls {
    /// <summary>
    /// Nine positions forming a three-by-three grid: rows top, middle and bottom, columns left,
    /// center and right. INavigationItem uses this type for both KeyTipAnchor and KeyTipAlignment.
    /// </summary>
    public enum KeyTipPosition {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        Center,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {

    /// <summary>
    /// The two lookups return Control?, so callers must handle an index or item that currently has
    /// no container. CreateContainer returns a non-null Control.
    /// </summary>
    public interface IContainerGenerator {
        public Control? ContainerFromIndex(int index);
        public Control? ContainerFromItem(object item);
        public IEnumerable<Control> Containers { get; }
        public Control CreateContainer(object item);
        public void ClearContainer(Control container);
    }

    public interface IBorderStateProvider {
        public bool CanHighlight();
        public bool CanPress();
    }

    public interface INavigationItem {
        bool IsSelected { get; set; }
        public INavigatable Navigatable { get; }
        public void OnLeave();
        public void OnEnter();
        bool SupportAutoOpen { get;  }
        /// <summary>
        /// For DropDownButtonItem this means: DropDown is opened. For GroupHeaderItem: HeaderItem is in the editing mode.
        /// </summary>
        bool IsEditing { get; }

        public bool IsVisible { get; }
        public bool IsEnabled { get; }

        public bool CanOpenDropdownOnEnterKey {  get; }
        /// <summary>
        /// AcceptValue reports a bool, while CancelValue returns nothing.
        /// </summary>
        public bool AcceptValue();
        public void CancelValue();

        public bool CanProcessKey(KeyEventArgs e);
        public void SetFocusable(bool focusable);

        void OnKeyboardClick();
        void OnKeyboardEnterKeyClick();
        public void Focus();

        #region KeyTips
        /// <summary>
        /// Bounds is read-only, but NavigationBounds has a setter, so other code can assign the
        /// rectangle used for navigation separately from the item's own bounds.
        /// </summary>
        Rect Bounds { get; }
        Rect NavigationBounds { get; set; }
        bool IsKeyTipVisible { get; set; }
        Rect KeyTipAreaBounds { get; }
        KeyTipPosition KeyTipAnchor { get;  }
        KeyTipPosition KeyTipAlignment { get;}
        string? KeyTip { get; set; }
        string? AccessKey { get; }
        KeyTipControl? KeyTipControl { get; set; }
        void OnExecuteByKeyTip();
        Point? TranslatePoint(Point pt, Visual relativeTo);
        #endregion
    }

    /// <summary>
    /// Right and Bottom are both defined as After, so all three names share the value 1. A switch
    /// cannot list them as separate case labels; only Before (0) is distinct.
    /// </summary>
    public enum DropTargetPosition {
        Before = 0,
        After = 1,
        // The same places named for a horizontal and a vertical list.
        Right = After,
        Bottom = After
    }    

    public enum EventPreProcessResult {
        None,
        Processed,
        ProcessedExit
    }

    public interface INavigatable {
        public int ItemCount { get;  }
        public int IndexOf(INavigationItem item);
        public INavigationItem GetItem(int index);
        SelectionManager SelectionManager { get; }
        KeyTipManager KeyTipManager { get; }
        NavigationBase Navigation { get; }
        public bool IsMainMenu { get; }
        public Avalonia.Input.KeyboardNavigationMode ContainerKeyboardNavigationMode { get;  }

        public Control Control { get; }
    }
    public enum ToolbarItemDropTargetType {
        None,
        Item,
        Toolbar,
        Menu
    }    
    public enum ToolbarItemContainerType {
        Toolbar,
        MainMenu,
        StatusBar,
        Menu
    }

    /// <summary>
    /// Rect is Location | Size (1 | 2 = 3), and the rotation bits 4 and 8 combine with either. For
    /// example, Location | RotateClockwice gives 5, so test members with a mask or HasFlag rather
    /// than with equality.
    /// </summary>
    [Flags]
    public enum MxRotateOperationMode {
        None = 0,
        Location = 1,
        Size = 2,
        Rect = 3,
        RotateClockwice = 4,
        RotateCounterClockwice = 8,
    }

    public enum ToolbarItemsHolderType {
        Toolbar,
        Menu,
        PageGroup,
        PageGroupHeader
    }
    public enum ToolbarMeasureMode { 
        Normal,
        Minimal
    }
    public enum ToolbarElementType {
        Glyph,
        Content,
        Shortcut,
        Editor,
        DropDownArrow,
    }
    public interface IToolbarActionItem
    {    
        bool IsEnabled { get;  }

        void Execute();
    }
    /// <summary>
    /// Unlike the public interfaces here, this one is internal, so only this assembly can implement
    /// or query it.
    /// </summary>
    internal interface IOpenedPopupsHolder {
        OpenedPopupsCollection OpenedPopups { get; }
    }
}
