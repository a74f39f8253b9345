/*
 * Describes a portal in a mission zone. The network Read takes only its index byte, and the static
 * Write/Read pair stores the index and the next-stage string. GetMissionScenePortalList collects
 * every Portal-tagged scene object along with its Transform.
 */
using Sfs2X.Util;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Linq;

namespace Multi.Object {
    public class MissionPortalGO {
        public byte Index;                      //순서
        public string Next;                      //다음 이동할 스테이지 번호
        public Transform transform;

        public MissionPortalGO() {
        }

        public void Read(ByteArray bytes) {
            Index = bytes.ReadByte();
        }

        public void Clear() {
            transform = null;
        }

        public static void Write(BinaryWriter writer, MissionPortalGO data) {
            writer.Write(data.Index);
            // Next is stored as a length byte followed by its characters, so it must be at most
            // 255 characters. Read uses that length for ReadChars.
            writer.Write((byte)data.Next.Length);
            writer.Write(data.Next.ToCharArray());
        }

        public static MissionPortalGO Read(BinaryReader reader) {
            MissionPortalGO result = new MissionPortalGO();
            result.Index = reader.ReadByte();
            byte len = reader.ReadByte();
            result.Next = new string(reader.ReadChars(len));

            return result;
        }

        public static List<MissionPortalGO> GetMissionScenePortalList() {
            List<MissionPortalGO> portalinfoList = new List<MissionPortalGO>();

            GameObject[] objects = GameObject.FindGameObjectsWithTag("Portal");
            int index = 1;

            foreach (GameObject obj in objects) {
                // Each Portal-tagged object needs a Portal component, or reading NextStage throws.
                // Indices start at 1 in find order.
                Portal portal = obj.GetComponent<Portal>();
                MissionPortalGO portalInfo = new MissionPortalGO();
                portalInfo.Index = (byte)index;
                portalInfo.Next = portal.NextStage;
                portalInfo.transform = obj.transform;

                portalinfoList.Add(portalInfo);
                index++;
            }

            return portalinfoList;
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();

            sb.Append("[MissionPortalGO]" + Index + ",");
            sb.Append(Next + ",");

            return sb.ToString();
        }

    }
}
