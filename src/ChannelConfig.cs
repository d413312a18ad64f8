/*
 * Keeps, for each channel id, its list of upload destinations, and saves that list as chconfig.xml
 * in the channel directory. The constructor makes sure the directory and file exist, and seeds the
 * file from the channel*.xml files when it is missing. ReadFromXml fills channelDestinations and
 * turns each stored destination id into an UploadInfo through the shared Config. WriteToXml saves
 * the list back, storing ids only. Lookups and removals work on that in-memory list, while channel
 * names come from the separate ChannelInfo list passed in. Reading appends to the list, so it
 * should be empty or cleared before a read to avoid duplicates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Ralvanex.NextScreen.NextScreenAuthor;

namespace Ralvanex.NextScreen {
	public class ChannelConfig {
		public const string ChannelConfigFileName = "chconfig.xml";
		/// <summary>
		/// Null until CreateMinimumConfigFile or ReadFromXml creates it. The lookups treat null as
		/// nothing loaded, RemoveAt and RemoveExceptChannelInfo need it set, and WriteToXml returns
		/// false without it.
		/// </summary>
		private List< ChannelDestinaion > channelDestinations = null;
		public List< ChannelDestinaion > ChannelDestinaions {
			get { return channelDestinations; }
			set { channelDestinations = value; }
		}

		private string channelDir = string.Empty;
		/// <summary>
		/// Holds ChannelInfo objects. It is used only for name and id lookups and as the default
		/// reference set for RemoveExceptChannelInfo.
		/// </summary>
		private ArrayList channel;
		private NextScreenAuthor.Config config;

		public ChannelConfig( string channelDir, ArrayList channel, NextScreenAuthor.Config config ) {
			this.channelDir = channelDir;
			this.channel = channel;
			this.config = config;

			// A failure to create the directory is rethrown with its message wrapped. A missing
			// config file is then seeded, and the constructor throws when seeding fails, for
			// example when the directory has no channel*.xml file.
			if ( ! Directory.Exists( this.channelDir ) ) {
				try {
					Directory.CreateDirectory( this.channelDir );
				}
				catch ( Exception e ) {
					string msg = string.Format( "チャネル設定ファイル操作エラー({0})", e.Message );
					throw new Exception( msg );
				}
			}

			string channelConfigFile = Path.Combine( this.channelDir, ChannelConfigFileName );
			if ( ! File.Exists( channelConfigFile ) ) {
				if ( ! CreateMinimumConfigFile()  ) {
					throw new Exception( "チャネル設定ファイル操作エラー(2)" );
				}
			}
		}

		/// <summary>
		/// Seeds chconfig.xml with one entry for each readable channel*.xml file other than
		/// channel.xml (compared case-insensitively), each with no destinations. Returns false when
		/// no file matches the pattern or on any exception. If channel.xml is the only match, the
		/// file is written with an empty root.
		/// </summary>
		public bool CreateMinimumConfigFile() {
			try {
				DirectoryInfo channelDirInfo = new DirectoryInfo( channelDir );
				FileInfo[] fi = channelDirInfo.GetFiles( "channel*.xml" );
				if ( fi.Length < 1 ) {
					return false;
				}

				if ( channelDestinations == null ) {
					channelDestinations = new List< ChannelDestinaion >();
				}
				foreach ( FileInfo f in fi ) {
					if ( string.Compare( f.Name, "channel.xml", true ) != 0 ) {
						ChannelInfo channelInfo = new ChannelInfo();
						if ( channelInfo.GetFromXml( f.FullName ) ) {
							ChannelDestinaion cd = new ChannelDestinaion();
							cd.ChannelId = channelInfo.channelId;
							channelDestinations.Add( cd );
						}
					}
				}

				if ( WriteToXml() ) {
					// ReadFromXml appends to this list rather than replacing it, so clearing after
					// the write keeps a later read from listing every seeded channel twice.
					channelDestinations.Clear();
					return true;
				}
				else {
					return false;
				}
			}
			catch {
			}
			return false;
		}

		public bool ReadFromXml( int limit ) {
			return ReadFromXml( channelDir + @"\" + ChannelConfigFileName, limit );
		}

		/// <summary>
		/// Streams the file and ignores nodes until the NextScreen start tag is seen. After that,
		/// each channel element with a non-empty id attribute becomes a ChannelDestinaion, and the
		/// first end tag or NextScreen node reaching this loop stops the read. Returns false only
		/// when opening or parsing throws; entries added before the error stay in the list. limit
		/// is passed through to GetDestinationNodes.
		/// </summary>
		public bool ReadFromXml( string channelConfigFilePath, int limit ) {
			XmlTextReader xml = null;
			try {
				xml = new XmlTextReader( channelConfigFilePath );
				// With no resolver, the reader does not fetch external DTDs or entities referenced
				// by the file.
				xml.XmlResolver = null;
				bool found = false;

				while ( xml.Read() ) {
					if ( xml.NodeType == XmlNodeType.Whitespace || xml.NodeType == XmlNodeType.Comment ) {
						continue;
					}

					if ( found ) {
						if ( xml.NodeType == XmlNodeType.EndElement || string.Compare( xml.LocalName, "NextScreen", true ) == 0 ) {
							break;
						}
						// チャネル情報を取得
						if ( string.Compare( xml.LocalName, "channel", true ) == 0 && xml.HasAttributes ) {
							// ID
							bool empty = xml.IsEmptyElement;

							// empty was captured before this loop because MoveToAttribute moves
							// the reader onto an attribute, where the element's emptiness is no
							// longer reported.
							string id = string.Empty;
							for ( int i = 0; i < xml.AttributeCount; i++ ) {
								xml.MoveToAttribute( i );
								if ( string.Compare( xml.LocalName, "id", true ) == 0 ) {
									id = xml.GetAttribute( i );
									break;
								}
							}
							if ( id != string.Empty ) {
								if ( channelDestinations == null ) {
									channelDestinations = new List< ChannelDestinaion >();
								}
								ChannelDestinaion cd = new ChannelDestinaion();
								cd.ChannelId = id;

								// 配信情報を取得
								if ( ! empty ) {
									// A self-closing channel element has no end tag, so descending
									// into it would read on into the next channels' destinations.
									this.GetDestinationNodes( cd, xml, limit );
								}
								channelDestinations.Add( cd );
							}
						}
					}
					else {
						if ( string.Compare( xml.LocalName, "NextScreen", true ) == 0 ) {
							found = true;
						}
					}
				}
			}
			catch {
				return false;
			}
			finally {
				try {
					xml.Close();
				}
				catch {
				}
			}
			return true;
		}

		/// <summary>
		/// Reads forward from the current channel until its end tag or the NextScreen end tag,
		/// adding the UploadInfo that config resolves for each destination id. Ids that resolve to
		/// UploadInfo.Empty are dropped and not counted, and a limit of zero or less means no
		/// limit. Example: with limit 2 and three known destinations, the first two are added and
		/// the third is skipped, but reading still reaches the channel's end tag so the caller
		/// resumes at the next channel.
		/// </summary>
		private bool GetDestinationNodes( ChannelDestinaion cd, XmlTextReader xml, int limit ) {
			if ( cd == null || xml == null ) {
				return false;
			}

			int cnt = 0;

			while ( xml.Read() ) {
				if ( string.Compare( xml.LocalName, "channel", true ) == 0 && xml.NodeType == XmlNodeType.EndElement ) {
					// ちゃんねる終端要素
					return true;
				}
				if ( string.Compare( xml.LocalName, "NextScreen", true ) == 0 && xml.NodeType == XmlNodeType.EndElement ) {
					// ネクスト画面終端要素
					return true;
				}

				// 配信先情報を取得
				if ( string.Compare( xml.LocalName, "destination", true ) == 0 && xml.HasAttributes ) {
					// ID
					string id = string.Empty;
					for ( int i = 0; i < xml.AttributeCount; i++ ) {
						xml.MoveToAttribute( i );
						if ( string.Compare( xml.LocalName, "id", true ) == 0 ) {
							id = xml.GetAttribute( i );
							break;
						}
					}
					if ( id != string.Empty ) {
						if ( cd.Destination == null ) {
							cd.Destination = new List< Config.UploadInfo >();
						}
						Config.UploadInfo di = config.GetUploadInfoById( id );
						if ( ! Config.UploadInfo.IsMatch( di, Config.UploadInfo.Empty ) ) {
							// 上限を超えた配信先は取らずに、チャネルの終端まで読み進める
							if ( limit > 0 && cnt >= limit ) {
								continue;
							}
							cd.Destination.Add( di );
							cnt++;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the first entry whose id is exactly (case-sensitively) equal, or null when none
		/// matches or nothing is loaded.
		/// </summary>
		public ChannelDestinaion GetDestinationsByChannelId( string id ) {
			if ( channelDestinations == null ) {
				return null;
			}
			foreach ( ChannelDestinaion i in channelDestinations ) {
				if ( i.ChannelId == id ) {
					return i;
				}
			}
			return null;
		}

		/// <summary>
		/// Searches channels in list order and returns the first destination with that name, so a
		/// destination shared by several channels is found through whichever channel comes first.
		/// UploadInfo.Empty means not found.
		/// </summary>
		public Config.UploadInfo GetUploadInfoByDestinationName( string name ) {
			if ( channelDestinations == null ) {
				return Config.UploadInfo.Empty;
			}
			foreach ( ChannelDestinaion i in channelDestinations ) {
				Config.UploadInfo tmp = i.GetDestinationByName( name );
				if ( ! Config.UploadInfo.IsMatch( tmp, Config.UploadInfo.Empty ) ) {
					return tmp;
				}
			}
			return Config.UploadInfo.Empty;
		}

		public bool WriteToXml() {
			string channelConfigFilePath = channelDir + @"\" + ChannelConfigFileName;
			return WriteToXml( channelConfigFilePath );
		}

		/// <summary>
		/// Writes NextScreen, then channel elements with an id, then destination elements with an
		/// id, from the in-memory list. Only ids are stored; the other upload details are recovered
		/// from Config when the file is read.
		/// </summary>
		public bool WriteToXml( string filePath ) {
			if ( ! Directory.Exists( Path.GetDirectoryName( filePath ) ) ) {
				try {
					Directory.CreateDirectory( Path.GetDirectoryName( filePath ) );
				}
				catch ( Exception ) {
					return false;
				}
			}

			if ( File.Exists( filePath ) ) {
				try {
					FileAttributes atts = File.GetAttributes( filePath );    // ファイルの属性を取得
					// The ReadOnly bit is tested first because XOR toggles it: on a writable file
					// the XOR would set ReadOnly instead of clearing it.
					if ( ( atts & FileAttributes.ReadOnly ) > 0 ) {
						File.SetAttributes( filePath, atts ^ FileAttributes.ReadOnly );
					}
				}
				catch {
					return false;
				}
			}

			XmlTextWriter xml = null;
			try {
				// XMLファイル生成
				xml = new XmlTextWriter( filePath, Encoding.UTF8 );
				xml.Formatting = System.Xml.Formatting.Indented;
				xml.WriteStartDocument( true );

				// ルート要素
				xml.WriteStartElement( "NextScreen" );

				foreach ( ChannelDestinaion ci in channelDestinations ) {
					// チャネル登録
					xml.WriteStartElement( "channel" );
					xml.WriteAttributeString( "id", ci.ChannelId );
					foreach ( Config.UploadInfo ui in ci.Destination ) {
						xml.WriteStartElement( "destination" );
						xml.WriteAttributeString( "id", ui.DestinationId );
						xml.WriteEndElement();
					}
					xml.WriteEndElement();
				}

				// ルート終端要素
				xml.WriteEndElement();
			}
			catch {
				return false;
			}
			finally {
				// Each closing step has its own catch so that one failing, including when the
				// writer was never created, does not skip the rest. This finally also runs after
				// the catch has chosen false, so a partly written file is still closed.
				try {
					xml.WriteEndDocument();
				}
				catch {
				}
				try {
					xml.Flush();
				}
				catch {
				}
				try {
					xml.Close();
				}
				catch {
				}
			}
			return true;
		}

		/// <summary>
		/// Both name and id lookups scan the ChannelInfo list linearly and return string.Empty when
		/// there is no match or no list.
		/// </summary>
		public string GetChannelNameById( string id ) {
			if ( channel == null ) {
				return string.Empty;
			}
			foreach ( ChannelInfo ci in channel ) {
				if ( ci.channelId == id ) {
					return ci.channelName;
				}
			}
			return string.Empty;
		}

		public string GetChannelIdByName( string name ) {
			if ( channel == null ) {
				return string.Empty;
			}
			foreach ( ChannelInfo ci in channel ) {
				if ( ci.channelName == name ) {
					return ci.channelId;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Removes only the first entry with that id; an id that is not present changes nothing.
		/// </summary>
		public void RemoveAt( string channelId ) {
			int index = -1;

			for ( int i = 0; i < channelDestinations.Count; i++ ) {
				ChannelDestinaion di = channelDestinations[ i ];
				if ( di.ChannelId == channelId ) {
					index = i;
					break;
				}
			}
			if ( index > -1 ) {
				channelDestinations.RemoveAt( index );
			}
		}

		public void RemoveExceptChannelInfo() {
			RemoveExceptChannelInfo( channel );
		}

		/// <summary>
		/// Ids are gathered first and removed afterwards, because removing from channelDestinations
		/// while the foreach enumerates it would throw InvalidOperationException. An id that
		/// appears twice is gathered twice, so both copies are removed.
		/// </summary>
		public void RemoveExceptChannelInfo( ArrayList channels ) {
			List< string > removeTarget = new List< string >();
			foreach ( ChannelDestinaion di in channelDestinations ) {
				string channelId = di.ChannelId;
				bool exist = false;

				// channel.xml内のチャネル情報と設定.xmlのチャネルを比較する
				foreach ( ChannelInfo ci in channels ) {
					if ( channelId == ci.channelId ) {
						exist = true;
						break;
					}
				}
				if ( ! exist ) {
					removeTarget.Add( channelId );
				}
			}
			foreach ( string channelId in removeTarget ) {
				RemoveAt( channelId );
			}
		}

		/// <summary>
		/// One channel's set of destinations. The constructor starts Destination as an empty list,
		/// and WriteToXml and the lookups rely on it not being null.
		/// </summary>
		public class ChannelDestinaion {
			public string ChannelId = string.Empty;
			public List< Config.UploadInfo > Destination;

			// ちゃんねる選択ダイアログ移行時にcheckboxの選択状態を一時的に保持するのに使用する
			public bool Selected = true;

			public ChannelDestinaion() {
				Destination = new List< Config.UploadInfo >();
			}

			public Config.UploadInfo GetDestinationByName( string name ) {
				if ( Destination.Count < 1 ) {
					return Config.UploadInfo.Empty;
				}
				foreach ( Config.UploadInfo di in Destination ) {
					if ( di.DestinationName == name ) {
						return di;
					}
				}
				return Config.UploadInfo.Empty;
			}

			public Config.UploadInfo GetDestinationById( string id ) {
				if ( Destination.Count < 1 ) {
					return Config.UploadInfo.Empty;
				}
				foreach ( Config.UploadInfo di in Destination ) {
					if ( di.DestinationId == id ) {
						return di;
					}
				}
				return Config.UploadInfo.Empty;
			}

			// バブルソート(第一要素が小さい順)
			public void SortById() {
				if ( Destination.Count < 1 ) {
					return;
				}
				// Example with ids "3","1","2": pass 0 gives "1","3","2" and then "1","2","3", and
				// pass 1 swaps nothing. The keys are compared as strings, so "10" sorts before
				// "9". Equal keys are never swapped and keep their relative order.
				for ( int pass = 0; pass < Destination.Count - 1; pass++ ) {
					for ( int i = 0; i < Destination.Count - 1 - pass; i++ ) {
						string id = Destination[ i ].DestinationId;
						string nextId = Destination[ i + 1 ].DestinationId;
						if ( string.Compare( id, nextId ) > 0 ) {
							Config.UploadInfo tmp = Destination[ i + 1 ];
							Destination[ i + 1 ] = Destination[ i ];
							Destination[ i ] = tmp;
						}
					}
				}
			}

			// バブルソート(第一要素が小さい順)
			public void SortByName() {
				if ( Destination.Count < 1 ) {
					return;
				}
				// Same pass structure as SortById, but keyed on DestinationName.
				for ( int pass = 0; pass < Destination.Count - 1; pass++ ) {
					for ( int i = 0; i < Destination.Count - 1 - pass; i++ ) {
						string name = Destination[ i ].DestinationName;
						string nextName = Destination[ i + 1 ].DestinationName;
						if ( string.Compare( name, nextName ) > 0 ) {
							Config.UploadInfo tmp = Destination[ i + 1 ];
							Destination[ i + 1 ] = Destination[ i ];
							Destination[ i ] = tmp;
						}
					}
				}
			}
		}
	}
}
