/*
 * Base class for UI bar components. A subclass implements init, which runs once, on the first
 * FirstInit call, after the bar's transform and GameObject are cached. The _FindObject and
 * _GetButtonAdvancedHelper overloads look up child components by exact GameObject name and return
 * them directly or through out parameters. SetData shows the bar, HideBar hides it, and
 * PlayLabelAnimation plays a child LabelAnimation and shifts the bar horizontally. Showing,
 * hiding, moving and DefaultPosition depend on the cached references, so they have no effect or
 * return zero until FirstInit has run.
 */
using UnityEngine;

namespace DraggableHelperNamespace
{
    public abstract class BaseDraggableBar : MonoBehaviour
    {
        /// <summary>
        /// Stays null until FirstInit, so PlayLabelAnimation does not move the bar and
        /// DefaultPosition returns Vector3.zero before then.
        /// </summary>
        private Transform myTransform;
        /// <summary>
        /// Stays null until FirstInit, so setActive, and with it SetData and HideBar, change
        /// nothing before then.
        /// </summary>
        private GameObject myGameObject;
        /// <summary>
        /// Looked up on the first PlayLabelAnimation call. If no LabelAnimation child exists, the
        /// lookup is repeated on every later call.
        /// </summary>
        private LabelAnimation labelAni;
        /// <summary>
        /// Written only by SetOddNumber and left for subclasses to read.
        /// </summary>
        protected bool _IsOddNum;

        private bool isFirstInit = true;

        /// <summary>
        /// Called exactly once from FirstInit, after the cached transform and GameObject are set,
        /// so showing and hiding already work inside it.
        /// </summary>
        protected abstract void init();

        protected T _FindObject<T>() where T : UnityEngine.Component
        {
            // Unity's GetComponentInChildren also checks this GameObject itself and, by default,
            // skips inactive children. It returns the first match or null.
            return (T)GetComponentInChildren<T>();
        }

