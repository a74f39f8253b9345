using System;

using UnityEngine;

/// <summary>
/// The store the build is sold through: its type goes to the auth and game servers at login, and
/// OpenURL sends the player to the game's page there (for an app version the server refuses).
/// </summary>
public class StoreManager
{
	/// <summary>The project the build belongs to (ProjectSprite picks its sprites by it).</summary>
	public enum E_ProjectType
	{
		Dragonsaga,
	}

	/// <summary>Sent as one byte; the numbers match StoreType's keys.</summary>
	public enum E_StoreType
	{
		GooglePlay = 0,
		AppStore = 1,
	}

	private readonly E_ProjectType projectType;
	private readonly E_StoreType storeType;

	public StoreManager(E_ProjectType projectType)
	{
		this.projectType = projectType;
		storeType = Application.platform == RuntimePlatform.IPhonePlayer ? E_StoreType.AppStore : E_StoreType.GooglePlay;
	}

	public E_ProjectType ProjectType
	{
		get { return projectType; }
	}

	public E_StoreType StoreType
	{
		get { return storeType; }
	}

	/// <summary>Opens the game's page in the store.</summary>
	public void OpenURL()
	{
		global::StoreType store = storeType == E_StoreType.AppStore ? global::StoreType.APPLE : global::StoreType.GOOGLE;
		Constants.Log("[Store] ", store.ApplicationURL);
		Application.OpenURL(store.ApplicationURL);
	}
}
