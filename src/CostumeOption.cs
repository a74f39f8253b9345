/*
 * Turns the four option and value pairs of an equipped, updated or inventory item record into
 * costume bonus lists grouped by option grade. Each constructor reads the costume grade first. It
 * stops with an empty OptionDic for NONE or Grade1, or when the first value is zero. Otherwise
 * setOption fills the lists, scaling each value by 0.01.
 */
using static Constants.ItemEnum;
using static Constants.Localize;
using System;
using System.Collections.Generic;

public class CostumeOption
{
	/// <summary>
	/// Keyed by option grade. setOption always adds the Rare key but adds Normal only below Grade6,
	/// so code reading Normal has to check ContainsKey first.
	/// </summary>
	public Dictionary<E_COSTUME_OPTION_GRADE, List<Tuple<E_COSTUME_STATUS_TYPE, float>>> OptionDic = new Dictionary<E_COSTUME_OPTION_GRADE, List<Tuple<E_COSTUME_STATUS_TYPE, float>>>();

    public E_CostumeGrade e_CostumeGrade;
	public CostumeOption(DCharEquip dcharEquip)
	{
        e_CostumeGrade = Constants.ToEnum<E_CostumeGrade>(dcharEquip.costume_grade);
        if (e_CostumeGrade == E_CostumeGrade.NONE || e_CostumeGrade == E_CostumeGrade.Grade1)
            return;

        // A zero first value means no options at all, so the later pairs are not read even when
        // they are nonzero.
        if (dcharEquip.value1 == 0)
            return;

		setOption (
            dcharEquip.option1, dcharEquip.value1,
            dcharEquip.option2, dcharEquip.value2,
            dcharEquip.option3, dcharEquip.value3,
            dcharEquip.option4, dcharEquip.value4);
	}

	public CostumeOption(DItemUpdate ditemUpdate)
	{
        e_CostumeGrade = Constants.ToEnum<E_CostumeGrade>(ditemUpdate.costume_grade);
        if (e_CostumeGrade == E_CostumeGrade.NONE || e_CostumeGrade == E_CostumeGrade.Grade1)
            return;

        if (ditemUpdate.value1 == 0)
            return;

        setOption (
            ditemUpdate.option1, ditemUpdate.value1,
            ditemUpdate.option2, ditemUpdate.value2,
            ditemUpdate.option3, ditemUpdate.value3,
            ditemUpdate.option4, ditemUpdate.value4);
	}

	public CostumeOption( DCharInven dcharInven  )
	{
        e_CostumeGrade = Constants.ToEnum<E_CostumeGrade>(dcharInven.costume_grade);
        if (e_CostumeGrade == E_CostumeGrade.NONE || e_CostumeGrade == E_CostumeGrade.Grade1)
            return;

        if (dcharInven.value1 == 0)
            return;

        setOption (
            dcharInven.option1, dcharInven.value1,
            dcharInven.option2, dcharInven.value2,
            dcharInven.option3, dcharInven.value3,
            dcharInven.option4, dcharInven.value4);
	}

	/// <summary>
	/// Called at most once per instance, from a constructor. A second call would throw, because
	/// Dictionary.Add rejects keys that already exist.
	/// </summary>
	void setOption ( int option1, float value1, int option2, float value2, int option3, float value3, int option4, float value4 )
	{
        // Relies on enum order: Grade2 to Grade5 (values 2 to 5) count as normal, and Grade6 does
        // not.
        bool isOptionGradeNormal = e_CostumeGrade < E_CostumeGrade.Grade6;
		if (isOptionGradeNormal) 
		{
			OptionDic.Add (E_COSTUME_OPTION_GRADE.Normal, new List<Tuple<E_COSTUME_STATUS_TYPE, float>>());
		}
		OptionDic.Add (E_COSTUME_OPTION_GRADE.Rare, new List<Tuple<E_COSTUME_STATUS_TYPE, float>>() );


		if (value1 != 0)
		{
            // The first two options go to Normal for normal grades and to Rare for Grade6; a
            // stored 150 becomes 1.5f.
            OptionDic[isOptionGradeNormal ? E_COSTUME_OPTION_GRADE.Normal : E_COSTUME_OPTION_GRADE.Rare].Add(Tuple.Create<E_COSTUME_STATUS_TYPE, float>(Constants.ToEnum<E_COSTUME_STATUS_TYPE>(option1), value1 * 0.01f));
		}
		
		if (value2 != 0)
		{
            OptionDic[isOptionGradeNormal ? E_COSTUME_OPTION_GRADE.Normal : E_COSTUME_OPTION_GRADE.Rare].Add(Tuple.Create<E_COSTUME_STATUS_TYPE, float>(Constants.ToEnum<E_COSTUME_STATUS_TYPE>(option2), value2 * 0.01f));
		}
		
		if (value3 != 0)
		{
			// The third and fourth options always go to Rare, whatever the grade.
			OptionDic[E_COSTUME_OPTION_GRADE.Rare].Add(Tuple.Create<E_COSTUME_STATUS_TYPE, float>( Constants.ToEnum<E_COSTUME_STATUS_TYPE>(option3), value3 * 0.01f));
		}
		
		if (value4 != 0)
		{
			OptionDic[E_COSTUME_OPTION_GRADE.Rare].Add(Tuple.Create<E_COSTUME_STATUS_TYPE, float>( Constants.ToEnum<E_COSTUME_STATUS_TYPE>(option4), value4 * 0.01f));
		}
	
	}

    public static string GetGradeName(E_CostumeGrade costumeGrade)
	{
		// Fills the localized format string with the numeric grade, so Grade3 is inserted as 3.
		return string.Format(NGUILocalization.instance.Get(E_LocalizeKey.A776), (int)costumeGrade);
    }

    public enum E_CostumeGrade
    {
        NONE = 0,
        Grade1,
        Grade2,
        Grade3,
        Grade4,
        Grade5,
        Grade6,
    }

    public bool HasOption
    {
        get
        {
            // For Grade2 and above this is true exactly when setOption ran, since setOption always
            // adds the Rare key.
            if(OptionDic != null && e_CostumeGrade != E_CostumeGrade.NONE && e_CostumeGrade != E_CostumeGrade.Grade1)
            {
                return OptionDic.ContainsKey(E_COSTUME_OPTION_GRADE.Normal) || OptionDic.ContainsKey(E_COSTUME_OPTION_GRADE.Rare);
            }
            else
                return true;
        }
    }
}
