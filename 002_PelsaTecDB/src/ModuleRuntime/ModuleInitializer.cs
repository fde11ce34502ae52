/*
 * Holds a class whose static constructor, instance constructor and Initialize method all run no
 * code.
 */
namespace ModuleRuntime
{
    class ModuleInitializer
    {
        static bool initialized;
        internal static void Initialize()
        {
        }

        public ModuleInitializer()
        {
        }

        static ModuleInitializer()
        {
        }
    }
}
