using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The asset bundles in memory, by name: BundlePatchManager adds each bundle it has loaded, the
/// resource loads look their path's bundle up here, and bundles are unloaded once their assets
/// have been taken (scenes after they load, animations after CharacterManager has read them).
/// </summary>
public class BundleManager : Singleton<BundleManager>
{
	private Dictionary<string, AssetBundle> bundleDic = new Dictionary<string, AssetBundle>();

	public bool Contains(string bundleName)
	{
		return !string.IsNullOrEmpty(bundleName) && bundleDic.ContainsKey(bundleName);
	}

	/// <summary>Keeps a loaded bundle under its name; a name already kept keeps its first bundle.</summary>
	public void AddAssetBundle(AssetBundle assetBundle, string bundleName)
	{
		if (assetBundle == null || string.IsNullOrEmpty(bundleName) || bundleDic.ContainsKey(bundleName))
		{
			return;
		}
		bundleDic.Add(bundleName, assetBundle);
	}

	/// <summary>The bundle kept under the name, or null.</summary>
	public AssetBundle GetAssetBundle(string bundleName)
	{
		AssetBundle assetBundle;
		if (!string.IsNullOrEmpty(bundleName) && bundleDic.TryGetValue(bundleName, out assetBundle))
		{
			return assetBundle;
		}
		return null;
	}

	/// <summary>Unloads the bundle (the assets already taken from it stay).</summary>
	public void UnloadAssetBundle(string bundleName)
	{
		AssetBundle assetBundle = GetAssetBundle(bundleName);
		if (assetBundle != null)
		{
			assetBundle.Unload(false);
		}
		if (!string.IsNullOrEmpty(bundleName))
		{
			bundleDic.Remove(bundleName);
		}
	}

	public void UnloadAssetBundle(Constants.AssetBundle.AssetBundleNames bundleName)
	{
		if (bundleName != null)
		{
			UnloadAssetBundle(bundleName.Value);
		}
	}

	public void UnloadAllAssetBundle()
	{
		foreach (AssetBundle assetBundle in bundleDic.Values)
		{
			if (assetBundle != null)
			{
				assetBundle.Unload(false);
			}
		}
		bundleDic.Clear();
	}
}
