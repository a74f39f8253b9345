/*
 * Serializable combo definition edited through tooltip attributes: usable level, weapon type,
 * attack bonus, attack style, UI and AI flags, and the ordered ComboKey steps.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ComboContent
{
    /// <summary>
    /// Explicit values give ContinuousAttack 0, Attack 2 and None 3; serialized data stores these
    /// numbers.
    /// </summary>
    public enum E_Attribute
    {
        ContinuousAttack,   //연속공격
        Attack=2,               //공격
        None
    }


    [TooltipAttribute("콤보 이름", "콤보 이름입니다.\n실제로 적용되는건 없습니다.")]
    public string ComboName;

    [TooltipAttribute("콤보 사용 레벨", "콤보를 사용 가능한 레벨입니다.\n해당 레벨이 되었을때만 사용 가능해집니다.")]
    public int level;


    [TooltipAttribute("무기 타입", "콤보 무기 타입입니다.\n해당 무기를 꼈을때만 사용 가능해집니다.", typeof(Constants.ChainComboEnum.E_ComboWeaponType))]
    public Constants.ChainComboEnum.E_ComboWeaponType ComboWeaponType = Constants.ChainComboEnum.E_ComboWeaponType.OneHand;


    [TooltipAttribute("공격력 증가%", "이 콤보를 사용하면 해당 값만큼 공격력이 증가합니다.\n0~1 사이의 값이여야 합니다.")]
    public float AtkIncPer;

    [TooltipAttribute("공격 방식", "ContinuousAttack: 연속공격(계속 반복되는 콤보)\nAttack: finish 동작에서 공격", typeof(E_Attribute))]
    public E_Attribute attribute;


    [TooltipAttribute("콤보 UI 설정", "설정시 콤보 UI에 뜹니다")]
    public bool IsCombo;


    [TooltipAttribute("가짜 콤보 설정", "설정시 설정된 콤보는 같은 커맨드를 가진것이 있어도 최우선적으로 인식하여 설정된 콤보까지는 이 값을 사용하게 됩니다. 사용하는 이유는 앞부분 콤보를 사용할때는 배율을 다르게 하기 위해서입니다. 이 변수는 AI를 위해서 존재합니다.")]
    public bool IsFake;

    public List<ComboKey> keyList;

    public ComboContent()
    {

    }

    /// <summary>
    /// Copies every field. keyList gets a new list holding the same ComboKey objects, so the steps
    /// stay shared with the source, and a null keyList stays null.
    /// </summary>
    public ComboContent(ComboContent content)
    {
        ComboName = content.ComboName;
        ComboWeaponType = content.ComboWeaponType;
        level = content.level;
        AtkIncPer = content.AtkIncPer;
        attribute = content.attribute;
        IsCombo = content.IsCombo;
        IsFake = content.IsFake;
        if (content.keyList != null)
            keyList = new List<ComboKey>(content.keyList);
    }
}
