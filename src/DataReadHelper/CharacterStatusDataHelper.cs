/*
 * Receives one decoded row of the character stat file. StatusDataManager adds up exppoint for each
 * class to get cumulative experience.
 */
using Sfs2X;
using UnityEngine;
using Sfs2X.Entities.Data;

namespace DataReadHelper
{
    public class CharacterStatusDataHelper
    {
        public byte job;
        public byte level;
        public byte str;
        public byte inte;
        public byte dex;
        public byte con;
        public int action_point;
        public int exppoint;
    }
}
