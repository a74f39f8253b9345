/*
 * Groups one mission zone's monster, portal, trap and road entries. Monster entries may first come
 * from the network stream, and SetMissionZoneGO then fills all the lists from the loaded scene.
 * The lookup methods let scene events find the matching entry by index or by object reference.
 * Clear releases scene references and empties every list.
 */
using Sfs2X.Util;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;

namespace Multi.Object {
    public class MissionZoneInfo {
        public short Index;                      //index
        public List<MissionMonsterGO> monsterInfoList;
        public List<MissionPortalGO> portalInfoList;
        public List<MissionTrapGO> trapInfoList; 
        public List<MissionRoadGO> roadInfoList; 

        public MissionZoneInfo(short index) {
            this.Index = index;
            this.monsterInfoList = new List<MissionMonsterGO>();
            this.portalInfoList = new List<MissionPortalGO>();
            this.trapInfoList = new List<MissionTrapGO>();
            this.roadInfoList = new List<MissionRoadGO>();
        }

        /// <summary>
        /// Order matters: monsters are merged into the existing list and portals are collected
        /// before roads, because road setup matches both by Transform. Portals, traps and roads are
        /// replaced, not merged.
        /// </summary>
        public void SetMissionZoneGO() {
            Debug.Log("monsterInfoList.Count before:" + monsterInfoList.Count);
            monsterInfoList = MissionMonsterGO.GetMissionSceneMonsterList(monsterInfoList);
            Debug.Log("monsterInfoList.Count after:" + monsterInfoList.Count);
            portalInfoList = MissionPortalGO.GetMissionScenePortalList();
            Debug.Log("portalInfoList.Count:" + portalInfoList.Count);
            trapInfoList = MissionTrapGO.GetMissionSceneTrapList();

            Debug.Log("trapInfoList.Count :" + trapInfoList.Count);

            roadInfoList = MissionRoadGO.GetMissionSceneRoadList(monsterInfoList, portalInfoList);
            Debug.Log("roadInfoList.Count : " + roadInfoList.Count);

        }

        /// <summary>
        /// Lookups are linear searches that return the first match, or null when none matches.
        /// </summary>
        public MissionPortalGO GetPortalInfoGo(Transform portalTransform) {
            return portalInfoList.Find((MissionPortalGO a) => a.transform == portalTransform);
        }

        public MissionPortalGO GetPortalInfoGo(int portalIndex) {
            return portalInfoList.Find((MissionPortalGO a) => a.Index == portalIndex);
        }

        public MissionTrapGO GetTrapInfoGO(Transform trapTransform) {
            return trapInfoList.Find((MissionTrapGO a) => a.transform == trapTransform);
        }

        public MissionTrapGO GetTrapInfoGO(int trapIndex) {
            return trapInfoList.Find((MissionTrapGO a) => a.Index == trapIndex);
        }

        public MissionRoadGO GetRoadInfoGO(BlockEvent blockRoot, BlockEvent blockCheck) {
            // Reads each road's first two block events as root and check. A road holding fewer
            // than two events makes this lookup throw.
            return roadInfoList.Find((MissionRoadGO a) => a.blockEventList[0] == blockRoot && a.blockEventList[1] == blockCheck);
        }

        public MissionRoadGO GetRoadInfoGO(int roadIndex) {
            return roadInfoList.Find((MissionRoadGO a) => a.Index == roadIndex);
        }

        //다음 존에 진입하게될 로드를 찾아야한다.
        public MissionRoadGO GetRoadInfoOtherGO(int roadIndex) {
            // Returns the first road whose index differs; with roads 2 and 3, passing 2 returns
            // road 3.
            return roadInfoList.Find((MissionRoadGO a) => a.Index != roadIndex);
        }

        public void ShowPortal() {
            foreach (MissionPortalGO portalInfo in portalInfoList) {
                // Each portal needs its transform and a Portal component. SendMessage calls
                // PortalOn on that GameObject's scripts.
                portalInfo.transform.GetComponent<Portal>().SendMessage("PortalOn");
            }
        }

        public void Clear() {
            Index = 0;

            foreach (MissionMonsterGO monstergo in monsterInfoList) {
                monstergo.Clear();
            }
            monsterInfoList.Clear();

            foreach (MissionPortalGO portgo in portalInfoList) {
                portgo.Clear();
            }
            portalInfoList.Clear();

            foreach (MissionTrapGO trapgo in trapInfoList) {
                trapgo.Clear();                             
            }
            trapInfoList.Clear();

            foreach (MissionRoadGO trapgo in roadInfoList) {
                trapgo.Clear();
            }
            roadInfoList.Clear();
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();

            sb.Append("[MissionZoneInfo] " + Index);
            sb.Append(" {");

            // Only monsters are written; portals, traps and roads are left out.
            foreach (MissionMonsterGO temp in monsterInfoList) {
                sb.Append(temp.ToString());
            }
            sb.Append("} ");

            return sb.ToString();
        }

    }
}
