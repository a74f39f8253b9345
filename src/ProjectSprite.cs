/*
 * Sets the sibling UISprite's name once in Start from an inspector table that pairs project types
 * with sprite names. It picks the entry for the current project type, which getProjectType always
 * reports as Dragonsaga.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class ProjectSprite : MonoBehaviour
{
    [SerializeField]
    private SpriteData[] projectSpriteData;

    [SerializeField]
    private bool IsMakePixelPerfect;

    private UISprite sprite;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    void Start()
    {
        sprite.spriteName = getSpriteName();

        if (IsMakePixelPerfect)
        {
            sprite.MakePixelPerfect();
        }
    }

    private string getSpriteName()
    {
        if (projectSpriteData != null)
        {
            for (int i = 0; i < projectSpriteData.Length; i++)
            {
                // The first entry whose type matches wins, even if later entries share the same
                // type.
                if (projectSpriteData[i].ProjectType == getProjectType())
                {
                    return projectSpriteData[i].SpriteName;
                }
            }
        }

        // With no table or no matching entry, the fallback is the object's own name, which is not
        // the sprite's current spriteName.
        return sprite.name;
    }



    private StoreManager.E_ProjectType getProjectType()
    {
        return StoreManager.E_ProjectType.Dragonsaga;
    }

    [System.Serializable]
    public class SpriteData
    {
        public StoreManager.E_ProjectType ProjectType;
        public string SpriteName;
    }

}
