/*
 * Checks that the viewer's and the editor's start-up checks both return false from DoCheck(false)
 * and leave all three component flags false.
 */
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class StartUpCheckTests
	{
		[Fact]
		public void ViewerCheckFailsWithoutComponents()
		{
			NextScreenViewer.StartUpCheck check = new NextScreenViewer.StartUpCheck();
			Assert.False(check.DoCheck(false));
			Assert.False(check.Flash);
			Assert.False(check.WindowsMediaPlayer);
			Assert.False(check.InternetExplorer);
		}

		[Fact]
		public void EditorCheckFailsWithoutComponents()
		{
			NextScreenAuthor.StartUpCheck check = new NextScreenAuthor.StartUpCheck();
			Assert.False(check.DoCheck(false));
			Assert.False(check.Flash);
			Assert.False(check.WindowsMediaPlayer);
			Assert.False(check.InternetExplorer);
		}
	}
}
