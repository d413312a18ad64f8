/*
 * Classifies file names by extension into media types and screen types using case-insensitive
 * regular expressions anchored at the end of the string. GetMediaType and GetScreenType test the
 * same patterns in the same order, telop first, then empty input, movie, image, flash and web, and
 * differ only in what they return: GetScreenType maps every non-telop match to multi.
 * GetRegexString builds a new Regex on each call.
 */
using System.Text.RegularExpressions;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
	public class NsExtension
	{
		/// <summary>
		/// MediaTypes（URIの拡張子から判別）
		/// </summary>
		public class MediaTypes
		{
			/// <summary>ムービーショー対応ムービーファイル</summary>
			public const string Movie = "movie";
			/// <summary>ムービーショー対応イメージファイル</summary>
			public const string Image = "image";
			/// <summary>ムービーショー対応Flashファイル</summary>
			public const string Flash = "flash";
			/// <summary>テロップが記載されているxmlを指定</summary>
			public const string Telop = "telop";
			/// <summary>ムービーショー対応HTMLファイル</summary>
			public const string Web = "web";
			/// <summary>ムービーショー対応フォルダ無指定(add folderで指定するように変更)</summary>
			public const string Folder = "folder";
			//none
			public const string None = "none";
		}

		/// <summary>
		/// ScreenTypes（screen要素のtypeとして利用可能な値）
		/// </summary>
		public class ScreenTypes
		{
			public const string Telop = "telop";
			public const string Multi = "multi";
			public const string None = "none";
		}

		#region メソッド

		/// <summary>
		/// メディアタイプ取得
		/// </summary>
		/// <param name="extention">拡張子</param>
		/// <returns>ムービーショーで表示可能な拡張子の場合はタイプを、
		/// それ以外の場合はnoneを返す。</returns>
		public static string GetMediaType(string extention)
		{
			Regex rep = GetRegexString(MediaTypes.Telop);
			if (rep.IsMatch(extention))
			{
				//テロップ
				return MediaTypes.Telop;
			}
			// An empty string is classified as telop; the comment treats it as a folder, which has
			// no extension.
			if (extention == string.Empty)
			{
				//フォルダの場合
				return MediaTypes.Telop;
			}
			rep = GetRegexString(MediaTypes.Movie);
			if (rep.IsMatch(extention))
			{
				//動画
				return MediaTypes.Movie;
			}
			rep = GetRegexString(MediaTypes.Image);
			if (rep.IsMatch(extention))
			{
				//イメージ
				return MediaTypes.Image;
			}
			rep = GetRegexString(MediaTypes.Flash);
			if (rep.IsMatch(extention))
			{
				//フラッシュ
				return MediaTypes.Flash;
			}
			rep = GetRegexString(MediaTypes.Web);
			if (rep.IsMatch(extention))
			{
				//ブラウザ
				return MediaTypes.Web;
			}

			// Example: "clip.MP4" matches the movie pattern ignoring case and gives movie, while
			// "notes.doc" matches nothing and gives none. Since each pattern ends with $, a whole
			// file name and a bare ".jpg" both work.
			return MediaTypes.None;
		}

		/// <summary>
		/// スクリーンタイプ取得
		/// </summary>
		/// <param name="extention">拡張子</param>
		/// <returns>ムービーショーで表示可能な拡張子の場合はタイプを、
		/// それ以外の場合はnoneを返す。</returns>
		public static string GetScreenType(string extention)
		{
			Regex rep = GetRegexString(MediaTypes.Telop);
			if (rep.IsMatch(extention))
			{
				//テロップ
				return ScreenTypes.Telop;
			}
			if (extention == string.Empty)
			{
				//フォルダの場合
				return ScreenTypes.Telop;
			}
			rep = GetRegexString(MediaTypes.Movie);
			if (rep.IsMatch(extention))
			{
				//動画
				return ScreenTypes.Multi;
			}
			rep = GetRegexString(MediaTypes.Image);
			if (rep.IsMatch(extention))
			{
				//イメージ
				return ScreenTypes.Multi;
			}
			rep = GetRegexString(MediaTypes.Flash);
			if (rep.IsMatch(extention))
			{
				//フラッシュ
				return ScreenTypes.Multi;
			}
			rep = GetRegexString(MediaTypes.Web);
			if (rep.IsMatch(extention))
			{
				//ブラウザ
				return ScreenTypes.Multi;
			}

			// Example: "photo.png" gives multi, "readme.txt" gives telop, and anything outside the
			// five pattern sets gives none.
			return ScreenTypes.None;
		}

		/// <summary>
		/// Regexの正規表現文字列取得
		/// </summary>
		/// <param name="mediaType">種類</param>
		/// <returns>Regex正規表現文字列</returns>
		public static Regex GetRegexString(string mediaType)
		{
			Regex rep = null;

			// Only the five media types with patterns are handled; any other value, including
			// Folder and None, leaves rep null, so IsMatch must not be called on the result for
			// those.
			switch (mediaType)
			{
				case MediaTypes.Telop:
				rep = new Regex(@"(?:\.xml$)|(?:\.txt$)",
				 RegexOptions.IgnoreCase |
				 RegexOptions.Singleline);
				break;
				case MediaTypes.Movie:
				// The audio extensions mp3 and wma are in this set, so such files are classified
				// as movie.
				rep = new Regex(@"(?:\.wmv$)|(?:\.avi$)|(?:\.mpg$)" +
				 "|(?:\\.mpeg$)|(?:\\.asf$)|(?:\\.m2p$)|(?:\\.m4v$)" +
				 "|(?:\\.mov$)|(?:\\.mp4$)|(?:\\.mp3$)|(?:\\.wma$)",
				 RegexOptions.IgnoreCase | RegexOptions.Singleline);
				break;
				case MediaTypes.Image:
				rep = new Regex(@"(?:\.jpg$)|(?:\.jpeg$)|(?:\.bmp$)" +
				 "|(?:\\.png$)|(?:\\.gif$)",
				 RegexOptions.IgnoreCase |
				 RegexOptions.Singleline);
				break;
				case MediaTypes.Flash:
				rep = new Regex(@"(?:\.swf$)",
				 RegexOptions.IgnoreCase | RegexOptions.Singleline);
				break;
				case MediaTypes.Web:
				rep = new Regex(@"(?:\.html$)|(?:\.htm$)",
				 RegexOptions.IgnoreCase |
				 RegexOptions.Singleline);
				break;
			}
			return rep;
		}
		#endregion
	}
}
