/*
 * Adapts Avalonia members for callers, mostly by reading or writing properties and methods by
 * their name string through PropertyHelper. It also holds helpers for focus, visual roots, access
 * keys, service lookup and popups. Each by-name accessor depends on a member with that exact name
 * and type existing on the object passed in.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Platform;
using Avalonia.Rendering;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using System.Reflection;

namespace Zenlavo.AvaloniaUI.Controls.Utils
{

    static class V11CompatibilityExtensions
    {
        public static bool IsEmpty(this Thickness thickness)
        {
            // Empty means all four sides are zero; a Thickness of (0,0,0,1) is not empty.
            return thickness == new Thickness();
        }

        public static bool IsEmpty(this Rect rect)
        {
            // Position and size must both be zero, so a zero-size rect at (5,5) is not empty.
            return rect == new Rect();
        }

        public static Key GetKey(this RawKeyEventArgs keyEventArgs)
        {
            // The generic argument names the expected type of the property read by name; the other
            // getters below follow the same pattern.
            return PropertyHelper.GetPropertyValue<Key>(keyEventArgs, "Key");
        }
        
        public static void SetKey(this KeyEventArgs keyEventArgs, Key key)
        {
            // This writes the Key property of the given args object by name, so later readers of
            // that same instance see the new key.
            PropertyHelper.SetPropertyValue(keyEventArgs, "Key", key);
        }

        public static RawKeyEventType GetEventType(this RawKeyEventArgs keyEventArgs)
        {
            return PropertyHelper.GetPropertyValue<RawKeyEventType>(keyEventArgs, "Type");
        }

        public static RawPointerEventType GetEventType(this RawPointerEventArgs pointerEventArgs)
        {
            return PropertyHelper.GetPropertyValue<RawPointerEventType>(pointerEventArgs, "Type");
        }

        public static IInputRoot GetRoot(this RawInputEventArgs eventArgs)
        {
            return PropertyHelper.GetPropertyValue<IInputRoot>(eventArgs, "Root");
        }

        /// <summary>
        /// The root from GetRoot goes to the private overload below, so the result is null when
        /// there is no root or the root is not a Visual.
        /// </summary>
        public static Visual GetVisualRoot(this RawInputEventArgs pointerEventArgs)
        {
            var root = pointerEventArgs.GetRoot();
            return root?.GetVisualRoot();
        }

        public static Point GetPosition(this RawPointerEventArgs pointerEventArgs)
        {
            return PropertyHelper.GetPropertyValue<Point>(pointerEventArgs, "Position");
        }

        public static RawPointerPoint GetPoint(this RawPointerEventArgs pointerEventArgs)
        {
            return PropertyHelper.GetPropertyValue<RawPointerPoint>(pointerEventArgs, "Point");
        }

        public static RawInputModifiers GetModifiers(this RawPointerEventArgs pointerEventArgs)
        {
            return PropertyHelper.GetPropertyValue<RawInputModifiers>(pointerEventArgs, "InputModifiers");
        }

        public static Point GetPosition(this RawPointerPoint pointerPoint)
        {
            return PropertyHelper.GetPropertyValue<Point>(pointerPoint, "Position");
        }

        public static IInputManager GetInputManager(this Avalonia.Application application)
        {
            return PropertyHelper.GetPropertyValue<IInputManager>(application, "InputManager");
        }

        /// <summary>
        /// PreProcess, Process and PostProcess are read by name as separate observables of raw
        /// input events.
        /// </summary>
        public static IObservable<RawInputEventArgs> GetPreProcess(this IInputManager inputManager)
        {
            return PropertyHelper.GetPropertyValue<IObservable<RawInputEventArgs>>(inputManager, "PreProcess");
        }

        public static IObservable<RawInputEventArgs> GetPostProcess(this IInputManager inputManager)
        {
            return PropertyHelper.GetPropertyValue<IObservable<RawInputEventArgs>>(inputManager, "PostProcess");
        }

        public static IObservable<RawInputEventArgs> GetProcess(this IInputManager inputManager)
        {
            return PropertyHelper.GetPropertyValue<IObservable<RawInputEventArgs>>(inputManager, "Process");
        }

        public static RawInputModifiers GetModifiers(this RawKeyEventArgs e)
        {
            return PropertyHelper.GetPropertyValue<RawInputModifiers>(e, "Modifiers");
        }

        public static bool GetHandled(this RawInputEventArgs e)
        {
            return PropertyHelper.GetPropertyValue<bool>(e, "Handled");
        }

        public static void SetHandled(this RawInputEventArgs e, bool value)
        {
            PropertyHelper.SetPropertyValue(e, "Handled", value);
        }

        public static IFocusManager GetFocusManager(this Visual visual)
        {
            // The result is null when the visual has no TopLevel, for example when it is detached.
            return TopLevel.GetTopLevel(visual)?.FocusManager;
        }

        public static IInputElement GetFocusedElement(this Visual visual)
        {
            return visual.GetFocusManager()?.GetFocusedElement();
        }

        public static AvaloniaLocator GetAvaloniaLocator()
        {
            // Passing the type rather than an instance reads the static Current property.
            return PropertyHelper.GetPropertyValue<AvaloniaLocator>(typeof(AvaloniaLocator), "Current");
        }

        public static object GetService(this AvaloniaLocator avaloniaLocator, Type serviceType)
        {
            // The method is found by name and invoked with the service type. The result is null
            // when no GetService method is found.
            return PropertyHelper.GetMethodInfo(avaloniaLocator, "GetService")?.Invoke(avaloniaLocator, new object[] { serviceType });
        }

        public static object GetService(Type serviceType)
        {
            var avaloniaLocator = GetAvaloniaLocator();
            // A missing locator yields null rather than an exception, so callers must null-check
            // the service.
            if (avaloniaLocator == null)
                return null;

            return avaloniaLocator.GetService(serviceType);
        }

        public static PixelPoint GetPosition(this IWindowBaseImpl windowImpl)
        {
            return PropertyHelper.GetPropertyValue<PixelPoint>(windowImpl, "Position");
        }

        private static Visual GetVisualRoot(this IInputRoot inputRoot)
        {
            // Avalonia 11: the input root is the top level itself; null when it is not a Visual.
            return inputRoot as Visual;
        }

        public static Visual GetVisualRoot(this Visual visual)
        {
            return Avalonia.VisualTree.VisualExtensions.GetVisualRoot(visual) as Visual;
        }

        /// <summary>
        /// Cached attached property used by GetShowAccessKeys; InitShowAccessKeys fills it on first
        /// use.
        /// </summary>
        static AttachedProperty<bool> showAccessKeysProperty;

        internal static void InitShowAccessKeys() {
            // Repeated calls return early, so the field is assigned once.
            if (showAccessKeysProperty != null) return;

            // Avalonia 11: the top level sets the inherited AccessText.ShowAccessKey property.
            showAccessKeysProperty = AccessText.ShowAccessKeyProperty;
        }

        public static void SetShowAccessKeys(this IInputElement element, bool value)
        {
            // Avalonia 11: the input root (the top level) shows and hides the access keys itself.
            ((IInputRoot)element).ShowAccessKeys = value;
        }

        public static bool GetShowAccessKeys(this IInputElement element) {
            InitShowAccessKeys();
            // The value is read from the element itself, where the inherited property carries what
            // its top level set.
            if (element is AvaloniaObject obj)
                return obj.GetValue(showAccessKeysProperty);

            throw new InvalidOperationException("Element is not AvaloniaObject");
        }

        public static object GetPopupHost(this Popup popup)
        {
            return PropertyHelper.GetPropertyValue<object>(popup, "Host");
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are kept only where the DEBUG
        /// symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void AttachDevTools(this Visual visual) 
        {
        }
    }
}
