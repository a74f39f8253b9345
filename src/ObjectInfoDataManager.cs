/*
 * Loads object tuning data for stages when NetworkManager raises its loading event. It reads the
 * data file, decrypts it with the IV passed in, parses the result as an SFSArray of byte arrays,
 * and turns each entry into an ObjectInfoData keyed by ObjectID. Lookups then combine a quest
 * number with an offence or defence type to find an entry. The dictionary is filled only by the
 * loading-event handler, so lookups rely on that event having fired first.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using static Constants;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using AesEncrypterWindow;

public class ObjectInfoDataManager : MonoBehaviour
{
	//스테이지 선택 씬에서 각 스테이지에서 사용하는 오브젝트 데이터 불러오기

	private static ObjectInfoDataManager instance;
	
	private Dictionary<int, ObjectInfoData> objectInfoDataDic;
	
	public enum E_ObjectType
	{
		OffenceObject = 0,
		DefenceObject = 1
	}

	/// <summary>
	/// Searches the scene when Awake has not yet run or the instance was cleared. If no manager
	/// exists it logs an error and returns null.
	/// </summary>
	public static ObjectInfoDataManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(ObjectInfoDataManager)) as ObjectInfoDataManager;
				
				if (instance == null)
					Constants.LogError ("Fail to get ObjectInfoDataManager Instance");
			}
			return instance;
		}
	}

	/// <summary>
	/// The first instance claims the singleton. A later duplicate destroys its whole root object
	/// and returns before subscribing, so only one handler is registered.
	/// </summary>
	private void Awake ()
	{
		if (instance == null)
			instance = this;
		else if (instance != this) {
			Destroy (transform.root.gameObject);
			return;
		}
		
		NetworkManager.LoadingEvent += readObjectInfoData;
	}
	
	private void OnDestroy ()
	{
		if (instance == this) instance = null;
		
		// Unsubscribing keeps NetworkManager from calling the handler on a destroyed component.
		NetworkManager.LoadingEvent -= readObjectInfoData;
	}
	
	private void readObjectInfoData (string iv, ref StringBuilder sb)
	{

		using (FileStream fs = new FileStream (Constants.Resource.GetEnumResPath (Constants.Resource.E_DataType.ObjectInfoData), FileMode.Open)) {
			using (MemoryStream ms = new MemoryStream ()) {
                // The buffer is sized to the whole file, so the loop normally finishes in one
                // Read. It repeats only if Read returns fewer bytes.
                byte[] buffer = new byte[fs.Length];
				int bytesRead = 0;

                while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0) {

					ms.Write (buffer, 0, bytesRead);
				}

				AesEncrypter aes = new AesEncrypter (iv);

				byte[] copy = aes.decrypt (ms.ToArray ());

				ByteArray ba = new ByteArray (copy);
				
                SFSArray data = SFSArray.NewFromBinaryData(ba);
				
				ByteArray myByte; 
				ObjectInfoDataHelper helper;
				ObjectInfoData objectInfoData;

				int length = data.Size ();
				

				// Clearing and reusing the dictionary means a repeated load replaces earlier data
				// rather than merging with it.
				if (objectInfoDataDic == null)
					objectInfoDataDic = new Dictionary<int, ObjectInfoData> (length);
				else
					objectInfoDataDic.Clear ();

				for (int i = 0; i < length; i++) {

					// sb is the caller's progress text. It is rewritten for each entry as the
					// localized label plus a counter, for example "(3 / 40)".
					sb.Length = 0;
					
					sb.Append (NGUILocalization.instance.Get (Constants.Localize.E_LocalizeKey.A1)).Append ("(").Append (i + 1).Append (" / ").Append (length).Append (")");

					myByte = data.GetByteArray (i);

					helper = (ObjectInfoDataHelper)SFSObjectUtil.getByteArrayToObject (myByte, new ObjectInfoDataHelper ());
					
					objectInfoData = new ObjectInfoData (helper);
					
					// On a duplicate ObjectID the first entry is kept and later ones are skipped
					// without notice.
					if (!objectInfoDataDic.ContainsKey (objectInfoData.ObjectID))
						objectInfoDataDic.Add (objectInfoData.ObjectID, objectInfoData);
				}
			}
		}
		
	}
	
	public ObjectInfoData GetObjectInfoData (int quest, E_ObjectType objectType)
	{
		// Quest and type are packed into one int: quest 3 with DefenceObject gives 3*10+1 = 31.
		int objectID = quest * 10 + (int)objectType;

		if (objectInfoDataDic.ContainsKey (objectID))
			return objectInfoDataDic [objectID];
		
		return null;
	}

	/// <summary>
	/// Uses the current StageManager's QuestNum, and returns null when no StageManager exists.
	/// </summary>
	public ObjectInfoData GetObjectInfoData (E_ObjectType objectType)
	{
		if (StageManager.Instance != null)
			return GetObjectInfoData (StageManager.Instance.QuestNum, objectType);
		return null;
	}
}
