/*
 * Plain field holder that one decoded login bonus record is read into.
 */
namespace DataReadHelper
{
    public class LoginBonusDataHelper
    {
        public byte league_grade;
        public byte seq;
        public byte gift_type;
        public string gift;
        public short item_count;
    }
}
