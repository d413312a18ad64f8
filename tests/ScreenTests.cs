/*
 * Checks that an NsScreen with position correction on moves back to where it was shown after its
 * Location is changed. DoEvents lets the form handle the show and the move before the positions
 * are compared.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvanex.NextScreen.NextScreenViewer;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class ScreenTests
	{
		[Fact]
		public void CorrectedScreenUndoesMove()
		{
			using (NsScreen screen = new NsScreen())
			{
				Assert.NotNull(screen.Icon);
				screen.IsCorrectWindowPosition = true;
				screen.SetScreenPosition(10, 20);
				screen.Show();
				Application.DoEvents();
				Point shown = screen.Location;
				screen.Location = new Point(shown.X + 50, shown.Y + 40);
				Application.DoEvents();
				Assert.Equal(shown, screen.Location);
			}
		}
	}
}
