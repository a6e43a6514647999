/*
 * Carries the segmented editor's settings: items source, item template, start item width, value
 * member and display member. Each is declared through the editor's own property identities. These
 * five are added to the base class's tracked properties. AssignPropertiesToEditor first lets the
 * base copy its share, then casts the target to SegmentedEditor and copies each setting to the
 * matching editor property.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Zenlavo.AvaloniaUI.Controls.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    public class SegmentedEditorProperties : BaseEditorProperties
    {
        /// <summary>
        /// A direct property backed by the itemsSource field, which starts as an empty list, as on
        /// the editor.
        /// </summary>
        public static readonly DirectProperty<SegmentedEditorProperties, IEnumerable> ItemsSourceProperty
            = SegmentedEditor.ItemsSourceProperty.AddOwner<SegmentedEditorProperties>(o => o.ItemsSource, (o, v) => o.ItemsSource = v);

        public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty = ItemsControl.ItemTemplateProperty.AddOwner<SegmentedEditorProperties>();

        /// <summary>
        /// Added as an owner of the editor's own property, so both share its star default.
        /// </summary>
        public static readonly StyledProperty<GridLength> StartItemWidthProperty = SegmentedEditor.StartItemWidthProperty.AddOwner<SegmentedEditorProperties>();

        public static readonly StyledProperty<string> ValueMemberProperty = ComboBoxEditor.ValueMemberProperty.AddOwner<SegmentedEditorProperties>();
        public static readonly StyledProperty<string> DisplayMemberProperty = ComboBoxEditor.DisplayMemberProperty.AddOwner<SegmentedEditorProperties>();

        private IEnumerable itemsSource = new AvaloniaList<object>();

        public SegmentedEditorProperties()
        {
        }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
        }

        public IDataTemplate ItemTemplate
        {
            get => GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public GridLength StartItemWidth
        {
            get => GetValue(StartItemWidthProperty);
            set => SetValue(StartItemWidthProperty, value);
        }

        public string ValueMember
        {
            get => GetValue(ValueMemberProperty);
            set => SetValue(ValueMemberProperty, value);
        }

        public string DisplayMember
        {
            get => GetValue(DisplayMemberProperty);
            set => SetValue(DisplayMemberProperty, value);
        }

        /// <summary>
        /// One static list shared by all instances; IsTrackedProperty searches it by reference.
        /// </summary>
        private static IList<AvaloniaProperty> TrackedProperties { get; } = new List<AvaloniaProperty>()
                                                                             {
                                                                                 ItemsSourceProperty,
                                                                                 ItemTemplateProperty,
                                                                                 StartItemWidthProperty,
                                                                                 ValueMemberProperty,
                                                                                 DisplayMemberProperty,
                                                                             };

        protected override bool IsTrackedProperty(AvaloniaProperty property)
        {
            // A property is tracked if the base tracks it or it is one of the five listed here.
            return base.IsTrackedProperty(property) || TrackedProperties.Contains(property);
        }

        internal override void AssignPropertiesToEditor(IBaseEditor editor)
        {
            base.AssignPropertiesToEditor(editor);
            // The cast throws InvalidCastException when the editor is not a SegmentedEditor,
            // before anything is copied.
            var typedEditor = (SegmentedEditor)editor;
            // Each call pairs a property here with the editor property of the same meaning; the
            // order follows TrackedProperties.
            SetValueFromProperties(ItemsSourceProperty, SegmentedEditor.ItemsSourceProperty, typedEditor);
            SetValueFromProperties(ItemTemplateProperty, SegmentedEditor.ItemTemplateProperty, typedEditor);
            SetValueFromProperties(StartItemWidthProperty, SegmentedEditor.StartItemWidthProperty, typedEditor);
            SetValueFromProperties(ValueMemberProperty, SegmentedEditor.ValueMemberProperty, typedEditor);
            SetValueFromProperties(DisplayMemberProperty, SegmentedEditor.DisplayMemberProperty, typedEditor);
        }
    }
}
