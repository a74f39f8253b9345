/*
 * Item subclass that adds one hair color byte, which the copy constructor copies along with the
 * base fields set by SetThis, and that reports its type as BeautyItem.
 */
using UnityEngine;

namespace ItemData {
    public class BeautyItem : Item {
        private byte hairColor;

        public BeautyItem() {
            this.HairColor = 0;
        }

        public BeautyItem(BeautyItem item) {
            SetThis(item);

            this.hairColor = item.hairColor;
        }

        public byte HairColor {
            get {
                return this.hairColor;
            }
            set {
                this.hairColor = value;
            }
        }

        public override E_EntityType GetMyType() {
            return E_EntityType.BeautyItem;
        }
    }

}
