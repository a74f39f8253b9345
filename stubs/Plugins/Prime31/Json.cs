// Stand-in for Prime31's JSON helper (Prime31.Json): src only sets useSimpleJson, which chooses the
// plug-ins' JSON parser. The stand-ins here parse nothing, so it is only kept.
namespace Prime31
{
	public static class Json
	{
		public static bool useSimpleJson;
	}
}
