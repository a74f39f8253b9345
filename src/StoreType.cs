using System.Collections.ObjectModel;

using EnhancedEnum;


/// <summary>
/// App-store targets; ApplicationURL is the link opened to send the player to the store page.
/// </summary>
public class StoreType : EnumBaseType<StoreType> {
	public readonly string ApplicationURL;

	/// <summary>
	/// Private constructor, so the GOOGLE and APPLE instances below are the only values.
	/// </summary>
	private StoreType(int key, string desc, string applicationURL) : base (key, desc) { 
		ApplicationURL = applicationURL;
	}

	public static readonly StoreType GOOGLE =
		new StoreType(0, "구글", "market://details?id=quaronia.dragonsaga_google");
	public static readonly StoreType APPLE =
		new StoreType(1, "애플", "itms-apps://itunes.apple.com/app/quateria/id692669085");

	/**
		 * Returns a collection containing all of the Constants.
		 */
	public static new ReadOnlyCollection<StoreType> GetValues() {
		return GetBaseValues();
	} 

	/**
		 * Attempts to Get the StoreType associated with the specified key.
		 * key : The key of the StoreType to Get.
		 * returns : The matching StoreType.
		 */
	public static new StoreType GetByKey(int key) {
		return GetBaseByKey(key);
	}
}
