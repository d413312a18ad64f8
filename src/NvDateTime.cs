/*
 * Converts between DateTime values and "yyyy-MM-dd" text, and gives the current time of day in
 * minutes since midnight.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Ralvanex.Utilites;

namespace Ralvanex.NextScreen
{
	public class NvDateTime
	{
		public NvDateTime()
		{
		}

		public static int GetTimeLongMinNow()
		{
			// The 24-hour time is split at the colon: 13:45 gives 13 * 60 + 45 = 825.
			string nowTime = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:HH:mm}", DateTime.Now);
			string[] items = nowTime.Split(':');
			int hour = int.Parse(items[0]);
			int min = int.Parse(items[1]);
			return hour * 60 + min;
		}

		//日時型をデータベースの DATE 型に格納できる文字に変換する。
		public static string ConvertDateTimeToDateType(DateTime dateTime)
		{
			string result = dateTime.ToString("u");
			// The universal format begins with "yyyy-MM-dd", and removing everything from index 10
			// keeps only that date part.
			result = result.Remove(10, result.Length - 10);
			return result;
		}

		//DATE 型を日時型に変換する。
		public static DateTime ConvertDateTypeToDateTime(string dateType)
		{
			DateTime result = new DateTime();
			// Text with no date pattern, or parts that fail to parse or form a valid date, returns
			// the default DateTime (year 1).
			Regex reg = new Regex("\\d\\d\\d\\d-\\d\\d-\\d\\d", RegexOptions.IgnoreCase);
			Match mat = reg.Match(dateType);
			if (mat.Success == true)
			{
				string[] items = mat.Value.Split('-');
				try
				{
					int year = int.Parse(items[0]);
					int month = int.Parse(items[1]);
					int day = int.Parse(items[2]);
					result = new DateTime(year, month ,day);
				}
				catch
				{
					return result;
				}
			}
			return result;
		}
	}//class;,
}//namespace;
