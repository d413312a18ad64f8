using System.Collections;
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class ScheduleTests
	{
		[Fact]
		public void ChannelSnapshotReplacesScheduleSnapshot()
		{
			ScheduleInfo schedule = new ScheduleInfo();
			schedule.StartHour = 9;
			UndoInfo undo = new UndoInfo();
			Assert.True(undo.SetObject(UndoInfo.ObjectTypes.ScheduleInfo, new ArrayList { schedule }));

			ChannelInfo channel = new ChannelInfo();
			Assert.True(undo.SetObject(UndoInfo.ObjectTypes.ChannelInfo, channel));
			Assert.Equal(UndoInfo.ObjectTypes.ChannelInfo, undo.Type);
			Assert.Same(channel, undo.PreservedObject);
		}
	}
}
