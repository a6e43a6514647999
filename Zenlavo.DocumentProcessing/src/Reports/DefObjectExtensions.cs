/*
 * Walks a component tree lazily, depth first, yielding each descendant before its own children.
 * The starting component itself is not yielded.
 */
using System.Collections.Generic;

using Zenlavo.DocumentProcessing.Reports.Interfaces;

namespace Zenlavo.DocumentProcessing.Reports {
	public static class DefObjectExtensions {
		public static IEnumerable<IMxComponent> EnumRecursive(this IMxComponent obj) => EnumRecursiveCore(obj.Components);

		static IEnumerable<IMxComponent> EnumRecursiveCore(IEnumerable<IMxComponent> objects) {
			foreach (IMxComponent obj in objects) {
				yield return obj;
				IEnumerable<IMxComponent> children = EnumRecursiveCore(obj.Components);
				foreach (IMxComponent child in children)
					yield return child;
			}
		}
	}
}
