/*
 * Tests LicenseKey's key checking, the trial term, the user key file, add-on keys and key masking,
 * using three fixed trial keys. The checks that touch stored state run inside a CleanLicence
 * scope. A key is checked once before a trial start date is stored and again after WriteToRegistry
 * has recorded one.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class LicenseKeyTests
	{
		const string ViewerTrial = "NSVTR-39U40-39U40-39U40-39U40";
		const string ViewerTrial2 = "NSVTR-39U41-39U41-39U41-39U41";
		const string EditorTrial = "NSETR-47U7F-47U7F-47U7F-47U7F";

		[Fact]
		public void ViewerTrialKeyIsAcceptedBeforeAndAfterTrialStarts()
		{
			using (new CleanLicence())
			{
				LicenseKey key = new LicenseKey(LicenseKey.NextScreenApp.Viewer);
				// With true, CheckKey accepts the viewer trial key before any start date is stored
				// and marks it as a trial.
				Assert.True(key.CheckKey(ViewerTrial, true));
				Assert.True(key.Trial);
				Assert.Equal(ViewerTrial, key.Key);

				Assert.True(key.WriteToRegistry());
				// ReadFromRegistry returns the stored start date as yyyy-MM-dd, which is today
				// right after writing.
				Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), key.ReadFromRegistry());
				// A fresh instance checked with false still accepts the key, because the start
				// date just written lies inside the trial term.
				Assert.True(new LicenseKey(LicenseKey.NextScreenApp.Viewer).CheckKey(ViewerTrial, false));
			}
		}

		[Fact]
		public void TrialTermIsThirtyDays()
		{
			LicenseKey key = new LicenseKey(LicenseKey.NextScreenApp.Viewer);
			// The term runs thirty days from the start date: a date 29 days back passes and one 31
			// days back fails.
			Assert.True(key.IsValidTerm(DateTime.Now.AddDays(-29).ToString("yyyy-MM-dd")));
			Assert.False(key.IsValidTerm(DateTime.Now.AddDays(-31).ToString("yyyy-MM-dd")));
			// An impossible date and a non-numeric year are both rejected by returning false.
			Assert.False(key.IsValidTerm("2026-13-40"));
			Assert.False(key.IsValidTerm("20x6-01-01"));
		}

		[Fact]
		public void UnknownKeyIsRefused()
		{
			using (new CleanLicence())
			{
				LicenseKey key = new LicenseKey(LicenseKey.NextScreenApp.Viewer);
				Assert.False(key.CheckKey("NSVTR-00000-00000-00000-00000", true));
				// A refused key sets ErrorMessage to the invalid-key text and leaves both Auth and
				// Trial false.
				Assert.Equal("このライセンスキーは正しくありません。", key.ErrorMessage);
				Assert.False(key.Auth);
				Assert.False(key.Trial);
			}
		}

		[Fact]
		public void KeyFileReadsBackWithMainKeyFirst()
		{
			using (new CleanLicence())
			{
				LicenseKey key = new LicenseKey(LicenseKey.NextScreenApp.Viewer);
				// GetUserKey fails while no key file has been written.
				Assert.False(key.GetUserKey());
				key.Keys = new List<string> { ViewerTrial2, ViewerTrial };
				// The main key is passed separately and comes back first when read, ahead of
				// ViewerTrial2, whatever its place in Keys.
				Assert.True(key.CreateUserKeyFile(ViewerTrial));

				LicenseKey read = new LicenseKey(LicenseKey.NextScreenApp.Viewer);
				Assert.True(read.GetUserKey());
				Assert.Equal(ViewerTrial, read.Key);
				Assert.Equal(new List<string> { ViewerTrial, ViewerTrial2 }, read.Keys);
			}
		}

		[Fact]
		public void AddOnKeysAreCheckedAddedAndRemoved()
		{
			LicenseKey key = new LicenseKey(LicenseKey.NextScreenApp.Editor);
			// AuthTrialKey only authenticates the key; the key is added to Keys by hand so that
			// later calls see a main key.
			Assert.True(key.AuthTrialKey(EditorTrial));
			key.Keys.Add(EditorTrial);

			// An editor key offered as a viewer add-on is refused with the invalid-key message.
			Assert.False(key.CheckAddKey(EditorTrial, LicenseKey.NextScreenApp.Viewer, true));
			Assert.Equal("このライセンスキーは正しくありません。", key.ErrorMessage);
			Assert.True(key.CheckAddKey(ViewerTrial, LicenseKey.NextScreenApp.Viewer, true));
			// With true, the previous call already stored ViewerTrial in Keys, so a second attempt
			// is refused with the already-registered message.
			Assert.False(key.CheckAddKey(ViewerTrial, LicenseKey.NextScreenApp.Viewer, true));
			Assert.Equal("このライセンスキーは登録済です。", key.ErrorMessage);
			// With false the key is checked but not stored, so it is added to Keys by hand below.
			// KeyAmount is 2 at this point, counting EditorTrial and ViewerTrial.
			Assert.True(key.CheckAddKey(ViewerTrial2, LicenseKey.NextScreenApp.Viewer, false));
			Assert.Equal(2, key.KeyAmount);
			key.Keys.Add(ViewerTrial2);

			// Indexes count only added keys, after the main key. With two added keys, 2 is out of
			// range, and 0 removes ViewerTrial. Then 0 removes ViewerTrial2, and a third removal
			// fails.
			Assert.False(key.RemoveAddedKey(2));
			Assert.True(key.RemoveAddedKey(0));
			Assert.Equal(new List<string> { EditorTrial, ViewerTrial2 }, key.Keys);
			Assert.True(key.RemoveAddedKey(0));
			Assert.False(key.RemoveAddedKey(0));
			Assert.Equal(new List<string> { EditorTrial }, key.Keys);
		}

		[Fact]
		public void MaskKeepsFirstAndFifthGroups()
		{
			// Groups two to four become asterisks, and a key without five groups, or null, gives
			// an empty string.
			Assert.Equal("NSVTR-*****-*****-*****-39U40", LicenseKey.GetMaskKey(ViewerTrial));
			Assert.Equal("", LicenseKey.GetMaskKey("NSVTR-39U40-39U40"));
			Assert.Equal("", LicenseKey.GetMaskKey(null));
		}
	}
}
