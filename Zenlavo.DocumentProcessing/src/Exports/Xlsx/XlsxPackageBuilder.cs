/*
 * Builds an XLSX package by passing the output stream and leaveOpen flag straight to
 * OpenXmlPackageBuilder.
 */
using System.IO;
using System.IO.Compression;

using Zenlavo.DocumentProcessing.Exports.XmlBased;

namespace Zenlavo.DocumentProcessing.Exports.Xlsx {
    public class XlsxPackageBuilder : OpenXmlPackageBuilder {
        public XlsxPackageBuilder(Stream outputStream, bool leaveOpen)
            : base(outputStream, leaveOpen) {
        }
    }
}
