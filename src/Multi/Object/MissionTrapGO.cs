/*
 * Describes a trap or breakable obstacle in a mission zone: its type, state, state chance, hits to
 * break and position. GetMissionSceneTrapList builds entries from Obstacle components in the
 * scene. It takes hit counts from ObstacleHitpoint components on the same objects, then adds the
 * hitpoint objects that have no Obstacle. The editor write/read pair stores each entry as a fixed
 * binary record.
 */
using Sfs2X.Util;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Linq;

namespace Multi.Object {
    public class MissionTrapGO {
        public short Index;                      //index
        public byte type;                       //Trap의 type   
        public byte eState;                     //Trap의 상태
        public byte eStateRate;                     //Trap의 상태 확률
        public byte HitCount;                   //부술수 있는 회수 0 : Unbreak , 1~x

        public float fX;
        public float fY;
        public float fZ;

        public Transform transform;

        public MissionTrapGO() {
        }

        public void Clear() {
            transform = null;
        }

        public bool IsAbleHitCount() {
            // 0 means the trap cannot be broken, so only a positive count allows hits.
            return HitCount > 0;
        }

        //editor mode
        public static void WriteForEditor(BinaryWriter writer, MissionTrapGO data) {
            // The record is an Int16, four bytes, then three Singles, 18 bytes in all.
            // ReadForEditor reads the same order.
            writer.Write(data.Index);
            writer.Write(data.type);
            writer.Write(data.eState);
            writer.Write(data.eStateRate);
            writer.Write(data.HitCount);
            writer.Write(data.fX);
            writer.Write(data.fY);
            writer.Write(data.fZ);
        }

        public static MissionTrapGO ReadForEditor(BinaryReader reader) {
            MissionTrapGO trap = new MissionTrapGO();
            trap.Index = reader.ReadInt16();
            trap.type = reader.ReadByte();
            trap.eState = reader.ReadByte();
            trap.eStateRate = reader.ReadByte();
            trap.HitCount = reader.ReadByte();
            trap.fX = reader.ReadSingle();
            trap.fY = reader.ReadSingle();
            trap.fZ = reader.ReadSingle();

            return trap;
        }

        public static List<MissionTrapGO> GetMissionSceneTrapList() {
            var replaceObstacle = (ObstacleHitpoint[])GameObject.FindObjectsOfType(typeof(ObstacleHitpoint));
            var replaceObstacleList = new List<ObstacleHitpoint>(replaceObstacle);

            List<MissionTrapGO> trapInfoList = new List<MissionTrapGO>();
            Obstacle[] obstacles = (Obstacle[])GameObject.FindObjectsOfType(typeof(Obstacle));

            // Array 에 들어있는 모든 Ojbect 를 불러온다.
            Debug.Log("Obstacles:" + obstacles.Length);
            // index is declared outside the loop so the second loop can keep numbering after the
            // obstacles. For example, 3 obstacles and 2 leftover hitpoints give indices 1 to 5.
            int index = 0;
            for (; index < obstacles.Length; index++) {
                MissionTrapGO trapReaderInfo = new MissionTrapGO();
                trapReaderInfo.Index = (short)(index + 1);
                trapReaderInfo.type = (byte)obstacles[index].e_Type;
                trapReaderInfo.eState = (byte)obstacles[index].m_ObstacleData.e_State;
                // The rate is stored as a whole percent, so 0.5 becomes 50; the cast drops any
                // fraction.
                trapReaderInfo.eStateRate =(byte)(obstacles[index].m_ObstacleData.StateRate * 100);    //100퍼기준으로 0~100사이의값
                trapReaderInfo.fX = obstacles[index].transform.position.x;
                trapReaderInfo.fY = obstacles[index].transform.position.y;
                trapReaderInfo.fZ = obstacles[index].transform.position.z;
                trapReaderInfo.transform = obstacles[index].transform;

                // Matches a hitpoint on the same transform and removes it from the list, so what
                // remains is hitpoints without an Obstacle. Without a match, HitCount stays 0.
                ObstacleHitpoint item = replaceObstacleList.Find((ObstacleHitpoint x) => x.transform == obstacles[index].transform);
                if (item != null) {
                    trapReaderInfo.HitCount = (byte)item.GetHitPoint;
                    replaceObstacleList.Remove(item);
                }

                trapInfoList.Add(trapReaderInfo);
            }

            //어차피 HitReplacePoint는 Layer가 Unbreak인것들만 스크린트로 셋팅되어있는데 이제 그런 형식을 버리고 강제로 HitPopinst 의 프로퍼티인 Can Hit Count로 스크린트를 판단하여 처리하게끔되었다....
            //그래서 처리되지 않았던 나무스크린트들도 Layer Player Unbreak셋팅을 하고 처리되지 않은 스크린트에 경개비율을 셋팅해줌
            foreach (ObstacleHitpoint unbreakObstacle in replaceObstacleList) {
                // These extra entries carry no obstacle data, so type, state and rate are 0, and
                // only position and hit count are set.
                MissionTrapGO trapReaderInfo = new MissionTrapGO();
                trapReaderInfo.Index = (short)(index + 1);
                trapReaderInfo.type = 0;
                trapReaderInfo.eState = 0;
                trapReaderInfo.eStateRate = 0;
                trapReaderInfo.fX = unbreakObstacle.transform.position.x;
                trapReaderInfo.fY = unbreakObstacle.transform.position.y;
                trapReaderInfo.fZ = unbreakObstacle.transform.position.z;
                trapReaderInfo.transform = unbreakObstacle.transform;

                trapReaderInfo.HitCount = (byte)unbreakObstacle.GetHitPoint;

                trapInfoList.Add(trapReaderInfo);
                index++;
            }

            return trapInfoList;
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();

            sb.Append("[MissionTrapGO]" + Index + ",");
            sb.Append(type + ",");
            sb.Append(eState + ",");
            sb.Append(eStateRate + ",");
            sb.Append(HitCount + ",");
            sb.Append(fX + ",");
            sb.Append(fY + ",");
            sb.Append(fZ + ",");

            return sb.ToString();
        }

    }
}
