/*
 * Event data, derived from System.EventArgs, pairing a band with a resource storage.
 */
using System;
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Pagination.Resources;

namespace Zenlavo.DocumentProcessing.Reports.Events {
    public class PageChangeEventArgs : System.EventArgs {
        public IResourceStorage ResourceStorage { get; init; }
        public IRemBand         Band            { get; init; }

        /// <summary>
        /// Stores both arguments as given, without null checks; init accessors still let an object
        /// initializer replace either value.
        /// </summary>
        public PageChangeEventArgs(IRemBand band, IResourceStorage resourceStorage) {
            Band            = band;
            ResourceStorage = resourceStorage;
        }
    }
}
