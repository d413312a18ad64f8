/*
 * Covers channel and schedule data. It writes and reads the default channel file, turns schedule
 * times into minutes of the day, drops old dated schedules and sorts schedule types. It also maps
 * a cursor position to a time and takes undo snapshots. ChannelFile wraps schedule elements in a
 * minimal channel document, and TypesOf collects each nested schedule's dateType so their order
 * can be compared.
 */
using System;
using System.Collections;
using System.Drawing;
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class ScheduleTests
	{
		private static string ChannelFile(TempDir dir, string schedules)
		{
			return dir.File("channel0.xml", "<NextScreen><channel id='c0' name='main' index='2'>" + schedules + "</channel></NextScreen>");
		}

		[Fact]
		public void DefaultChannelFileReadsBack()
		{
			using (TempDir dir = new TempDir())
			{
				string file = System.IO.Path.Combine(dir.Path, "channel.xml");
				// The default file is written with the channel name and one default schedule that
				// has no time entries.
				Assert.True(Utilities.CreateDefaultChannelFile(file, false));
				ChannelInfo channel = new ChannelInfo();
				Assert.True(channel.GetFromXml(file));
				Assert.Equal("基本", channel.channelName);
				ChannelInfo schedule = (ChannelInfo)Assert.Single(channel.channel);
				Assert.Equal("default", ((ChannelInfo.Info)schedule.info).dateType);
				Assert.Empty(schedule.schedule);

				// With false, an existing file is left as it is even though it holds no channel,
				// so reading still fails; with true it is rewritten and reads again.
				System.IO.File.WriteAllText(file, "<NextScreen/>");
				Assert.True(Utilities.CreateDefaultChannelFile(file, false));
				Assert.False(new ChannelInfo().GetFromXml(file));
				Assert.True(Utilities.CreateDefaultChannelFile(file, true));
				Assert.True(new ChannelInfo().GetFromXml(file));
			}
		}

		[Fact]
		public void SchedulesGiveStartAndEndMinutes()
		{
			using (TempDir dir = new TempDir())
			{
				// Times become minutes since midnight: 9:30 is 9*60+30 = 570, 10:15 is 615 and
				// 23:59 is 1439.
				string file = ChannelFile(dir, "<schedule type='default' defaultstage='d.xml'><time stage='a.xml' start='9:30' end='10:15'/><time stage='b.xml' start='22:00' end='23:59'/></schedule>");
				ChannelInfo channel = new ChannelInfo();
				Assert.True(channel.GetFromXml(file));
				Assert.Equal("c0", channel.channelId);
				Assert.Equal(2, channel.Index);
				ChannelInfo schedule = (ChannelInfo)Assert.Single(channel.channel);
				Assert.Equal("d.xml", ((ChannelInfo.Info)schedule.info).defaultStage);
				Assert.Equal(2, schedule.schedule.Count);
				ScheduleInfo first = (ScheduleInfo)schedule.schedule[0];
				Assert.Equal("a.xml", first.StageName);
				Assert.Equal(570, first.StartLongMin);
				Assert.Equal(615, first.EndLongMin);
				Assert.Equal(1439, ((ScheduleInfo)schedule.schedule[1]).EndLongMin);

				// The editor's ScheduleInfo counts the end minute as inside the range, so 615 is
				// in and 569 is out.
				ScheduleInfo editor = new ScheduleInfo();
				Assert.True(editor.GetFromXml(file));
				Assert.True(editor.MoveToNext());
				Assert.True(editor.InTime(615));
				Assert.False(editor.InTime(569));

				NextScreenViewer.ScheduleInfo viewer = new NextScreenViewer.ScheduleInfo();
				// The empty second argument reads the default schedule, whose defaultstage becomes
				// DefaultStage. The viewer counts the end minute as outside, so 614 is in and 615
				// is out. Asking for Mon fails on this file.
				Assert.True(viewer.GetFromXml(file, ""));
				Assert.Equal("d.xml", viewer.DefaultStage);
				Assert.True(viewer.MoveToNext());
				Assert.True(viewer.InTime(614));
				Assert.False(viewer.InTime(615));
				Assert.True(viewer.MoveToNext());
				Assert.Equal("b.xml", viewer.StageName);
				// MoveToNext walks the time entries in file order and returns false after the
				// last.
				Assert.False(viewer.MoveToNext());
				Assert.False(viewer.GetFromXml(file, "Mon"));
			}
		}

		[Fact]
		public void OldDatedSchedulesAreDropped()
		{
			using (TempDir dir = new TempDir())
			{
				string today = DateTime.Now.ToString("yyyy-MM-dd");
				// The default, weekday and today's schedules are kept, while the dated schedule
				// eight days back is dropped during reading.
				string file = ChannelFile(dir,
					"<schedule type='default'/><schedule type='Mon'/>" +
					"<schedule type='" + DateTime.Now.AddDays(-8).ToString("yyyy-MM-dd") + "'/>" +
					"<schedule type='" + today + "'/>");
				ChannelInfo channel = new ChannelInfo();
				Assert.True(channel.GetFromXml(file));
				Assert.Equal(new string[] { "default", "Mon", today }, TypesOf(channel.channel));
			}
		}

		private static string[] TypesOf(ArrayList schedules)
		{
			string[] types = new string[schedules.Count];
			for (int i = 0; i < types.Length; i++)
			{
				types[i] = ((ChannelInfo.Info)((ChannelInfo)schedules[i]).info).dateType;
			}
			return types;
		}

		private static ChannelInfo Schedule(string type)
		{
			ChannelInfo schedule = new ChannelInfo();
			((ChannelInfo.Info)schedule.info).dateType = type;
			return schedule;
		}

		[Fact]
		public void SchedulesSortDefaultThenWeekdaysThenDates()
		{
			ArrayList schedules = new ArrayList { Schedule("2026-01-02"), Schedule("Sun"), Schedule("2025-12-31"), Schedule("DEFAULT"), Schedule("Mon") };
			// Sort uses the schedules' own comparison. The default comes first, matched without
			// regard to case, then weekday names (Mon before Sun), then dates oldest first.
			schedules.Sort();
			Assert.Equal(new string[] { "DEFAULT", "Mon", "Sun", "2025-12-31", "2026-01-02" }, TypesOf(schedules));
		}

		[Fact]
		public void CursorTimeIsClampedToTheDay()
		{
			ScheduleTime time = new ScheduleTime();
			// Y is measured from the origin's Y at one pixel per minute. So Y 5 against origin 10
			// clamps to 0, 10+570 gives 9:30, and 10+1800 clamps to 23:59.
			time.SetFromCursorPos(new Point(0, 5), new Point(0, 10));
			Assert.Equal(0, time.LongMin);
			time.SetFromCursorPos(new Point(0, 10 + 9 * 60 + 30), new Point(0, 10));
			Assert.Equal(9, time.Hour);
			Assert.Equal(30, time.Min);
			time.SetFromCursorPos(new Point(0, 10 + 30 * 60), new Point(0, 10));
			Assert.Equal(23, time.Hour);
			Assert.Equal(59, time.Min);
		}

		[Fact]
		public void ScheduleSnapshotHoldsCopies()
		{
			ScheduleInfo schedule = new ScheduleInfo();
			schedule.StartHour = 9;
			UndoInfo undo = new UndoInfo();
			// An empty list is refused and leaves the snapshot type as None.
			Assert.False(undo.SetObject(UndoInfo.ObjectTypes.ScheduleInfo, new ArrayList()));
			Assert.Equal(UndoInfo.ObjectTypes.None, undo.Type);

			Assert.True(undo.SetObject(UndoInfo.ObjectTypes.ScheduleInfo, new ArrayList { schedule }));
			// The snapshot holds a copy of each schedule, so the later change to 11 does not reach
			// it.
			schedule.StartHour = 11;
			ScheduleInfo kept = (ScheduleInfo)Assert.Single((ArrayList)undo.PreservedObject);
			Assert.NotSame(schedule, kept);
			Assert.Equal(9, kept.StartHour);
		}

		[Fact]
		public void ChannelSnapshotReplacesScheduleSnapshot()
		{
			ScheduleInfo schedule = new ScheduleInfo();
			schedule.StartHour = 9;
			UndoInfo undo = new UndoInfo();
			Assert.True(undo.SetObject(UndoInfo.ObjectTypes.ScheduleInfo, new ArrayList { schedule }));

			ChannelInfo channel = new ChannelInfo();
			// A later channel snapshot replaces the schedule snapshot, and the channel object
			// itself is kept, not a copy.
			Assert.True(undo.SetObject(UndoInfo.ObjectTypes.ChannelInfo, channel));
			Assert.Equal(UndoInfo.ObjectTypes.ChannelInfo, undo.Type);
			Assert.Same(channel, undo.PreservedObject);
		}
	}
}
