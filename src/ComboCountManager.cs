/*
 * Shows a combo counter that resets after 2.5 seconds without a hit. Count raises the count,
 * restarting the label animation and timer, and through the static onQuestUpdate callback reports
 * ComboSum on every hit and ComboCount whenever a new maximum is reached. Update counts the timer
 * down and sets the count to zero, which hides the object.
 */
using UnityEngine;

public class ComboCountManager : MonoBehaviour {
	public static System.Action<Constants.QuestEnum.E_CompletionCategory, string> onQuestUpdate;
	GameObject myGameObject;
	Animation ani;
	UILabel comboLabel;
	private readonly float COMBO_DELAY_TIME = 2.5f;

	/// <summary>
	/// Starts at -1 so that Init's assignment of 0 differs and runs the setter, which hides the
	/// object.
	/// </summary>
	int _count = -1;

	int count {
		get {
			return _count;
		}
		set {
			if(_count != value) {
				_count = value;

				countStart = (_count > 0);

				if(myGameObject.activeSelf != countStart)
				   myGameObject.SetActive(countStart);

				if(countStart) {
					if(ani.isPlaying)
						ani.Stop();
					
					ani.Play("Combo Text Ani");
					
					comboLabel.text = _count.ToString();

					EndTime = COMBO_DELAY_TIME;
				}

			}
		}
	}

	void Awake() {
		myGameObject = gameObject;
		ani = GetComponent<Animation>();

		comboLabel = transform.FindChild("Combo Number").GetComponent<UILabel>();

	}

	void Start () {
		Init();
	}

	bool countStart = false;
	float EndTime = 0;
	void Update () {
		if(countStart) {
			EndTime -= Time.deltaTime;

			if(EndTime < 0) {
				count = 0;
			}
		}

	}

	int maxComboCount = 0;
	public void Count() {
		count++;
		if(onQuestUpdate != null) onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.ComboSum, null);

		if(count > maxComboCount) {
			maxComboCount = count;
			if(onQuestUpdate != null) onQuestUpdate(Constants.QuestEnum.E_CompletionCategory.ComboCount, null);
		}
	}

	public void Init() {
		count = 0;
		maxComboCount = 0;
		if(ani.isPlaying)
			ani.Stop();
	}
}
