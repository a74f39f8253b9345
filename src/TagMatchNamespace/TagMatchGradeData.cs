/*
 * Describes one tag match grade: its grade number, score threshold, rank type, icon, reward item
 * and count, and the localization keys for its name and description. The copy constructor copies
 * all nine stored properties. Name and Description are not stored; they call LanguageUtil.ToText
 * on the keys each time they are read.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities.Data;

namespace TagMatchNamespace
{
    public class TagMatchGradeData
    {
        public TagMatchGradeData()
        {
            
        }

        public TagMatchGradeData(TagMatchGradeData data)
        {
            Grade = data.Grade;
            NameKey = data.NameKey;
            RankType = data.RankType;
            NeedScore = data.NeedScore;
            IconName = data.IconName;
            GiftType = data.GiftType;
            Item = data.Item;
            ItemCount = data.ItemCount;
            DescriptionKey = data.DescriptionKey;
        }

        public byte Grade { get; set; }
        public Constants.Localize.E_LocalizeKey NameKey { get; set; }
        public int RankType { get; set; }
        public int NeedScore { get; set; }
        public string IconName { get; set; }
        public byte GiftType { get; set; }
        public int Item { get; set; }
        public short ItemCount { get; set; }
        public Constants.Localize.E_LocalizeKey DescriptionKey { get; set; }

        /// <summary>
        /// The text is looked up on every access, so changing NameKey or DescriptionKey changes the
        /// result immediately.
        /// </summary>
        public string Name { get { return LanguageUtil.ToText(NameKey); } }
        public string Description { get { return LanguageUtil.ToText(DescriptionKey); } }
    }
}
