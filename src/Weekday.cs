/*
 * Converts weekday names between short three-letter forms, long forms, the Days enum, DayOfWeek
 * numbering and Japanese characters. All name comparisons ignore case, and every lookup returns an
 * empty string or Days.Unknown for input it does not recognise.
 */
using System;
using System.Windows.Forms;

namespace Ralvanex.NextScreen
{
    public class Weekday
    {
        /// <summary>
        /// Name pairs used in both directions; the long forms are the exact spellings that
        /// ConvertLongNameToShortName and GetDay accept.
        /// </summary>
        private const string mon = "Mon";
        private const string monday = "Monday";
        private const string tue = "Tue";
        private const string tuesday = "Tuesday";
        private const string wed = "Wed";
        private const string wednesday = "Wednesday";
        private const string thu = "Thu";
        private const string thursday = "Thursday";
        private const string fri = "Fri";
        private const string friday = "Friday";
        private const string sat = "Sat";
        private const string saturday = "Saturday";
        private const string sun = "Sun";
        private const string sunday = "Sunday";
        private const string unknown = "";

        /// <summary>
        /// Numbered from 1 with Monday first; GetJapaneseNameShort relies on values 1 to 7 indexing
        /// its character string in this order.
        /// </summary>
        public enum Days : int
        {
            Monday = 1,
            Tuesday = 2,
            Wedensday = 3,
            Thursday = 4,
            Friday = 5,
            Saturday = 6,
            Sunday = 7,
            Unknown = 8,
        }

        /// <summary>
        /// Unknown, or any value without a case, yields an empty string.
        /// </summary>
        public static string GetShortName(Days day)
        {
            String str = String.Empty;

            switch (day)
            {
                case Days.Monday:
                    str = mon;
                    break;

                case Days.Tuesday:
                    str = tue;
                    break;

                case Days.Wedensday:
                    str = wed;
                    break;

                case Days.Thursday:
                    str = thu;
                    break;

                case Days.Friday:
                    str = fri;
                    break;

                case Days.Saturday:
                    str = sat;
                    break;

                case Days.Sunday:
                    str = sun;
                    break;
            }

            return str;
        }

        public static string GetLongName(Days day)
        {
            String str = String.Empty;

            switch (day)
            {
                case Days.Monday:
                    str = monday;
                    break;

                case Days.Tuesday:
                    str = tuesday;
                    break;

                case Days.Wedensday:
                    str = wednesday;
                    break;

                case Days.Thursday:
                    str = thursday;
                    break;

                case Days.Friday:
                    str = friday;
                    break;

                case Days.Saturday:
                    str = saturday;
                    break;

                case Days.Sunday:
                    str = sunday;
                    break;
            }

            return str;
        }

        /// <summary>
        /// Only complete long names match, ignoring case; "Mon" or "Mond" gives an empty string.
        /// </summary>
        public static string ConvertLongNameToShortName(string name)
        {
            string str = String.Empty;

            if (String.Compare(name, monday, true) == 0)
            {
                str = mon;
            }
            else if (String.Compare(name, tuesday, true) == 0)
            {
                str = tue;
            }
            else if (String.Compare(name, wednesday, true) == 0)
            {
                str = wed;
            }
            else if (String.Compare(name, thursday, true) == 0)
            {
                str = thu;
            }
            else if (String.Compare(name, friday, true) == 0)
            {
                str = fri;
            }
            else if (String.Compare(name, saturday, true) == 0)
            {
                str = sat;
            }
            else if (String.Compare(name, sunday, true) == 0)
            {
                str = sun;
            }

            return str;
        }

        /// <summary>
        /// Reverse direction: "fri" gives "Friday", while anything else, including long names,
        /// gives an empty string.
        /// </summary>
        public static string ConvertShotNameToLongName(string name)
        {
            string str = String.Empty;

            if (String.Compare(name, mon, true) == 0)
            {
                str = monday;
            }
            else if (String.Compare(name, tue, true) == 0)
            {
                str = tuesday;
            }
            else if (String.Compare(name, wed, true) == 0)
            {
                str = wednesday;
            }
            else if( String.Compare(name, thu, true) == 0 )
            {
                str = thursday;
            }
            else if( String.Compare(name, fri, true) == 0 )
            {
                str = friday;
            }
            else if( String.Compare(name, sat, true) == 0 )
            {
                str = saturday;
            }
            else if( String.Compare(name, sun, true) == 0 )
            {
                str = sunday;
            }

            return str;
        }

        /// <summary>
        /// Names longer than three characters are first reduced to the short form. So "MONDAY" and
        /// "mon" both give Monday, while "Mond" becomes empty and then Unknown. A null name throws
        /// at the Length check.
        /// </summary>
        public static Days GetDay(string name)
        {
            Days day = Days.Unknown;

            if (name.Length > 3)
            {
                name = ConvertLongNameToShortName(name);
            }

            if (String.Compare(name, mon, true) == 0)
            {
                day = Days.Monday;
            }
            else if (String.Compare(name, tue, true) == 0)
            {
                day = Days.Tuesday;
            }
            else if (String.Compare(name, wed, true) == 0)
            {
                day = Days.Wedensday;
            }
            else if (String.Compare(name, thu, true) == 0)
            {
                day = Days.Thursday;
            }
            else if( String.Compare(name, fri, true) == 0 )
            {
                day = Days.Friday;
            }
            else if( String.Compare(name, sat, true) == 0 )
            {
                day = Days.Saturday;
            }
            else if (String.Compare(name, sun, true) == 0)
            {
                day = Days.Sunday;
            }

            return day;
        }

        /// <summary>
        /// DayOfWeek counts Sunday as 0 and Monday to Saturday as 1 to 6, which already equal the
        /// Days values, so only Sunday changes: Sunday (7) gives 0 and Friday (5) gives 5. Unknown
        /// passes through as 8.
        /// </summary>
        public static int GetCSharpDayOfWeek(Days day)
        {
            return (int)(day == Days.Sunday ? 0 : day);
        }

        /// <summary>
        /// Inverse: 0 gives Sunday and every other number is cast unchanged, so 3 gives Wedensday
        /// and values outside 1 to 8 become undefined Days values.
        /// </summary>
        public static Days GetDayFromCSharpDayOfWeek(int dw)
        {
            if (dw == 0)
            {
                return Days.Sunday;
            }

            return (Days)dw;
        }

        public static string GetJapaneseNameShort(Days day)
        {
            // Only 1 to 7 are valid, so Unknown (8) and out-of-range casts return an empty string.
            if (day > Days.Sunday || day < Days.Monday)
            {
                return String.Empty;
            }

            string jpnChr = "月火水木金土日";
            // Takes the character at position day - 1, e.g. Wedensday (3) takes the third
            // character.
            return jpnChr.Substring((int)day - 1, 1);
        }

        /// <summary>
        /// Builds on the short form and appends a fixed suffix; an empty short name gives an empty
        /// result.
        /// </summary>
        public static string GetJapaneseNameLong(Days day)
        {
            string name = GetJapaneseNameShort(day);
            if( name == String.Empty )
            {
                return String.Empty;
            }

            name += "曜日";

            return name;
        }
    }
}
