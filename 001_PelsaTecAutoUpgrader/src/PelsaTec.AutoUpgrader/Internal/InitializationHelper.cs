namespace PelsaTec.AutoUpgrader.Internal {
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	[StructLayout(LayoutKind.Sequential)]
	internal class InitializationHelper
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static InitializationHelper()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InitializationHelper()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}
	}
}
