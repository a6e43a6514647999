/*
 * Holds hyperlink settings that can be defined once and copied onto a HyperlinkEditor. Each
 * property reuses the identity of the editor's or TextBlock's property through AddOwner. Each is
 * listed as tracked and is copied across in AssignPropertiesToEditor. The object also acts as a
 * second source of navigation events: the editor forwards requests its own handlers left unhandled
 * here, so handlers attached to this object receive them.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class HyperlinkEditorProperties : BaseEditorProperties {
        public static readonly StyledProperty<bool> AllowAutoNavigateProperty = HyperlinkEditor.AllowAutoNavigateProperty.AddOwner<HyperlinkEditorProperties>();
        public static readonly StyledProperty<string> DisplayMemberProperty = HyperlinkEditor.DisplayMemberProperty.AddOwner<HyperlinkEditorProperties>();
        public static readonly StyledProperty<string> NavigationUrlFormatProperty = HyperlinkEditor.NavigationUrlFormatProperty.AddOwner<HyperlinkEditorProperties>();
        public static readonly StyledProperty<string> NavigationUrlMemberProperty = HyperlinkEditor.NavigationUrlMemberProperty.AddOwner<HyperlinkEditorProperties>();
        /// <summary>
        /// Uses the same CharacterEllipsis default as HyperlinkEditor, so copying an unset value
        /// keeps the editor's default behaviour.
        /// </summary>
        public static readonly StyledProperty<TextTrimming> TextTrimmingProperty = TextBlock.TextTrimmingProperty.AddOwner<HyperlinkEditorProperties>(new StyledPropertyMetadata<TextTrimming>(TextTrimming.CharacterEllipsis));
        public static readonly StyledProperty<TextWrapping> TextWrappingProperty = TextBlock.TextWrappingProperty.AddOwner<HyperlinkEditorProperties>();

        /// <summary>
        /// Adding a property here requires a registration, an entry in this list and a
        /// SetValueFromProperties line in AssignPropertiesToEditor; Text, NavigationUrl and Command
        /// are not in the set and stay per editor.
        /// </summary>
        private static IList<AvaloniaProperty> TrackedProperties { get; } = new List<AvaloniaProperty>() { 
            AllowAutoNavigateProperty,
            DisplayMemberProperty,
            NavigationUrlFormatProperty,
            NavigationUrlMemberProperty,
            TextTrimmingProperty, 
            TextWrappingProperty 
        };

        /// <summary>
        /// Uses the editor's routed event identity, so the args the editor forwards match the
        /// handlers registered here.
        /// </summary>
        public event EventHandler<HyperlinkEditorRequestNavigationEventArgs> RequestNavigation {
            add { AddHandler(HyperlinkEditor.RequestNavigationEvent, value); }
            remove { RemoveHandler(HyperlinkEditor.RequestNavigationEvent, value); }
        }
        public bool AllowAutoNavigate { get { return GetValue(AllowAutoNavigateProperty); } set { SetValue(AllowAutoNavigateProperty, value); } }
        public string DisplayMember { get { return GetValue(DisplayMemberProperty); } set { SetValue(DisplayMemberProperty, value); } }
        public string NavigationUrlFormat { get { return GetValue(NavigationUrlFormatProperty); } set { SetValue(NavigationUrlFormatProperty, value); } }
        public string NavigationUrlMember { get { return GetValue(NavigationUrlMemberProperty); } set { SetValue(NavigationUrlMemberProperty, value); } }
        public TextTrimming TextTrimming { get { return GetValue(TextTrimmingProperty); } set { SetValue(TextTrimmingProperty, value); } }
        public TextWrapping TextWrapping { get { return GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        /// <summary>
        /// Called from HyperlinkEditor.DoNavigate with the same args instance, only when no
        /// editor-side handler set Handled.
        /// </summary>
        internal void RaiseRequestNavigation(HyperlinkEditorRequestNavigationEventArgs args) {
            RaiseEvent(args);
        }

        /// <summary>
        /// Extends the base set instead of replacing it, so base-tracked properties still count.
        /// </summary>
        protected override bool IsTrackedProperty(AvaloniaProperty property) {
            return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        }
        /// <summary>
        /// Base values are assigned first, then the six hyperlink settings; the cast throws if this
        /// object is given a different kind of editor.
        /// </summary>
        internal override void AssignPropertiesToEditor(IBaseEditor editor) {
            base.AssignPropertiesToEditor(editor);
            var hyperlinkEditor = (HyperlinkEditor)editor;
            this.SetValueFromProperties(HyperlinkEditorProperties.AllowAutoNavigateProperty, HyperlinkEditor.AllowAutoNavigateProperty, hyperlinkEditor);
            this.SetValueFromProperties(HyperlinkEditorProperties.DisplayMemberProperty, HyperlinkEditor.DisplayMemberProperty, hyperlinkEditor);
            this.SetValueFromProperties(HyperlinkEditorProperties.NavigationUrlFormatProperty, HyperlinkEditor.NavigationUrlFormatProperty, hyperlinkEditor);
            this.SetValueFromProperties(HyperlinkEditorProperties.NavigationUrlMemberProperty, HyperlinkEditor.NavigationUrlMemberProperty, hyperlinkEditor);
            this.SetValueFromProperties(HyperlinkEditorProperties.TextTrimmingProperty, HyperlinkEditor.TextTrimmingProperty, hyperlinkEditor);
            this.SetValueFromProperties(HyperlinkEditorProperties.TextWrappingProperty, HyperlinkEditor.TextWrappingProperty, hyperlinkEditor);
        }
    }
}
