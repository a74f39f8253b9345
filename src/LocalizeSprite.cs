/*
 * Sets the sibling UISprite to one of three sprite names chosen in the inspector, picked by the
 * current NGUI localization language each time the object is enabled. It can optionally resize the
 * sprite to be pixel-perfect.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class LocalizeSprite : MonoBehaviour
{
    [SerializeField]
    private string korean;
    [SerializeField]
    private string english;
    [SerializeField]
    private string japanese;

    [SerializeField]
    private bool IsMakePixelPerfect;

    private UISprite sprite;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    void OnEnable()
    {
        // Doing this in OnEnable rather than Start means re-enabling the object picks up a changed
        // language. It relies on Awake having already cached sprite.
        sprite.spriteName = getSpriteName();

        if (IsMakePixelPerfect)
        {
            sprite.MakePixelPerfect();
        }
    }

    private string getSpriteName()
    {
        SystemLanguage langType = (SystemLanguage)Constants.ToEnum<SystemLanguage>(NGUILocalization.instance.currentLanguage);

        switch (langType)
        {
            case SystemLanguage.Korean:
                {
                    return korean;
                }
            // Every language other than Korean and Japanese falls through to the English name.
            default:
            case SystemLanguage.English:
                {
                    return english;
                }
            case SystemLanguage.Japanese:
                {
                    return japanese;
                }
        }
    }
}
