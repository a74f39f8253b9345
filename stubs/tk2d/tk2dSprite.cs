// Stand-in for 2D Toolkit (tk2d): sprites and their sprite collections.
// tk2dSpriteCollectionData holds sprite definitions by name. The game's collections are not shipped, so
// a collection takes every name the code asks it for: an unknown name is added as a new definition (a
// view file under Resources/ may list a collection's names up front). A sprite keeps its collection
// (a blank one on its own object until it is given one), its sprite id and colour, so spriteName and
// CurrentSprite tell which sprite it shows; tk2dSlicedSprite also keeps its dimensions. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	/// <summary>The collection in use (tk2d's platform-specific copy; here always this one).</summary>
	public tk2dSpriteCollectionData inst
	{
		get { return this; }
	}

	/// <summary>Id of the sprite of that name, added to the collection if it is not there yet; -1 for no name.</summary>
	public int GetSpriteIdByName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return -1;
		}
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		List<tk2dSpriteDefinition> list = new List<tk2dSpriteDefinition>(spriteDefinitions);
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		list.Add(def);
		spriteDefinitions = list.ToArray();
		return spriteDefinitions.Length - 1;
	}

	internal bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length && spriteDefinitions[id] != null;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField]
	protected tk2dSpriteCollectionData mCollection;
	[SerializeField]
	protected int mSpriteId = -1;
	[SerializeField]
	protected Color mColor = Color.white;

	/// <summary>The sprite's collection; until it is given one, a blank one added to its own object.</summary>
	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (mCollection == null)
			{
				mCollection = gameObject.AddComponent<tk2dSpriteCollectionData>();
			}
			return mCollection;
		}
		set { mCollection = value; }
	}

	public int spriteId
	{
		get { return mSpriteId; }
		set
		{
			if (value != mSpriteId && Collection.IsValidSpriteId(value))
			{
				mSpriteId = value;
			}
		}
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>Definition of the sprite shown, or null if none is set.</summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.IsValidSpriteId(mSpriteId) ? Collection.spriteDefinitions[mSpriteId] : null; }
	}

	/// <summary>Name of the sprite shown, or an empty string.</summary>
	public string spriteName
	{
		get
		{
			tk2dSpriteDefinition def = CurrentSprite;
			return def != null ? def.name : string.Empty;
		}
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	public bool SetSprite(int newSpriteId)
	{
		if (!Collection.IsValidSpriteId(newSpriteId))
		{
			return false;
		}
		mSpriteId = newSpriteId;
		return true;
	}

	public bool SetSprite(string spriteName)
	{
		return SetSprite(GetSpriteIdByName(spriteName));
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		if (newCollection != null)
		{
			mCollection = newCollection;
		}
		return SetSprite(newSpriteId);
	}

	/// <summary>Nothing to size: no sprite has pixels here.</summary>
	public void MakePixelPerfect()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField]
	protected Vector2 mDimensions = new Vector2(50f, 50f);

	/// <summary>Size of the sliced sprite in pixels.</summary>
	public Vector2 dimensions
	{
		get { return mDimensions; }
		set { mDimensions = value; }
	}
}
