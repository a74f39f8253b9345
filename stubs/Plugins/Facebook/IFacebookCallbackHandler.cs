// Stand-in for the Facebook Unity SDK (Facebook.Unity.IFacebookCallbackHandler): the base that
// src's IMobileFacebookCallbackHandler extends. src calls none of its members, so it adds none.
namespace Facebook.Unity
{
	internal interface IFacebookCallbackHandler
	{
	}
}
