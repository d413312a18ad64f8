/*
 * Loads one screen of a stage file into a reusable content object and steps through its object
 * elements one at a time, and also searches a stage file for any use of a given object URI.
 * GetFromXml walks NextScreen, stage, contents and the screen whose id matches, leaving the shared
 * navigator on that screen's first child. Each MoveToNext call then fills the inherited fields
 * from the next object element, applying defaults for absent attributes, and advances.
 * GetParametersFromNodes reads Param children of the current object and returns the navigator to
 * it. The copy constructors duplicate every field from another instance.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Collections.Generic;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	/// <summary>
	/// コンテンツに関する情報を保持、操作するクラス。XMLから情報を取得して、
	/// パースを行う機能を持つ。
	/// </summary>
	public class ContentObject : ContentObjectBase
	{
		/// <summary>
		/// パースすため、取得したXMLを保持しておく。原則 /object がカレント
		/// </summary>
		XPathNavigator nav;
		/// <summary>
		/// Set by a successful GetFromXml and then by each MoveToNext from whether a following
		/// sibling exists; while false, MoveToNext returns false at once.
		/// </summary>
		bool nextFlag;

		/// <summary>
		/// コンストラクタ。何も値を代入しない
		/// </summary>
		public ContentObject()
		{
		}

		/// <summary>
		/// コンストラクタ。引数として渡されたオブジェクトからフィールドの値を
		/// 代入する
		/// </summary>
		/// <param name="obj"></param>
		public ContentObject(ContentObject obj)
		{
			CopyFromBaseObject(obj);
		}

		public ContentObject(ContentObjectBase obj)
		{
			CopyFromBaseObject(obj);
		}

		void CopyFromBaseObject(ContentObjectBase obj)
		{
			this.uri = obj.uri;
			this.screenID = obj.screenID;
			this.mediaType = obj.mediaType;
			this.fileName = obj.fileName;
			this.transInType = obj.transInType;
			this.transOutType = obj.transOutType;
			this.transInTime = obj.transInTime;
			this.transOutTime = obj.transOutTime;
			this.showTime = obj.showTime;
			this.playingDuration = obj.playingDuration;
			this.offsetX = obj.offsetX;
			this.offsetY = obj.offsetY;
			this.detectPlaying = obj.detectPlaying;

			// parameters gets its own MediaParameters instance filled through CopyTo; when the
			// source has none, or CopyTo returns false, this object's parameters field keeps its
			// previous value.
			if (obj.parameters != null)
			{
				var copiedParameters = new MediaParameters();
				if (obj.parameters.CopyTo(copiedParameters))
				{
					this.parameters = copiedParameters;
				}
			}
			zoomFactor = obj.zoomFactor;
			playingDirection = obj.playingDirection;
			this.preload = obj.preload;
			this.fontsize = obj.fontsize;
			this.fgcolor = obj.fgcolor;
			this.bgcolor = obj.bgcolor;
			this.transparent = obj.transparent;
			this.image = obj.image;
			this.wait = obj.wait;
			this.step = obj.step;
			this.waitAuto = obj.waitAuto;
			this.fontname = obj.fontname;
			this.bold = obj.bold;
			this.italic = obj.italic;
			this.antialias = obj.antialias;
			this.left = obj.left;
			this.top = obj.top;

		}
		/// <summary>
		/// 指定したXMLから指定のシーン（「コンテンツ群」）情報を読み込んでオブジェクトを初
		/// 期化する
		/// </summary>
		/// <param name="fileName">XMLファイル名</param>
		/// <param name="screenID">取得したいシーンのID。ID指定はアプリケーションによっては
		/// 無条件で0とすることもあり</param>
		/// <returns>
		/// <value>true</value>：読み込み成功
		/// <value>false</value>：ファイルが無いかその他のエラーが発生</returns>
		public bool GetFromXml(string fileName, string screenID)
		{
			// ファイル存在確認
			if ( !File.Exists( fileName))
			{
				return false;
			}
			// フィールドに代入
			this.fileName = fileName;
			// XMLから情報取得
			bool locFind = false;
			XmlDocument xDoc = new XmlDocument();
			// Load is not wrapped, so a malformed file throws to the caller; only a missing file
			// returns false.
			xDoc.Load(fileName);

			nav = xDoc.CreateNavigator();

			// /NextScreen
			nav.MoveToFirstChild();
			do
			{
				if (nav.Name == "NextScreen")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());

			// ここまででカレントノードは/NextScreen
			if (!locFind)
				return false;
			locFind = false;

			nav.MoveToFirstChild();
			do
			{
				// /NextScreen/Stage
				if (nav.Name == "stage")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());

			// ここまででカレントノードは/NextScreen/Stage
			if (!locFind)
				return false;
			locFind = false;

			nav.MoveToFirstChild();
			do
			{
				// /NextScreen/Stage/Contents
				if (nav.Name == "contents")
				{
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());
			//	/NextScreen/Stage/Contents

			if (!locFind)
				return false;
			locFind = false;
			nav.MoveToFirstChild();
			do
			{
				// /NextScreen/Stage/Contents/Screen
				if (nav.Name == "screen")
				{
					// 最初に見つかった条件を満たすシーンの要素を対象とする
					if (nav.GetAttribute("id", "") != screenID)
						continue;
					// ここへきて初めてオブジェクトの参照対象を引き数で指定した
					// シーン要素に合わせる
					this.screenID = screenID;
					locFind = true;
					break;
				}
			} while (nav.MoveToNext());
			//	/NextScreen/Stage/Contents/Screen

			if (!locFind)
				return false;

			nav.MoveToFirstChild();
			// /NextScreen/Stage/Contents/Screen/Object
			nextFlag = true;
			return true;
		}
		/// <summary>
		/// 現在コンテンツ群Channelから取得したオブジェクトの位置から次のオブジェクトをオブジェクトの位
		/// 置情報として取得する
		/// </summary>
		/// <returns>
		/// <value>true</value>：次のブジェクトが取得できた
		/// <value>false</value>：次のオブジェクトがない</returns>
		public bool MoveToNext()
		{
			// 次の要素がない場合は何もしない
			if (!nextFlag)
				return false;

			bool locFind = false;
			string locStrValue;
			string locStrTransInTime;
			string locStrTransOutTime;
			string locStrShowTime;
			string locStrOffsetX;
			string locStrOffsetY;

			// テストでいろんなファイル順に対応すべくすべてのノードを探索
			do
			{
				// /NextScreen/Stage/Contents/Screen/Object
				if (nav.Name != "object")
					continue;

				// ここでオブジェクトの情報を取得
				uri = nav.GetAttribute("uri", "");
				mediaType = nav.GetAttribute("type", "");

				transInType = nav.GetAttribute("transInType", "");
				transOutType = nav.GetAttribute("transOutType", "");

				locStrTransInTime = nav.GetAttribute("transInTime", "");
				locStrTransOutTime = nav.GetAttribute("transOutTime", "");
				locStrShowTime = nav.GetAttribute("showTime", "");
				locStrOffsetX = nav.GetAttribute("offsetX", "");
				locStrOffsetY = nav.GetAttribute("offsetY", "");

				// Empty attributes fall back to defaults, both transition times 0 and showTime 5;
				// a nonempty value that is not a number makes double.Parse throw, and MoveToNext
				// does not catch it.
				transInTime = locStrTransInTime == "" ? 0 : double.Parse(locStrTransInTime);
				transOutTime = locStrTransOutTime == "" ? 0 : double.Parse(locStrTransOutTime);
				showTime = locStrShowTime == "" ? 5 : double.Parse(locStrShowTime);

				// detectPlaying, antialias and Preload default to true and become false only for
				// "false" in any letter case; bold, italic and transparent below work the other
				// way and are true only for exactly lowercase "true".
				detectPlaying = string.Compare(nav.GetAttribute("detectPlaying", ""), "false", true) == 0 ? false : true;
				offsetX = locStrOffsetX == "" ? 0 : int.Parse(locStrOffsetX);
				offsetY = locStrOffsetY == "" ? 0 : int.Parse(locStrOffsetY);

				var playingDurationStr = nav.GetAttribute("playingDuration", "");
				playingDuration = string.IsNullOrEmpty(playingDurationStr) ? 0 : double.Parse(playingDurationStr);

				// ZoomFactor, left and top use TryParse, so unlike the Parse-based attributes a
				// bad value quietly becomes its default (1.0 or 0) instead of throwing.
				var zoomFactorStr = nav.GetAttribute("ZoomFactor", "");
				double doubleValue;
				if (double.TryParse(zoomFactorStr, out doubleValue))
				{
					zoomFactor = doubleValue;
				}
				else
				{
					zoomFactor = 1.0;
				}

				locStrValue = nav.GetAttribute("wait", "");
				// Example: an object without wait or step gets wait 17 and step 2; with wait="30"
				// it gets 30.
				wait = locStrValue == "" ? 17 : int.Parse(locStrValue);

				locStrValue = nav.GetAttribute("step", "");
				step = locStrValue == "" ? 2 : int.Parse(locStrValue);

				waitAuto = (string.Compare(nav.GetAttribute("WaitAuto", ""), "true", true) == 0);
				fontname = nav.GetAttribute("fontname", "");
				// An absent fontname falls back to a fixed font name, and absent colors to white
				// text on black.
				fontname = fontname == "" ? "MS UI Gothic" : fontname;
				locStrValue = nav.GetAttribute("fontsize", "");
				fontsize = locStrValue == "" ? 32 : float.Parse(locStrValue);
				locStrValue = nav.GetAttribute("fgcolor", "");
				fgcolor = locStrValue == "" ? "#FFFFFF" : locStrValue;
				locStrValue = nav.GetAttribute("bgcolor", "");
				bgcolor = locStrValue == "" ? "#000000" : locStrValue;
				bold = nav.GetAttribute("bold", "") == "true" ? true : false;
				italic = nav.GetAttribute("italic", "") == "true" ? true : false;
				transparent = nav.GetAttribute("transparent", "") == "true" ? true : false;
				antialias = string.Compare(nav.GetAttribute("antialias", ""), "false", true) == 0 ? false : true;

				string direction = nav.GetAttribute("playingDirection", "");
				if (!String.IsNullOrEmpty(direction))
				{
					playingDirection = Direction.GetDirection(direction);
				}
				else
				{
					playingDirection = Direction.Directions.Undefined;
				}

				int leftValue;
				left = int.TryParse(nav.GetAttribute("left", ""), out leftValue) ? leftValue : 0;

				int topValue;
				top = int.TryParse(nav.GetAttribute("top", ""), out topValue) ? topValue : 0;

				preload = string.Compare(nav.GetAttribute("Preload", ""), "false", true) == 0 ? false : true;

				locFind = true;
				// Cleared first so that parameters from the previous object never carry over; it
				// is set again only if this object has a Param child with a nonempty name.
				parameters = null;
				if (nav.HasChildren)
				{
					GetParametersFromNodes(nav);
				}
				// GetParametersFromNodes returns the navigator to the object element, so this
				// advances to the object's next sibling; nextFlag becomes false after the last
				// one.
				nextFlag = nav.MoveToNext();
				break;
			} while (nav.MoveToNext());
			return locFind;
		}

		/// <summary>
		/// Get child element with name "Param" and construct parameters
		/// </summary>
		/// <param name="nav"></param>
		void GetParametersFromNodes(XPathNavigator nav)
		{
			try
			{
				// Moves to the first element child, skipping text nodes; with no element child the
				// navigator stays on the object and nothing changes.
				if (!nav.MoveToChild(XPathNodeType.Element))
				{
					return;
				}
				var p = new MediaParameters();
				do
				{
					if (string.Compare(nav.LocalName, "Param", true) == 0)
					{
						var paramName = string.Empty;
						var paramValue = string.Empty;
						// Attribute names Name and Value are matched ignoring case; MoveToParent
						// then returns from the attribute to the Param element so the sibling scan
						// can continue.
						if (nav.MoveToFirstAttribute())
						{
							do
							{
								if (string.Compare(nav.Name, "Name", true) == 0)
								{
									paramName = nav.Value;
								}
								if (string.Compare(nav.Name, "Value", true) == 0)
								{
									paramValue = nav.Value;
								}

							} while (nav.MoveToNextAttribute());
							nav.MoveToParent();
						}
						// A Param without a name, or with no attributes, is dropped; a missing
						// Value gives an empty string.
						if (!string.IsNullOrEmpty(paramName))
						{
							var parameter = new Parameter(paramName, paramValue);
							p.Add(parameter);
						}
					}
				} while (nav.MoveToNext(XPathNodeType.Element));
				if (p.Count > 0)
				{
					parameters = p;
				}
				// Returns to the object element, which MoveToNext relies on when it advances to
				// the next object.
				nav.MoveToParent();
			}
			catch
			{
			}
		}

        /// <summary>
        /// 指定オブジェクトを使うコンテンツが存在するかを検索する
        /// </summary>
        /// <param name="stageFile">ステージエディタファイルのパス</param>
        /// <param name="objectName">オブジェクトの識別URI</param>
        /// <returns>true：発見した</returns>
		public static bool Search( string stageFile, string objectName)
		{
			// Returns true on the first match, checking the stage element's bgimage attribute
			// first and then the uri of each object in each screen; a missing file, unparsable
			// XML, or an absent stage or screen element (SelectSingleNode returns null) gives
			// false.
			if (!File.Exists( stageFile))
			{
				return false;
			}

			XPathNavigator nav;
			string locUri;
			XmlDocument doc = new XmlDocument();

			try
			{
				// stageファイルをロード
				doc.Load( stageFile);

				// stageノードを取り出す
				XmlNode node = doc.SelectSingleNode("/NextScreen/stage");

				// XPathNavigatorインスタンスを取得
				nav = node.CreateNavigator();

				if (nav.GetAttribute("bgimage", "") == objectName)
				{
					return true;
				}

				// screenノードを取り出す
				node = doc.SelectSingleNode("/NextScreen/stage/contents/screen");

				// XPathNavigatorインスタンスを取得
				nav = node.CreateNavigator();
			}
			catch
			{
				return false;
			}

			do {
				// すべてのシーンを取り出す
				if (nav.LocalName != "screen")
					continue;

				if (!nav.MoveToFirstChild())
					continue;
				// 指定シーン内のすべてのオブジェクトに関して走査
				if (nav.LocalName != "object")
				{
					nav.MoveToParent();
					continue;
				}
				do {
					// すべてのオブジェクトを取り出す
					if (nav.LocalName != "object")
						continue;
					try {
						locUri = nav.GetAttribute("uri", "");
					}
					catch
					{
						continue;
					}
					if (locUri == objectName)
						return true;
				} while(nav.MoveToNext());
				// Back on the screen element so the outer loop can move to the next screen.
				nav.MoveToParent();
			} while(nav.MoveToNext());

			return false;
		}
	}
}
