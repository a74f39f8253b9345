/*
 * Describes one monster spawn point in a mission zone. Read fills grade, level and AI from the
 * network stream. The editor write/read pair saves index, monster id and position to a binary
 * file. GetMissionSceneMonsterList builds or refreshes entries from tagged objects in the loaded
 * scene and links each entry to its Transform, so road setup can match monsters by reference.
 */
using Sfs2X.Util;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Linq;

namespace Multi.Object {
    public class MissionMonsterGO {
        public short TotalIndex;                //private missionMonsterGO의 unique index
        public short Index;                     //해당 존에서의 Index
        public byte Grade;                      //등급
        public short Level;                     //레벨
        public short AI;                        //AI번호
        public byte GroupID;                    //그룹ID
        public short MonsterID;                   //PrimitiveMonster에서의 DB 정보                    
                                                //몬스터 이름은 유니티 게임 오브젝트임, 에디터모드에서 사용
        public string MonsterName;              //기 캐릭터의 정보                       

        public Transform PositionTrans;        //몬스터의 정보               

        public float fX;
        public float fY;
        public float fZ;

        public MissionMonsterGO() {
        }

        /// <summary>
        /// Reads a short, a byte and two shorts, in the order index, grade, level, AI. GroupID,
        /// MonsterID and position are not taken from the stream, and TotalIndex comes from the
        /// caller's running counter.
        /// </summary>
        public void Read(ByteArray bytes, short totalIndexCount) {
            TotalIndex = totalIndexCount;

            Index = bytes.ReadShort();
            Grade = bytes.ReadByte();
            Level = bytes.ReadShort();
            AI = bytes.ReadShort();
        }

        public void Clear() {
            PositionTrans = null;
            MonsterName = null;
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();

            sb.Append("[MissionMonsterGO]" + Index + ",");
            sb.Append(Grade + ",");
            sb.Append(Level + ",");
            sb.Append(AI + ",");
            sb.Append(MonsterID + ",");
            sb.Append(fX + ",");
            sb.Append(fY + ",");
            sb.Append(fZ + ",");

            return sb.ToString();
        }

        //editor mode
        public static void WriteForEditor(BinaryWriter writer, MissionMonsterGO data) {
            // The record is two Int16 values then three Single values, 16 bytes in all.
            // ReadForEditor reads the same order, so both methods must change together.
            writer.Write(data.Index);
            writer.Write(data.MonsterID);
            writer.Write(data.fX);
            writer.Write(data.fY);
            writer.Write(data.fZ);
        }

        public static MissionMonsterGO ReadForEditor(BinaryReader reader) {
            MissionMonsterGO monsterinfo = new MissionMonsterGO();
            monsterinfo.Index = reader.ReadInt16();
            monsterinfo.MonsterID = reader.ReadInt16();
            monsterinfo.fX = reader.ReadSingle();
            monsterinfo.fY = reader.ReadSingle();
            monsterinfo.fZ = reader.ReadSingle();

            return monsterinfo;
        }

        /// <summary>
        /// With no list, every position found is appended. With a list, entries are matched by
        /// Index and updated in place, keeping the fields read from the network, and that same list
        /// is returned. Positions of matched entries are not refreshed.
        /// </summary>
        public static List<MissionMonsterGO> GetMissionSceneMonsterList(List<MissionMonsterGO> monsterPreGos = null) {
            List<MissionMonsterGO> datas = monsterPreGos;

            //처음인 경우는 그냥 넣으면 됨
            bool isFirst = (datas == null);
            if (isFirst) {
                datas = new List<MissionMonsterGO>();
            }

            // 여러개의 Area가 있을 수 있기 때문에 Array 형태로 돌린다.
            GameObject[] Areas = GameObject.FindGameObjectsWithTag("EnemyPosition");
            Debug.Log("eps:" + Areas.Length);
            int iCount = 1;

            // Only the first tagged object's name picks the layout used for all of them.
            if (Areas.Length > 0) {
                if (Areas[0].name.Contains("Monster Position")) {
                    // 몬스터의 Position을 찾는다.
                    foreach (GameObject ObjEnemy in Areas) {
                        // 그것에 종속된 Position을 모두 List 담는다.
                        foreach (Transform childEnemy in ObjEnemy.transform) {

                            // Child names must be numeric and fit a short, because each name is
                            // parsed both as Index and as MonsterID; otherwise parsing throws.
                            string monsterName = childEnemy.name;
                            MissionMonsterGO data = new MissionMonsterGO() { Index = (short)int.Parse(monsterName), MonsterID = short.Parse(monsterName), fX = childEnemy.position.x, fY = childEnemy.position.y, fZ = childEnemy.position.z, PositionTrans = childEnemy };

                            if (isFirst) {
                                datas.Add(data);
                            } else {
                                //list에서 Index로 search을 하여 밸류값을 업데이트
                                MissionMonsterGO findData = datas.Find((MissionMonsterGO a) => a.Index == data.Index);

                                if (findData == null) {
                                    datas.Add(data);
                                } else {
                                    findData.PositionTrans = data.PositionTrans;
                                    findData.MonsterID = data.MonsterID;
                                }
                            }

                            iCount++;
                        }
                    }
                } else {
                    foreach (GameObject area in Areas) {
                        string monsterName = area.name;
                        Debug.Log("monsterName:" + monsterName);
                        // In this layout each tagged object is itself a monster, numbered 1, 2, 3
                        // in the order FindGameObjectsWithTag returns them, so a merge matches
                        // entries by that order.
                        MissionMonsterGO data = new MissionMonsterGO() { Index = (short)iCount, MonsterName = monsterName, fX = area.transform.position.x, fY = area.transform.position.y, fZ = area.transform.position.z, PositionTrans = area.transform };

                        if (isFirst) {
                            datas.Add(data);
                        } else {
                            //list에서 Index로 search을 하여 밸류값을 업데이트
                            MissionMonsterGO findData = datas.Find((MissionMonsterGO a) => a.Index == data.Index);

                            if (findData == null) {
                                datas.Add(data);
                            } else {
                                findData.PositionTrans = data.PositionTrans;
                                findData.MonsterName = data.MonsterName;
                            }
                        }

                        iCount++;
                    }
                }
            }

            return datas;
        }

    }
}
