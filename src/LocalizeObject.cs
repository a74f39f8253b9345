/*
 * On every enable, converts NGUI's current language to a SystemLanguage and passes true to
 * CustomUtils.SetActive only for the matching Korean, English or Japanese object, and false for
 * the others.
 */
using UnityEngine;

public class LocalizeObject : MonoBehaviour {

    [SerializeField]
    GameObject korean;

    [SerializeField]
    GameObject english;

    [SerializeField]
    GameObject japanese;

    void OnEnable()
    {
        SystemLanguage sysLang = Constants.ToEnum<SystemLanguage>(NGUILocalization.instance.currentLanguage);

        CustomUtils.SetActive(korean, sysLang == SystemLanguage.Korean);
        CustomUtils.SetActive(english, sysLang == SystemLanguage.English);
        CustomUtils.SetActive(japanese, sysLang == SystemLanguage.Japanese);
    }
}
