/*
 * Wraps an action as an IDisposable whose Dispose runs it at most once, clearing it afterwards.
 * Empty is a shared instance that has no action.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

class Unsubscriber : IDisposable
{
	Action? disposeAction;
	public Unsubscriber(Action disposeAction)
	{
		this.disposeAction = disposeAction;
	}
	Unsubscriber() { }
	public static IDisposable Empty { get; } = new Unsubscriber();
	public void Dispose()
	{
		disposeAction?.Invoke();
		disposeAction = null;
	}
}
