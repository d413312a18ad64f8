/*
 * Tests the small conversion helpers: weekday names in English and Japanese and their mapping to
 * DayOfWeek, direction names, date strings, parameter strings, the ordered MediaParameters list
 * and the font-based text length check. Each case drives the helpers with ordinary and bad input
 * and pins down what they return for the bad input, mostly an empty string, Unknown, Undefined or
 * a default DateTime.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class ConverterTests
	{
		[Fact]
		public void WeekdayConversions()
		{
			Assert.Equal("Wed", Weekday.GetShortName(Weekday.Days.Wedensday));
			Assert.Equal("Sunday", Weekday.GetLongName(Weekday.Days.Sunday));
			// Unknown has no name. Lookups by name ignore case and accept the long or the
			// three-letter form, but no other prefix such as Mond.
			Assert.Equal("", Weekday.GetShortName(Weekday.Days.Unknown));
			Assert.Equal("Fri", Weekday.ConvertLongNameToShortName("FRIDAY"));
			Assert.Equal("Thursday", Weekday.ConvertShotNameToLongName("thu"));
			Assert.Equal("", Weekday.ConvertShotNameToLongName("x"));
			Assert.Equal(Weekday.Days.Monday, Weekday.GetDay("MONDAY"));
			Assert.Equal(Weekday.Days.Saturday, Weekday.GetDay("sat"));
			Assert.Equal(Weekday.Days.Unknown, Weekday.GetDay("Mond"));
			// Days maps onto DayOfWeek numbering in both directions, with Sunday as 0.
			Assert.Equal(0, Weekday.GetCSharpDayOfWeek(Weekday.Days.Sunday));
			Assert.Equal((int)DayOfWeek.Friday, Weekday.GetCSharpDayOfWeek(Weekday.Days.Friday));
			Assert.Equal(Weekday.Days.Sunday, Weekday.GetDayFromCSharpDayOfWeek(0));
			Assert.Equal(Weekday.Days.Tuesday, Weekday.GetDayFromCSharpDayOfWeek(2));
			Assert.Equal("水", Weekday.GetJapaneseNameShort(Weekday.Days.Wedensday));
			Assert.Equal("日曜日", Weekday.GetJapaneseNameLong(Weekday.Days.Sunday));
			Assert.Equal("", Weekday.GetJapaneseNameLong(Weekday.Days.Unknown));
		}

		[Fact]
		public void DirectionConversions()
		{
			Assert.Equal(Direction.Directions.BottomToTop, Direction.GetDirection("bottomtotop"));
			Assert.Equal(Direction.Directions.Undefined, Direction.GetDirection("sideways"));
			Assert.Equal(Direction.Directions.Undefined, Direction.GetDirection(null));
			Assert.Equal("TopToBottom", Direction.GetString(Direction.Directions.TopToBottom));
			Assert.Equal("", Direction.GetString(Direction.Directions.Undefined));
			Assert.Equal("右から左", new Direction(Direction.Directions.RightToLeft).ToString());
			// An out-of-range value gets a fixed fallback string instead of throwing.
			Assert.Equal("未定義", Direction.GetStringJP((Direction.Directions)99));
		}

		[Fact]
		public void DateTypeConversions()
		{
			// Only the date part is kept, as yyyy-MM-dd; unparsable or out-of-range strings give
			// DateTime's default rather than an exception.
			Assert.Equal("2026-03-04", NvDateTime.ConvertDateTimeToDateType(new DateTime(2026, 3, 4, 22, 30, 0)));
			Assert.Equal(new DateTime(2026, 3, 4), NvDateTime.ConvertDateTypeToDateTime("2026-03-04"));
			Assert.Equal(new DateTime(), NvDateTime.ConvertDateTypeToDateTime("Mon"));
			Assert.Equal(new DateTime(), NvDateTime.ConvertDateTypeToDateTime("2026-13-04"));
			int now = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
			// Gives the time of day as minutes since midnight, e.g. 22:30 is 1350; one minute
			// either side allows for the clock ticking between the reads.
			Assert.InRange(NvDateTime.GetTimeLongMinNow(), now - 1, now + 1);
		}

		[Fact]
		public void ParameterStrings()
		{
			// Pairs split on semicolons and on the first colon, with whitespace trimmed and keys
			// matched regardless of case. Empty parts and parts without a colon are dropped, so
			// three pairs remain and start keeps 10:30.
			FdParams p = new FdParams(" Volume : 10 ;; mode:\tloop\r\n; broken ; start: 10:30");
			Assert.Equal(3, p.ParamPair.Count);
			Assert.Equal("10:30", p.getValue("start"));
			Assert.Equal("10", p.getValue("VOLUME"));
			Assert.Equal("loop", p.getValue("mode"));
			Assert.Equal("", p.getValue("broken"));
			Assert.Equal("", p.getValue(""));

			p.ParamPair = new Dictionary<string, string> { { "a", "1" }, { "b", "2" } };
			// Params renders each pair as key:value followed by a semicolon and a space.
			Assert.Equal("a:1; b:2; ", p.Params);
			Assert.Equal("", new FdParams().getValue("a"));
		}

		[Fact]
		public void MediaParameterList()
		{
			Parameter a = new Parameter("A", "1");
			Parameter b = new Parameter("B", "2");
			MediaParameters list = new MediaParameters { a, b };
			// Moves past either end are refused, and calling them anyway changes nothing.
			Assert.False(list.IsMovableToPrevious(a));
			Assert.False(list.IsMovableToNext(b));
			list.MoveToPrevious(a);
			list.MoveToNext(b);
			Assert.Same(a, list[0]);
			list.MoveToNext(a);
			Assert.Equal(new Parameter[] { b, a }, new List<Parameter>(list).ToArray());
			list.MoveToPrevious(a);
			Assert.Same(a, list[0]);
			// An out-of-range index yields null. Once IgnoreCase is off, the name b no longer
			// finds B.
			Assert.Null(list[5]);
			Assert.True(list.HasName("a"));
			Assert.Same(b, list.GetParameter("b"));
			list.IgnoreCase = false;
			Assert.Equal(-1, list.IndexOf("b"));

			MediaParameters copy = new MediaParameters();
			// CopyTo copies the entries and the IgnoreCase setting and refuses null. The copied
			// entries are separate objects: changing one leaves b alone.
			Assert.True(list.CopyTo(copy));
			Assert.False(list.CopyTo((MediaParameters)null));
			Assert.True(copy.IsMatch(list));
			Assert.False(copy.IgnoreCase);
			copy[1].Value = "changed";
			Assert.Equal("2", b.Value);
			Assert.False(copy.IsMatch(list));
			copy.RemoveAt(1);
			Assert.False(copy.IsMatch(list));
		}

		[Fact]
		public void TextTooLongForFont()
		{
			using (Font font = new Font(FontFamily.GenericSansSerif, 16000f, GraphicsUnit.Pixel))
			{
				long max;
				// At a 16000-pixel font only a few characters fit, reported through max; one
				// character more fails the check.
				Assert.True(Utilities.CheckTextMaxLength("a", font, out max));
				Assert.InRange(max, 1, 10);
				Assert.False(Utilities.CheckTextMaxLength(new string('a', (int)max + 1), font, out max));
			}
		}
	}
}
