/*
 * Holds only the Grades enumeration, whose members carry explicit values from 0 (Ultimate) to 7
 * (Demo), and an empty constructor.
 */
namespace Ralvanex.NextScreen {
    /// <summary>
    /// 次世代スクリーンの定義クラスです。
    /// </summary>
    public class NextScreenDefine {
        public NextScreenDefine() {
        }
        /// <summary>
        /// 製品のグレード
        /// </summary>
        public enum Grades {
            Ultimate = 0,
            Professional = 1,
            MultiChannel = 2,
            Standard = 3,
            Basic = 4,
            Express = 5,
            Free = 6,
            Demo = 7
        }
    }
}
