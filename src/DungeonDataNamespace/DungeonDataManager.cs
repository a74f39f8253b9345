/*
 * Loads the dungeon list from an XML text asset the first time the lazily created singleton is
 * read, and turns each child element of the root into a DungeonData record. Lookups search that
 * in-memory list in order and return the first record that matches, either by a chapter that falls
 * inside a record's start and end range or by a type byte. The list is filled only from the
 * constructor, so callers see one fixed set of records.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

namespace DungeonDataNamespace
{
    public class DungeonDataManager
    {
        private static DungeonDataManager instance;
        private List<DungeonData> dungeonDataList;

        private DungeonDataManager()
        {
            XMLDataLoad();
        }

        public static DungeonDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DungeonDataManager();
                }
                return instance;
            }
        }

        public List<DungeonData> DungeonDataList
        {
            get { return dungeonDataList; }
        }

        private void XMLDataLoad()
        {
            TextAsset asset = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>("Data/Stage/DungeonList");

            XmlDocument doc = new XmlDocument();
            // With a null resolver, LoadXml does not fetch external entities or DTDs.
            doc.XmlResolver = null;
            doc.LoadXml(asset.text);
            // The asset can be released as soon as its text has been parsed, because the
            // XmlDocument now holds the content.
            Resources.UnloadAsset(asset);
            asset = null;

            if (doc != null)
            {
                XmlElement root = doc.DocumentElement;
                XmlNodeList nodes = root.ChildNodes;

                // An existing list is cleared rather than appended to, so a second load would not
                // double every entry.
                if (dungeonDataList == null)
                {
                    dungeonDataList = new List<DungeonData>();
                }
                else
                {
                    dungeonDataList.Clear();
                }

                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlNode node = nodes[i];

                    // Every child node must contain all of these elements. A missing element makes
                    // the indexer return null and the read throw, and non-numeric text makes Parse
                    // throw, which stops the whole load.
                    int dungeonStartChapter = int.Parse(node["DungeonStartChapter"].InnerText);
                    int dungeonEndChapter = int.Parse(node["DungeonEndChapter"].InnerText);
                    string dungeonName = node["DungeonName"].InnerText;
                    string dungeonChapterName = node["DungeonChapterName"].InnerText;
                    // byte.Parse accepts only 0–255, so a larger value throws OverflowException.
                    byte dungeonType = byte.Parse(node["DungeonType"].InnerText);
                    byte dungeonPartyType = byte.Parse(node["DungeonPartyType"].InnerText);
                    int limitLevel = int.Parse(node["LimitLevel"].InnerText);
                    string dungeonIcon = node["DungeonIcon"].InnerText;

                    DungeonData newDungeonData = new DungeonData(dungeonStartChapter, dungeonEndChapter, dungeonName, dungeonChapterName,
                        dungeonType, dungeonPartyType, limitLevel, dungeonIcon);

                    // Contains uses DungeonData's equality, so a repeated entry is skipped and the
                    // first occurrence is kept.
                    if (!dungeonDataList.Contains(newDungeonData))
                    {
                        dungeonDataList.Add(newDungeonData);
                    }
                }
                doc.RemoveAll();

                doc = null;
                root = null;
                nodes = null;
            }
        }

        public DungeonData GetDungeonDataByChapter(int chapterNum)
        {
            if (dungeonDataList != null)
            {
                // Both bounds are inclusive. For example, with ranges 1–5 and 6–10, chapter 6
                // returns the second record. When nothing matches, Find returns
                // default(DungeonData).
                return dungeonDataList.Find(a => a.DungeonStartChapter <= chapterNum && a.DungeonEndChapter >= chapterNum);
            }
            else
            {
                return default(DungeonData);
            }
        }

        public DungeonData GetDungeonDataByType(byte dungeonType)
        {
            if (dungeonDataList != null)
            {
                // If several records share the type, only the first in XML order is returned.
                return dungeonDataList.Find(a => a.DungeonType == dungeonType);
            }
            else
            {
                return default(DungeonData);
            }
        }
    }
}
