/*
 * Loads, creates and saves the viewer's XML settings file, keeping the values in public structs
 * and lists. Each reader sets the inherited nodePath to one of the XPath constants and calls the
 * inherited GetFromXml. It then calls GetAttributes or MoveToNext, which switch on nodePath to
 * choose which attributes and child elements to copy into fields. GetConfigAll runs every section
 * in turn. SaveConfigFile goes the other way, writing the same fields into one element tree whose
 * names and lowercase "true"/"false" text match what the readers compare against. Create decides,
 * optionally after asking the user, whether to fill in defaults with SetDefaultValue and write a
 * new file.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.XPath;

namespace Ralvanex.NextScreen.NextScreenViewer
{
	/// <summary>
	/// Uses fileName, dataDir, errorMessage, nav, nodePath, nextFlag, version and GetFromXml, none
	/// of which is declared here, so they come from NsXmlReader.
	/// </summary>
	public class Config:NsXmlReader
	{
		/// <summary>
		/// One channel entry. DestinationId holds id strings written as destination child elements;
		/// in the defaults it points at the upload destination whose DestinationId is also "0".
		/// </summary>
		public struct ChannelInfo
		{
			public string ChannelId;
			public string ChannelName;
			public ArrayList DestinationId; 
		}
		/// <summary>
		/// One upload destination, stored as id and name attributes plus address, dir, user and
		/// password child elements.
		/// </summary>
		public struct UploadInfo
		{
			public string DestinationName;
			public string DestinationId;
			public string Address;
			public string Dir;
			public string User;
			public string Password;
		}
		/// <summary>
		/// Flags and port kept under the basicspec element. Because BasicSpec returns a copy of
		/// this struct, a caller must read it, change it and assign it back whole; setting a single
		/// field through the property does not compile.
		/// </summary>
		public struct BasicSpecInfo
		{
			public bool Calendar;
			public bool DefaultScheduleUsedFirst;
			public bool Debug;
			public int Port;
			public bool UseOldDrawOnTelop;
			public bool UseNewMultiScreen;
			public bool AllwaysUpdateWhenStartUp;
			public bool TopMost;
			public bool NotUseCoverScreen;
			public bool NotActivate;
			public bool CorrectScreenPosition;
			public bool OpenGLEnabledOnMultiScreen;
			public bool OpenGLEnabledOnTelopScreen;
			public bool NotHideTaskBar;
			public bool UpdateViaRemovableMedia;
			public bool NotUsePreloadStage;
		}
		/// <summary>
		/// Flags under the addon element. ZansekiUri is stored as the uri attribute of the zanseki
		/// element, and Zanseki is stored as that element's text.
		/// </summary>
		public struct AddOnInfo
		{
			public bool EmgTelop;
			public bool Zanseki;
			public string ZansekiUri;
		}

		/// <summary>
		/// Title prefix used when Application.ProductName is null or empty.
		/// </summary>
		private const string productName="NextScreen Editor";


		/// <summary>
		/// These paths double as the case labels that GetAttributes and MoveToNext switch on, so
		/// nodePath must equal one of them exactly for anything to be read.
		/// </summary>
		private const string ConfigDataPath="/NextScreen/data";
		private const string ConfigChannelinfoChannelPath="/NextScreen/channelinfo/channel";
		private const string ConfigUploadPath="/NextScreen/upload";
		private const string ConfigUploadDestinationPath="/NextScreen/upload/destination";
		private const string ConfigBasicspecPath="/NextScreen/basicspec";
		private const string ConfigAddonPath="/NextScreen/addon";

		/// <summary>
		/// Owner window for the message boxes; only the Control constructor sets it.
		/// </summary>
		private Control controlHandle;
		/// <summary>
		/// When false, Create skips both confirmation dialogs and acts as if the user had answered
		/// Yes.
		/// </summary>
		private bool showDialog=true;

		/// <summary>
		/// Only the Control constructor sets this. With the other constructors it stays null, and
		/// concatenating null leaves the dialog title as the fixed text alone.
		/// </summary>
		private string appName;

		private string uploadDir;

		private ArrayList channel;
		private ArrayList upload;
		/// <summary>
		/// Starts true. On load it becomes true only when the allinone attribute equals "true".
		/// </summary>
		private bool allInOne=true;
		private BasicSpecInfo basicSpec;
		private AddOnInfo addOn;

		public bool ShowDialog
		{
			get{return showDialog;}
			set{showDialog=value;}
		}

		public string DataDir
		{
			get{return dataDir;}
			set{dataDir=value;}
		}

		public string UploadDir
		{
			get{return uploadDir;}
			set{uploadDir=value;}
		}

		public ArrayList Channel
		{
			get{return channel;}
			set{channel=value;}
		}

		public ArrayList Upload
		{
			get{return upload;}
			set{upload=value;}
		}
		public bool AllInOne
		{
			get{return allInOne;}
			set{allInOne=value;}
		}
		public BasicSpecInfo BasicSpec
		{
			get{return basicSpec;}
			set{basicSpec=value;}
		}
		public AddOnInfo AddOn
		{
			get{return addOn;}
			set{addOn=value;}
		}

		/// <summary>
		/// In this class only SaveConfigFile sets it, to the message of the exception that stopped
		/// the write.
		/// </summary>
		public string ErrorMessage
		{
			get{return errorMessage;}
		}


		public Config()
		{
			CommonConstractor();
		}

		/// <summary>
		/// Passing an empty string still falls back to Application.xml in the startup folder,
		/// because CommonConstractor checks for "".
		/// </summary>
		public Config(string file)
		{
			fileName=file;
			CommonConstractor();
		}

		/// <summary>
		/// Takes the product name for dialog titles, falling back to the constant when that name is
		/// empty or null.
		/// </summary>
		public Config(Control control)
		{
			appName=Application.ProductName;
			if(appName==""||appName==null)
			{
				appName=productName;
			}
			controlHandle=control;

			CommonConstractor();
		}

		/// <summary>
		/// Runs after any explicit fileName has been stored. UseNewMultiScreen starts true and the
		/// other listed flags start false, so a file that lacks those elements leaves these values
		/// in place.
		/// </summary>
		private void CommonConstractor()
		{
			if(fileName=="")
			{
				GetDefaultConfigFilePath();
			}

			basicSpec=new BasicSpecInfo();
			basicSpec.UseNewMultiScreen=true;
			basicSpec.OpenGLEnabledOnMultiScreen=false;
			basicSpec.OpenGLEnabledOnTelopScreen=false;
			basicSpec.NotHideTaskBar=false;
			basicSpec.NotUsePreloadStage=false;
			addOn=new AddOnInfo();
		}

		private void GetDefaultConfigFilePath()
		{
			// Example: a startup path of C:\App\Bin gives C:\App\Bin\Application.xml.
			fileName=Application.StartupPath+@"\Application.xml";
		}

		/// <summary>
		/// If the file exists and force is false, returns true without writing. If it exists and
		/// force is true, asks to overwrite and then writes. If it is missing, asks to create and
		/// then writes. A No answer returns false. Every write goes through CreateConfigFile, so
		/// the file always receives SetDefaultValue's values, not the ones loaded earlier.
		/// </summary>
		public bool Create(bool force)
		{
			if(IsExist()==true)
			{
				if(force==true)
				{
					if(showDialog)
					{
						string msg_title=appName+"設定ファイルの作成";
						string msg="設定ファイルは存在しています。設定ファイルを上書きしますか？";
						
						DialogResult yesno=MessageBox.Show(controlHandle,msg,msg_title,MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation);
						if(yesno!=DialogResult.Yes)
						{
							return false;
						}
					}
					return CreateConfigFile();
				}
				return true;
			}
			if(showDialog)
			{
				string msg_title=appName+"設定ファイルの作成";
				string msg="設定ファイルが見つかりません。設定ファイルを作成しますか？";
						
				DialogResult yesno=MessageBox.Show(controlHandle,msg,msg_title,MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				if(yesno!=DialogResult.Yes)
				{
					return false;
				}
			}

			return CreateConfigFile();
		}

		public bool IsExist()
		{
			if(File.Exists(fileName)==true)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		private bool CreateConfigFile()
		{
			SetDefaultValue();
			return SaveConfigFile();
		}

		public bool SaveConfigFile()
		{
			FileAttributes fileAttrib;
			if(File.Exists(fileName)==true)
			{
				fileAttrib=File.GetAttributes(fileName);
				// XOR flips only the ReadOnly bit, so it clears that bit while keeping every other
				// attribute.
				if((fileAttrib & FileAttributes.ReadOnly)>0)
				{
					File.SetAttributes(fileName,fileAttrib^FileAttributes.ReadOnly);
				}
			}

			// Declared outside the try so the catch can still close it.
			XmlTextWriter xmlTextWriter=null;
			try
			{
				// Any exception lands in the catch, which records the message and returns false.
				// That includes a NullReferenceException when channel, upload or a channel's
				// DestinationId is null.
				xmlTextWriter=new XmlTextWriter(fileName,System.Text.Encoding.UTF8);
				xmlTextWriter.Formatting=Formatting.Indented;
				// Passing true writes standalone="yes" in the XML declaration.
				xmlTextWriter.WriteStartDocument(true);
				xmlTextWriter.WriteStartElement("NextScreen");
				xmlTextWriter.WriteAttributeString("version",version);
				{
					xmlTextWriter.WriteStartElement("data");
					xmlTextWriter.WriteAttributeString("dir",dataDir);
					xmlTextWriter.WriteEndElement();//data
					xmlTextWriter.WriteStartElement("channelinfo");
					foreach(ChannelInfo channelInfo in channel)
					{
						xmlTextWriter.WriteStartElement("channel");
						xmlTextWriter.WriteAttributeString("id",channelInfo.ChannelId);
						xmlTextWriter.WriteAttributeString("name",channelInfo.ChannelName);
						foreach(string destination in channelInfo.DestinationId)
						{
							xmlTextWriter.WriteElementString("destination",destination);
						}
						xmlTextWriter.WriteEndElement();//channel
					}
					xmlTextWriter.WriteEndElement();//channelinfo

					xmlTextWriter.WriteStartElement("upload");
					// Booleans are lowercased throughout because the readers accept only the exact
					// text "true" for several elements.
					xmlTextWriter.WriteAttributeString("allinone",allInOne.ToString().ToLower());
					xmlTextWriter.WriteAttributeString("dir",UploadDir);
					{
						foreach(UploadInfo uploadInfo in upload)
						{
							xmlTextWriter.WriteStartElement("destination");
							xmlTextWriter.WriteAttributeString("id",uploadInfo.DestinationId);
							xmlTextWriter.WriteAttributeString("name",uploadInfo.DestinationName);
							xmlTextWriter.WriteElementString("address",uploadInfo.Address);
							xmlTextWriter.WriteElementString("dir",uploadInfo.Dir);
							xmlTextWriter.WriteElementString("user",uploadInfo.User);
							xmlTextWriter.WriteElementString("password",uploadInfo.Password);

							xmlTextWriter.WriteEndElement();//destination
						}
					}
					xmlTextWriter.WriteEndElement();//upload

					xmlTextWriter.WriteStartElement("basicspec");
					{
						xmlTextWriter.WriteElementString("calendar",basicSpec.Calendar.ToString().ToLower());
						xmlTextWriter.WriteElementString("defaultscheduleusedfirst",basicSpec.DefaultScheduleUsedFirst.ToString().ToLower());
						// Port is the only number written; MoveToNext reads it back with
						// int.Parse.
						xmlTextWriter.WriteElementString("port",basicSpec.Port.ToString());
						xmlTextWriter.WriteElementString("debug",basicSpec.Debug.ToString().ToLower());

						xmlTextWriter.WriteElementString("UseOldDrawOnTelop",basicSpec.UseOldDrawOnTelop.ToString().ToLower());

						xmlTextWriter.WriteElementString("AllwaysUpdateWhenStartUp" ,basicSpec.AllwaysUpdateWhenStartUp.ToString().ToLower());

						xmlTextWriter.WriteElementString("TopMost",basicSpec.TopMost.ToString().ToLower());
						xmlTextWriter.WriteElementString("NotUseCoverScreen",basicSpec.NotUseCoverScreen.ToString().ToLower());
						xmlTextWriter.WriteElementString("NotActivate",basicSpec.NotActivate.ToString().ToLower());

						xmlTextWriter.WriteElementString("CorrectScreenPosition",basicSpec.CorrectScreenPosition.ToString().ToLower());

						xmlTextWriter.WriteElementString("UseNewMultiScreen",basicSpec.UseNewMultiScreen.ToString().ToLower());
						xmlTextWriter.WriteElementString("OpenGLEnabledOnMultiScreen",basicSpec.OpenGLEnabledOnMultiScreen.ToString().ToLower());

						xmlTextWriter.WriteElementString("OpenGLEnabledOnTelopScreen",basicSpec.OpenGLEnabledOnTelopScreen.ToString().ToLower());

						xmlTextWriter.WriteElementString("NotHideTaskBar",basicSpec.NotHideTaskBar.ToString().ToLower());
						xmlTextWriter.WriteElementString("UpdateViaRemovableMedia",basicSpec.UpdateViaRemovableMedia.ToString().ToLower());

						xmlTextWriter.WriteElementString("NotUsePreloadStage",basicSpec.NotUsePreloadStage.ToString().ToLower());
					}
					xmlTextWriter.WriteEndElement();//basicspec

					xmlTextWriter.WriteStartElement("addon");
					{
						xmlTextWriter.WriteElementString("emgtelop",addOn.EmgTelop.ToString().ToLower());
						xmlTextWriter.WriteStartElement("zanseki");
						{
							// The uri attribute has to come before WriteString, because attributes
							// cannot be added once the element's content has started.
							xmlTextWriter.WriteAttributeString("uri",addOn.ZansekiUri);
							xmlTextWriter.WriteString(addOn.Zanseki.ToString().ToLower());
						}
						xmlTextWriter.WriteEndElement();//Zanseki
					}
					xmlTextWriter.WriteEndElement();//addOn

				}
				xmlTextWriter.WriteEndElement();//nextscreen

				xmlTextWriter.WriteEndDocument();

				xmlTextWriter.Flush();
				xmlTextWriter.Close();			
			}
			catch(Exception e)
			{
				errorMessage=e.Message;
				try
				{
					if(xmlTextWriter!=null) xmlTextWriter.Close();
				}
				catch{}
				return false;
			}

			return true;
		}
		private void SetConfigToDefaultValue()
		{
		}

		/// <summary>
		/// Handles only the two paths that carry attributes: data gives dataDir, and upload gives
		/// allInOne and uploadDir. Any other nodePath returns false. It reads from the navigator's
		/// current node, so callers run GetFromXml for the same path first.
		/// </summary>
		protected virtual bool GetAttributes()
		{
			bool retBool=false;

			try
			{
				switch(nodePath)
				{
					case ConfigDataPath:
						try{dataDir=nav.GetAttribute("dir","");}catch{return false;}
						break;
					case ConfigUploadPath:
						try
						{
							// The comparison is case-sensitive, so "True" or "1" gives false.
							allInOne=(nav.GetAttribute("allinone","")=="true")?true:false;
							uploadDir=nav.GetAttribute("dir","");
						}
						catch{return false;}
						break;
					default:
						return false;
				}
				retBool=true;
			}
			catch
			{
				return false;
			}
			return retBool;
		}

		/// <summary>
		/// Parses the node nav is on according to nodePath and returns whether anything was taken
		/// from it. Channel and destination lists are created on first use and never cleared, so
		/// loading twice appends duplicate entries.
		/// </summary>
		protected virtual bool MoveToNext()
		{
			if(nextFlag==false)
			{
				return false;
			}
			bool retBool=false;
			
			ChannelInfo channelInfo;
			UploadInfo uploadInfo;

			switch(nodePath)
			{
				case ConfigChannelinfoChannelPath:
					if(channel==null)
					{
						channel=new ArrayList();
					}
					channelInfo=new ChannelInfo();
					channelInfo.ChannelId=nav.GetAttribute("id","");
					channelInfo.ChannelName=nav.GetAttribute("name","");
					channelInfo.DestinationId=new ArrayList();
					// Children other than destination are skipped. nav is moved back to the
					// channel node so the caller's sibling walk continues from there.
					if(nav.MoveToFirstChild())
					{
						do
						{
							if(nav.LocalName=="destination")
							{
								channelInfo.DestinationId.Add(nav.Value);
							}
						}while(nav.MoveToNext());
						nav.MoveToParent();
					}
					// GetAttribute returns an empty string for a missing attribute. An entry
					// without an id or name is dropped, along with its destinations, and the call
					// returns false.
					if(channelInfo.ChannelId!=string.Empty&&channelInfo.ChannelName!=string.Empty)
					{
						retBool=true;
						channel.Add(channelInfo);
					}
					break;
				case ConfigUploadDestinationPath:
					if(upload==null)
					{
						upload=new ArrayList();
					}
					uploadInfo=new UploadInfo();
					uploadInfo.DestinationId=nav.GetAttribute("id","");
					uploadInfo.DestinationName=nav.GetAttribute("name","");
					// The address, dir, user and password children fill the matching fields.
					// Unknown children are ignored, and a missing child leaves its field null.
					nav.MoveToFirstChild();
					do
					{
						if(nav.LocalName=="address")
						{
							uploadInfo.Address=nav.Value;
						}
						if(nav.LocalName=="dir")
						{
							uploadInfo.Dir=nav.Value;
						}
						if(nav.LocalName=="user")
						{
							uploadInfo.User=nav.Value;
						}
						if(nav.LocalName=="password")
						{
							uploadInfo.Password=nav.Value;
						}
					}while(nav.MoveToNext());
					nav.MoveToParent();
					if(uploadInfo.DestinationId!=string.Empty&&uploadInfo.DestinationName!=string.Empty)
					{
						retBool=true;
						upload.Add(uploadInfo);
					}
					break;
				// retBool becomes true when at least one recognised child is found. The first four
				// names and values are compared case-sensitively; the rest ignore case in both
				// name and value, so "TRUE" counts for TopMost but not for calendar.
				case ConfigBasicspecPath:
					nav.MoveToFirstChild();
					{
						do
						{
							if(nav.LocalName=="calendar")
							{
								basicSpec.Calendar=(nav.Value=="true")?true:false;
								retBool=true;
							}
							if(nav.LocalName=="defaultscheduleusedfirst")
							{
								basicSpec.DefaultScheduleUsedFirst=(nav.Value=="true")?true:false;
								retBool=true;
							}							
							if(nav.LocalName=="port")
							{
								try
								{
									// A non-numeric port is swallowed: Port keeps its previous
									// value and retBool is not set by it.
									basicSpec.Port=int.Parse(nav.Value);
									retBool=true;
								}
								catch
								{
								}
							}
							if(nav.LocalName=="debug")
							{
								basicSpec.Debug=(nav.Value=="true")?true:false;
								retBool=true;
							}
							if(string.Compare(nav.LocalName,"UseOldDrawOnTelop",true)==0)
							{
								basicSpec.UseOldDrawOnTelop=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}							
							
							if(string.Compare(nav.LocalName, "AllwaysUpdateWhenStartUp", true)==0)
							{
								basicSpec.AllwaysUpdateWhenStartUp=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}

							if(string.Compare(nav.LocalName,"TopMost",true)==0)
							{
								basicSpec.TopMost=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}
							
							if(string.Compare(nav.LocalName,"NotUseCoverScreen",true)==0)
							{
								basicSpec.NotUseCoverScreen=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}
							
							if(string.Compare(nav.LocalName,"NotActivate",true)==0)
							{
								basicSpec.NotActivate=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}
							
							if(string.Compare(nav.LocalName,"CorrectScreenPosition",true)==0)
							{
								basicSpec.CorrectScreenPosition=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}

							if(string.Compare(nav.LocalName,"UseNewMultiScreen",true)==0)
							{
								basicSpec.UseNewMultiScreen=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}

							if(string.Compare(nav.LocalName,"OpenGLEnabledOnMultiScreen",true)==0)
							{
								basicSpec.OpenGLEnabledOnMultiScreen=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}

							if(string.Compare(nav.LocalName,"OpenGLEnabledOnTelopScreen",true)==0)
							{
								basicSpec.OpenGLEnabledOnTelopScreen=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}

							if(string.Compare(nav.LocalName, "NotHideTaskBar", true)==0)
							{
								basicSpec.NotHideTaskBar=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}
							if(string.Compare(nav.LocalName, "UpdateViaRemovableMedia", true)==0)
							{
								basicSpec.UpdateViaRemovableMedia=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}

							if(string.Compare(nav.LocalName, "NotUsePreloadStage", true)==0)
							{
								basicSpec.NotUsePreloadStage=(string.Compare(nav.Value,"true",true)==0)?true:false;
								retBool=true;
							}
						
						}while(nav.MoveToNext());
					}

					break;
				// The zanseki text gives the flag and its uri attribute gives ZansekiUri; a
				// missing attribute gives an empty string.
				case ConfigAddonPath:
					nav.MoveToFirstChild();
					{
						do
						{
							if(nav.LocalName=="emgtelop")
							{
								addOn.EmgTelop=(nav.Value=="true")?true:false;
								retBool=true;
							}
							if(nav.LocalName=="zanseki")
							{
								addOn.Zanseki=(nav.Value=="true")?true:false;
								addOn.ZansekiUri=nav.GetAttribute("uri","");
								retBool=true;
							}
						}while(nav.MoveToNext());
					}
					break;
				default:
					break;
			}
			// These two assignments run after every call whatever nodePath is, so the file's
			// CorrectScreenPosition and UseOldDrawOnTelop values never survive a load.
			basicSpec.CorrectScreenPosition=true;

			basicSpec.UseOldDrawOnTelop=false;


			return retBool;
		}

		/// <summary>
		/// &amp;= does not short-circuit, so every section is read even after one fails. The result
		/// is true only when all five succeed, and they run in the order data, upload, channel,
		/// basicspec, addon.
		/// </summary>
		public bool GetConfigAll()
		{
			bool retBool=GetConfigData();
			retBool&=GetConfigUpload();
			retBool&=GetConfigChannel();
			retBool&=GetConfigBasicSpec();
			retBool&=GetConfigAddOn();
			return retBool;
		}

		public bool GetConfigData()
		{
			nodePath=ConfigDataPath;
			if(GetFromXml()==false)
			{
				return false;
			}
			if(GetAttributes()==false)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns true once the path is found, even if every entry is rejected by MoveToNext.
		/// </summary>
		public bool GetConfigChannel()
		{
			nodePath=ConfigChannelinfoChannelPath;
			if(GetFromXml()==false)
			{
				return false;
			}
			// チャネルはすべて読み込む
			do
			{
				// Each pass parses the node nav is on, then nav.MoveToNext steps to the next
				// sibling. Every sibling from there on is therefore parsed under the channel path.
				MoveToNext();
			}while(nav.MoveToNext());
			return true;
		}

		/// <summary>
		/// Reads in two steps: first the upload element's attributes, then its destinations. A
		/// failure in the first step returns before any destination is read.
		/// </summary>
		public bool GetConfigUpload()
		{
			nodePath=ConfigUploadPath;
			if(GetFromXml()==false)
			{
				return false;
			}
			if(GetAttributes()==false)
			{
				return false;
			}
			nodePath=ConfigUploadDestinationPath;
			if(GetFromXml()==false)
			{
				return false;
			}
			// アップロード先はすべて読み込む
			do
			{
				// Same sibling walk as in GetConfigChannel, with each node parsed as a
				// destination.
				MoveToNext();
			}while(nav.MoveToNext());
			return true;
		}

		/// <summary>
		/// Parses the single basicspec node once and ignores MoveToNext's result, so it returns
		/// true whenever the path is found.
		/// </summary>
		public bool GetConfigBasicSpec()
		{
			nodePath=ConfigBasicspecPath;
			if(GetFromXml()==false)
			{
				return false;
			}
			MoveToNext();
			return true;
		}

		public bool GetConfigAddOn()
		{
			nodePath=ConfigAddonPath;
			if(GetFromXml()==false)
			{
				return false;
			}
			MoveToNext();
			return true;
		}

		/// <summary>
		/// Not every BasicSpecInfo field is reset here. UseOldDrawOnTelop,
		/// AllwaysUpdateWhenStartUp, NotHideTaskBar, UpdateViaRemovableMedia and NotUsePreloadStage
		/// keep whatever value they already had.
		/// </summary>
		public void SetDefaultValue()
		{
			//Nextscreen Version
			version="1.0";


			// Builds the parent of the startup folder. Example: C:\App\Bin splits into C:, App and
			// Bin; the loop joins all but the last as \C:\App, and TrimStart leaves C:\App, giving
			// C:\App\InData and C:\App\Upload.
			string tmpCurDir=Application.StartupPath;
			char[] separators={'\\'};
			string[] tmpDir=tmpCurDir.Split(separators);
			string tmpParentDir="";
			for(int i=0;i<tmpDir.Length-1;i++)
			{
				tmpParentDir=tmpParentDir+@"\"+tmpDir[i];
			}
			dataDir=tmpParentDir.TrimStart(separators)+@"\"+"InData";
			uploadDir=tmpParentDir.TrimStart(separators)+@"\"+"Upload";

			// The default channel "0" lists destination "0", the id of the default upload entry
			// below.
			ChannelInfo channelInfo=new ChannelInfo();
			channelInfo.ChannelId="0";
			channelInfo.ChannelName="チャネル0";
			channelInfo.DestinationId=new ArrayList();
			channelInfo.DestinationId.Add("0");
			// Unlike loading, which appends, the defaults replace both lists with new ones.
			channel=new ArrayList();
			channel.Add(channelInfo);

			UploadInfo uploadInfo=new UploadInfo();
			uploadInfo.DestinationId="0";
			uploadInfo.DestinationName="アップロード先0";
			uploadInfo.Address="Ralvanex01";	
			uploadInfo.Dir="Upload";
			uploadInfo.User="NextScreen";
			uploadInfo.Password="pass";
			upload=new ArrayList();
			upload.Add(uploadInfo);

			basicSpec.Calendar=true;
			basicSpec.DefaultScheduleUsedFirst=false;
			basicSpec.Port=11929;
			basicSpec.TopMost=false;
			basicSpec.NotActivate=false;
			basicSpec.NotUseCoverScreen=false;
			basicSpec.CorrectScreenPosition=false;
			basicSpec.UseNewMultiScreen=true;
			basicSpec.OpenGLEnabledOnMultiScreen=false;
			basicSpec.OpenGLEnabledOnTelopScreen=false;

			basicSpec.Debug=false;

			addOn.EmgTelop=false;
			addOn.Zanseki=false;
			addOn.ZansekiUri="http://localhost/NextScreen/zanseki/zanseki.xml";
		}

	}
}
