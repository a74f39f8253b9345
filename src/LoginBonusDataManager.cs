/*
 * Loads the encrypted login bonus table when NetworkManager raises LoadingEvent, and answers
 * lookups against it. The file bytes are AES-decrypted with the given IV and parsed as an SFSArray
 * of byte arrays. Each entry is mapped onto a LoginBonusDataHelper and converted to
 * LoginBonusData. Records are grouped as grade → seq → reward; for example, records (1,1), (1,2)
 * and (2,1) give {1:{1,2}, 2:{1}}. The public getters read this table together with
 * SaveDataManager's login bonus state, so they need a finished load first.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

using AesEncrypterWindow;

using DataReadHelper;

using Sfs2X.Entities.Data;
using Sfs2X.Util;

using UnityEngine;

public class LoginBonusDataManager : MonoBehaviour
{
    #region manager
    static LoginBonusDataManager instance = null;
    #endregion

    #region property
    public Dictionary<int, Dictionary<int, LoginBonusData>> loginBonusDataDic;

    #endregion

    #region unity
    public static LoginBonusDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Lazy fallback for calls made before Awake; a null result is only logged, and
                // callers then get null.
                instance = FindObjectOfType(typeof(LoginBonusDataManager)) as LoginBonusDataManager;

                if (instance == null)
                    Constants.LogError("Fail to get LoginBonusDataManager Instance");
            }

            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second manager destroys its whole root and returns before subscribing, so only the
            // first one handles LoadingEvent.
            Destroy(transform.root.gameObject);
            return;
        }

        NetworkManager.LoadingEvent += new NetworkManager.LoadingDelegate(readLoginData);
    }

    private void OnDestroy()
    {
        if (instance == this) instance = null;
        // Removing a handler that was never added, as on a destroyed duplicate, has no effect.
        NetworkManager.LoadingEvent -= readLoginData;
    }
    #endregion

    #region private
    // 데이터 해석해서 저장하기
    void readLoginData(string iv, ref StringBuilder sb)
    {
        this.readLoginBonusData(iv, ref sb);
    }

    // 로그인 데이터
    void readLoginBonusData(string iv, ref StringBuilder sb)
    {
        using (FileStream fs = new FileStream(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.LoginBonusData), FileMode.Open))
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The buffer is sized to the whole file, so the loop usually runs once; it still
                // handles short reads.
                byte[] buffer = new byte[fs.Length];
                int readCount;
                while ((readCount = fs.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, readCount);
                }
                // 암호화 풀고
                AesEncrypter cr = new AesEncrypter(iv);
                byte[] decBytes = cr.decrypt(ms.ToArray());
                // 풀린 데이터 byte배열로 변환
                ByteArray decByteArr = new ByteArray(decBytes);
                // SFSObject로 변환
                SFSArray sfsArr = SFSArray.NewFromBinaryData(decByteArr);
                ByteArray itemData;

                // This is the record count, not the grade count; it is used both as the dictionary
                // capacity and as the progress total.
                int lenght = sfsArr.Size();

                // A reload empties the existing table instead of replacing it, so references held
                // to it see the new data.
                if (loginBonusDataDic == null)
                    loginBonusDataDic = new Dictionary<int, Dictionary<int, LoginBonusData>>(lenght);
                else
                    loginBonusDataDic.Clear();

                for (int i = 0; i < lenght; ++i)
                {
                    // The shared builder carries progress text for the loader, for example "(3 /
                    // 40)" after the localized prefix. It is rebuilt on each record.
                    sb.Length = 0;
                    sb.Append(NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A1)).Append("(").Append(i + 1).Append(" / ").Append(lenght).Append(")");
                    itemData = sfsArr.GetByteArray(i);
                    LoginBonusDataHelper loginBonusDataHelper = (LoginBonusDataHelper)SFSObjectUtil.getByteArrayToObject(itemData, new LoginBonusDataHelper());
                    if (!loginBonusDataDic.ContainsKey(loginBonusDataHelper.league_grade))
                        loginBonusDataDic.Add(loginBonusDataHelper.league_grade, new Dictionary<int, LoginBonusData>());
                    LoginBonusData loginBonusData = new LoginBonusData();
                    loginBonusData.ItemAmount = loginBonusDataHelper.item_count;
                    // A non-numeric gift string throws FormatException, which ends the load with
                    // the table only partly filled.
                    loginBonusData.ItemCode = int.Parse(loginBonusDataHelper.gift);
                    loginBonusData.giftType = loginBonusDataHelper.gift_type;
                    // If a grade has a duplicate seq, the first record is kept and later ones are
                    // dropped.
                    if (!loginBonusDataDic[loginBonusDataHelper.league_grade].ContainsKey(loginBonusDataHelper.seq))
                        loginBonusDataDic[loginBonusDataHelper.league_grade].Add(loginBonusDataHelper.seq, loginBonusData);
                }
            }
        }
    }
    #endregion

    #region public
    // gradeLevel에 맞는 로그인 보너스 목록 가져오기
    public Dictionary<int, LoginBonusData> GetLoginBonusDic()
    {
        // Returns null when no bonus is pending, or when the saved grade has no table.
        if (SaveDataManager.Instance.m_PlayerData.m_LoginBonus.IsLoginBonus)
            return getLoginBonusDataDic(SaveDataManager.Instance.m_PlayerData.m_LoginBonus.grade);
        return null;
    }

    public Dictionary<int, LoginBonusData> GetLoginCheckDic()
    {
        // Always reads grade key 6, whatever the saved login bonus state is.
        return getLoginBonusDataDic(6);
    }

    public LoginBonusData GetLoginBonusData()
    {
        // The saved grade and the saved bonus index must both exist in the table; otherwise the
        // result is null. A table that has never loaded throws here.
        if (SaveDataManager.Instance.m_PlayerData.m_LoginBonus.IsLoginBonus && loginBonusDataDic.ContainsKey(SaveDataManager.Instance.m_PlayerData.m_LoginBonus.grade) && loginBonusDataDic[SaveDataManager.Instance.m_PlayerData.m_LoginBonus.grade].ContainsKey(SaveDataManager.Instance.m_PlayerData.m_LoginBonus.bonus))
            return loginBonusDataDic[SaveDataManager.Instance.m_PlayerData.m_LoginBonus.grade][SaveDataManager.Instance.m_PlayerData.m_LoginBonus.bonus];
        return null;
    }

    /// <summary>
    /// Null when the grade is missing; throws if the table was never loaded.
    /// </summary>
    Dictionary<int, LoginBonusData> getLoginBonusDataDic(byte leagueGrade) {
        if (loginBonusDataDic.ContainsKey(leagueGrade))
            return loginBonusDataDic[leagueGrade];
        return null;
    }
    #endregion
}
