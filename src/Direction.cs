/*
 * Converts a screen-transition direction between three forms: the Directions enum, an English
 * token string used for parsing and output, and a Japanese display label. A Direction instance
 * holds the enum value and caches its Japanese label. Setting DirectionType refreshes that label,
 * and Name and ToString return it. The static GetDirection and GetString convert between tokens
 * and enum values, and both use Undefined as their fallback.
 */
namespace Ralvanex.NextScreen
{
    public class Direction
    {
        // 画面切り替え方向
        public enum Directions
        {
            /// <summary>
            /// Undefined is 0, so a default-initialized Directions value reads as undefined;
            /// GetDirection also returns it for null, empty or unrecognized text.
            /// </summary>
            Undefined = 0,          // 未定義
            None = 1,               // 切り替えなし
            RightToLeft = 2,        // 右から左
            BottomToTop = 3,        // 下から上
            LeftToRight = 4,        // 左から右
            TopToBottom = 5         // 上から下
        };

        /// <summary>
        /// The empty token pairs with Undefined: GetString returns it for Undefined or any unlisted
        /// enum value, and GetDirection maps an empty string back to Undefined.
        /// </summary>
        public const string undefined = "";
        public const string none = "None";
        public const string rightToLeft = "RightToLeft";
        public const string bottomToTop = "BottomToTop";
        public const string leftToRight = "LeftToRight";
        public const string topToBottom = "TopToBottom";

        private Directions _directionType;
        private string _name;

        public Directions DirectionType
        {
            get
            {
                return _directionType;
            }
            set
            {
                // Assigning the enum also rebuilds the cached Japanese label, keeping Name in step
                // with DirectionType.
                _directionType = value;
                _name = GetStringJP(_directionType);
            }
        }

        public string Name
        {
            get
            {
                // Null until DirectionType is assigned, because the parameterless constructor sets
                // nothing.
                return _name;
            }
        }

        // コンストラクタ
        public Direction()
        {
            // ここには何もしない
        }

        public Direction(Directions direction)
        {
            this.DirectionType = direction;
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Matching ignores case, so "righttoleft" gives RightToLeft; whitespace is not trimmed, so
        /// " None" falls through to Undefined.
        /// </summary>
        public static Directions GetDirection(string value)
        {
            if (string.IsNullOrEmpty(value) == true)
            {
                return Directions.Undefined;
            }
            else if (string.Compare(value, none, true) == 0)
            {
                return Directions.None;
            }
            else if (string.Compare(value, rightToLeft, true) == 0)
            {
                return Directions.RightToLeft;
            }
            else if (string.Compare(value, bottomToTop, true) == 0)
            {
                return Directions.BottomToTop;
            }
            else if (string.Compare(value, leftToRight, true) == 0)
            {
                return Directions.LeftToRight;
            }
            else if (string.Compare(value, topToBottom, true) == 0)
            {
                return Directions.TopToBottom;
            }
            else
            {
                return Directions.Undefined;
            }
        }

        public static string GetString(Directions direction)
        {
            switch (direction)
            {
                case Directions.None:
                    return none;
                case Directions.RightToLeft:
                    return rightToLeft;
                case Directions.BottomToTop:
                    return bottomToTop;
                case Directions.LeftToRight:
                    return leftToRight;
                case Directions.TopToBottom:
                    return topToBottom;
                default:
                    return undefined;
            }
        }

        /// <summary>
        /// Supplies the labels shown through Name and ToString; Undefined and any value outside the
        /// five named directions get the undefined label.
        /// </summary>
        public static string GetStringJP(Directions direction)
        {
            switch (direction)
            {
                case Directions.None:
                    return "なし";
                case Directions.RightToLeft:
                    return "右から左";
                case Directions.BottomToTop:
                    return "下から上";
                case Directions.LeftToRight:
                    return "左から右";
                case Directions.TopToBottom:
                    return "上から下";
                default:
                    return "未定義";
            }
        }
    }
}
