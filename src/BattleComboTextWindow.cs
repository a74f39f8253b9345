/*
 * Forwards combo counting to a ComboCountManager that the constructor adds to the first child of
 * the given object; Init and ComboCount call its Init and Count.
 */
using UnityEngine;

namespace Window
{
	public class BattleComboTextWindow : WindowObject
	{
		ComboCountManager comboManager;
		
		public BattleComboTextWindow(GameObject comboTextObjcet ) : base()
		{
			comboManager = comboTextObjcet.transform.GetChild(0).gameObject.AddComponent<ComboCountManager>();
		}
		
		public override void Destroy()
		{
		}
		
		public override void ShowWindow(bool show)
		{

			base.ShowWindow(show);
		}
		
		public override void UpdateData ()
		{
		}
		
		public void ComboCount()
		{
			comboManager.Count();
		}
		
		public void Init()
		{
			comboManager.Init();
		}
	}
}
