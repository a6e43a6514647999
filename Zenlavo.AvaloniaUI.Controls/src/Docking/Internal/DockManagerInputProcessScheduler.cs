/*
 * Defers actions while the dock manager's drag service reports a drag in progress, and runs them
 * at once otherwise; deferred actions wait in order until RunScheduledActions is called.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	internal sealed class DockManagerInputProcessScheduler : DockManagerServiceBase {
		readonly Queue<Action> scheduledActions = new Queue<Action>();
		public DockManagerInputProcessScheduler(DockManager dockManager)
			: base(dockManager) {
		}
		bool ShouldSchedule => DockManager.DragService.IsDragging;
		public void RunScheduledActions() {
			if(scheduledActions.Count == 0)
				return;
			// Taking a copy and clearing first means any action queued while this loop runs waits
			// for the next call.
			var actions = scheduledActions.ToArray();
			scheduledActions.Clear();
			foreach(var action in actions)
				action();
		}
		public void ScheduleForProcessPhase(Action action) {
			if(ShouldSchedule) {
				scheduledActions.Enqueue(action);
				return;
			}
			action();
		}
	}
}
