// Writes a default Application.xml and channel file into a folder, reads them back, and checks a
// licence key: Example.exe FOLDER [KEY]
using System;
using System.IO;
using Ralvanex.NextScreen;
using Ralvanex.NextScreen.NextScreenAuthor;

/// <summary>
/// Creates the folder, writes a configuration file and a channel file into it, reads each back
/// through a fresh object and prints what they hold, then checks a second argument as a viewer key.
/// </summary>
class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: Example.exe FOLDER [KEY]");
			// Exit code 2 marks a missing folder; a finished run returns 0 even when the key is
			// rejected.
			return 2;
		}
		Directory.CreateDirectory(args[0]);

		Config config = new Config(Path.Combine(args[0], "Application.xml"));
		config.ShowDialog = false;
		config.Create(true);
		// A second instance on the written file makes the printed values come from disk, not from
		// the writer.
		Config read = new Config(config.FileName);
		read.GetConfigAll();
		Console.WriteLine("data folder: " + read.DataDir);
		foreach (Config.UploadInfo u in read.Upload)
		{
			Console.WriteLine("upload {0} {1}: {2}:{3} {4}", u.DestinationId, u.DestinationName, u.Address, u.Port, u.Dir);
		}

		string channelFile = Path.Combine(args[0], "channel.xml");
		Utilities.CreateDefaultChannelFile(channelFile, true);
		ChannelInfo channel = new ChannelInfo();
		channel.GetFromXml(channelFile);
		Console.WriteLine("channel {0}: {1} schedule(s)", channel.channelName, channel.channel.Count);

		if (args.Length > 1)
		{
			LicenseKey key = new LicenseKey(LicenseKey.NextScreenApp.Viewer);
			bool ok = key.CheckKey(args[1], false);
			Console.WriteLine(ok ? "key accepted" + (key.Trial ? " (trial)" : "") : key.ErrorMessage);
		}
		return 0;
	}
}
