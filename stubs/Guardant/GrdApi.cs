// Stand-in for the Guardant dongle API (.NET wrapper of the native GrdAPI library), which is not
// served here. No dongle can ever be found: every call that would reach a key refuses, so the
// program's own key check reports "no key". It must never be changed to find or fake a key.
namespace Guardant
{
    public enum GrdE { OK = 0, NotFound = 1, NoService = 2, NotInitialized = 3 }
    public enum GrdFMR { Local = 1 }
    public enum GrdCHM { MultiThread = 1 }
    public enum GrdF { First = 1, Next = 2 }
    public enum GrdFM { ID = 2 }
    public enum GrdDT { Win = 1 }
    public enum GrdFMM { ALL = 0 }
    public enum GrdFMI { USB = 1 }
    public enum GrdLM { PerStation = 0 }
    public enum GrdAlgNum : uint { }
    public enum GrdPswd : uint { }

    public struct Handle { public nint Value; }

    public struct FindInfo { public uint Id; }

    public static class GrdApi
    {
        public static void SetPathToNativeLib(string directory, string libName86, string libName64) { }

        public static GrdE GrdStartup(GrdFMR remoteMode) => GrdE.NoService;

        public static Handle GrdCreateHandle(GrdCHM mode) => default;

        public static GrdE GrdSetAccessCodes(Handle handle, uint publicCode, uint readCode) => GrdE.NotInitialized;

        public static GrdE GrdFind(Handle handle, GrdF mode, out uint id, out FindInfo info)
        {
            id = 0;
            info = default;
            return GrdE.NotFound;
        }

        public static GrdE GrdSetFindMode(Handle handle, GrdFMR remoteMode, GrdFM flags, uint prog, uint id, uint serial,
            uint ver, uint mask, GrdDT type, GrdFMM models, GrdFMI interfaces) => GrdE.NotInitialized;

        public static GrdE GrdLogin(Handle handle, GrdLM mode) => GrdE.NotFound;

        public static GrdE GrdCheck(Handle handle) => GrdE.NotFound;

        public static GrdE GrdPI_Read(Handle handle, GrdAlgNum item, uint offset, int length, out byte[] data, GrdPswd password)
        {
            data = Array.Empty<byte>();
            return GrdE.NotFound;
        }
    }
}
