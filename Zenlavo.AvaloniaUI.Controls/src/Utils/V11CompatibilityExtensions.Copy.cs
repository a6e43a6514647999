/*
 * Reads and writes Avalonia input-event, input-manager, locator and window-implementation members
 * by name through PropertyHelper reflection calls, and finds focus through a visual's TopLevel.
 * Most members are one-line extension methods over a single named member. The parameterless
 * GetService chains GetAvaloniaLocator and the locator overload, returning null when no current
 * locator is found. Because members are addressed by string, a renamed or missing member shows up
 * only at run time, not at compile time.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Platform;
using Avalonia.Input.Platform;
using Avalonia.Controls.Platform;
using Avalonia.Threading;
using Avalonia.Media.Imaging;
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Data;

using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using System;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Utilities;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
    public static class V11CompatibilityExtensions {
        /// <summary>
        /// Empty means equal to default(Thickness), with all four sides zero, so a uniform new
        /// Thickness(0) also counts as empty.
        /// </summary>
        public static bool IsEmpty(this Thickness thickness) {
            return thickness == default(Thickness);
        }
        /// <summary>
        /// Only a zero-size rect at the origin counts as empty; a zero-size rect at (5,5) is not
        /// empty.
        /// </summary>
        public static bool IsEmpty(this Rect rect) {
            return rect == default(Rect);
        }

        public static Key GetKey(this RawKeyEventArgs keyEventArgs) {
            return PropertyHelper.GetPropertyValue<Key>(keyEventArgs, "Key");
        }
        /// <summary>
        /// Writes Key on the existing args object, so later handlers holding the same instance read
        /// the new key.
        /// </summary>
        public static void SetKey(this KeyEventArgs keyEventArgs, Key key) {
            PropertyHelper.SetPropertyValue(keyEventArgs, "Key", key);
        }
        public static RawKeyEventType GetEventType(this RawKeyEventArgs keyEventArgs) {
            return PropertyHelper.GetPropertyValue<RawKeyEventType>(keyEventArgs, "Type");
        }
        public static RawPointerEventType GetEventType(this RawPointerEventArgs pointerEventArgs) {
            return PropertyHelper.GetPropertyValue<RawPointerEventType>(pointerEventArgs, "Type");
        }
        public static IInputRoot GetRoot(this RawInputEventArgs eventArgs) {
            return PropertyHelper.GetPropertyValue<IInputRoot>(eventArgs, "Root");
        }
        /// <summary>
        /// Returns null when the input root is not a Visual, because of the as cast.
        /// </summary>
        public static Visual GetVisualRoot(this RawInputEventArgs pointerEventArgs) {
            return GetRoot(pointerEventArgs) as Visual;
        }
        public static Point GetPosition(this RawPointerEventArgs pointerEventArgs) {
            return PropertyHelper.GetPropertyValue<Point>(pointerEventArgs, "Position");
        }
        public static RawPointerPoint GetPoint(this RawPointerEventArgs pointerEventArgs) {
            return PropertyHelper.GetPropertyValue<RawPointerPoint>(pointerEventArgs, "Point");
        }
        public static RawInputModifiers GetModifiers(this RawPointerEventArgs pointerEventArgs) {
            // Pointer args expose modifiers under the name InputModifiers, while the key-event
            // overload below reads a member named Modifiers.
            return PropertyHelper.GetPropertyValue<RawInputModifiers>(pointerEventArgs, "InputModifiers");
        }
        public static Point GetPosition(this RawPointerPoint pointerPoint) {
            return PropertyHelper.GetPropertyValue<Point>(pointerPoint, "Position");
        }
        public static IInputManager GetInputManager(this Application application) {
            return PropertyHelper.GetPropertyValue<IInputManager>(application, "InputManager");
        }
        public static IObservable<RawInputEventArgs> GetPreProcess(this IInputManager inputManager) {
            return PropertyHelper.GetPropertyValue<IObservable<RawInputEventArgs>>(inputManager, "PreProcess");
        }
        public static IObservable<RawInputEventArgs> GetPostProcess(this IInputManager inputManager) {
            return PropertyHelper.GetPropertyValue<IObservable<RawInputEventArgs>>(inputManager, "PostProcess");
        }
        public static RawInputModifiers GetModifiers(this RawKeyEventArgs e) {
            return PropertyHelper.GetPropertyValue<RawInputModifiers>(e, "Modifiers");
        }
        public static bool GetHandled(this RawInputEventArgs e) {
            return PropertyHelper.GetPropertyValue<bool>(e, "Handled");
        }
        /// <summary>
        /// Changes the flag on the shared raw args instance, so anything else that later inspects
        /// the same object sees it as handled.
        /// </summary>
        public static void SetHandled(this RawInputEventArgs e, bool value) {
            PropertyHelper.SetPropertyValue(e, "Handled", value);
        }
        public static IFocusManager GetFocusManager(this Visual visual) {
            // Yields null when the visual has no TopLevel, and GetFocusedElement passes that null
            // on rather than throwing.
            return TopLevel.GetTopLevel(visual)?.FocusManager;
        }
        public static IInputElement GetFocusedElement(this Visual visual) {
            return visual.GetFocusManager()?.GetFocusedElement();
        }
        public static AvaloniaLocator GetAvaloniaLocator() {
            // Passes the type object instead of an instance, so the static Current member is read.
            return PropertyHelper.GetPropertyValue<AvaloniaLocator>(typeof(AvaloniaLocator), "Current");
        }
        public static object GetService(this AvaloniaLocator avaloniaLocator, Type serviceType) {
            // If GetMethodInfo yields null, the null-conditional makes the result null instead of
            // throwing; otherwise the method is invoked with the requested type as its only
            // argument.
            return PropertyHelper.GetMethodInfo(avaloniaLocator, "GetService")?.Invoke(avaloniaLocator, new object[] { serviceType });
        }
        public static object GetService(Type serviceType) {
            AvaloniaLocator avaloniaLocator = GetAvaloniaLocator();
            // Without a current locator the lookup returns null rather than throwing.
            if(avaloniaLocator == null) return null;
            return GetService(avaloniaLocator, serviceType);
        }
        public static PixelPoint GetPosition(this IWindowBaseImpl windowImpl) {
            // Position is a PixelPoint, with whole-pixel coordinates in device pixels rather than
            // layout units.
            return PropertyHelper.GetPropertyValue<PixelPoint>(windowImpl, "Position");
        }
    }
}
