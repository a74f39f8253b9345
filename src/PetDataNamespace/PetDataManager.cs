/*
 * Loads three encrypted pet tables into lookup dictionaries and serves them through a singleton.
 * Awake registers one reader per table on NetworkManager.LoadingEvent. Each reader reads its file
 * whole and decrypts it with the given iv. It parses the result as an SFSArray of per-row byte
 * arrays, converts each row through a helper object, and writes a localized progress text into the
 * shared builder. The Get methods only read the dictionaries, so they give empty or null results
 * until the loading event has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DataReadHelper;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using System.IO;
using PetDataNamespace;
using System.Text;

public class PetDataManager : MonoBehaviour
{
	// 싱글톤 인스턴스 
	static PetDataManager instance;
	public static PetDataManager Instance
	{
		get
		{
			// Searches the scene when no Awake has set the instance yet. If no manager exists, it
			// logs an error and still returns null.
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(PetDataManager)) as PetDataManager;

				if ( instance == null )
					Constants.LogError("Fail to get PetDataManager Instance");
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// A second manager destroys its whole root object and returns before subscribing, so only the
	/// kept instance registers the readers. They are added in skill, status, book order, which is
	/// the order the event calls them.
	/// </summary>
	void Awake()
	{
		if( instance == null )
			instance = this;
		else
		{
			if( instance != this )
			{
				Destroy(transform.root.gameObject);
				return;
			}
		}
		
		NetworkManager.LoadingEvent += readPetSkillGrantData;
		NetworkManager.LoadingEvent += readPetStatusData;
		NetworkManager.LoadingEvent += readPetBookData;
	}
	
	//죽거나 해당 Scene이 초기화 될 때 Instance를 없앤다.
	void OnDestroy()
	{
		// Clears the static reference only when it points at this object. Removing handlers that a
		// destroyed duplicate never added changes nothing.
		if (instance == this) instance = null;
		
		NetworkManager.LoadingEvent -= readPetSkillGrantData;
		NetworkManager.LoadingEvent -= readPetStatusData;
		NetworkManager.LoadingEvent -= readPetBookData;
	}
	/// <summary>
	/// Skill grants are grouped by pet ID, status rows are keyed by level, and the book maps a
	/// chapter number to pet IDs already sorted by OrderNum.
	/// </summary>
	private Dictionary<short, List<PetSkillGrantData>> petSkillGrantDataDic = new Dictionary<short, List<PetSkillGrantData>>();
	private Dictionary<byte, PetStatusData> petStatusDataDic = new Dictionary<byte, PetStatusData>();
	private Dictionary<int, List<short>> petBookDataDic = new Dictionary<int, List<short>>();
	
	private void readPetSkillGrantData(string iv, ref StringBuilder sb)
	{
		using (FileStream sourceStream = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.PetSkillGrantData), FileMode.Open))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// The buffer is sized to the whole file, and the loop keeps reading until Read
				// returns 0, since one call may deliver fewer bytes.
				byte[] buffer = new byte[sourceStream.Length];
				int bytesRead;
				while ( (bytesRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					memoryStream.Write(buffer, 0, bytesRead);
				}
				
				AesEncrypterWindow.AesEncrypter encrypter = new AesEncrypterWindow.AesEncrypter(iv);
				byte[] decryptBytes = encrypter.decrypt(memoryStream.ToArray());
				
				ByteArray byteArray = new ByteArray(decryptBytes);
				
				SFSArray sfsArray = SFSArray.NewFromBinaryData(byteArray);
				
				int sfsSize = sfsArray.Size();
				// The dictionary is emptied before parsing, so a failure partway leaves only the
				// rows read so far.
				petSkillGrantDataDic.Clear();
				for(int i=0;i<sfsSize;i++)
				{
					sb.Length = 0;
					// Progress is the 1-based row number over the row count, truncated to a whole
					// percent. For example, with 3 rows, index 0 gives 33 and index 2 gives 100.
					// With zero rows the loop never runs, so no division happens.
					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append((int)((float)(i+1)/(float)sfsSize*100.0f)).Append("%").Append(")");
					ByteArray objectByteArray = sfsArray.GetByteArray(i);
					
					PetSkillGrantDataHelper helperData = SFSObjectUtil.getByteArrayToObject(objectByteArray, new PetSkillGrantDataHelper()) as PetSkillGrantDataHelper;
					
					if( !petSkillGrantDataDic.ContainsKey(helperData.PetID) )
					{
						petSkillGrantDataDic.Add(helperData.PetID, new List<PetSkillGrantData>());
					}
					
					
					var petSkillGrantDataList = petSkillGrantDataDic[helperData.PetID];
					
					// A later row with the same Num for the same pet is logged and skipped, so the
					// first one read wins.
					var data = petSkillGrantDataList.Exists( a => a.Index == helperData.Num );
					
					if( data == true )
					{
						Constants.LogError("This PetSkillGrantData already exists: " + helperData.Num);
						continue;
					}
					
					petSkillGrantDataList.Add( new PetSkillGrantData(helperData) );
				}
			}
		}
		
	}
	
	private void readPetStatusData(string iv, ref StringBuilder sb)
	{
		using (FileStream sourceStream = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.PetStatusData), FileMode.Open))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				byte[] buffer = new byte[sourceStream.Length];
				int bytesRead;
				while ( (bytesRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					memoryStream.Write(buffer, 0, bytesRead);
				}
				
				AesEncrypterWindow.AesEncrypter encrypter = new AesEncrypterWindow.AesEncrypter(iv);
				byte[] decryptBytes = encrypter.decrypt(memoryStream.ToArray());
				
				ByteArray byteArray = new ByteArray(decryptBytes);
				
				SFSArray sfsArray = SFSArray.NewFromBinaryData(byteArray);
				
				int sfsSize = sfsArray.Size();
				petStatusDataDic.Clear();
				for(int i=0;i<sfsSize;i++)
				{
					sb.Length = 0;
					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append((int)((float)(i+1)/(float)sfsSize*100.0f)).Append("%").Append(")");
					ByteArray objectByteArray = sfsArray.GetByteArray(i);
					
					PetStatusDataHelper helperData = SFSObjectUtil.getByteArrayToObject(objectByteArray, new PetStatusDataHelper()) as PetStatusDataHelper;

					// Duplicate levels are dropped silently, keeping the first row.
					if( !petStatusDataDic.ContainsKey(helperData.level) )
					{
						petStatusDataDic.Add(helperData.level, new PetStatusData(helperData));
					}
				}
			}
		}

	}
	
	private void readPetBookData(string iv, ref StringBuilder sb)
	{
		using (FileStream sourceStream = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.PetBookData), FileMode.Open))
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				byte[] buffer = new byte[sourceStream.Length];
				int bytesRead;
				while ( (bytesRead = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					memoryStream.Write(buffer, 0, bytesRead);
				}
				
				AesEncrypterWindow.AesEncrypter encrypter = new AesEncrypterWindow.AesEncrypter(iv);
				byte[] decryptBytes = encrypter.decrypt(memoryStream.ToArray());
				
				ByteArray byteArray = new ByteArray(decryptBytes);
				
				SFSArray sfsArray = SFSArray.NewFromBinaryData(byteArray);
				
				int sfsSize = sfsArray.Size();
				// Rows go into a temporary dictionary, and the live one is cleared and refilled
				// only after every row has been parsed, so an exception during parsing keeps the
				// previously loaded book.
				Dictionary<int, List<PetBookData>> petBookDataDicTemp = new Dictionary<int, List<PetBookData>>();
				for(int i=0;i<sfsSize;i++)
				{
					sb.Length = 0;
					sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append((int)((float)(i+1)/(float)sfsSize*100.0f)).Append("%").Append(")");
					ByteArray objectByteArray = sfsArray.GetByteArray(i);
					
					PetBookDataHelper helperData = SFSObjectUtil.getByteArrayToObject(objectByteArray, new PetBookDataHelper()) as PetBookDataHelper;

					if( !petBookDataDicTemp.ContainsKey(helperData.Chapt_no) )
					{
						petBookDataDicTemp.Add(helperData.Chapt_no, new List<PetBookData>());
					}
					
					List<PetBookData> dataList = petBookDataDicTemp[helperData.Chapt_no];
					
					var data = dataList.Exists( elem => elem.PetID == helperData.Pet_id );
					
					if( data == true )
					{
						Constants.LogError("This PetBookData already exists: " + helperData.Pet_id);
						continue;
					}
					
					dataList.Add( new PetBookData(helperData) );
				}
				
				petBookDataDic.Clear();
				
				foreach(var elem in petBookDataDicTemp)
				{
					// Sorting by OrderNum fixes the order of pet IDs in each chapter; only the IDs
					// are kept after this step.
					elem.Value.Sort((a,b)=>a.OrderNum.CompareTo(b.OrderNum));
					
					List<short> petList = new List<short>();
					foreach(var a in elem.Value)
					{
						petList.Add(a.PetID);
					}
					
					petBookDataDic.Add(elem.Key, petList);
				}
			}
		}
	}
	
	
	public List<PetSkillGrantData> GetPetSkillGrantDataList(short petID)
	{
		if( petSkillGrantDataDic.ContainsKey(petID) )
		{
			// Returns a new list holding the same PetSkillGrantData objects, so callers can add or
			// remove entries without changing the cache. An unknown pet gives an empty list.
			return new List<PetSkillGrantData>(petSkillGrantDataDic[petID]);
		}
		
		return new List<PetSkillGrantData>();
	}
	
	public PetStatusData GetPetStatusData(byte level)
	{
		if( petStatusDataDic.ContainsKey(level) )
		{
			return petStatusDataDic[level];
		}
		
		// An unknown level logs an error and returns null, so callers must check the result.
		Constants.LogError("This PetStatusDataDic already exists: " + level);
		return null;
	}
	
	public List<short> GetPetBookData(int chapterNum)
	{
		if( petBookDataDic.ContainsKey(chapterNum) )
		{
			// Returns the stored list itself, not a copy, so a caller that changes it changes what
			// later calls see.
			return petBookDataDic[chapterNum];
		}
		
		return new List<short>();
	}
	
	public int GetAllPetNumber()
	{
		int sum = 0;
		
		// Checks keys from 1 up to the number of stored chapters and adds their pet counts. For
		// example, chapters 1, 2 and 3 give a Count of 3, so keys 1 to 3 are summed.
		for(int i=1;petBookDataDic.Count >= i;i++)
		{
			if( petBookDataDic.ContainsKey(i) )
			{
				sum += petBookDataDic[i].Count;
			}
		}
		
		return sum;
	}
}

namespace PetDataNamespace
{
	public class PetSkillGrantDataHelper
	{
		public short PetID;
		public byte Num;
		public byte SkillType;
		public short Value;
		public short ActiveProb;
		
	}

	public class PetStatusDataHelper
	{
		public byte level;
		public int need_exppoint;
	}

	public class PetSkillGrantData
	{
		public PetSkillGrantData(PetSkillGrantData data)
		{
			PetID = data.PetID;
			Index = data.Index;
			mPetSkill = new PetData.PetSkill(data.mPetSkill);
		}
		
		/// <summary>
		/// Builds the skill from SkillType, Value and ActiveProb, and uses Num as Index, which is
		/// the value the duplicate check in readPetSkillGrantData compares.
		/// </summary>
		public PetSkillGrantData(PetSkillGrantDataHelper helper)
		{
			PetID = helper.PetID;
			Index = helper.Num;
			mPetSkill = new PetData.PetSkill(helper.SkillType, helper.Value, helper.ActiveProb);
		}
		
		public short PetID { get; private set; }
		public byte Index { get; private set; }
		public PetData.PetSkill mPetSkill { get; private set; }
	}
	
	public class PetStatusData
	{
		public PetStatusData(PetStatusDataHelper helper)
		{
			Level = helper.level;
			NeedExpPoint = helper.need_exppoint;
		}
		
		public PetStatusData(PetStatusData data)
		{
			Level = data.Level;
			NeedExpPoint = data.NeedExpPoint;
		}
		
		public byte Level { get; private set; }
		public int NeedExpPoint { get; private set; }
	}
}
