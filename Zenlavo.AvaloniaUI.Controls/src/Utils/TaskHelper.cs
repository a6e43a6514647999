/*
 * Blocks until every given task has completed. Off Windows it defers to Task.WaitAll. On Windows
 * it first polls the tasks, yielding the thread between checks. If they are still running after
 * the poll budget, it signals a CountdownEvent from each task's continuation and blocks natively
 * on that event's handle.
 */
namespace Zenlavo.AvaloniaUI.Controls.Utils {
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Threading.Tasks;

	static class TaskHelper {
		[DllImport("kernel32", EntryPoint = "WaitForMultipleObjectsEx", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int IntWaitForMultipleObjectsEx(int nCount, IntPtr[] pHandles, bool bWaitAll, int dwMilliseconds, bool bAlertable);
		const int WAIT_FAILED = -1;
		const int MAX_SPIN_COUNT = 1000000;
		static int WaitForMultipleObjectsEx(IntPtr[] pHandles, bool bWaitAll = true, int dwMilliseconds = -1, bool bAlertable = false) {
			int objectIndex = IntWaitForMultipleObjectsEx(pHandles.Length, pHandles, bWaitAll, dwMilliseconds, bAlertable);
			// WAIT_FAILED is the native failure code seen as a signed int; Win32Exception picks up
			// the error recorded through SetLastError.
			if(objectIndex == WAIT_FAILED)
				throw new Win32Exception();
			return objectIndex;
		}
		const int THREAD_YIELD_MAX_SPIN_COUNT = 10000;
		public static void WaitAll(Task[] tasks) {
			if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
				Task.WaitAll(tasks);
				return;
			}
			// An empty array passes the All check on the first pass and returns at once. The first
			// 10,001 passes call Thread.Yield, and later passes call Thread.Sleep(0).
			for(int i = 0; i < MAX_SPIN_COUNT; i++) {
				if(tasks.All(x => x.IsCompleted))
					return;
				if(i > THREAD_YIELD_MAX_SPIN_COUNT)
					Thread.Sleep(0);
				else
					Thread.Yield();
			}
			// Only IsCompleted is checked, so faulted or canceled tasks end the wait, and no
			// exception is raised here for them. The countdown starts at the task count, and each
			// continuation signals once.
			using(CountdownEvent endEvent = new CountdownEvent(tasks.Length)) {
				tasks.ForEach(x => x.ContinueWith(y => endEvent.Signal()));
				// The call waits with an infinite timeout and is not alertable, and it returns
				// once the countdown reaches zero.
				WaitForMultipleObjectsEx(new IntPtr[] { endEvent.WaitHandle.SafeWaitHandle.DangerousGetHandle() });
			}
		}
	}
}
