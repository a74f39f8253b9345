/*
 * Reward row for a range of tag-match ranks, with a copy constructor that duplicates every stored
 * field; Description is not stored but looked up from DescriptionKey each time it is read.
 */
namespace TagMatchNamespace
{
  public class TagMatchRankData
  {
    public TagMatchRankData()
    {
    }
    
    public TagMatchRankData(TagMatchRankData data)
    {
      this.Min = data.Min;
      this.Max = data.Max;
      this.GiftType = data.GiftType;
      this.Item = data.Item;
      this.ItemCount = data.ItemCount;
      this.DescriptionKey = data.DescriptionKey;
    }

    public int Min{ get; set; }
    public int Max{ get; set; }    
    public byte GiftType{ get; set; }
    public int Item{ get; set; }
    public short ItemCount{ get; set; }
    public Constants.Localize.E_LocalizeKey DescriptionKey{ get; set;}
    public string Description{ get { return LanguageUtil.ToText(DescriptionKey); } }
  }
}
