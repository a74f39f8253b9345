/*
 * Declares a check for whether an implementer uses a given sprite collection, plus a forced
 * rebuild.
 */
namespace tk2dRuntime {
	public interface ISpriteCollectionForceBuild {
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
