/*
 * Taps the application input manager's pre-process, process and post-process streams for raw key
 * and pointer events, and passes each event to handlers registered per owner. Handlers run in
 * registration order. Within a stage, the first handler that returns ProcessedExit stops the rest
 * for that event. The event's modifiers are cached during pre-process and process and reset in
 * post-process, so InputModifiers only reflects the event being dispatched. The static Instance
 * subscribes when the class is initialized.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Input.Raw;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
	public class MxEventPreProcessManager
	{
		private RawInputModifiers inputModifiers;
		protected internal List<MxEventFilterHookInfo> KeyEventHandlerList { get; } = new List<MxEventFilterHookInfo>();
		protected internal List<MxEventFilterHookInfo> PointerEventHandlerList { get; } = new List<MxEventFilterHookInfo>();
		public MxEventPreProcessManager()
		{
			// With no current Application or input manager, nothing is subscribed and registered
			// handlers are never called. This also applies to Instance if the class is initialized
			// before the application exists.
			var app = global::Avalonia.Application.Current;

			var inputManager = app?.GetInputManager();

			if(inputManager != null)
			{
				// Each stream is fetched separately, and a null stream silently skips only that
				// subscription.
				inputManager.GetPreProcess()?
							.OfType<RawKeyEventArgs>()
							.Subscribe(this.PreProcessKeyEvents);

				inputManager.GetPreProcess()?
							.OfType<RawPointerEventArgs>()
							.Subscribe(this.PreProcessPointerEvents);

				inputManager.GetProcess()?
							.OfType<RawKeyEventArgs>()
							.Subscribe(this.ProcessKeyEvents);
				inputManager.GetProcess()?
				   .OfType<RawPointerEventArgs>()
				   .Subscribe(this.ProcessPointerEvents);
				inputManager.GetPostProcess()?
							.OfType<RawKeyEventArgs>()
							.Subscribe(this.PostProcessKeyEvents);
				inputManager.GetPostProcess()?
				   .OfType<RawPointerEventArgs>()
				   .Subscribe(this.PostProcessPointerEvents);
			}
		}

		public RawInputModifiers InputModifiers => this.inputModifiers;
		protected virtual void PreProcessPointerEvents(RawPointerEventArgs obj)
		{
			this.inputModifiers = obj.GetModifiers();
			// An index loop re-reads Count on each pass, so a handler that adds or removes a
			// subscription does not throw the way a foreach enumerator would.
			for(int i = 0; i < this.PointerEventHandlerList.Count; i++)
			{
				// A null handler counts as not exiting. For example, with owners A, B and C, if B
				// returns ProcessedExit, C is skipped for this stage. The process stage still
				// starts again from A.
				if(this.PointerEventHandlerList[i].PointerPreProcessHandler?.Invoke(obj) == EventPreProcessResult.ProcessedExit)
					return;

			}
		}

		protected virtual void PreProcessKeyEvents(RawKeyEventArgs obj)
		{
			this.inputModifiers = obj.GetModifiers();
			for(int i = 0; i < this.KeyEventHandlerList.Count; i++)
			{
				if(this.KeyEventHandlerList[i].KeyPreProcessHandler?.Invoke(obj) == EventPreProcessResult.ProcessedExit)
					return;

			}
		}

		protected virtual void ProcessPointerEvents(RawPointerEventArgs obj)
		{
			this.inputModifiers = obj.GetModifiers();
			for(int i = 0; i < this.PointerEventHandlerList.Count; i++)
			{
				if(this.PointerEventHandlerList[i].PointerProcessHandler?.Invoke(obj) == EventPreProcessResult.ProcessedExit)
					return;
			}
		}

		protected virtual void ProcessKeyEvents(RawKeyEventArgs obj)
		{
			this.inputModifiers = obj.GetModifiers();
			for(int i = 0; i < this.KeyEventHandlerList.Count; i++)
			{
				if(this.KeyEventHandlerList[i].KeyProcessHandler?.Invoke(obj) == EventPreProcessResult.ProcessedExit)
					return;
			}
		}

		protected virtual void PostProcessPointerEvents(RawPointerEventArgs obj)
		{
			// Clears the cached modifiers to none once the event has been fully handled.
			this.inputModifiers = default;
		}

		protected virtual void PostProcessKeyEvents(RawKeyEventArgs obj)
		{
			this.inputModifiers = default;
		}

		public void SubscribeKeyEvents(object owner, Func<RawKeyEventArgs, EventPreProcessResult> preProcessHandler, Func<RawKeyEventArgs, EventPreProcessResult> processHandler = null)
		{
			// Owners are matched by reference, and a second subscribe call for the same owner is
			// ignored without replacing its handlers. To change handlers, unsubscribe first.
			if(this.KeyEventHandlerList.FirstOrDefault(i => i.Target == owner) != null)
				return;
			KeyEventHandlerList.Add(new MxEventFilterHookInfo()
			{
				Target = owner,
				KeyPreProcessHandler = preProcessHandler,
				KeyProcessHandler = processHandler
			});
		}
		public void UnsubscribeKeyEvents(object owner)
		{
			var item = KeyEventHandlerList.FirstOrDefault(i => i.Target == owner);
			if(item != null)
			{
				// The handlers are nulled on the entry itself, so any other reference to this
				// entry stops invoking them.
				item.KeyPreProcessHandler = null;
				item.KeyProcessHandler = null;
				this.KeyEventHandlerList.Remove(item);
			}
		}
		/// <summary>
		/// Removes both key and pointer registrations. An unknown owner is a no-op.
		/// </summary>
		public void Unsubscribe(object owner)
		{
			UnsubscribeKeyEvents(owner);
			UnsubscribePointerEvents(owner);
		}

		/// <summary>
		/// Mirrors SubscribeKeyEvents; the process handler may be null, so only the pre-process
		/// stage runs for this owner.
		/// </summary>
		public void SubscribePointerEvents(object owner, Func<RawPointerEventArgs, EventPreProcessResult> preProcessHandler, Func<RawPointerEventArgs, EventPreProcessResult> processHandler = null)
		{
			if(this.PointerEventHandlerList.FirstOrDefault(i => i.Target == owner) != null)
				return;
			PointerEventHandlerList.Add(new MxEventFilterHookInfo()
			{
				Target = owner,
				PointerPreProcessHandler = preProcessHandler,
				PointerProcessHandler = processHandler
			});
		}

		public void UnsubscribePointerEvents(object owner)
		{
			var item = PointerEventHandlerList.FirstOrDefault(i => i.Target == owner);
			if(item != null)
			{
				item.PointerPreProcessHandler = null;
				item.PointerProcessHandler = null;
				this.PointerEventHandlerList.Remove(item);
			}
		}

		public static readonly MxEventPreProcessManager Instance = new MxEventPreProcessManager();


		/// <summary>
		/// These events are raised only through the internal Raise methods below. With no
		/// subscribers, raising them does nothing.
		/// </summary>
		public event Action<ToolbarManager, PreviewHotKeyEventArgs> PreviewHotKey;
		public event Action<ToolbarManager, PreviewAccessKeyEventArgs> PreviewAccessKey;


		internal void RaisePreviewHotKey(ToolbarManager toolbarManager, PreviewHotKeyEventArgs e) =>  PreviewHotKey?.Invoke(toolbarManager, e);
		internal void RaisePreviewAccessKey(ToolbarManager toolbarManager, PreviewAccessKeyEventArgs e) =>  PreviewAccessKey?.Invoke(toolbarManager, e);
		
	}
}
