using System;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
	/// <summary>
	/// Re-entrant lock counter that guards against recursion and defers work: each Lock adds one,
	/// each Unlock takes one (never below zero), and Unlocked is raised when the count comes back to
	/// zero. Converts to true while locked.
	/// </summary>
	public class Locker {
		int lockCount;

		public event EventHandler Unlocked;

		public bool IsLocked => lockCount > 0;

		public static implicit operator bool(Locker locker) => locker != null && locker.IsLocked;

		/// <summary>Locks once more; disposing the result unlocks it (once).</summary>
		public IDisposable Lock() {
			lockCount++;
			return new LockScope(this);
		}
		/// <summary>Locks only when not locked already, so a single Unlock releases it.</summary>
		public void LockOnce() {
			if(!IsLocked)
				Lock();
		}
		public void Unlock() {
			if(lockCount == 0)
				return;
			lockCount--;
			if(lockCount == 0)
				Unlocked?.Invoke(this, EventArgs.Empty);
		}
		public void Reset() {
			lockCount = 0;
		}
		public void DoLockedAction(Action action) {
			using(Lock())
				action();
		}
		public T DoLockedAction<T>(Func<T> action) {
			using(Lock())
				return action();
		}
		public void DoLockedActionIfNotLocked(Action action) {
			if(!IsLocked)
				DoLockedAction(action);
		}
		public void DoIfNotLocked(Action action) {
			if(!IsLocked)
				action();
		}

		sealed class LockScope : IDisposable {
			Locker locker;
			public LockScope(Locker locker) {
				this.locker = locker;
			}
			public void Dispose() {
				locker?.Unlock();
				locker = null;
			}
		}
	}
}
