/*
 * Declares IconsAssemblyLocator, an empty public class with no members.
 */
namespace Zenlavo.AvaloniaUI.Icons;
public class IconsAssemblyLocator
{
}
