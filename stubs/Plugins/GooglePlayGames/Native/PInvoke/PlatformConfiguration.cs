// Stand-in for the Google Play Games plug-in (GooglePlayGames.Native.PInvoke.PlatformConfiguration):
// the native platform settings that src's IClientImpl creates. src reads none of its members.
namespace GooglePlayGames.Native.PInvoke
{
	public abstract class PlatformConfiguration
	{
	}
}
