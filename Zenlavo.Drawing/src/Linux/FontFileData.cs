/*
 * Maps a font file read-only into memory and exposes the start address and byte length of the
 * whole mapping for native font libraries. Create opens the file with shared read access and maps
 * it with capacity 0, which takes the file's size. It then views the mapping from offset 0 with
 * size 0, which covers all of it.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Zenlavo.Drawing.Linux;

public class FontFileData : IFontFileData
{
    private readonly MemoryMappedFile map;

    private readonly MemoryMappedViewAccessor view;

    public static FontFileData Create(string filePath)
    {
        MemoryMappedFile memoryMap = MemoryMappedFile.CreateFromFile(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.None), null, 0L, MemoryMappedFileAccess.Read, HandleInheritability.None, false);
        return new FontFileData(memoryMap, memoryMap.CreateViewAccessor(0L, 0L, MemoryMappedFileAccess.Read));
    }

    public IntPtr Pointer { get; }

    public int Size { get; }

    private FontFileData(MemoryMappedFile map, MemoryMappedViewAccessor view)
    {
        this.map = map;
        this.view = view;
        SafeMemoryMappedViewHandle memoryMappedViewHandle = view.SafeMemoryMappedViewHandle;
        // The raw address is valid only while the view is undisposed.
        this.Pointer = memoryMappedViewHandle.DangerousGetHandle();
        // checked makes a view larger than int.MaxValue bytes throw OverflowException instead of
        // wrapping to a negative size.
        this.Size = checked((int)memoryMappedViewHandle.ByteLength);
    }

    public void Dispose()
    {
        map.Dispose();
        view.Dispose();
    }
}
