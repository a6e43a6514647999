/*
 * Blocks until every task in an array has completed. Off Windows it defers to Task.WaitAll. On
 * Windows it first polls for completion, yielding and then sleeping. If tasks are still running
 * after that, it counts their completions down on a CountdownEvent and waits on the event's handle
 * through a native WaitForMultipleObjectsEx wrapper, which turns a failure result into a
 * Win32Exception.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
    static class TaskHelper {
        const int WAIT_FAILED = -1;
        const int MAX_SPIN_COUNT = 1000000;
        const int THREAD_YIELD_MAX_SPIN_COUNT = 10000;

        [DllImport("kernel32", EntryPoint = "WaitForMultipleObjectsEx", SetLastError = true, CharSet = CharSet.Auto)]
        static extern int IntWaitForMultipleObjectsEx(int nCount, IntPtr[] pHandles, bool bWaitAll, int dwMilliseconds, bool bAlertable);

        public static void WaitAll(Task[] tasks) {
            if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                Task.WaitAll(tasks);
                return;
            }
            for(int i = 0; i < MAX_SPIN_COUNT; i++) {
                if(tasks.All(x => x.IsCompleted))
                    return;
                // The first 10000 passes yield to other ready threads, and later passes use
                // Thread.Sleep(0). After MAX_SPIN_COUNT passes the loop falls through to the
                // blocking wait below.
                if(i > THREAD_YIELD_MAX_SPIN_COUNT)
                    Thread.Sleep(0);
                else
                    Thread.Yield();
            }
            using CountdownEvent endEvent = new CountdownEvent(tasks.Length);
            // ContinueWith with default options runs however the task ended, so each task signals
            // exactly once and the count reaches zero only after all of them finish.
            tasks.ForEach(x => x.ContinueWith(y => endEvent.Signal()));
            WaitForMultipleObjectsEx(new[] { endEvent.WaitHandle.SafeWaitHandle.DangerousGetHandle() });
        }

        static int WaitForMultipleObjectsEx(IntPtr[] pHandles, bool bWaitAll = true, int dwMilliseconds = -1, bool bAlertable = false) {
            // The count is fixed at 1, so only the first handle in the array is waited on.
            int result = IntWaitForMultipleObjectsEx(1, pHandles, bWaitAll, dwMilliseconds, bAlertable);
            // A -1 result means the native wait failed; the parameterless Win32Exception reads the
            // last error, which SetLastError = true preserves.
            if(result == WAIT_FAILED)
                throw new Win32Exception();
            return result;
        }
    }
}
