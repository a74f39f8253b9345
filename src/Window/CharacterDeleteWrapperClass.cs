/*
 * Shows the deletion countdown on a character slot. UpdateTime receives the target timestamp. Zero
 * hides the object and resets the type to None. Any other value shows the object, checks the time
 * at once and starts a coroutine that rechecks every second while the type is DeleteWaiting. When
 * the time runs out, the type becomes DeleteComplete and the property setter calls updateMode,
 * which swaps the label text, shadow color and label position and invokes the static
 * onDeleteComplete.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Window
{

    public class CharacterDeleteWrapperClass : MonoBehaviour
    {

        /// <summary>
        /// This is static, so it is shared by every instance and invoked by whichever one reaches
        /// DeleteComplete.
        /// </summary>
        public static System.Action onDeleteComplete;

        GameObject myGameObject;
        UILabel labelDelete;
        UILabel labelTime;

        UISprite spriteDeleteShadow;

        Transform tfLabelDelete;

        long deleteWaitTime;

        Color32 waitColor = new Color32(0, 0, 0, 150);
        Color32 completeColor = new Color32(255, 0, 0, 100);

        Vector3 waitPosition = new Vector3(-1, 10, -2);
        Vector3 completePosition = new Vector3(-1, 0, -2);

        E_DeleteType deleteType = E_DeleteType.None;

        /// <summary>
        /// updateMode only runs on a real change, so onDeleteComplete fires once per transition
        /// into DeleteComplete rather than on every check.
        /// </summary>
        public E_DeleteType mDeleteType
        {
            get { return this.deleteType; }
            private set {
                if (this.deleteType != value)
                {
                    deleteType = value;
                    updateMode();
                }
            }
        }

        /// <summary>
        /// Takes two characters from index 2. With the format passed in checkTime, "( {hh} : {mm} :
        /// {ss} )", that is where the {hh} field begins after "( ".
        /// </summary>
        public string DeleteHourTime
        {
            get { return labelTime.text.Substring(2,2);	}
        }

        public enum E_DeleteType
        {
            None,
            DeleteWaiting,
            DeleteComplete,
        }

        void Awake()
        {
            myGameObject = gameObject;

			foreach(var label in myGameObject.GetComponentsInChildren<UILabel>()){
				switch(label.name){
				case "labelDelete":
					labelDelete = label;
					tfLabelDelete = label.transform;
					break;
				case "labelTime":
					labelTime = label;
					break;
				}
			}

			foreach(var sprite in myGameObject.GetComponentsInChildren<UISprite>()){
				switch(sprite.name){
				case "spriteDeleteShadow":
					spriteDeleteShadow = sprite;
					break;
				}
			}

            updateMode();
        }


        private void goSetActive(GameObject go, bool isActive)
        {
            if (go.activeSelf == isActive)
                return;
            go.SetActive(isActive);
        }

        /// <summary>
        /// The loop waits before each check and ends once checkTime moves the type out of
        /// DeleteWaiting.
        /// </summary>
        IEnumerator timeProccess()
        {
            while (mDeleteType == E_DeleteType.DeleteWaiting)
            {
                yield return new WaitForSeconds(1);
                checkTime();
            }
        }

        private void checkTime()
        {
            bool warning;
            string timerString;
            // A true result keeps the waiting state and shows the formatted time. False switches
            // to DeleteComplete and clears the label.
            warning = Constants.TimeStampLeftUtcToString(deleteWaitTime, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out timerString, false, "( {hh} : {mm} : {ss} )");

            if (warning == true)
            {
                mDeleteType = E_DeleteType.DeleteWaiting;
                labelTime.text = timerString;
            }
            else
            {
                mDeleteType = E_DeleteType.DeleteComplete;
                labelTime.text = null;
            }
        }

        public void UpdateTime(long dt)
        {
            deleteWaitTime = dt;
            
            // The string form matches the StartCoroutine call below, so any running countdown is
            // stopped before the new timestamp takes effect.
            StopCoroutine("timeProccess");
            if (dt == 0)
            {
                goSetActive(myGameObject, false);
                mDeleteType = E_DeleteType.None;
            }
            else
            {
                goSetActive(myGameObject, true);

                checkTime();
                StartCoroutine("timeProccess");
            }
        }

        /// <summary>
        /// None has no case, so returning to None leaves the label text, color and position
        /// unchanged.
        /// </summary>
        private void updateMode()
        {
            switch (deleteType)
            {
                case E_DeleteType.DeleteWaiting:

                    labelDelete.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A854);

                    spriteDeleteShadow.color = waitColor;

                    tfLabelDelete.localPosition = waitPosition;

                    break;
                case E_DeleteType.DeleteComplete:

                    labelDelete.text = NGUILocalization.instance.Get(Constants.Localize.E_LocalizeKey.A855);

                    spriteDeleteShadow.color = completeColor;

                    tfLabelDelete.localPosition = completePosition;

                    if (onDeleteComplete != null)
                        onDeleteComplete();

                    break;
            }
        }
    }

}
