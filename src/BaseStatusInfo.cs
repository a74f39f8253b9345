/*
 * Turns an item stat type and its value into display text. GetItemStatusModeToString picks a
 * localized name, and IsPercentage decides whether the value is a fraction shown with a "%"
 * suffix. GetStatusResultValue scales and rounds the value, and GetMainState joins these into one
 * line with an optional colored bonus. Every member here is static and keeps no state, so each can
 * be called without an instance.
 */
using UnityEngine;

public abstract class BaseStatusInfo
{
	protected E_ItemStatusMode stateType;

	protected float stateNum;

	protected UILabel statusLabel;

	/// <summary>
	/// Several types share a localization key: HealHPPer reads as HealHP, IncATKPer as IncATK,
	/// IncDEF and IncDEFPer as Defence, IncHP as HP and IncMP as MP. For the percentage variants,
	/// only the "%" from GetPercentageText tells them apart.
	/// </summary>
	public static string GetItemStatusModeToString(E_ItemStatusMode type)
	{
		switch (type)
		{
		// None, and any value without a case, return fixed literals rather than localized text.
		case E_ItemStatusMode.None:
			return "설정되지 않음";
		case E_ItemStatusMode.Attack:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A265);
		case E_ItemStatusMode.M_Attack:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A266);
		case E_ItemStatusMode.Defence:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A267);
		case E_ItemStatusMode.Strength:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A6);
		case E_ItemStatusMode.Intelligence:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A7);
		case E_ItemStatusMode.Constitution:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A8);
		case E_ItemStatusMode.Critical:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A13);
		case E_ItemStatusMode.HP:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A9);
		case E_ItemStatusMode.MP:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A10);
		case E_ItemStatusMode.HPRegen:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A11);
		case E_ItemStatusMode.MPRegen:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A12);
		case E_ItemStatusMode.HealHP:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A268);
		case E_ItemStatusMode.HealMP:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A269);
		case E_ItemStatusMode.HealHPSec:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A270);
		case E_ItemStatusMode.HealMPSec:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A271);
		case E_ItemStatusMode.HealHPPer:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A268);
		case E_ItemStatusMode.HealMPPer:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A269);
		case E_ItemStatusMode.IncATK:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A587);
		case E_ItemStatusMode.IncATKPer:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A587);
		case E_ItemStatusMode.IncDEF:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A267);
		case E_ItemStatusMode.IncDEFPer:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A267);
		case E_ItemStatusMode.IncHP:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A9);
		case E_ItemStatusMode.IncMP:
			return Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A10);
		default:
			return "정의되지 않음";
		}
	}

	public static string GetPercentageText(E_ItemStatusMode type)
	{
		if (IsPercentage(type))
		{
			return "%";
		}
		return string.Empty;
	}

	public static bool IsPercentage(E_ItemStatusMode type)
	{
		switch (type)
		{
		case E_ItemStatusMode.Critical:
		case E_ItemStatusMode.HPRegen:
		case E_ItemStatusMode.MPRegen:
		case E_ItemStatusMode.HealHPPer:
		case E_ItemStatusMode.HealMPPer:
		case E_ItemStatusMode.IncATKPer:
		case E_ItemStatusMode.IncDEFPer:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Percentage types hold a fraction and are scaled to whole percent, so Critical 0.153 becomes
	/// 15. Other types are rounded directly, so 12.6 becomes 13. Mathf.RoundToInt sends exact
	/// halves to the even integer, so 2.5 becomes 2.
	/// </summary>
	public static int GetStatusResultValue(E_ItemStatusMode type, float resultValue)
	{
		if (IsPercentage(type))
		{
			return Mathf.RoundToInt(resultValue * 100f);
		}
		return Mathf.RoundToInt(resultValue);
	}

	/// <summary>
	/// Returns empty for None. plusValue is in display units, after the percent scaling, and is
	/// taken off the rounded total so the base and the bonus show apart. The - and + run left to
	/// right, so the integer subtraction happens before the string is appended: Attack with
	/// stateNum 25 and plusValue 5 gives "&lt;name&gt; +20[0053BA](+5)". "[0053BA]" is an NGUI
	/// color tag. With plusValue 0 or below no bonus is appended, and for percentage types the "%"
	/// lands after the bonus text.
	/// </summary>
	public static string GetMainState(E_ItemStatusMode stateType, int plusValue, float stateNum)
	{
		if (stateType == E_ItemStatusMode.None)
		{
			return string.Empty;
		}
		string percentageText = GetPercentageText(stateType);
		return string.Format(GetItemStatusModeToString(stateType) + " +{0}" + percentageText, GetStatusResultValue(stateType, stateNum) - plusValue + ((plusValue > 0) ? ("[0053BA](+" + plusValue + ")") : string.Empty));
	}
}
