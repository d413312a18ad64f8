/*
 * Drives the licence key dialog through its controls. It checks that malformed keys keep the
 * register button disabled, that a registered trial key passes a later dialog's check, and that an
 * editor multi-channel key accepts an extra viewer key. Find locates a control by name anywhere in
 * the form. Register types a key and clicks the matching button while a timer from
 * Modal.CloseMessageBox is in scope.
 */
using System.Linq;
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

		/// <summary>Types a key into a box of a shown dialog and presses the button beside it, closing the message that follows.</summary>
		private static void Register(CheckLicenseKey dialog, string box, string button, string key)
		{
			Find<TextBox>(dialog, box).Text = key;
			Button register = Find<Button>(dialog, button);
			Assert.True(register.Enabled);
			// The using block keeps the timer only for the duration of the click and disposes it
			// as soon as the click returns.
			using (Timer closer = Modal.CloseMessageBox())
			{
				register.PerformClick();
			}
		}

		[Fact]
		public void MistypedKeyLeavesRegisterDisabled()
		{
			using (new CleanLicence())
			using (CheckLicenseKey dialog = new CheckLicenseKey(LicenseKey.NextScreenApp.Viewer, false))
			{
				Assert.False(dialog.DoCheck());
				Assert.NotNull(dialog.Icon);
				TextBox box = Find<TextBox>(dialog, "textBox_key");
				Button register = Find<Button>(dialog, "button_RgistKey");
				// A truncated key and a full-length key with an altered last group both leave
				// Register disabled.
				box.Text = "NSVTR-39U40";
				Assert.False(register.Enabled);
				box.Text = "NSVTR-39U40-39U40-39U40-3XXXX";
				Assert.False(register.Enabled);
			}
		}

		[Fact]
		public void RegisteredViewerTrialKeyPassesNextCheck()
		{
			using (new CleanLicence())
			{
				using (CheckLicenseKey dialog = new CheckLicenseKey(LicenseKey.NextScreenApp.Viewer, false))
				{
					Assert.False(dialog.DoCheck());
					dialog.Show();
					Register(dialog, "textBox_key", "button_RgistKey", "NSVTR-39U40-39U40-39U40-39U40");
					Assert.True(dialog.Auth);
					Assert.True(dialog.IsTraial);
				}

				// The second dialog, built with true, must pass DoCheck using only what the first
				// dialog stored.
				using (Timer closer = Modal.Close(form => form is CheckLicenseKey))
				using (CheckLicenseKey next = new CheckLicenseKey(LicenseKey.NextScreenApp.Viewer, true))
				{
					Assert.True(next.DoCheck());
					Assert.True(closer.Enabled, "the dialog was shown");
				}
			}
		}

		[Fact]
		public void EditorMultiChannelTrialAddsViewerKey()
		{
			using (new CleanLicence())
			using (CheckLicenseKey dialog = new CheckLicenseKey(LicenseKey.NextScreenApp.Editor, false))
			{
				Assert.False(dialog.DoCheck());
				dialog.Show();
				Register(dialog, "textBox_key", "button_RgistKey", "NSETR-47U7F-47U7F-47U7F-47U7F");
				Assert.Equal(NextScreenDefine.Grades.MultiChannel, dialog.Grade);

				Register(dialog, "textBox_AddViewerKey", "button_AddViewerKey", "NSVTR-39U41-39U41-39U41-39U41");
				ListBox stored = Find<ListBox>(dialog, "listBox_StoredViewerKeys");
				// The list shows the added viewer key masked in the form GetMaskKey produces, and
				// ExKeyAmount counts the added key alone.
				Assert.Equal(new object[] { "NSVTR-*****-*****-*****-39U41" }, stored.Items.Cast<object>().ToArray());
				Assert.Equal(1, dialog.ExKeyAmount);

				// Reading the key file back with a fresh LicenseKey finds two keys, the editor key
				// and the added viewer key.
				LicenseKey saved = new LicenseKey(LicenseKey.NextScreenApp.Editor);
				Assert.True(saved.GetUserKey());
				Assert.Equal(2, saved.KeyAmount);
			}
		}
	}
}
