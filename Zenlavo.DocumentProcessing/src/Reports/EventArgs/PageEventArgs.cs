/*
 * Bundles a page, a resource storage and a clipping rectangle; unlike PageChangeEventArgs, it does
 * not derive from System.EventArgs.
 */
using System;
using System.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;

namespace Zenlavo.DocumentProcessing.Reports.Events {
    public class PageEventArgs {
        public IRemPage        Page            { get; init; }
        public RectangleF      ClipBounds      { get; init; }
        public IResourceStorage ResourceStorage { get; init; }

        /// <summary>
        /// Assigns each argument unchanged, without null checks; RectangleF is a struct, so
        /// ClipBounds holds its own copy of the rectangle.
        /// </summary>
        public PageEventArgs(IRemPage page, IResourceStorage resourceStorage, RectangleF clipBounds) {
            Page            = page;

            ResourceStorage = resourceStorage;
            ClipBounds      = clipBounds;
        }
    }
}
