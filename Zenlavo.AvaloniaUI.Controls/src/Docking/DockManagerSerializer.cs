/*
 * Declares two attached properties usable on any AvaloniaObject. The public RestoreBehavior
 * property defaults to DockManagerRestoreBehavior.Default and has static get and set accessors.
 * The internal Serializer property links an object to a DockManager. DockManagerSerializationInfo
 * sets Serializer on each item it restores and clears it again in Clear.
 */
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
	public class DockManagerSerializer {
		public static readonly AttachedProperty<DockManagerRestoreBehavior> RestoreBehaviorProperty =
			AvaloniaProperty.RegisterAttached<DockManagerSerializer, AvaloniaObject, DockManagerRestoreBehavior>(
				   "RestoreBehavior", DockManagerRestoreBehavior.Default
				);

		public static DockManagerRestoreBehavior GetRestoreBehavior(AvaloniaObject aObject)
		=> aObject.GetValue(RestoreBehaviorProperty);
		public static void SetRestoreBehavior(AvaloniaObject aObject, DockManagerRestoreBehavior value)
			=> aObject.SetValue(RestoreBehaviorProperty, value);

		internal static readonly AttachedProperty<DockManager> SerializerProperty =
			AvaloniaProperty.RegisterAttached<DockManagerSerializer, AvaloniaObject, DockManager>(
				   "Serializer"
				);

		internal static DockManager GetSerializer(AvaloniaObject aObject)
		=> aObject.GetValue(SerializerProperty);
		internal static void SetSerializer(AvaloniaObject aObject, DockManager value)
			=> aObject.SetValue(SerializerProperty, value);
	}
}
