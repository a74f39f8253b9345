/*
 * Defines the network record for a pet book entry and PetBookData, which keeps only its pet ID and
 * order number. The helper's chapter number is not carried over.
 */
using UnityEngine;
using static Constants;

namespace PetDataNamespace
{
//-----------------Network Class----------------------
	public class PetBookDataHelper
	{
		public short Pet_id;
		public byte Chapt_no;
		public byte Num;
	}
//----------------------------------------------------

	public class PetBookData
	{
		public PetBookData (PetBookData data)
		{
			PetID = data.PetID;
			OrderNum = data.OrderNum;
		}
		
		public PetBookData (PetBookDataHelper helper)
		{
			PetID = helper.Pet_id;
			// OrderNum is taken from the helper's Num field.
			OrderNum = helper.Num;
		}
	
		public short PetID { get; private set; }
		public byte OrderNum { get; private set; }
	}
}
