/*
 * Error entry wrapping either a logical element or a keyboard element, both handed straight to
 * ErrorElement's constructor.
 */
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class CheckErrorElement : ErrorElement
{
	public CheckErrorElement(LogicalElement element) : base(element) { }

	public CheckErrorElement(KeyboardElement element) : base(element) { }
}
