/*
 * Plain record that SFSObjectUtil fills from one entry of the basis data table; data holds the raw
 * text that BasisDataManager converts.
 */
using Sfs2X.Entities.Data;

public class BasisData {
    public int id;

    public byte data_unit;

    public string data;
}
