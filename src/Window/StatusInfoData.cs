/*
 * Binds one item status line to a name label and a value label, and keeps the status type and
 * value so the main-state text can be rebuilt later. A static helper reads the matching stat from
 * an equipment item.
 */
using static Constants;

using UnityEngine;

namespace Window {
	public class StatusInfoData : BaseStatusInfo {

		private UILabel statusValueLabel;

		/// <summary>
		/// When tf_base is null, both labels stay unassigned.
		/// </summary>
		public StatusInfoData( Transform tf_base ) {
			if ( tf_base != null ) {
				statusLabel = tf_base.FindChild( "Status Label" ).GetComponent<UILabel>();
				statusValueLabel = tf_base.FindChild( "Status Value Label" ).GetComponent<UILabel>();
			}
		}

		public void SetData( E_ItemStatusMode type_, float stateNum = 0 ) {
			this.stateType = type_;
			this.stateNum = stateNum;
			// The None type blanks both labels instead of showing a bonus line.
			if ( type_ == E_ItemStatusMode.None ) {
				statusLabel.text = string.Empty;
				statusValueLabel.text = string.Empty;
			} else {
				statusLabel.text = GetItemStatusModeToString( type_ );
				// Example shape: " + " followed by the computed value and then the percentage
				// suffix chosen for this type.
				statusValueLabel.text = " + " + GetStatusResultValue( stateType, stateNum ) + GetPercentageText( type_ );
			}
		}

		public string GetMainState() {
			if ( stateType == E_ItemStatusMode.None ) {
				return string.Empty;
			}
			// Passes 0 as the middle argument with the stored value.
			return GetMainState( stateType, 0, stateNum );
		}

		/// <summary>
		/// Any type without a case here returns 0.
		/// </summary>
		public static float GetStatus( E_ItemStatusMode type_mode, ItemData.EquipItem equipItem_ ) {
			switch ( type_mode ) {
			case E_ItemStatusMode.Strength : return equipItem_.STR;
			case E_ItemStatusMode.Intelligence : return equipItem_.INT;
			case E_ItemStatusMode.Constitution : return equipItem_.CON;
			case E_ItemStatusMode.Critical : return equipItem_.Critical;
			case E_ItemStatusMode.HP : return equipItem_.HP;
			case E_ItemStatusMode.MP : return equipItem_.MP;
			case E_ItemStatusMode.HPRegen : return equipItem_.HPRegen;
			case E_ItemStatusMode.MPRegen : return equipItem_.MPRegen;
			}
			return 0;
		}
	}
}
