/*
 * Process-wide single cache mapping a font file path to its memory-mapped data, filled through
 * FontFileData.Create under default cache options.
 */
using Zenlavo.Drawing.Internal;

namespace Zenlavo.Drawing.Linux;

public class FontFileCache : FontDataCache<string, IFontFileData>
{
    public static FontFileCache Instance { get; } = new FontFileCache();

    private FontFileCache() : base(FontDataCacheOptions.Default) { }

    /// <summary>
    /// The factory argument is ignored; the path alone decides the entry.
    /// </summary>
    protected override IFontFileData CreateValue(string filePath, object factoryArgument) => FontFileData.Create(filePath);
}