        protected T _FindObject<T>(string name) where T : UnityEngine.Component
        {
            // The first component in hierarchy order whose GameObject name matches exactly wins.
            // Inactive children are not searched.
            foreach (T o in GetComponentsInChildren<T>()) {
                if (o.name == name)
                {
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// A later duplicate name overwrites an earlier match until both slots are filled. For
        /// children named A, A, B with name1 = A, value1 ends up as the second A, then B fills
        /// value2 and the loop stops. If name1 equals name2, the else-if means only value1 can be
        /// filled, and the loop scans every child.
        /// </summary>
        protected void _FindObject<T>(string name1, out T value1, string name2, out T value2) where T : UnityEngine.Component
        {
            value1 = value2 = null;
            foreach (T o in GetComponentsInChildren<T>())
            {
                if (o.name == name1)
                {
                    value1 = o;
                }
                else if (o.name == name2)
                {
                    value2 = o;
                }
                if (value1 != null && value2 != null)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Follows the same matching, overwrite and early-stop rules as the two-name overload, with
        /// three names.
        /// </summary>
        protected void _FindObject<T>(string name1, out T value1, string name2, out T value2, string name3, out T value3) where T : UnityEngine.Component
        {
            value1 = value2 = value3 = null;
            foreach (T o in GetComponentsInChildren<T>())
            {
                if (o.name == name1)
                {
                    value1 = o;
                }
                else if (o.name == name2)
                {
                    value2 = o;
                }
                else if (o.name == name3)
                {
                    value3 = o;
                }
                if (value1 != null && value2 != null && value3 != null)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Follows the same rules as the two-name overload, with four names. Any name left
        /// unmatched leaves its out value null.
        /// </summary>
        protected void _FindObject<T>(string name1, out T value1, string name2, out T value2, string name3, out T value3, string name4, out T value4) where T : UnityEngine.Component
        {
            value1 = value2 = value3 = value4 = null;
            foreach (T o in GetComponentsInChildren<T>())
            {
                if (o.name == name1)
                {
                    value1 = o;
                }
                else if (o.name == name2)
                {
                    value2 = o;
                }
                else if (o.name == name3)
                {
                    value3 = o;
                }
                else if (o.name == name4)
                {
                    value4 = o;
                }
                if (value1 != null && value2 != null && value3 != null && value4 != null)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Follows the same rules as the two-name overload, with five names.
        /// </summary>
        protected void _FindObject<T>(string name1, out T value1, string name2, out T value2, string name3, out T value3, string name4, out T value4, string name5, out T value5) where T : UnityEngine.Component
        {
            value1 = value2 = value3 = value4 = value5 = null;
            foreach (T o in GetComponentsInChildren<T>())
            {
                if (o.name == name1)
                {
                    value1 = o;
                }
                else if (o.name == name2)
                {
                    value2 = o;
                }
                else if (o.name == name3)
                {
                    value3 = o;
                }
                else if (o.name == name4)
                {
                    value4 = o;
                }
                else if (o.name == name5)
                {
                    value5 = o;
                }
                if (value1 != null && value2 != null && value3 != null && value4 != null && value5 != null)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Follows the same rules as the two-name overload, with six names.
        /// </summary>
        protected void _FindObject<T>(string name1, out T value1, string name2, out T value2, string name3, out T value3, string name4, out T value4, string name5, out T value5, string name6, out T value6) where T : UnityEngine.Component
        {
            value1 = value2 = value3 = value4 = value5 = value6 = null;
            foreach (T o in GetComponentsInChildren<T>())
            {
                if (o.name == name1)
                {
                    value1 = o;
                }
                else if (o.name == name2)
                {
                    value2 = o;
                }
                else if (o.name == name3)
                {
                    value3 = o;
                }
                else if (o.name == name4)
                {
                    value4 = o;
                }
                else if (o.name == name5)
                {
                    value5 = o;
                }
                else if (o.name == name6)
                {
                    value6 = o;
                }
                if (value1 != null && value2 != null && value3 != null && value4 != null && value5 != null && value6 != null)
                {
                    break;
                }
            }
        }

        protected ButtonAdvancedHelper _GetButtonAdvancedHelper()
        {
            UIButtonAdvanced button = GetComponentInChildren<UIButtonAdvanced>();
            // Unity's bool conversion treats a destroyed component as false, so a destroyed button
            // produces null here too.
            GameObject gameObject = button ? button.gameObject : null;
            if (gameObject)
            {
                return new ButtonAdvancedHelper(gameObject);
            }
            return null;
        }

        /// <summary>
        /// A new ButtonAdvancedHelper is built on every call and nothing is cached.
        /// </summary>
        protected ButtonAdvancedHelper _GetButtonAdvancedHelper(string name)
        {
            foreach (UIButtonAdvanced b in GetComponentsInChildren<UIButtonAdvanced>())
            {
                if (b.name == name)
                {
                    return new ButtonAdvancedHelper(b.gameObject);
                }
            }
            return null;
        }

        /// <summary>
        /// Each match builds a fresh helper, so a duplicate name creates a new one that replaces
        /// the earlier one.
        /// </summary>
        protected void _GetButtonAdvancedHelper(string name1, out ButtonAdvancedHelper value1, string name2, out ButtonAdvancedHelper value2)
        {
            value1 = value2 = null;
            foreach (UIButtonAdvanced b in GetComponentsInChildren<UIButtonAdvanced>())
            {
                if (b.name == name1)
                {
                    value1 = new ButtonAdvancedHelper(b.gameObject);
                }
                else if (b.name == name2)
                {
                    value2 = new ButtonAdvancedHelper(b.gameObject);
                }
                if (value1 != null && value2 != null)
                {
                    break;
                }
            }
        }
        protected void _GetButtonAdvancedHelper(string name1, out ButtonAdvancedHelper value1, string name2, out ButtonAdvancedHelper value2, string name3, out ButtonAdvancedHelper value3)
        {
            value1 = value2 = value3 = null;
            foreach (UIButtonAdvanced b in GetComponentsInChildren<UIButtonAdvanced>())
            {
                if (b.name == name1)
                {
                    value1 = new ButtonAdvancedHelper(b.gameObject);
                }
                else if (b.name == name2)
                {
                    value2 = new ButtonAdvancedHelper(b.gameObject);
                }
                else if (b.name == name3)
                {
                    value3 = new ButtonAdvancedHelper(b.gameObject);
                }
                if (value1 != null && value2 != null && value3 != null)
                {
                    break;
                }
            }
        }

        private void setActive(bool value)
        {
            // Only calls SetActive when the state actually changes.
            if (myGameObject && myGameObject.activeSelf != value)
            {
                myGameObject.SetActive(value);
            }
        }

        /// <summary>
        /// The base version ignores data and flag and only shows the bar. An override that skips
        /// base leaves visibility unchanged.
        /// </summary>
        public virtual void SetData<T>(T data, int flag)
        {
            setActive(true);
        }

        public void HideBar()
        {
            setActive(false);
        }

        public void PlayLabelAnimation(Vector3 vec)
        {
            if (labelAni == null)
            {
                labelAni = this._FindObject<LabelAnimation>();
            }
            if (labelAni != null)
            {
                labelAni.PlayAni();
            }
            if (myTransform)
            {
                // The bar moves only when x differs. Y is kept from the current position and z
                // comes from vec. For example, current (0,5,0) with vec (10,0,2) becomes (10,5,2),
                // while vec (0,9,9) leaves the position unchanged.
                if (myTransform.localPosition.x != vec.x)
                {
                    vec.y = myTransform.localPosition.y;
                    myTransform.localPosition = vec;
                }
            }
        }

        public void FirstInit()
        {
            // The flag makes repeated calls harmless, so init never runs twice.
            if(isFirstInit)
            {
                //init once
                myTransform = transform;
                myGameObject = gameObject;
                isFirstInit = false;
                init();
            }
        }

        /// <summary>
        /// 如果節點個數為奇數
        /// </summary>
        public void SetOddNumber(bool isOddNum)
        {
            _IsOddNum = isOddNum;
        }

        /// <summary>
        /// This is the local position, not the world position. Before FirstInit it is Vector3.zero,
        /// which cannot be told apart from a bar actually placed at the origin.
        /// </summary>
        public Vector3 DefaultPosition
        {
            get
            {
                if (myTransform)
                {
                    return myTransform.localPosition;
                }
                return Vector3.zero;
            }
        }
		
	}
}
