/*
 * Keeps an editor's whole state in one TState value: derived classes compute candidate next states
 * for each edit, spin or cursor action, and Apply decides whether to take them. A change that only
 * moves the selection replaces the state quietly. A modification first raises a cancellable
 * Changing event, then pushes the old state onto the undo list, clears redo and raises Changed.
 * Display text, anchor and cursor are derived from the current state on demand and cached until
 * the state is next replaced.
 */
using System;
using System.Collections.Generic;


namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
	// no async stuff in state-based masks to reduce complexity
	internal abstract class MaskWithStateBase<TState> : ITextEditMask, IDisplayTextGetter {
		/// <summary>
		/// Static field of a generic class, so it is shared by all masks with the same TState. Once
		/// the undo list holds this many states, Apply drops the oldest before adding the new one;
		/// at 4096 entries, index 0 is removed.
		/// </summary>
		public static int UndoStackLimit = 4096;

		(string, int, int)? _displayDataCache;


		// derived classes API
		protected abstract (string, int, int) GetDisplayData(TState state);

		protected abstract object ExtractValue(TState state);
		/// <summary>
		/// Drives Apply: Equals makes the action a no-op returning false, Selection replaces the
		/// state without events or undo, and Modification goes through Changing, undo and Changed.
		/// </summary>
		protected abstract MaskWithStateStatesDiffKind CompareStates(TState x, TState y);
		protected abstract bool IsValidState(TState state);

		/// <summary>
		/// Each TryGet method returns false when the action cannot be performed; the public wrapper
		/// then returns false and leaves the state untouched.
		/// </summary>
		protected abstract bool TryGetSpinState(TState prevState, bool isUp, out TState nextState);
		protected abstract bool TryGetDeleteState(TState prevState, out TState nextState);
		protected abstract bool TryGetBackspaceState(TState prevState, out TState nextState);
		protected abstract TState StateFromValue(object value, bool isSelectAll);
		protected abstract bool TryGetInsertState(TState prevState, string insertedValue, out TState nextState);
		protected abstract TState GetCursorHomeState(TState prevState, bool forceSelection);
		protected abstract TState GetCursorEndState(TState prevState, bool forceSelection);
		protected abstract TState GetCursorMoveFarState(TState prevState, bool forceSelection);
		protected abstract TState GetCursorMoveNearState(TState prevState, bool forceSelection);
		protected abstract TState GetSelectAllState(TState prevState);
		protected abstract TState GetSelectState(TState prevState, int displaySelectionAnchorPosition, int displayCursorPosition);


		// members
		TState CurrentState { get; set; }


		public event EventHandler? Changed;
		public event EventHandler<TextEditMaskChangingEventArgs>? Changing;


		/// <summary>
		/// A List rather than a Stack, so Apply can drop the oldest entry at index 0. Both
		/// collections are created lazily on first need.
		/// </summary>
		List<TState>? UndoStack { get; set; } // note: can be null
		Stack<TState>? RedoStack { get; set; } // note: can be null

		void ResetDisplayDataCache() {
			_displayDataCache = null;
		}
		(string, int, int) GetDisplayDataCache() {
			// The tuple is (text, anchor, cursor). It stays valid only because every assignment to
			// CurrentState is followed by ResetDisplayDataCache.
			return _displayDataCache ??= GetDisplayData(CurrentState);
		}

		protected MaskWithStateBase(MaskWithStateBaseCreationArgs args, TState initialState) {
			this.CurrentState = initialState;
		}


		// impl
		public string DisplayText => GetDisplayDataCache().Item1;
		public int DisplayCursorPosition => GetDisplayDataCache().Item3;
		public int DisplaySelectionAnchor => GetDisplayDataCache().Item2;

		public object GetEditValue() {
			return ExtractValue(CurrentState);
		}

		public bool CanUndo => (UndoStack?.Count ?? 0) > 0;
		public bool CanRedo => (RedoStack?.Count ?? 0) > 0;
		public bool Undo() {
			if((UndoStack is null) || (UndoStack.Count == 0)) return false;
			// The newest entry is read first and removed only after Changing approves, so a
			// cancelled undo leaves both collections unchanged.
			int secondIdx = UndoStack.Count - 1;
			TState newState = UndoStack[secondIdx];
			if(!SafeCanChange(CurrentState, newState)) return false;
			UndoStack.RemoveAt(secondIdx);
			(RedoStack ?? (RedoStack = new())).Push(CurrentState);
			CurrentState = newState;
			ResetDisplayDataCache();
			SafeChanged();
			return true;
		}
		public bool Redo() {
			if((RedoStack is null) || (RedoStack.Count == 0)) return false;
			TState newState = RedoStack.Peek();
			if(!SafeCanChange(CurrentState, newState)) return false;
			RedoStack.Pop();
			// Redo entries come only from Undo, which needs an existing undo list, so the list is
			// non-null here.
			UndoStack!.Add(CurrentState);
			CurrentState = newState;
			ResetDisplayDataCache();
			SafeChanged();
			return true;
		}

		/// <summary>
		/// With no Changing handler, every change is allowed. A handler that throws counts as a
		/// cancellation.
		/// </summary>
		bool SafeCanChange(TState prevState, TState nextState) {
			if(this.Changing is null) return true;
			object? oldValue = ExtractValue(prevState);
			object? newValue = ExtractValue(nextState);
			// The pending flag describes the state being moved to, not the current one.
			bool isPendingChanges = GetIsPendingChanges(nextState);
			TextEditMaskChangingEventArgs eArgs = new(oldValue, newValue, isPendingChanges);
			try {
				this.Changing(this, eArgs);
			}
			catch {
				return false;
			}
			return !eArgs.Cancel;
		}
		/// <summary>
		/// Exceptions from Changed handlers are swallowed, because by this point the new state is
		/// already committed.
		/// </summary>
		void SafeChanged() {
			try {
				this.Changed?.Invoke(this, EventArgs.Empty);
			}
			catch {
			}
		}
		bool Apply(TState nextState) {
			// An invalid candidate is rejected before comparison, so it never reaches CurrentState
			// or the undo list.
			if(!IsValidState(nextState)) return false;
			MaskWithStateStatesDiffKind diffKind = CompareStates(this.CurrentState, nextState);
			switch(diffKind) {
				case MaskWithStateStatesDiffKind.Equals:
					return false;
				case MaskWithStateStatesDiffKind.Selection:
					this.CurrentState = nextState;
					ResetDisplayDataCache();
					return true;
				case MaskWithStateStatesDiffKind.Modification:
					if(!SafeCanChange(this.CurrentState, nextState)) return false;
					UndoStack ??= new();
					if(UndoStack.Count >= MaskWithStateBase<TState>.UndoStackLimit) UndoStack.RemoveAt(0);
					UndoStack.Add(this.CurrentState);
					this.CurrentState = nextState;
					// A new modification makes any redo history unreachable.
					RedoStack?.Clear();
					ResetDisplayDataCache();
					SafeChanged();
					return true;
				default:
					throw new InvalidOperationException($"internal error: unexpected {diffKind}");
			}
		}
		bool ApplyOrNeededKeyCheck(TState nextState, bool isNeededKeyCheck) {
			// Only tests whether the move would be accepted, using the same validity and equality
			// checks as Apply, without changing state or raising events.
			if(isNeededKeyCheck) return (IsValidState(nextState) && (CompareStates(this.CurrentState, nextState) != MaskWithStateStatesDiffKind.Equals));
			return this.Apply(nextState);
		}
		protected virtual bool GetIsMatch(TState state) {
			return true;
		}
		public bool IsMatch => GetIsMatch(this.CurrentState);
		protected virtual bool GetIsFinal(TState state) {
			return false;
		}
		public bool IsFinal => GetIsFinal(this.CurrentState);

		public bool Spin(bool isUp) {
			if(TryGetSpinState(this.CurrentState, isUp, out TState newState)) return Apply(newState);
			return false;
		}
		public bool Delete() {
			if(TryGetDeleteState(this.CurrentState, out TState newState)) return Apply(newState);
			return false;
		}
		public bool Backspace() {
			if(TryGetBackspaceState(this.CurrentState, out TState newState)) return Apply(newState);
			return false;
		}
		protected virtual void BeforeSettingValue(object? value) { }
		/// <summary>
		/// With isUpdate, the value is applied like an ordinary edit: it is cancellable, undoable
		/// and raises Changed. Otherwise the state is replaced directly, history is wiped and no
		/// events fire.
		/// </summary>
		public void SetEditValue(object? value, bool isUpdate, bool isSelectAll) {
			BeforeSettingValue(value);
			TState newState = StateFromValue(value, isSelectAll);
			if(isUpdate) Apply(newState);
			else {
				UndoStack?.Clear();
				RedoStack?.Clear();
				CurrentState = newState;
				ResetDisplayDataCache();
			}
		}
		public bool Insert(string insertedValue) {
			if(TryGetInsertState(this.CurrentState, insertedValue, out TState newState)) return Apply(newState);
			return false;
		}
		public bool CursorHome(bool forceSelection = false) {
			return Apply(GetCursorHomeState(this.CurrentState, forceSelection));
		}
		public bool CursorEnd(bool forceSelection = false) {
			return Apply(GetCursorEndState(this.CurrentState, forceSelection));
		}
		public bool CursorMoveFar(bool forceSelection = false, bool isNeededKeyCheck = false) {
			return ApplyOrNeededKeyCheck(GetCursorMoveFarState(this.CurrentState, forceSelection), isNeededKeyCheck);
		}
		public bool CursorMoveNear(bool forceSelection = false, bool isNeededKeyCheck = false) {
			return ApplyOrNeededKeyCheck(GetCursorMoveNearState(this.CurrentState, forceSelection), isNeededKeyCheck);
		}
		public void SelectAll() {
			Apply(GetSelectAllState(this.CurrentState));
		}
		public void Select(int displaySelectionAnchorPosition, int? displayCursorPosition) {
			// A null cursor collapses the selection onto the anchor; Select(3, null) requests
			// anchor 3 and cursor 3.
			Apply(GetSelectState(this.CurrentState, displaySelectionAnchorPosition, displayCursorPosition ?? displaySelectionAnchorPosition));
		}
		protected virtual bool GetIsPendingChanges(TState state) {
			// By default, changes count as pending exactly when flushing would produce a new
			// state.
			return TryGetFlushPendingChangesState(state, out _);
		}
		public bool PendingChanges => GetIsPendingChanges(this.CurrentState);
		protected virtual bool TryGetFlushPendingChangesState(TState prevState, out TState nextState) {
			nextState = default!;
			return false;
		}
		public bool FlushPendingChanges() {
			if(TryGetFlushPendingChangesState(this.CurrentState, out TState newState)) return Apply(newState);
			return false;
		}


		public virtual Func<object?, string?> GetGetDisplayTextFunc() {
			// Builds a throwaway state with select-all, so formatting a value never touches
			// CurrentState, the cache or the history.
			return value => {
				TState state = StateFromValue(value, true);
				string displayText = GetDisplayData(state).Item1;
				return displayText;
			};
		}
	}
}
