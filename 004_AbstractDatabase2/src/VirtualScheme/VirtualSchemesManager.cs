/*
 * Declares operations for registering virtual scheme files, choosing the active scheme and reading
 * them.
 */
using System.Collections;

namespace com.mt.VirtualScheme
{
	public interface VirtualSchemesManager
	{
		void AddVirtualScheme(string virtualSchemeFileName);
		void SetActiveVirtualScheme(string name);
		Hashtable VirtualSchemes { get; }
		VirtualScheme CurrentScheme { get; }
	}
}
