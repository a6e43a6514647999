/*
 * Defines two attached bool options for a TextEditor and rebuilds the editor's mask whenever
 * either one changes. Values are stored on the editor itself, so the Set helpers, XAML attached
 * syntax and direct SetValue calls all raise the same Changed notification that leads to
 * UpdateMask.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Editors.Masks;
using Avalonia.Data;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class NumericMaskOptions : AvaloniaObject {
        /// <summary>
        /// The default is taken from NumericMaskCreationArgs rather than written here, so both
        /// places share one value.
        /// </summary>
        public static readonly AttachedProperty<bool> HideInsignificantZerosProperty =
            AvaloniaProperty.RegisterAttached<NumericMaskOptions, TextEditor, bool>("HideInsignificantZeros", NumericMaskCreationArgs.DefaultHideInsignificantZeros);

        public static readonly AttachedProperty<bool> AutoHideDecimalSeparatorProperty =
            AvaloniaProperty.RegisterAttached<NumericMaskOptions, TextEditor, bool>("AutoHideDecimalSeparator", true);

        /// <summary>
        /// The handlers are attached once, before any static field of this class is first used.
        /// </summary>
        static NumericMaskOptions() {
            HideInsignificantZerosProperty.Changed.AddClassHandler<TextEditor>(MaskOptionsPropertyChanged);
            AutoHideDecimalSeparatorProperty.Changed.AddClassHandler<TextEditor>(MaskOptionsPropertyChanged);
        }

        public static void SetHideInsignificantZeros(TextEditor editor, bool value) {
            editor.SetValue(HideInsignificantZerosProperty, value);
        }
        public static bool GetHideInsignificantZeros(TextEditor editor) {
            return editor.GetValue(HideInsignificantZerosProperty);
        }

        public static void SetAutoHideDecimalSeparator(TextEditor editor, bool value) {
            editor.SetValue(AutoHideDecimalSeparatorProperty, value);
        }
        public static bool GetAutoHideDecimalSeparator(TextEditor editor) {
            return editor.GetValue(AutoHideDecimalSeparatorProperty);
        }

        /// <summary>
        /// The handler does not check which option changed or its old and new values: any change
        /// triggers one mask update.
        /// </summary>
        private static void MaskOptionsPropertyChanged(TextEditor editor, AvaloniaPropertyChangedEventArgs args) {
            editor.UpdateMask();
        }
    }
}
