using System.Collections.Generic;
using System.Text;

using UnityEngine;

/// <summary>
/// The recipe table ("RecipeData"), read when NetworkManager raises LoadingEvent: the making
/// recipes of the usable shop (groups 1 to 3: potions, functional items, event items), the
/// equipment upgrades (an item's UpgradeRecipeID) and the costume upgrades (group 51).
/// Sits on the managers prefab with the other table loaders.
/// </summary>
public class RecipeDataManager : Singleton<RecipeDataManager>
{
	private Dictionary<int, RecipeData> recipeDic = new Dictionary<int, RecipeData>();

	/// <summary>
	/// Recipes of each group, in table order.
	/// </summary>
	private Dictionary<int, List<RecipeData>> groupDic = new Dictionary<int, List<RecipeData>>();

	private void Awake()
	{
		NetworkManager.LoadingEvent += readRecipeData;
	}

	private void OnDestroy()
	{
		NetworkManager.LoadingEvent -= readRecipeData;
	}

	private void readRecipeData(string iv, ref StringBuilder sb)
	{
		Dictionary<int, RecipeData> recipes = new Dictionary<int, RecipeData>();
		Dictionary<int, List<RecipeData>> groups = new Dictionary<int, List<RecipeData>>();

		foreach (DataReadHelper.RecipeDataHelper row in DataTableReader.Read<DataReadHelper.RecipeDataHelper>(iv, Constants.Resource.E_DataType.RecipeData, ref sb))
		{
			if (recipes.ContainsKey(row.recipe_id))
				continue;

			RecipeData data = new RecipeData();
			data.RecipeID = row.recipe_id;
			data.mRecipeType = (RecipeData.RecipeType)row.recipe_type;
			data.ResultID = row.result_id;
			data.Icon = row.icon;
			data.ItemID1 = row.item_id1;
			data.ItemCount1 = row.item_count1;
			data.ItemID2 = row.item_id2;
			data.ItemCount2 = row.item_count2;
			data.ItemID3 = row.item_id3;
			data.ItemCount3 = row.item_count3;
			data.mRecipeFeeType = (RecipeData.RecipeFeeType)row.fee_type;
			data.Fee = row.fee;
			data.Costume_grade2 = row.costume_grade2;
			data.Costume_grade3 = row.costume_grade3;
			recipes.Add(row.recipe_id, data);

			List<RecipeData> group;
			if (!groups.TryGetValue(row.recipe_group, out group))
			{
				group = new List<RecipeData>();
				groups.Add(row.recipe_group, group);
			}
			group.Add(data);
		}

		recipeDic = recipes;
		groupDic = groups;
	}

	/// <summary>
	/// The recipe with that ID, or null.
	/// </summary>
	public RecipeData GetRecipeData(int recipeID)
	{
		RecipeData data;
		return recipeDic.TryGetValue(recipeID, out data) ? data : null;
	}

	/// <summary>
	/// A new list of the group's recipes (empty for an unknown group), for the shop lists of
	/// entities.
	/// </summary>
	public List<ItemData.IEntity> GetRecipeList(int group)
	{
		List<ItemData.IEntity> list = new List<ItemData.IEntity>();
		List<RecipeData> recipes;
		if (groupDic.TryGetValue(group, out recipes))
		{
			for (int i = 0; i < recipes.Count; i++)
				list.Add(recipes[i]);
		}
		return list;
	}
}

namespace DataReadHelper
{
	/// <summary>
	/// One row of the recipe table as the data file holds it (public fields in wire order).
	/// recipe_group is the list the recipe shows in; an ingredient with item_id 0 is unused.
	/// </summary>
	public class RecipeDataHelper
	{
		public short recipe_id;
		public byte recipe_group;
		public byte recipe_type;
		public int result_id;
		public string icon;
		public int item_id1;
		public short item_count1;
		public int item_id2;
		public short item_count2;
		public int item_id3;
		public short item_count3;
		public byte fee_type;
		public int fee;
		public byte costume_grade2;
		public byte costume_grade3;
	}
}
