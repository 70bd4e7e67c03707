// Stand-in for the two script-runtime calls that the game's scripts make (Boo.Lang.Runtime, UnityScript.Lang).
namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// The scripts add only with a string on one side: that joins the two as text.
		public static object op_Addition(object lhs, object rhs) => string.Concat(lhs, rhs);
	}
}

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(System.Array self) => self.Length;
		public static int get_length(string self) => self.Length;
	}
}
