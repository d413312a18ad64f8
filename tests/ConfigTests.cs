/*
 * Tests the editor and viewer configuration classes against files in a temporary folder. The two
 * Config round-trip cases create defaults, change a few values, save, read the file back with a
 * new instance and compare. The other cases check that an existing file survives Create(false),
 * how destinations are looked up and numbered, the parsing rules of the basic spec, add-on and
 * upload readers, and the folders that AppConfig and CheckDataDir create. StartupFile puts
 * Application.xml where the readers that take no path look for it.
 */
using System.IO;
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class ConfigTests
	{
		[Fact]
		public void EditorDefaultsSaveAndReadBack()
		{
			using (TempDir dir = new TempDir())
			{
				Config config = new Config(Path.Combine(dir.Path, "Application.xml"));
				config.ShowDialog = false;
				// Create(true) writes defaults that include one upload destination and one
				// channel, as the counts read back below show.
				Assert.True(config.Create(true));
				config.DataDir = dir.Path;
				// The cast yields the list's own entry, so these changes are what the saved file
				// carries and what IsMatch compares against.
				Config.UploadInfo upload = (Config.UploadInfo)config.Upload[0];
				upload.Port = 8080;
				upload.UseOldUpload = true;
				// A channel without destinations between two with one.
				config.Channel.Add(new Config.ChannelInfo { ChannelId = "1", ChannelName = "b", DestinationId = new System.Collections.ArrayList() });
				config.Channel.Add(new Config.ChannelInfo { ChannelId = "2", ChannelName = "c", DestinationId = new System.Collections.ArrayList { "0" } });
				Assert.True(config.SaveConfigFile());

				Config read = new Config(config.FileName);
				Assert.True(read.GetConfigAll());
				Assert.Equal(dir.Path, read.DataDir);
				Assert.True(read.AllInOne);
				// The default channel plus the two added ones, in file order; the channel with no
				// destinations reads back with an empty list.
				Assert.Equal(3, read.Channel.Count);
				Config.ChannelInfo channel = (Config.ChannelInfo)read.Channel[0];
				Assert.Equal("0", channel.ChannelId);
				Assert.Equal(new object[] { "0" }, channel.DestinationId.ToArray());
				Assert.Empty(((Config.ChannelInfo)read.Channel[1]).DestinationId);
				Assert.Equal("2", ((Config.ChannelInfo)read.Channel[2]).ChannelId);
				Assert.Equal(new object[] { "0" }, ((Config.ChannelInfo)read.Channel[2]).DestinationId.ToArray());
				Config.UploadInfo readUpload = (Config.UploadInfo)Assert.Single(read.Upload);
				Assert.True(Config.UploadInfo.IsMatch(upload, readUpload));
				Assert.True(read.BasicSpec.Calendar);
				Assert.Equal(7, read.BasicSpec.RemovingDuration);
				// These are the defaults written by Create: calendar on, 7 for RemovingDuration,
				// DefaultUploadWait, and EmgTelop off.
				Assert.Equal(Config.BasicSpecInfo.DefaultUploadWait, read.BasicSpec.UploadWait);
				Assert.False(read.AddOn.EmgTelop);
			}
		}

		[Fact]
		public void ExistingFileIsKeptUnlessForced()
		{
			using (TempDir dir = new TempDir())
			{
				string file = dir.File("Application.xml", "<NextScreen/>");
				Config config = new Config(file);
				config.ShowDialog = false;
				// Create(false) reports success yet leaves the existing file as it was, and
				// GetConfigData then fails on a file holding only the root element.
				Assert.True(config.Create(false));
				Assert.Equal("<NextScreen/>", File.ReadAllText(file));
				Assert.False(config.GetConfigData());
			}
		}

		[Fact]
		public void DestinationLookUps()
		{
			Config config = new Config("unused.xml");
			// With no uploads, the next id is empty and lookups return an entry matching Empty.
			Assert.Equal("", config.GetNewIdOfUploadInfo());
			Assert.True(Config.UploadInfo.IsMatch(Config.UploadInfo.Empty, config.GetUploadInfoById("0")));
			config.SetDefaultValue();
			Config.UploadInfo second = Config.UploadInfo.Empty;
			second.DestinationId = "2";
			second.DestinationName = "second";
			config.Upload.Add(second);

			// Lookups return the list's own instance, not a copy.
			Assert.Same(second, config.GetUploadInfoById("2"));
			Assert.Same(second, config.GetUploadInfoByName("second"));
			Assert.Equal(1, config.GetIndexOfUploadInfoByName("second"));
			Assert.Equal(-1, config.GetIndexOfUploadInfoById("9"));
			Assert.True(Config.UploadInfo.IsMatch(Config.UploadInfo.Empty, config.GetUploadInfoByName("none")));
			// With the default entry and id 2 present, the next id reported is 1.
			Assert.Equal("1", config.GetNewIdOfUploadInfo());
		}

		[Fact]
		public void ViewerDefaultsSaveAndReadBack()
		{
			using (TempDir dir = new TempDir())
			{
				NextScreenViewer.Config config = new NextScreenViewer.Config(Path.Combine(dir.Path, "Application.xml"));
				config.ShowDialog = false;
				Assert.True(config.Create(true));
				config.UploadDir = Path.Combine(dir.Path, "up");
				NextScreenViewer.Config.AddOnInfo addOn = config.AddOn;
				addOn.Zanseki = true;
				addOn.ZansekiUri = "http://localhost/seats";
				config.AddOn = addOn;
				// Unboxing copies the viewer's entry, so these changes touch only the copy added
				// as a second destination; entry 0 keeps its default address.
				NextScreenViewer.Config.UploadInfo second = (NextScreenViewer.Config.UploadInfo)config.Upload[0];
				second.DestinationId = "1";
				second.Address = "Ralvanex02";
				config.Upload.Add(second);
				config.Channel.Add(new NextScreenViewer.Config.ChannelInfo { ChannelId = "1", ChannelName = "b", DestinationId = new System.Collections.ArrayList { "1" } });
				Assert.True(config.SaveConfigFile());

				NextScreenViewer.Config read = new NextScreenViewer.Config(config.FileName);
				Assert.True(read.GetConfigAll());
				// The port is never set here, so 11929 is the viewer default written by Create.
				Assert.Equal(11929, read.BasicSpec.Port);
				Assert.Equal(config.UploadDir, read.UploadDir);
				Assert.True(read.AddOn.Zanseki);
				Assert.Equal("http://localhost/seats", read.AddOn.ZansekiUri);
				Assert.False(read.AddOn.EmgTelop);
				Assert.Equal(2, read.Upload.Count);
				Assert.Equal("Ralvanex01", ((NextScreenViewer.Config.UploadInfo)read.Upload[0]).Address);
				Assert.Equal("Ralvanex02", ((NextScreenViewer.Config.UploadInfo)read.Upload[1]).Address);
				Assert.Equal(2, read.Channel.Count);
				Assert.Equal(new object[] { "1" }, ((NextScreenViewer.Config.ChannelInfo)read.Channel[1]).DestinationId.ToArray());
			}
		}

		[Fact]
		public void BasicSpecFlagNeedsExactTrue()
		{
			using (TempDir dir = new TempDir())
			{
				// A flag counts only when its text is exactly lower-case true, so "True" reads as
				// false; a missing file makes GetFromXml return false.
				string file = dir.File("Application.xml", "<NextScreen><basicspec><calendar>True</calendar><defaultscheduleusedfirst>true</defaultscheduleusedfirst></basicspec></NextScreen>");
				NextScreenBasicSpec spec = new NextScreenBasicSpec();
				Assert.True(spec.GetFromXml(file));
				Assert.False(spec.Calendar);
				Assert.True(spec.DefaultScheduleUsedFirst);
				Assert.False(new NextScreenBasicSpec().GetFromXml(Path.Combine(dir.Path, "missing.xml")));
			}
		}

		[Fact]
		public void AddOnsAreReadFromTheirPlaces()
		{
			using (TempDir dir = new TempDir())
			{
				// The editor reader looks inside an addon element, the viewer reader directly
				// under the root.
				AddOnInfo editor = new AddOnInfo(dir.File("editor.xml", "<NextScreen><addon><emgtelop>true</emgtelop><zanseki>false</zanseki></addon></NextScreen>"));
				Assert.True(editor.EmgTelop);
				Assert.False(editor.Zanseki);
				NextScreenViewer.AddOnInfo viewer = new NextScreenViewer.AddOnInfo(dir.File("viewer.xml", "<NextScreen><emgtelop>false</emgtelop><zanseki>true</zanseki></NextScreen>"));
				Assert.False(viewer.EmgTelop);
				Assert.True(viewer.Zanseki);
			}
		}

		[Fact]
		public void DestinationWithoutPasswordIsIncomplete()
		{
			using (new StartupFile("Application.xml",
				"<NextScreen><upload>" +
				"<destination name='full'><address>host</address><dir>d</dir><user>u</user><password>p</password><port>8080</port><useoldupload>TRUE</useoldupload></destination>" +
				"<destination name='part'><address>host</address><dir>d</dir><user>u</user></destination>" +
				"</upload></NextScreen>"))
			{
				UploadInfo upload = new UploadInfo();
				// MoveToNext returns true for a complete destination. For part, which lacks a
				// password among other elements, it returns false yet still moves onto it, and it
				// returns false again past the end. The port reads back as text, and TRUE is
				// accepted for the old-upload flag.
				Assert.True(upload.GetFromXml());
				Assert.True(upload.MoveToNext());
				Assert.Equal("full", upload.Name);
				Assert.Equal("8080", upload.Port);
				Assert.True(upload.UseOldUpload);
				Assert.False(upload.MoveToNext());
				Assert.Equal("part", upload.Name);
				Assert.False(upload.MoveToNext());
			}
		}

		[Fact]
		public void EditorFoldersAreCreatedUnderDataFolder()
		{
			using (TempDir dir = new TempDir())
			using (new StartupFile("Application.xml", "<NextScreen><data dir='" + dir.Path + "'/></NextScreen>"))
			{
				AppConfig config = new AppConfig();
				Assert.True(config.GetConfig());
				// GetConfig reads the data folder and creates the fixed set of subfolders under
				// it.
				Assert.Equal(dir.Path, config.dataDir);
				foreach (string sub in new string[] { "movie", "image", "flash", "telop", "web", "channel", "stage" })
				{
					Assert.True(Directory.Exists(Path.Combine(dir.Path, sub)), sub);
				}
			}
		}

		[Fact]
		public void ViewerFoldersAndUploadFoldersAreCreated()
		{
			using (TempDir dir = new TempDir())
			using (new StartupFile("Application.xml", "<NextScreen><data dir='" + dir.Path + "'/><port>9000</port></NextScreen>"))
			{
				NextScreenViewer.AppConfig config = new NextScreenViewer.AppConfig();
				Assert.True(config.GetConfig());
				Assert.Equal(9000, config.port);
				// The upload folder is the data folder joined with a backslash, with movie and
				// stage subfolders made under it.
				Assert.Equal(dir.Path + "\\upload", config.uploadDir);
				foreach (string sub in new string[] { "movie", "image", "flash", "telop", "web", "channel", "stage", "upload/movie", "upload/stage" })
				{
					Assert.True(Directory.Exists(Path.Combine(dir.Path, sub)), sub);
				}
			}
		}

		[Fact]
		public void CheckDataDirReportsAndCreatesFolders()
		{
			using (TempDir dir = new TempDir())
			{
				Config config = new Config("unused.xml");
				config.DataDir = Path.Combine(dir.Path, "data");
				// With false the check only reports the missing folder; with true it creates it,
				// including an emgtelop subfolder, after which a plain check passes.
				Assert.False(config.CheckDataDir(false));
				Assert.False(Directory.Exists(config.DataDir));
				Assert.True(config.CheckDataDir(true));
				Assert.True(Directory.Exists(Path.Combine(config.DataDir, "emgtelop")));
				Assert.True(config.CheckDataDir(false));
			}
		}
	}
}
