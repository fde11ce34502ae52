/*
 * Internal helper whose constructors and Initialize method have empty bodies, so calling them
 * changes no state.
 */
namespace PelsaTec.AutoUpgrader.Internal {
	using System.Runtime.InteropServices;
	
	[StructLayout(LayoutKind.Sequential)]
	internal class InitializationHelper
	{
		private static bool initialized;

		static InitializationHelper()
		{
		}

		public InitializationHelper()
		{
		}

		internal static void Initialize()
		{
		}
	}
}
