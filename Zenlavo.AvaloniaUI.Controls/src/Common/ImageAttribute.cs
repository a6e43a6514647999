/*
 * Tags a method, property or field with at most one image URI, set either through the constructor
 * or an init-only initializer.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Common
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ImageAttribute : Attribute
    {
        public ImageAttribute() { }
        public ImageAttribute(string imageUri)
        {
            ImageUri = imageUri;
        }
        public string ImageUri { get; init; }
    }
}
