/*
 * Checks NsLog writing, daily rotation and pruning of old lines, each run inside a TempDir. Every
 * Write appends one line that starts with the date and ends with a label for the log type and the
 * message. The constructor's number limits both the highest rotated generation kept and the age of
 * lines that survive DeleteOldLog.
 */
using System;
using System.IO;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class LogTests
	{
		[Fact]
		public void EachWriteAddsADatedLine()
		{
			using (TempDir dir = new TempDir())
			{
				string file = Path.Combine(dir.Path, "logs", NsLog.DefaultLogFileName);
				NsLog log = new NsLog(file, 3);
				log.Write(NsLog.Types.Error, "first");
				log.Write(NsLog.Types.Warring, "second");
				string[] lines = File.ReadAllLines(file);
				Assert.Equal(2, lines.Length);
				// Each line starts with the date and a space and ends with the type label, a
				// colon, a space and the message.
				Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd "), lines[0]);
				Assert.EndsWith(" エラー: first", lines[0]);
				Assert.EndsWith(" 警告: second", lines[1]);

				// A bare file name is a file in the current folder.
				string current = Environment.CurrentDirectory;
				try
				{
					// The current folder is switched so a bare file name lands in the temporary
					// folder, and the finally block restores it.
					Environment.CurrentDirectory = dir.Path;
					new NsLog(NsLog.DefaultLogFileName, 3).Write(NsLog.Types.Information, "here");
					Assert.EndsWith(" 情報: here", File.ReadAllText(Path.Combine(dir.Path, NsLog.DefaultLogFileName)).Trim());
				}
				finally
				{
					Environment.CurrentDirectory = current;
				}
			}
		}

		[Fact]
		public void LogOfEarlierDayIsRotated()
		{
			using (TempDir dir = new TempDir())
			{
				string file = Path.Combine(dir.Path, "app.log");
				// Rotated files carry a three-digit generation number, for example app_001.log for
				// generation 1.
				string Generation(int n) { return Path.Combine(dir.Path, string.Format("app_{0:000}.log", n)); }
				// Written newest last, so the folder does not list them in name order.
				File.WriteAllText(Generation(2), "gen2");
				File.WriteAllText(Generation(1), "gen1");
				File.WriteAllText(Generation(0), "gen0");
				File.WriteAllText(file, "yesterday\n");
				// Backdating the log's write time by a day makes the next Write treat it as an
				// earlier day's log.
				File.SetLastWriteTime(file, DateTime.Now.AddDays(-1));

				// With a limit of 2, each generation moves up one and the old generation 2 is
				// dropped rather than becoming generation 3. The backdated log becomes generation
				// 0.
				NsLog log = new NsLog(file, 2);
				log.Write(NsLog.Types.Information, "today");
				Assert.EndsWith(" 情報: today", File.ReadAllText(file).Trim());
				Assert.Equal("yesterday\n", File.ReadAllText(Generation(0)));
				Assert.Equal("gen0", File.ReadAllText(Generation(1)));
				Assert.Equal("gen1", File.ReadAllText(Generation(2)));
				Assert.False(File.Exists(Generation(3)));

				// A second Write on the same day appends to the file instead of rotating again.
				log.Write(NsLog.Types.Notice, "again");
				Assert.Equal(2, File.ReadAllLines(file).Length);
			}
		}

		[Fact]
		public void OldLinesAreDeleted()
		{
			using (TempDir dir = new TempDir())
			{
				string file = dir.File("app.log",
					DateTime.Now.AddDays(-5).ToString("yyyy-MM-dd") + " 00:00:00 情報: old\n" +
					DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00 情報: recent\n" +
					"no date\n");
				NsLog log = new NsLog(file, 3);
				// A line older than the three-day limit is removed, and so is a line with no
				// leading date, leaving only the recent line.
				Assert.True(log.DeleteOldLog());
				string[] lines = File.ReadAllLines(file);
				Assert.EndsWith("recent", Assert.Single(lines));
			}
		}
	}
}
