using System.Windows.Forms;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class LicenseDialogTests
	{
		private static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true)[0];
		}

		[Fact]
		public void MistypedKeyLeavesRegisterDisabled()
		{
			using (CheckLicenseKey dialog = new CheckLicenseKey(LicenseKey.NextScreenApp.Viewer, false))
			{
				Assert.False(dialog.DoCheck());
				Assert.NotNull(dialog.Icon);
				TextBox box = Find<TextBox>(dialog, "textBox_key");
				Button register = Find<Button>(dialog, "button_RgistKey");
				box.Text = "NSVTR-39U40";
				Assert.False(register.Enabled);
				box.Text = "NSVTR-39U40-39U40-39U40-3XXXX";
				Assert.False(register.Enabled);
			}
		}
	}
}
