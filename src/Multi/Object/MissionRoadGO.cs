/*
 * Describes a road between a zone's walls: its index, the portal it leads to, the monsters placed
 * along it and the block events that mark it. GetMissionSceneRoadList derives roads from
 * Wall_Check block events in the scene. It links in monsters and portals already collected by the
 * monster and portal scans. The Write/Read pair saves everything except the block events.
 */
using Sfs2X.Util;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Linq;

namespace Multi.Object {
    public class MissionRoadGO {
        public byte Index;                      //index
        public byte Portal;                     //다음 이동할 Portal 인덱스
        public List<short> MonsterIDs;            //사용하는 몬스터의 Index번호
        public List<BlockEvent> blockEventList;    //체크하기 위한 Block 리스트

        public MissionRoadGO(byte index = 1) {
            this.Index = index;
            this.MonsterIDs = new List<short>();
            this.blockEventList = new List<BlockEvent>();
        }

        public void Clear() {
            MonsterIDs.Clear();
            blockEventList.Clear();
        }

        //editor mode
        public static void Write(BinaryWriter writer, MissionRoadGO data) {
            // Layout is an index byte, a portal byte and an Int16 count, then each monster index
            // as an Int16. Read mirrors this order.
            writer.Write(data.Index);
            writer.Write(data.Portal);

            writer.Write((short)data.MonsterIDs.Count);
            foreach (short value in data.MonsterIDs) {
                writer.Write(value);
            }
        }

        public static MissionRoadGO Read(BinaryReader reader) {

            MissionRoadGO result = new MissionRoadGO(1);
            result.Index = reader.ReadByte();
            result.Portal = reader.ReadByte();

            short count = reader.ReadInt16();
            for (int i = 0; i < count; i++) {
                result.MonsterIDs.Add(reader.ReadInt16());
            }

            return result;
        }

        /// <summary>
        /// Needs monster entries whose PositionTrans points at scene transforms and portal entries
        /// with their transforms set, because both are matched by reference.
        /// </summary>
        public static List<MissionRoadGO> GetMissionSceneRoadList(List<MissionMonsterGO> monsterGos, List<MissionPortalGO> portalGOs) {
            List<MissionRoadGO> roadinfoList = new List<MissionRoadGO>();

            BlockEvent[] eventList = GameObject.FindObjectsOfType<BlockEvent>();
            foreach (BlockEvent ev in eventList) {
                if (ev.name.Contains("Wall_Check")) {
                    MissionRoadGO roadinfo = new MissionRoadGO(1);

                    Transform parent = ev.transform.parent;
                    // The parent's name sets the road index: Front gives 2, Back gives 3, and
                    // anything else leaves 1, which no portal can match below.
                    if (parent.name.Contains("Front")) {
                        roadinfo.Index = 2;
                    } else if (parent.name.Contains("Back")) {
                        roadinfo.Index = 3;
                    }

                    roadinfo.blockEventList.Add(ev);

                    foreach (BlockEvent ev2 in eventList) {
                        if (ev2.name.Contains("Wall_Root") && parent == ev2.transform.parent) {
                            // Inserting at 0 puts a Wall_Root sibling before the check event. This
                            // gives the [root, check] order that the zone lookups read by
                            // position.
                            roadinfo.blockEventList.Insert(0, ev2);
                        }
                    }

                    // 그것에 종속된 Position을 모두 List 담는다.
                    Transform selectChild = parent.FindChild("Road");
                    // The parent must have a Road child, or the loop throws on null. Only children
                    // named Group or Monster Position are scanned, and only monsters found in
                    // monsterGos are listed.
                    foreach (Transform child in selectChild) {
                        if (child.name.Contains("Group")) {
                            foreach (Transform childEnemy in child) {
                                MissionMonsterGO sd = GetMonsterDatasTransform(monsterGos, childEnemy);
                                if (sd != null) {
                                    roadinfo.MonsterIDs.Add(sd.Index);
                                }
                            }
                        } else if (child.name.Contains("Monster Position")) {
                            foreach (Transform childEnemy in child) {
                                MissionMonsterGO sd = GetMonsterDatasTransform(monsterGos, childEnemy);
                                if (sd != null) {
                                    roadinfo.MonsterIDs.Add(sd.Index);
                                }
                            }
                        }
                    }

                    // Portal을 찾는다.
                    foreach (MissionPortalGO portalgo in portalGOs) {
                        Transform pt = portalgo.transform;
                        // Walks up the portal's ancestors looking for an EF_Block object whose
                        // Front or Back matches the road. The break leaves only this walk, so a
                        // later matching portal overwrites Portal; with no match, Portal stays 0.
                        while (true) {
                            if (pt.name.Contains("EF_Block")) {
                                if ((pt.name.Contains("Front") && roadinfo.Index == 2) || (pt.name.Contains("Back") && roadinfo.Index == 3)) {
                                    roadinfo.Portal = portalgo.Index;
                                    Debug.Log("data.Portal:" + roadinfo.Portal + " name:" + pt.name);
                                    break;
                                }
                            }


                            if (pt.parent == null) {
                                break;
                            }

                            pt = pt.parent;
                        }
                    }

                    roadinfoList.Add(roadinfo);
                }
            }

            return roadinfoList;
        }

        /// <summary>
        /// Linear search by Transform reference that returns null when no entry uses that
        /// transform.
        /// </summary>
        static MissionMonsterGO GetMonsterDatasTransform(List<MissionMonsterGO> datas, Transform trans) {
            foreach (MissionMonsterGO data in datas) {
                if (data.PositionTrans == trans) {
                    return data;
                }
            }

            return null;
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();

            sb.Append("[RoadData]:" + Index + ",");
            sb.Append("Portal:" + Portal);

            sb.Append("[Monsters]Count:" + MonsterIDs.Count + ",");
            foreach (short mID in MonsterIDs) {
                sb.Append(mID + ",");
            }

            return sb.ToString();
        }

    }
}
