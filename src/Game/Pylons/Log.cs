/*
 * Holds a static, mutable DEBUG flag, false by default.
 */
namespace Game.Pylons
{
    public struct Log
    {
		public static bool DEBUG = false;
    }
}
