/*
 * Holds one stage's size, position, background and zoom settings, and GetFromXml loads them from
 * the stage element of an XML file. Width/Height and VWidth/VHeight are two views of one size
 * linked by the ratio rait: setting either side recomputes the other, and setting Rait recomputes
 * the zoomed size from the real size. Setting BgImage also loads the picture from DataDir, so
 * DataDir must be set before BgImage or GetFromXml if the image is to load. ShallowCopy and
 * CompareTo cover every setting except DataDir and the loaded image.
 */
using System.IO;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
    /// <summary>
    /// ステージの情報を格納するクラス
    /// </summary>
    public class StageInfo
    {
        /// <summary>
        /// ステージの背景色
        /// </summary>
        private string bgColor;

        /// <summary>
        /// ステージの背景画像
        /// </summary>
        private string bgImage;

        /// <summary>
        /// 背景用の画像を取得
        /// </summary>
        private System.Drawing.Image image;

        /// <summary>
        /// データディレクトリのパスを取得或いは設定する
        /// </summary>
        private string dataDir = string.Empty;

        /// <summary>
        /// ステージの幅
        /// </summary>
        private int width;

        /// <summary>
        /// ステージの高さ
        /// </summary>
        private int height;

        /// <summary>
        /// ステージのX座標
        /// </summary>
        private int x;

        /// <summary>
        /// ステージのY座標
        /// </summary>
        private int y;

        /// <summary>
        /// ステージのズーム後の幅
        /// </summary>
        private int vWidth;

        /// <summary>
        /// ステージのズーム後の高さ
        /// </summary>
        private int vHeight;

        /// <summary>
        /// ズームが有効かどうか
        /// </summary>
        private bool zoomToDesktop;

        /// <summary>
        /// スクリーン補正する
        /// </summary>
        private bool screenCorrection; //0.3.7.2

        /// <summary>
        /// ズーム倍率
        /// </summary>
        private double rait;

        /// <summary>
        /// レイアウトタイプ
        /// </summary>
        public enum StageTypes { Normal, BroadCastLayout_L };

        /// <summary>
        /// レイアウトタイプを取得或いは設定する
        /// </summary>
        private StageTypes stageType;

        /// <summary>
        /// データディレクトリのパスを取得或いは設定する
        /// </summary>
        public string DataDir
        {
            get { return dataDir; }
            set { dataDir = value; }
        }

        /// <summary>
        /// ステージ幅を取得或いは設定する
        /// </summary>
        public int Width
        {
            get { return width; }
            set
            {
                width = value;
                // Truncates toward zero: width 1023 at rait 0.75 gives 767.25, so vWidth is 767.
                vWidth = (int)(width * rait);
            }
        }

        /// <summary>
        /// ステージ高さを取得或いは設定する
        /// </summary>
        public int Height
        {
            get { return height; }
            set
            {
                height = value;
                vHeight = (int)(height * rait);
            }
        }

        /// <summary>
        /// X座標を取得或いは設定する
        /// </summary>
        public int X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Y座標を取得或いは設定する
        /// </summary>
        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// 拡大表示時のステージ幅を取得或いは設定する
        /// </summary>
        public int VWidth
        {
            get { return vWidth; }
            set
            {
                vWidth = value;
                // Zero maps straight to zero; otherwise the division truncates. For example,
                // vWidth 100 at rait 0.3 gives width 333, and setting Width back to 333 gives
                // vWidth 99.
                width = vWidth == 0 ? 0 : (int)(vWidth / rait);
            }
        }

        /// <summary>
        /// 拡大表示時のステージ高さを取得或いは設定する
        /// </summary>
        public int VHeight
        {
            get { return vHeight; }
            set
            {
                vHeight = value;
                // Same conversion as VWidth, applied to the height.
                height = vHeight == 0 ? 0 : (int)(vHeight / rait);
            }
        }

        /// <summary>
        /// 倍率を取得或いは設定する
        /// </summary>
        public double Rait
        {
            get { return rait; }
            set
            {
                // Reassigning the current width and height through their setters keeps the real
                // size and recomputes the zoomed size with the new ratio.
                rait = value;
                Width = width;
                Height = height;
            }
        }

        /// <summary>
        /// ステージの背景色を取得或いは設定する
        /// </summary>
        public string BgColor
        {
            get { return bgColor; }
            set { bgColor = value; }
        }

        /// <summary>
        /// ステージの背景画像を取得或いは設定する
        /// </summary>
        public string BgImage
        {
            get { return bgImage; }
            set
            {
                bgImage = value;
                // When either the name or DataDir is empty, nothing is loaded and the previous
                // image stays.
                if ((!string.IsNullOrEmpty(bgImage)) && (!string.IsNullOrEmpty(dataDir)))
                {
                    string bgImagePath = System.IO.Path.Combine(dataDir, bgImage);
                    if (System.IO.File.Exists(bgImagePath))
                    {
                        //画像読み込み
                        try
                        {
                            // FileMode.Open needs an existing file. A file that is not a readable
                            // image throws and falls through to the placeholder.
                            // The image is copied, so it no longer needs the stream once that is closed.
                            using (FileStream fs = new FileStream(bgImagePath, FileMode.Open, FileAccess.Read))
                            using (System.Drawing.Image loaded = System.Drawing.Image.FromStream(fs))
                            {
                                image = new System.Drawing.Bitmap(loaded);
                                fs.Close();
                            }
                        }
                        catch
                        {
                            //画像ファイルが壊れてる場合    
                            SetNullImage();
                        }
                    }
                    else
                    {
                        //画像が無い場合
                        SetNullImage();
                    }
                }
            }
        }

        /// <summary>
        /// プレビュー表示するステージの背景画像
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// ズームが有効かどうかを取得或いは設定する
        /// </summary>
        public bool ZoomToDesktop
        {
            get { return zoomToDesktop; }
            set { zoomToDesktop = value; }
        }

        /// <summary>
        /// レイアウトタイプを取得或いは設定する
        /// </summary>
        public StageTypes StageType
        {
            get { return stageType; }
            set { stageType = value; }
        }

        /// <summary>
        /// スクリーン補正を取得或いは設定する 20110325
        /// </summary>
        public bool ScreenCoreection
        {
            get { return screenCorrection; }
            set { screenCorrection = value; }
        }

        /// <summary>
        /// NextScreenAuthor.StageInfo クラスの新しいインスタンスを初期化する
        /// </summary>
        public StageInfo()
        {
            // rait starts at 1, so real and zoomed sizes match until Rait is set.
            rait = 1;
            stageType = StageTypes.Normal;
        }

        /// <summary>
        /// 新しいインスタンス生成
        /// </summary>
        /// <returns>新しいインスタンス</returns>
        public StageInfo ShallowCopy()
        {
            // Fields are assigned directly, so the size setters do not recompute each other.
            // DataDir and image are not copied, so the copy has no loaded picture.
            StageInfo ret = new StageInfo();
            ret.bgColor = bgColor;
            ret.bgImage = bgImage;
            ret.width = width;
            ret.height = height;
            ret.x = x;
            ret.y = y;
            ret.vWidth = vWidth;
            ret.vHeight = vHeight;
            ret.zoomToDesktop = zoomToDesktop;
            ret.rait = rait;
            ret.stageType = stageType;
            ret.screenCorrection = screenCorrection;
            return ret;
        }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="obj">比較オブジェクト</param>
        /// <returns>比較結果</returns>
        public bool CompareTo(StageInfo obj)
        {
            // Tests equality, not ordering: the result is true only when every setting copied by
            // ShallowCopy matches, with rait compared as an exact double. obj must be non-null.
            if (obj.bgColor != bgColor) return false;
            if (obj.bgImage != bgImage) return false;
            if (obj.width != width) return false;
            if (obj.height != height) return false;
            if (obj.x != x) return false;
            if (obj.y != y) return false;
            if (obj.vWidth != vWidth) return false;
            if (obj.vHeight != vHeight) return false;
            if (obj.zoomToDesktop != zoomToDesktop) return false;
            if (obj.rait != rait) return false;
            if (obj.stageType != stageType) return false;
            if (obj.screenCorrection != screenCorrection) return false;

            return true;
        }

        /// <summary>
        /// ステージファイルを読み込む
        /// </summary>
        /// <param name="fileName">ステージXMLファイルパス</param>
        public void GetFromXml(string fileName)
        {
            //タグがあるかチェックする
            bool rv = false;
            // On failure a message box is shown and the method returns early, leaving any earlier
            // values in place.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            try
            {
                doc.Load(fileName);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("ステージファイルを読めません。", "エラー",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            System.Xml.XPath.XPathNavigator nav = doc.CreateNavigator();
            // Same walk as the license key file: find NextScreen among the top-level nodes, then
            // its first stage child.
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "NextScreen")
                {
                    rv = true;
                    break;
                }
            } while (nav.MoveToNext());

            if (!rv)
            {
                System.Windows.Forms.MessageBox.Show("ステージファイルが不正です。(001)", "エラー",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            rv = false;
            nav.MoveToFirstChild();
            do
            {
                if (nav.Name == "stage")
                {
                    rv = true;
                    break;
                }
            } while (nav.MoveToNext());
            if (!rv)
            {
                System.Windows.Forms.MessageBox.Show("ステージファイルが不正です。(001)", "エラー",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // GetAttribute returns an empty string for a missing attribute, so bgcolor and bgimage
            // become empty rather than null.
            BgColor = nav.GetAttribute("bgcolor", "");
            BgImage = nav.GetAttribute("bgimage", "");
            // These go through the setters, so the zoomed size is recomputed with the current
            // rait, which the file does not set.
            Width = int.Parse(nav.GetAttribute("width", ""));
            Height = int.Parse(nav.GetAttribute("height", ""));

            //位置情報を読み込む
            int x;
            // A missing or non-numeric position defaults to 0.
            X = int.TryParse(nav.GetAttribute("x-position", ""), out x) ? x : 0;
            int y;
            Y = int.TryParse(nav.GetAttribute("y-position", ""), out y) ? y : 0;

            // Only the exact lowercase text true turns these on, so True or 1 read as false.
            ZoomToDesktop = (nav.GetAttribute("zoom-to-desktop", "") == "true" ? true : false);
            ScreenCoreection = (nav.GetAttribute("screenCorrection", "") == "true" ? true : false); //0.3.7.2
        }

        /// <summary>
        /// 格納する背景画像がnullの場合の代替画像を作る
        /// </summary>
        private void SetNullImage()
        {
            // Draws a 640x400 pale background with an orange-red frame and both diagonals. The
            // 5-pixel frame is inset by 2 and shrunk by 5 so the stroke stays inside the bitmap.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(640, 400);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.AliceBlue);
            graphics.FillRectangle(brush, new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height));

            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.OrangeRed, 5);
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.DrawRectangle(pen, new System.Drawing.Rectangle(2, 2, bitmap.Width - 5, bitmap.Height - 5));
            graphics.DrawLine(pen, 0, 0, bitmap.Width, bitmap.Height);
            graphics.DrawLine(pen, 0, bitmap.Height, bitmap.Width, 0);

            //格納
            image = bitmap;
            graphics.Dispose();
            brush.Dispose();
            pen.Dispose();
        }
    }

}
