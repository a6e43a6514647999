using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace Zenlavo.Drawing.Linux.Interop {
    //
    // Summary:
    //     A drop-in replacement for SafeHandle that considers zero to be an invalid handle
    //     value.
    public abstract class SafeHandleZeroIsInvalid : SafeHandle {
        //
        // Summary:
        //     Returns true if the handle is invalid, meaning the handle value is zero.
        //
        // Returns:
        //     Returns whether the handle is Invalid
        public override bool IsInvalid =>  handle == IntPtr.Zero;

        /// <summary>
        /// Passing zero as the invalid value makes a fresh, unset handle count as invalid, so the
        /// release logic is skipped for it.
        /// </summary>
        protected SafeHandleZeroIsInvalid(bool ownsHandle) : base(IntPtr.Zero, ownsHandle) {
        }

        /// <summary>
        /// By default the handle is owned, so ReleaseHandle runs when it is disposed or finalized.
        /// </summary>
        protected SafeHandleZeroIsInvalid() : base(IntPtr.Zero, ownsHandle: true) {
        }
    }
}
