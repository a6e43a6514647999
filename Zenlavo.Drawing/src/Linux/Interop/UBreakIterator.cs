/*
 * Line-break iteration over a string through ICU: UBreakIterator always opens a line iterator and
 * forwards First, Next and rule-status queries to a UBreakIteratorHandle, which owns both the ICU
 * iterator and the marshaled text it reads.
 */
using System;

namespace Zenlavo.Drawing.Linux.Interop {
    public class UBreakIterator : IDisposable {
        /// <summary>
        /// Value Next returns once no break position remains.
        /// </summary>
        public const int UBRK_DONE = -1;

        readonly UBreakIteratorHandle handle;
        public UBreakIterator(string text) {
            handle = new UBreakIteratorHandle(UBreakIteratorType.UBRK_LINE, text);
        }
        public int First() {
            return ICUInterop.ubrk_first(handle);
        }
        public int Next() {
            return ICUInterop.ubrk_next(handle);
        }
        public ULineBreakTag GetRuleStatus() {
            return (ULineBreakTag)ICUInterop.ubrk_getRuleStatus(handle);
        }
        public void Dispose() {
            handle.Dispose();
        }
    }

    class UBreakIteratorHandle : SafeHandleZeroIsInvalid {
        readonly StringMarshaler textMarshaler;

        public UBreakIteratorHandle(UBreakIteratorType type, string text) {
            textMarshaler = new StringMarshaler(text);
            // The marshaler is created first and kept in a field because ICU reads the text
            // through this pointer for as long as the iterator lives.
            SetHandle(ICUInterop.ubrk_open(type, textMarshaler.Pointer, text.Length));
        }

        protected override void Dispose(bool disposing) {
            // base.Dispose runs first so the iterator is closed before the text it points at is
            // freed.
            base.Dispose(disposing);
            if(disposing)
                textMarshaler.Dispose();
        }

        protected override bool ReleaseHandle() {
            ICUInterop.ubrk_close(handle);
            return true;
        }
    }
}
