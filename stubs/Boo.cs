// Stand-in for Boo.Lang's runtime (not served by NuGet): the one operator the scripts call.
namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static string op_Addition(string lhs, string rhs) => lhs + rhs;
	}
}
