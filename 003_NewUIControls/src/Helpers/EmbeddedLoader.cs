/*
 * Maps each EResourceEmbedded value to a manifest resource name under the
 * NewUIControls.EmbeddedResources prefix and opens that resource as a stream from this assembly.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;


namespace NewUIControls.Helpers
{
	internal class EmbeddedLoader
	{
		#region Fields

		private const string AssemblyName = "NewUIControls.EmbeddedResources.";
		private static readonly Assembly _thisExe = Assembly.GetExecutingAssembly();
		private static readonly Dictionary<EResourceEmbedded, string> _dictionary = new Dictionary<EResourceEmbedded, string>
		{
			{EResourceEmbedded.NavigatePlus, AssemblyName + "navigate_plus.png"},
			{EResourceEmbedded.NavigateMinus, AssemblyName + "navigate_minus.png"},
		};
		#endregion

		#region Actions

		internal static Stream Get(EResourceEmbedded resource)
		{
			// An enum value missing from the dictionary throws KeyNotFoundException; a mapped name
			// that is not embedded yields null.
			return _thisExe.GetManifestResourceStream(_dictionary[resource]);
		}

		#endregion
	}
}
