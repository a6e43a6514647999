/*
 * Describes a file extension with a display type name and a handler that takes a string. Each
 * constructor sets only one of Func or FuncAsync and leaves the other null, so callers must check
 * which is set.
 */
using System;
using System.Threading.Tasks;

namespace SyvaRa
{
    public class ExtensionFile
    {
        public string Extension = "";
        public string NameType = "";
        public Func<string, bool> Func;
        public Func<string, Task<bool> > FuncAsync;

        public ExtensionFile(string extension, string nameType, Func<string, bool> func)
        {
            Extension = extension;
            NameType = nameType;
            Func = func;
        }
        public ExtensionFile(string extension, string nameType, Func<string, Task<bool>> funcAsync)
        {
            Extension = extension;
            NameType = nameType;
            FuncAsync = funcAsync;
        }
    }
}
