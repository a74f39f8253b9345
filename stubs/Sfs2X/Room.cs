// Stand-in for the SmartFoxServer 2X client API (Sfs2X): Room, the id and name of a joined room.
namespace Sfs2X.Entities
{
	public class Room
	{
		private readonly int m_Id;
		private readonly string m_Name;

		public Room(int id, string name)
		{
			m_Id = id;
			m_Name = name;
		}

		public int Id
		{
			get { return m_Id; }
		}

		public string Name
		{
			get { return m_Name; }
		}

		public override string ToString()
		{
			return "[Room: " + m_Name + ", Id: " + m_Id + "]";
		}
	}
}
