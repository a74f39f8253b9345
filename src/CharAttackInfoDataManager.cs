/*
 * Loads the encrypted character attack table and serves AttackInfo records by attack id. One kept
 * component subscribes readcharAttackInfoData to NetworkManager.LoadingEvent. On load, that method
 * decrypts the file with the supplied IV and parses it as an SFSArray. Each byte-array entry is
 * filled into a CharAttackInfoDataHelper and wrapped in an AttackInfo keyed by attack_id. Lookups
 * remap large ids onto a shared base id and return copies, so callers never touch the cached
 * records.
 */
using System.Collections.Generic;

using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

using DataReadHelper;
using Multi.Object;
using System.IO;
using System.Text;

public class CharAttackInfoDataManager : MonoBehaviour {

    private static CharAttackInfoDataManager instance;
    /// <summary>
    /// Filled by the loading handler, and null until it has run.
    /// </summary>
    private Dictionary<int, AttackInfo> charAttackInfoDataDic;

    public static CharAttackInfoDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CharAttackInfoDataManager)) as CharAttackInfoDataManager;
                if (instance == null)
                {
                    Constants.LogError("Fail to get CharAttackInfoDataManager Instance");
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // The first component to wake is kept; a duplicate destroys its root object and returns
        // before subscribing, so the table is loaded once.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(transform.root.gameObject);
            return;
        }

        NetworkManager.LoadingEvent += new NetworkManager.LoadingDelegate(readcharAttackInfoData);
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
        NetworkManager.LoadingEvent -= new NetworkManager.LoadingDelegate(readcharAttackInfoData);
    }

    private void readcharAttackInfoData(string iv, ref StringBuilder sb)
    {
        using (FileStream fileStream = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.CharAttackInfoData), FileMode.Open))
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                // The buffer holds the whole file, so the read loop usually finishes in one pass.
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
                // Cleared on a repeated load, so the new table replaces the old one.
                if (charAttackInfoDataDic == null)
                    charAttackInfoDataDic = new Dictionary<int, AttackInfo>(length);
                else
                    charAttackInfoDataDic.Clear();

                ByteArray byteArr;
                for (int i = 0; i < length; i++)
                {
                    sb.Length = 0;
                    sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(length).Append(")");

                    byteArr = sa.GetByteArray(i);

                    CharAttackInfoDataHelper data = (CharAttackInfoDataHelper)SFSObjectUtil.getByteArrayToObject(byteArr, new CharAttackInfoDataHelper());
                    AttackInfo charAttackInfoData = new AttackInfo(data);

                    // When attack_id repeats, the first record is kept and later ones are ignored.
                    if (!charAttackInfoDataDic.ContainsKey(data.attack_id))
                        charAttackInfoDataDic.Add(data.attack_id, charAttackInfoData);

                }
            }
        }
    }

    public AttackInfo GetCharAttackInfoData(int attackId)
    {
        // Ids above 10000 keep their thousands and last two digits but have the hundreds digit
        // forced to 1. For example, 23456 becomes 23000 + 100 + 56 = 23156, and 23556 also maps to
        // 23156. 10000 and smaller ids are used as given.
        attackId = attackId > 10000 ? (attackId / 1000 * 1000) + 100 + (attackId % 100) : attackId;

        if (charAttackInfoDataDic.ContainsKey(attackId))
        {
            // Returns a new AttackInfo built from the cached one, so callers can change it freely.
            return new AttackInfo(charAttackInfoDataDic[attackId]);
        }
        // An unknown id is logged as a warning and gives null, so callers must check for null.
        Constants.LogWarning("해당하는 AttackID가 없습니다: ", attackId);

        return null;
    }
}
