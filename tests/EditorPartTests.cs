/*
 * Exercises editor-side model objects and controls. Timeline clips and screen timelines are copied
 * and compared, and a clip is turned into a content object. A selection rectangle reports which of
 * its eight handles a point hits, a selectable panel recolours itself, and a content base copies
 * its parameters. Clip builds one populated clip, and the copy and conversion checks read back
 * every field it sets.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class EditorPartTests
	{
		/// <summary>
		/// Fills the fields that the copy and conversion checks read back, including a one-entry
		/// parameter list whose identity is checked separately from its contents.
		/// </summary>
		private static TimeLineObject Clip()
		{
			TimeLineObject clip = new TimeLineObject();
			clip.screenID = "1";
			clip.fileName = "movie\\a.wmv";
			clip.mediaType = "movie";
			clip.transInType = "fade";
			clip.transInTime = 1.5;
			clip.showTime = 12;
			clip.playingDirection = Direction.Directions.LeftToRight;
			clip.parameters = new MediaParameters { new Parameter("loop", "1") };
			return clip;
		}

		[Fact]
		public void TimeLineCopyBecomesContent()
		{
			TimeLineObject clip = Clip();
			TimeLineObject copy = clip.ShallowCopy();
			Assert.True(copy.CompareTo(clip));
			// The copy must own a separate parameter list, so editing the copy's parameters cannot
			// reach the original's.
			Assert.NotSame(clip.parameters, copy.parameters);
			copy.showTime = 3;
			Assert.False(copy.CompareTo(clip));
			copy.toggleFlag();
			Assert.True(copy.selected);

			// The content object takes the clip's fileName as its uri and carries the timing,
			// direction and parameters across, again with a parameter list of its own.
			ContentObject content = clip.GetContentObject();
			Assert.Equal("movie\\a.wmv", content.uri);
			Assert.Equal(1.5, content.transInTime);
			Assert.Equal(12, content.showTime);
			Assert.Equal(Direction.Directions.LeftToRight, content.playingDirection);
			Assert.True(content.parameters.IsMatch(clip.parameters));
			Assert.NotSame(clip.parameters, content.parameters);
		}

		[Fact]
		public void ScreenTimeLineCopyComparesItsClips()
		{
			ScreenTimeLineObject screen = new ScreenTimeLineObject();
			screen.screenID = "1";
			screen.tlo.Add(Clip());
			ScreenTimeLineObject copy = screen.ShallowCopy();
			Assert.True(copy.CompareTo(screen));
			// Changing a field inside a contained clip must make the comparison fail. So CompareTo
			// looks through the clip list, and the copy holds clip objects of its own; a shared
			// clip would change on both sides and still compare equal.
			copy.tlo[0].fileName = "other.wmv";
			Assert.False(copy.CompareTo(screen));
		}

		[Fact]
		public void HandlesAreFoundAroundTheRectangle()
		{
			SelectedRect rect = new SelectedRect();
			// The rectangle spans x 10 to 110 and y 20 to 70, so its edge midpoints lie at x 60
			// and y 45.
			rect.Rect = new Rectangle(10, 20, 100, 50);
			// Handles run clockwise from the top-left corner: 0 at (10,20), 2 at the top-right
			// (110,20), 4 at the bottom-right and 6 at the bottom-left. The odd indices sit on the
			// edge midpoints between them.
			Point[] handles = { new Point(10, 20), new Point(60, 20), new Point(110, 20), new Point(110, 45),
				new Point(110, 70), new Point(60, 70), new Point(10, 70), new Point(10, 45) };
			for (int i = 0; i < handles.Length; i++)
			{
				Assert.Equal(i, rect.InHandle(handles[i].X, handles[i].Y));
				Assert.Equal(i, rect.CurrentHandle);
			}
			// The centre (60,45) lies on no handle, so it gives -1, and CurrentHandle is reset to
			// -1 as well.
			Assert.Equal(-1, rect.InHandle(60, 45));
			Assert.Equal(-1, rect.CurrentHandle);
		}

		[Fact]
		public void SelectingPanelSwitchesColours()
		{
			using (SelectablePanel panel = new SelectablePanel())
			{
				panel.NormalColor = Color.Gray;
				panel.SelectedColor = Color.Navy;
				// The inner panel and label are looked up by control name, and the search includes
				// nested children.
				Panel inner = (Panel)panel.Controls.Find("panel", true)[0];
				Label label = (Label)panel.Controls.Find("label", true)[0];
				Assert.Equal(Color.Gray, inner.BackColor);

				// Selecting switches the inner panel to SelectedColor and the label text to white;
				// deselecting restores NormalColor and black text.
				panel.Selected = true;
				Assert.Equal(Color.Navy, inner.BackColor);
				Assert.Equal(Color.White, label.ForeColor);
				panel.Selected = false;
				Assert.False(panel.Selected);
				Assert.Equal(Color.Gray, inner.BackColor);
				Assert.Equal(Color.Black, label.ForeColor);
			}
		}

		[Fact]
		public void BaseCopyHasItsOwnParameters()
		{
			ContentObjectBase content = new ContentObjectBase();
			content.uri = "image\\b.jpg";
			content.parameters = new MediaParameters { new Parameter("fit", "zoom") };
			// The copy must get its own parameter list with its own entries, so setting the copy's
			// first value to none leaves the original's zoom untouched.
			ContentObjectBase copy = content.CopyBaseObject();
			Assert.Equal("image\\b.jpg", copy.uri);
			Assert.NotSame(content.parameters, copy.parameters);
			copy.parameters[0].Value = "none";
			Assert.Equal("zoom", content.parameters[0].Value);
			// With no parameters set, the copy keeps parameters null rather than creating an empty
			// list.
			Assert.Null(new ContentObjectBase().CopyBaseObject().parameters);
		}
	}
}
