/*
 * A scene singleton that loads the localized text table during network loading and serves strings
 * by numeric key. Awake subscribes readLanguageData to NetworkManager.LoadingEvent. That handler
 * decrypts the data file with the given iv and fills the dictionary. GetText must not be called
 * before this runs, since the dictionary stays null until then.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class LanguageDataManager : MonoBehaviour
{
	private static LanguageDataManager instance = null;
	private Dictionary<int, LanguageData> languageDataDic;

	public static LanguageDataManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(LanguageDataManager)) as LanguageDataManager;
				if(instance == null)
				{
					Constants.LogError("Fail to get LanguageDataManager Instance");
				}
			}
			return instance;
		}
	}


	/// <summary>
	/// A second instance destroys its whole root object and returns before subscribing, so only the
	/// first instance loads data.
	/// </summary>
	void Awake ()
	{
		if (LanguageDataManager.instance == null)
			LanguageDataManager.instance = this;
		else if (LanguageDataManager.instance != this)
		{
			Destroy (this.transform.root.gameObject);
			return;
		}

		NetworkManager.LoadingEvent += this.readLanguageData;
	}

	void OnDestroy ()
	{
		if (LanguageDataManager.instance == this) LanguageDataManager.instance = null;

		NetworkManager.LoadingEvent -= this.readLanguageData;
	}

	/// <summary>
	/// Reports progress by rewriting sb as the A1 text followed by "(i / total)", e.g. "(3 / 120)".
	/// </summary>
	private void readLanguageData(string iv, ref StringBuilder sb)
	{
		using (FileStream fileStream = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.LanguageData), FileMode.Open))
		{
			using (MemoryStream memStream = new MemoryStream())
			{
				byte[] data = new byte[fileStream.Length];
				int bytesRead = 0;
				// Copies the file in chunks until Read returns 0, so the whole file ends up in
				// memStream even if one read returns fewer bytes.
				while ((bytesRead = fileStream.Read (data, 0, data.Length)) > 0)
				{
					memStream.Write (data, 0, bytesRead);
				}

				AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(iv);
				byte[] decryptData = aes.decrypt(memStream.ToArray());
				ByteArray byteArray = new ByteArray(decryptData);
				SFSArray sfsArray = SFSArray.NewFromBinaryData(byteArray);
				int arraySize = sfsArray.Size();

				if (this.languageDataDic == null)
					this.languageDataDic = new Dictionary<int, LanguageData>();
				else
					this.languageDataDic.Clear ();
				for (int i = 0; i < arraySize; i++)
				{
					sb.Length = 0;
					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i+1).Append(" / ").Append(arraySize).Append(")");
							
					LanguageData languageData = new LanguageData();
					SFSObjectUtil.getByteArrayToObject(sfsArray.GetByteArray(i), languageData);
					// If two rows share the same no, the first one is kept and later ones are
					// dropped.
					if(!languageDataDic.ContainsKey(languageData.no))
					{
						languageDataDic.Add(languageData.no, languageData);
					}
				}
				// Init runs only after every row is stored, so each kept row is processed exactly
				// once per load.
				foreach (LanguageData languageData in this.languageDataDic.Values)
				{
					languageData.Init ();
				}
			}
		} 
	}

	/// <summary>
	/// Korean and Japanese have their own columns; every other language falls back to English.
	/// </summary>
	public string GetText(int key)
	{
		if (this.languageDataDic.ContainsKey (key)) {
			switch(Constants.ToEnum<SystemLanguage>(NGUILocalization.instance.currentLanguage)) {
			case SystemLanguage.Korean:
				return this.languageDataDic [key].korean;
			case SystemLanguage.Japanese:
				return this.languageDataDic [key].japanese;
			case SystemLanguage.English:
			default:
				return this.languageDataDic [key].english;
			}
		} else {
			// A missing key returns a visible marker instead of throwing.
			return "ERROR: " + key;
		}
	}

	public string GetKoreanText(int key)
	{
		if (this.languageDataDic.ContainsKey (key)) {
			return this.languageDataDic [key].korean;
		} else {
			return "ERROR: " + key;
		}
	}
}
