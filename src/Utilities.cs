/*
 * Static helpers that write a default channel file, pull the first iframe src out of an HTML file,
 * and estimate how many characters a font can draw in a given size. CheckTextMaxLength calls
 * GetCharMaxLength, which measures one test character through GetTextDrawnSize.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using Ralvanex.NextScreen.NextScreenAuthor;

namespace Ralvanex.NextScreen {
	public class Utilities {
		public Utilities() {
		}

		/// <summary>
		/// Returns true without touching the file when it exists and force is false. Otherwise it
		/// clears ReadOnly (tested first, because XOR toggles the bit) and writes a NextScreen root
		/// holding one channel with a default schedule whose defaultstage is empty. Any write error
		/// returns false.
		/// </summary>
		public static bool CreateDefaultChannelFile( string fileName, bool force ) {
			if ( File.Exists( fileName ) && ! force ) {
				return true;
			}

			// 読み取り専用属性を解除
			if ( File.Exists( fileName ) ) {
				try {
					FileAttributes atts = File.GetAttributes( fileName );    // ファイルの属性を取得
					if ( ( atts & FileAttributes.ReadOnly ) > 0 ) {
						File.SetAttributes( fileName, atts ^ FileAttributes.ReadOnly );
					}
				}
				catch {
					return false;
				}
			}

			try {
				XmlTextWriter xml = new XmlTextWriter( fileName, Encoding.UTF8 );
				xml.Formatting = System.Xml.Formatting.Indented;
				xml.WriteStartDocument( true );

				// ルート要素
				xml.WriteStartElement( "NextScreen" );

				// チャネル登録
				xml.WriteStartElement( "channel" );
				xml.WriteAttributeString( "name", "基本" );
				xml.WriteStartElement( "schedule" );
				xml.WriteAttributeString( "type", "default" );
				xml.WriteAttributeString( "defaultstage", "" );
				xml.WriteEndElement();
				xml.WriteEndElement();

				// ルート終端要素
				xml.WriteEndElement();

				xml.WriteEndDocument();
				xml.Flush();
				xml.Close();
			}
			catch {
				return false;
			}
			return true;
		}

		public static string GetUriFromInnerFrame( string htmlFile ) {
			string uri = string.Empty;
			string html = string.Empty;
			StreamReader sr = null;
			try {
				sr = new StreamReader( htmlFile );
				html = sr.ReadToEnd();
			}
			catch {
			}
			finally {
				try {
					sr.Close();
				}
				catch {
				}
			}

			// If the file cannot be read, html stays empty and the result is string.Empty. Only
			// the first match counts, and src must directly follow iframe: an IFRAME element
			// written with SRC="a.html" yields a.html, but one written as iframe width="1"
			// src="a.html" yields string.Empty.
			Regex r = new Regex( "(?:iframe\\s+src=\"(?<1>[^\"]*)\")", RegexOptions.IgnoreCase );
			uri = r.Match( html ).Groups[ 1 ].Value;
			return uri;
		}

		public static SizeF GetTextDrawnSize( string text, Font font ) {
			Bitmap bmp = new Bitmap( 100, 100 );
			Graphics g = Graphics.FromImage( bmp );

			SizeF size = g.MeasureString( text, font );

			g.Dispose();
			bmp.Dispose();

			return size;
		}

		public static long GetCharMaxLength( Font font, SizeF size ) {
			// 縦書きフォントは「厵」（縦棒が繰り返しの字）の形に変換されて描画されるため、
			// 漢字「厵」の描画サイズで最大文字数を計算する
			string testChar = "厵";

			// テスト文字の描画サイズ
			SizeF testSize = GetTextDrawnSize( testChar, font );

			long result = 0;
			// The longer side of size chooses the axis, with ties going horizontal, and the zero
			// checks avoid dividing by zero. Example: a 32768 by 32768 size with a test character
			// 20 wide gives 1638.
			if ( size.Width >= size.Height ) {
				// 横書き
				result = size.Width > 0f && testSize.Width > 0f ? ( long )( size.Width / testSize.Width ) : 0;
			}
			else {
				// 縦書き
				result = size.Height > 0f && testSize.Height > 0f ? ( long )( size.Height / testSize.Height ) : 0;
			}

			return result;
		}

		public static bool CheckTextMaxLength( string text, Font font, out long maxLength ) {
			// 最大フォントサイズ
			int maxFontSize = 32768;
			// The container is square, so GetCharMaxLength always takes its horizontal branch
			// here. maxLength is set whether or not the text fits, and text.Length counts UTF-16
			// code units.
			SizeF maximumContainerSize = new SizeF( maxFontSize, maxFontSize );

			// maximumContainerSizeの大きさにfontで描画できる最大文字数
			long maxCharLength = GetCharMaxLength( font, maximumContainerSize );

			maxLength = maxCharLength;

			// 文字列の長さが描画可能文字数以内かどうか
			if ( text.Length <= maxCharLength ) {
				return true;
			}
			else {
				return false;
			}
		}
	}
}
