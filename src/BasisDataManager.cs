/*
 * Loads the encrypted basis table of typed settings and serves its values by BasisType. As with
 * the other table managers, one kept component subscribes readBasisData to
 * NetworkManager.LoadingEvent. That method decrypts the file with the supplied IV and parses each
 * entry into a BasisData. It then stores the value as bool, string or int according to the
 * Data_Unit declared by the matching BasisType. The typed getters log an error when asked for the
 * wrong unit and return a default when a key is missing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

using System.IO;
using System.Text;

public class BasisDataManager : MonoBehaviour
{
    private static BasisDataManager instance;
    /// <summary>
    /// Values are boxed as bool, string or int behind IConvertible; the getters unbox them with the
    /// cast that matches the unit.
    /// </summary>
    private Dictionary<BasisType, IConvertible> basisDataDic;

    public static BasisDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(BasisDataManager)) as BasisDataManager;
                if (instance == null)
                {
                    Constants.LogError("Fail to get BasisDataManager Instance");
                }
            }
            return instance;
        }
    }
    void Awake()
    {
        // The first component to wake is kept; a duplicate destroys its root object and returns
        // before subscribing.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(transform.root.gameObject);
            return;
        }

        NetworkManager.LoadingEvent += new NetworkManager.LoadingDelegate(readBasisData);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
        NetworkManager.LoadingEvent -= new NetworkManager.LoadingDelegate(readBasisData);
    }

    private void readBasisData(string iv, ref StringBuilder sb)
    {
        using (FileStream fileStream = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.BasisData), FileMode.Open))
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                byte[] buffer = new byte[fileStream.Length];
                int bytesRead = 0;
                while ((bytesRead = fileStream.Read(buffer, 0, (int)buffer.Length)) > 0)
                {
                    memStream.Write(buffer, 0, bytesRead);
                }
                AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(iv);
                byte[] result = aes.decrypt(memStream.ToArray());
                ByteArray byte_data = new ByteArray(result);
                SFSArray sa = SFSArray.NewFromBinaryData(byte_data);
                int length = sa.Size();
                if (basisDataDic == null)
                    basisDataDic = new Dictionary<BasisType, IConvertible>(length);
                else
                    basisDataDic.Clear();

                BasisType type;
                BasisData basisData;
                for (int i = 0; i < length; i++)
                {
                    // Progress text is rebuilt for each entry as the localized label plus "(i /
                    // total)".
                    sb.Length = 0;
                    sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(length).Append(")");

                    basisData = new BasisData();
                    SFSObjectUtil.getByteArrayToObject(sa.GetByteArray(i), basisData);
                    // Entries whose id has no BasisType, or whose BasisType is already stored, are
                    // logged and skipped, so the first occurrence wins.
                    type = BasisType.GetByKey(basisData.id);
                    if (type == null)
                    {
                        Debug.LogError("BasisType을 찾을수 없음 id: " + basisData.id);
                        continue;
                    }

                    if (basisDataDic.ContainsKey(type))
                    {
                        Debug.LogError("BasisData에 id가 겹침 id: " + basisData.id);
                        continue;
                    }
                    // Conversion follows the BasisType's declared unit, not the entry's own
                    // data_unit. BOOLEAN is false only for "0", so "1" or any other text gives
                    // true. Units other than BOOLEAN and STRING are parsed as int, which throws on
                    // non-numeric text.
                    if (type.Data_Unit == DataUnit.BOOLEAN)
                        basisDataDic.Add(type, basisData.data != "0");
                    else if (type.Data_Unit == DataUnit.STRING)
                        basisDataDic.Add(type, basisData.data);
                    else
                        basisDataDic.Add(type, int.Parse(basisData.data));
                }
            }

        }
    }

    public bool GetBool(BasisType basisType)
    {
        // A unit mismatch is only logged; the lookup still goes ahead.
        if (basisType.Data_Unit != DataUnit.BOOLEAN)
            Constants.LogError("기초 데이터 잘못된 사용 ", basisType);
        // A missing key returns false instead of throwing.
        return basisDataDic.ContainsKey(basisType) ? (bool)basisDataDic[basisType] : false;
    }

    public int GetInt(BasisType basisType)
    {
        if (basisType.Data_Unit == DataUnit.BOOLEAN || basisType.Data_Unit == DataUnit.STRING)
            Constants.LogError("기초 데이터 잘못된 사용 ", basisType);
        // Every unit except BOOLEAN and STRING counts as numeric here; a missing key returns 0.
        return basisDataDic.ContainsKey(basisType) ? (int)basisDataDic[basisType] : 0;
    }

    public string GetString(BasisType basisType)
    {
        if (basisType.Data_Unit != DataUnit.STRING)
            Constants.LogError("기초 데이터 잘못된 사용 ", basisType);
        // A missing key returns string.Empty.
        return basisDataDic.ContainsKey(basisType) ? (string)(basisDataDic[basisType]) : string.Empty;
    }
}
