using System.IO;
using System.IO.Compression;

namespace Zenlavo.DocumentProcessing.Exports.XmlBased {
    /// <summary>
    /// An Open XML package (zip) written to the output stream; the stream stays open after
    /// Dispose when leaveOpen is set.
    /// </summary>
    public class OpenXmlPackageBuilder : IDisposable {
        public ZipArchive Package { get; }
        public OpenXmlPackageBuilder(Stream outputStream, bool leaveOpen) {
            Package = new ZipArchive(outputStream, ZipArchiveMode.Create, leaveOpen);
        }
        public void Dispose() => Package.Dispose();
    }
}
