/*
 * Holds one character slot in a PvP tag team: its slot index, character id, the team's main
 * character id and an active flag.
 */
namespace Multi.Object
{
    public class PvPTagCharInfo
    {
        public short CharIndex;
        public int Cid;
        public int MainCid;
        public bool IsActive;

        #region Constructor
        public PvPTagCharInfo(int mainCid, short cindex, int cid, bool isActive)
        {
            this.MainCid      = mainCid;
            this.Cid      = cid;
            this.CharIndex = cindex;
            this.IsActive = isActive;
        }
        #endregion
        
        public bool IsMain
        {
            get
            {
                // Main when this slot's id equals the main id.
                return this.Cid == this.MainCid;
            }
        }
    }
}
