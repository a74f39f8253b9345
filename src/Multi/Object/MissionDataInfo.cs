/*
 * Holds a mission's type, its zones keyed by zone index, and which zone is current, all filled
 * from a network ByteArray. Read parses zones and their monsters in stream order and numbers each
 * monster with a running counter shared across zones. InitZone and Clear reset that counter and
 * the current zone.
 */
using Sfs2X.Util;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;

namespace Multi.Object {
    public class MissionDataInfo {
        public byte Type;                        //Mission 타입
        private short monsterTotalCount; //모든 몬스터의 카운트

        public Dictionary<short, MissionZoneInfo> MissionZoneInfoList;

        public short CurrentZone;                //현재 Zone의 인덱스

        public bool IsComplete;                  //미션 완료 여부

        public MissionDataInfo() {
            this.MissionZoneInfoList = new Dictionary<short, MissionZoneInfo>();
        }

        public void InitZone() {
            this.CurrentZone = 1;
            monsterTotalCount = 0;
            this.IsComplete = false;
        }

        public void SetZone(short setZone) {
            this.CurrentZone = setZone;
        }

        public MissionZoneInfo GetCurrentZoneInfoData() {
            // Throws KeyNotFoundException when CurrentZone has no entry, for example after Clear
            // sets it to 0.
            return this.MissionZoneInfoList[this.CurrentZone];
        }

        /// <summary>
        /// Layout is a type byte and a zone count byte, then for each zone a short index, a short
        /// monster count and that many monster records. Dictionary.Add throws on a repeated zone
        /// index, so a second Read needs Clear first.
        /// </summary>
        public void Read(ByteArray byteArray) {
            Type = byteArray.ReadByte();

            int zonecount = byteArray.ReadByte();

            for (int j = 0; j < zonecount; j++) {
                short zoneindex = byteArray.ReadShort();
                short monstercount = byteArray.ReadShort();

                //1개 zoneInfo
                MissionZoneInfo zoneInfo = new MissionZoneInfo(zoneindex);

                //몬스터 정보를 읽어옴
                for (int i = 0; i < monstercount; i++) {
                    MissionMonsterGO missionmonstergo = new MissionMonsterGO();
                    // monsterTotalCount is not reset here, so the unique index keeps counting
                    // across zones: two zones of 3 monsters each give 0 to 5.
                    missionmonstergo.Read(byteArray, monsterTotalCount);

                    zoneInfo.monsterInfoList.Add(missionmonstergo);

                    monsterTotalCount++;
                }

                this.MissionZoneInfoList.Add(zoneindex, zoneInfo);
            }
        }

        public void Clear() {
            Type = 0;

            CurrentZone = 0;
            monsterTotalCount = 0;
            this.IsComplete = false;

            // Loops over a copied key list because entries are overwritten with null during the
            // loop.
            foreach ( short key in MissionZoneInfoList.Keys.ToList()) {
                if (MissionZoneInfoList[key] != null) {
                    MissionZoneInfoList[key].Clear();
                }

                MissionZoneInfoList[key] = null;
            }

            MissionZoneInfoList.Clear();
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();

            sb.Append("[MissionDataInfo] " + Type);
            sb.Append(" {");

            foreach (short key in MissionZoneInfoList.Keys.ToList()) {
                sb.Append(MissionZoneInfoList[key].ToString());
            }
            sb.Append("} ");

            return sb.ToString();
        }
    }
}
