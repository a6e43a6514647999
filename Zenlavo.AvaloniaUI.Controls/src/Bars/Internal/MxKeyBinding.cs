/*
 * Binds a toolbar item's hotkey gesture to that item's action, so key events can trigger it. The
 * constructor copies the command, parameter, gesture and owner from the item. TryHandle matches
 * either one key event or a two-event sequence against the gesture. HandleCore then runs the
 * owner's action or, when there is no owner, the command, and marks the event handled.
 */
using Avalonia;
using Avalonia.Data;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Common;
using MxKeyEventArgs = Avalonia.Input.KeyEventArgs;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

internal static class MxKeyModifiersUtils {
	/// <summary>
	/// Keeps only the low four modifier bits, so a raw value of 0x13 converts to 0x03.
	/// </summary>
	public static KeyModifiers ConvertToKey(RawInputModifiers modifiers)
		=> (KeyModifiers)((int)modifiers & 0x0F);
}
public class MxKeyBinding : AvaloniaObject {
	public static readonly StyledProperty<System.Windows.Input.ICommand?> CommandProperty =
		AvaloniaProperty.Register<KeyBinding, System.Windows.Input.ICommand?>(nameof(Command));
	public static readonly StyledProperty<object?> CommandParameterProperty =
		AvaloniaProperty.Register<KeyBinding, object?>(nameof(CommandParameter));
	public static readonly StyledProperty<MxKeyGesture?> GestureProperty =
		AvaloniaProperty.Register<KeyBinding, MxKeyGesture?>(nameof(Gesture));
	public MxKeyBinding(ToolbarItem item) {
		this.Command = item.Command;
		this.CommandParameter = item.CommandParameter;
		this.Gesture = item.HotKey;
		this.Owner = item;
	}
	public IToolbarActionItem Owner { get; set; }
	public System.Windows.Input.ICommand? Command {
		get => GetValue(CommandProperty);
		set => SetValue(CommandProperty, value);
	}
	public object? CommandParameter {
		get => this.GetValue(CommandParameterProperty);
		set => this.SetValue(CommandParameterProperty, value);
	}
	public MxKeyGesture? Gesture {
		get => this.GetValue(GestureProperty);
		set => this.SetValue(GestureProperty, value);
	}

	public bool TryHandle(MxKeyEventArgs args) => Gesture is not null && Gesture.Matches(args) && HandleCore(args);
	public bool TryHandle(MxKeyEventArgs first, MxKeyEventArgs second) {
		if(Gesture is null) return false;
		// A two-key match acts on the second event; if the pair does not match, only the first
		// event is tried on its own.
		if(first != null && second != null && Gesture.Matches(first, second)) return HandleCore(second);
		MxKeyEventArgs? event_to_check = first ?? second;
		return event_to_check is not null && Gesture.Matches(event_to_check) && HandleCore(event_to_check);
	}
	protected bool HandleCore(MxKeyEventArgs args) {
		// The owner takes precedence, so Command is ignored whenever an owner is set, and a
		// disabled owner leaves the event unhandled.
		if(Owner is not null) {
			if(!Owner.IsEnabled) return false;
			args.Handled = true;
			Owner.Execute();
			return true;
		}
		if(Command != null && Command.CanExecute(CommandParameter)) {
			args.Handled = true;
			ExceptionHelper.Default.RunWithExceptionHandling(this, () => Command.Execute(CommandParameter));
			return true;
		}
		return false;
	}
}
