/*
 * Tests ChannelConfig, which ties channel ids to upload destinations held in a Config.
 * ConfigWithDestinations builds an in-memory Config whose Upload list has one entry per id, named
 * "dest" plus the id, and Ids reduces a destination list to its ids for comparison. The cases
 * cover building a new list from the channel files in a folder, resolving destination ids through
 * the Config with a count limit, dropping channels absent from the given channel list, and writing
 * the list and reading it back.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ralvanex.NextScreen.NextScreenAuthor;
using Xunit;

namespace Ralvanex.NextScreen.Tests
{
	public class ChannelConfigTests
	{
		private static Config ConfigWithDestinations(params string[] ids)
		{
			// Only the Upload list set below is used by these tests.
			Config config = new Config("unused.xml");
			config.Upload = new ArrayList();
			foreach (string id in ids)
			{
				Config.UploadInfo upload = Config.UploadInfo.Empty;
				upload.DestinationId = id;
				upload.DestinationName = "dest" + id;
				config.Upload.Add(upload);
			}
			return config;
		}

		private static string[] Ids(List<Config.UploadInfo> destinations)
		{
			List<string> ids = new List<string>();
			foreach (Config.UploadInfo u in destinations) ids.Add(u.DestinationId);
			return ids.ToArray();
		}

		[Fact]
		public void NewListHasOneEntryPerChannelFile()
		{
			using (TempDir dir = new TempDir())
			{
				// Three channel files exist, but only channel0 and channel1 end up in the new
				// list; channel.xml is left out.
				dir.File("channel0.xml", "<NextScreen><channel id='c0' name='a'><schedule type='default'/></channel></NextScreen>");
				dir.File("channel1.xml", "<NextScreen><channel id='c1' name='b'><schedule type='default'/></channel></NextScreen>");
				dir.File("channel.xml", "<NextScreen><channel id='all' name='all'><schedule type='default'/></channel></NextScreen>");
				ChannelConfig config = new ChannelConfig(dir.Path, new ArrayList(), ConfigWithDestinations());
				Assert.True(File.Exists(Path.Combine(dir.Path, ChannelConfig.ChannelConfigFileName)));
				Assert.True(config.ReadFromXml(0));
				List<string> ids = new List<string>();
				foreach (ChannelConfig.ChannelDestinaion cd in config.ChannelDestinaions) ids.Add(cd.ChannelId);
				ids.Sort();
				Assert.Equal(new string[] { "c0", "c1" }, ids.ToArray());
			}
		}

		[Fact]
		public void EmptyChannelFolderCannotBeListed()
		{
			using (TempDir dir = new TempDir())
			{
				// With no channel files there is nothing to list, and the constructor throws.
				Assert.Throws<System.Exception>(() => new ChannelConfig(dir.Path, new ArrayList(), ConfigWithDestinations()));
			}
		}

		[Fact]
		public void DestinationsResolveThroughConfigUpToLimit()
		{
			using (TempDir dir = new TempDir())
			{
				// Destination 9 is not among the Config's uploads, so c0 resolves to 0, 1, 2 in
				// file order with 9 skipped.
				dir.File(ChannelConfig.ChannelConfigFileName,
					"<NextScreen><channel id='c0'><destination id='0'/><destination id='9'/><destination id='1'/><destination id='2'/></channel>" +
					"<channel id='c1'><destination id='2'/></channel></NextScreen>");
				Config destinations = ConfigWithDestinations("0", "1", "2");

				ChannelConfig all = new ChannelConfig(dir.Path, new ArrayList(), destinations);
				Assert.True(all.ReadFromXml(0));
				Assert.Equal(new string[] { "0", "1", "2" }, Ids(all.GetDestinationsByChannelId("c0").Destination));
				Assert.Equal("1", all.GetUploadInfoByDestinationName("dest1").DestinationId);
				// A name with no matching upload yields an entry matching UploadInfo.Empty rather
				// than null.
				Assert.True(Config.UploadInfo.IsMatch(Config.UploadInfo.Empty, all.GetUploadInfoByDestinationName("dest9")));

				ChannelConfig limited = new ChannelConfig(dir.Path, new ArrayList(), destinations);
				// A limit of 1 keeps only the first resolved destination of each channel; 0, as in
				// the first read, keeps them all.
				Assert.True(limited.ReadFromXml(1));
				Assert.Equal(new string[] { "0" }, Ids(limited.GetDestinationsByChannelId("c0").Destination));
				Assert.Equal(new string[] { "2" }, Ids(limited.GetDestinationsByChannelId("c1").Destination));
			}
		}

		[Fact]
		public void GoneChannelsAreDroppedAndListRoundTrips()
		{
			using (TempDir dir = new TempDir())
			{
				dir.File(ChannelConfig.ChannelConfigFileName,
					"<NextScreen><channel id='c0'><destination id='0'/></channel><channel id='c1'><destination id='1'/></channel></NextScreen>");
				Config destinations = ConfigWithDestinations("0", "1");
				ChannelInfo kept = new ChannelInfo();
				kept.channelId = "c1";
				kept.channelName = "kept";
				ChannelConfig config = new ChannelConfig(dir.Path, new ArrayList { kept }, destinations);
				Assert.True(config.ReadFromXml(0));
				// c0 is not in the channel list passed to the constructor, so it is removed; the
				// name of c1 comes from that list's ChannelInfo.
				config.RemoveExceptChannelInfo();
				Assert.Equal("c1", Assert.Single(config.ChannelDestinaions).ChannelId);
				Assert.Equal("kept", config.GetChannelNameById("c1"));

				// The subfolder does not exist yet, so this only passes if WriteToXml creates it.
				string copy = Path.Combine(dir.Path, "copy", "chconfig.xml");
				Assert.True(config.WriteToXml(copy));
				ChannelConfig read = new ChannelConfig(dir.Path, new ArrayList(), destinations);
				Assert.True(read.ReadFromXml(copy, 0));
				Assert.Equal(new string[] { "1" }, Ids(Assert.Single(read.ChannelDestinaions).Destination));
			}
		}
	}
}
