/*
 * A WinForms panel that stands for one screen object on the time line, carrying its id, name,
 * type, stacking order, selection state and the TimeLineObject entries that belong to it.
 * ShallowCopy builds a new panel with the same bounds, look and fields, and CompareTo checks the
 * same values field by field.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvanex.NextScreen.NextScreenAuthor {
    /// <summary>
    /// 時間線上の１つのスクリーンオブジェクトを表すクラスです。
    /// </summary>
    public class ScreenTimeLineObject :Panel{
        /// <summary>
        /// 画面上の１オブジェクトの持つ属性。
        /// </summary>
        public string screenID;
        /// <summary>
        /// Created empty in the constructor; ShallowCopy and CompareTo both walk it in list order.
        /// </summary>
        public List<TimeLineObject> tlo;
        public string screenName;
        public int z;
        public string screenType;
        public bool selected;
        public bool IsMouseEnter;
        public ScreenObject parentScreenObject;
        public ScreenTimeLineObject()
            : base() {
            tlo = new List<TimeLineObject>();
            this.selected = false;
        }
        /// <summary>
        /// 浅いコピーを作成する処理
        /// </summary>
        public ScreenTimeLineObject ShallowCopy() {
            ScreenTimeLineObject stlo = new ScreenTimeLineObject();
            stlo.Bounds = this.Bounds;
            stlo.BorderStyle = this.BorderStyle;
            stlo.BackColor = this.BackColor;
            stlo.screenID = screenID;
            stlo.screenName = screenName;
            stlo.screenType = screenType;
            stlo.z = z;
            stlo.selected = selected;
            // The parent is shared by reference with the copy, not duplicated.
            stlo.parentScreenObject = parentScreenObject;
            // The copy gets its own list, filled through each entry's own ShallowCopy.
            foreach (TimeLineObject f in tlo) {
                stlo.tlo.Add(f.ShallowCopy());
            }
            return stlo;
        }

        /// <summary>
        /// オブジェクトの値を判定する処理
        /// </summary>
        /// <param name="obj">比較オブジェクト</param>
        /// <returns>値が等しい場合はTrue。違う場合はFalse。</returns>
        public bool CompareTo(ScreenTimeLineObject obj) {
            // Only these fields and the entries are checked; bounds, colours, parentScreenObject
            // and IsMouseEnter are ignored, and obj must not be null.
            if (obj.screenID != screenID) {
                return false;
            }
            if (obj.screenName != screenName) {
                return false;
            }
            if (obj.screenType != screenType) {
                return false;
            }
            if (obj.z != z) {
                return false;
            }
            if (obj.selected != selected) {
                return false;
            }
            if (obj.tlo.Count != tlo.Count) {
                return false;
            }
            // Entries are compared pairwise by index, so the same entries in a different order do
            // not match.
            for (int i = 0; i < obj.tlo.Count; i++) {
                if (!obj.tlo[i].CompareTo(tlo[i])) {
                    return false;
                }
            }
            /* ドラッグフラグは考慮しない */
            return true;
        }
    }
}
