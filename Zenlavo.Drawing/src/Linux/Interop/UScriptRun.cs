/*
 * Safe handle over an ICU script-run iterator that splits a string into runs of a single script.
 * It keeps the StringMarshaler holding the text alive while ICU reads it; NextRun returns false
 * when no run is left, and disposal closes the run before freeing the text.
 */
namespace Zenlavo.Drawing.Linux.Interop {
    public class UScriptRun : SafeHandleZeroIsInvalid {
        readonly StringMarshaler textMarshaler;

        public UScriptRun(string text) {
            textMarshaler = new StringMarshaler(text);
            SetHandle(ICUInterop.uscript_openRun(textMarshaler.Pointer, text.Length));
        }

        public bool NextRun(out int runStart, out int runLimit, out UScriptCode runScript) {
            return ICUInterop.uscript_nextRun(this, out runStart, out runLimit, out runScript);
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if(disposing)
                textMarshaler.Dispose();
        }

        protected override bool ReleaseHandle() {
            ICUInterop.uscript_closeRun(handle);
            return true;
        }
    }
}
