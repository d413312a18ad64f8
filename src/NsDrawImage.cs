/*
 * Shows a still image in a target rectangle for a set time. It can first run an in-transition from
 * a start image and end with an out-transition to an end image, both rendered by EffectImage
 * objects. An Init overload or matching constructor loads or receives the images, redraws each at
 * the target size and sets up the timers. The caller then polls DoDraw, which runs the in-effect,
 * the main display and the out-effect in turn and returns false once done. Frames go straight
 * through GDI+ or via an off-screen bitmap and BitBlt, chosen by UseBitBlt.
 */
using System;
using Ralvanex.Utilites;

namespace Ralvanex.NextScreen {
    /// <summary>
    /// 次世代スクリーンにおける画像および動画の描画クラスです。
    /// Macromedia Director6 を参考に作成しています。
    /// トランジションイン
    /// 　・フェード　・・・　インとアウトのそれぞれの秒数から算出されたピクセル単位で、以前の画像と次の画像を交互に描画します。
    /// 　・ブラインドアップ・・・ ブラインドのようにフェードする部分を布のように上に移動していきます。
    /// 　・ブラインドダウン・・・ ブラインドのようにフェードする部分を布のように下に移動していきます。
    /// 　・カバーレフトトゥライト・・・ シートを引っ張って覆うように、画像が左から右に覆うように描画します。
    /// 処理速度向上のため、タイマーではなく、フレームレートで動作しています。
    /// ビデオインはサポートしていません。
    /// </summary>
    public class NsDrawImage : IDisposable {
        #region EffectTypes

        /// <summary>
        /// トランジションインタイプ
        /// </summary>
        public enum TransInTypes {
            fade = 0,
            blindUp = 1,
            blindDown = 2,
            coverLeftToRight = 3,
            none = 9999
        }
        /// <summary>
        /// トランジションアウトタイプ
        /// </summary>
        public enum TransOutTypes {
            fade = 0,
            blindUp = 1,
            blindDown = 2,
            coverLeftToRight = 3,
            none = 9999
        }

        #endregion
        #region Constuctor

        /// <summary>
        /// メインイメージのみ入力するコンストラクタです。
        /// </summary>
        /// <param name="mainImagePath">メインに描画する画像のパス</param>
        /// <param name="mainDuration">メインイメージが表示される秒数</param>
        /// <param name="destGraphics">描画対象のグラフィックス</param>
        /// <param name="destRect">描画対象の矩形</param>
        public NsDrawImage(string mainImagePath, double mainDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            Init(mainImagePath, mainDuration, destGraphics, destRect);
        }
        /// <summary>
        /// 初期化メソッド
        /// </summary>
        public void Init(string mainImagePath, double mainDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            initTick = Environment.TickCount;
            // initTick, recorded just above, is taken before the file is loaded, so load time and
            // the in-effect are later subtracted from the main display time.
            this.processStatusFlag = false;
            /* 描画元の画像を作成 */
            System.Drawing.Image mainImage = this.GetImageFromFile(mainImagePath, destRect);
            // GetImageFromFile already substitutes an error image for a missing or unreadable
            // file, so null here means even that fallback could not be read.
            if (mainImage == null) {
                this.initializeFlag = false;
                return;
            }
            // Constractor2 stores a second, resized copy; the loaded image is disposed afterwards
            // unless ResizeImage failed and kept the same instance as this.mainImage.
            this.Constractor2(mainImage, mainDuration, destGraphics, destRect);
            /* 読み込んだ画像は大きさを合わせた画像に置き換わったので開放 */
            if (this.mainImage != mainImage) mainImage.Dispose();
        }
        /// <summary>
        /// メインイメージのみ入力するコンストラクタです。
        /// </summary>
        /// <param name="mainImage">メインに描画する画像</param>
        /// <param name="mainDuration">メインイメージが表示される秒数</param>
        /// <param name="destGraphics">描画対象のグラフィックス</param>
        /// <param name="destRect">描画対象の矩形</param>
        public NsDrawImage(System.Drawing.Image mainImage, double mainDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            Init(mainImage, mainDuration, destGraphics, destRect);
        }
        /// <summary>
        /// 初期化メソッド
        /// </summary>
        public void Init(System.Drawing.Image mainImage, double mainDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            initTick = Environment.TickCount;
            this.processStatusFlag = false;
            // The caller keeps ownership of the passed image; this instance holds and later
            // disposes only the resized copy, or the passed image itself if resizing failed.
            if (mainImage == null) {
                this.initializeFlag = false;
                return;
            }
            this.Constractor2(mainImage, mainDuration, destGraphics, destRect);
        }
        /// <summary>
        /// コンストラクターのメイン
        /// </summary>
        private void Constractor2(System.Drawing.Image mainImage, double mainDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            // Sets up the main-only mode: both transitions are none and both durations zero, so
            // DoDraw never touches the effect objects.
            this.processStatusFlag = false;
            /* 対象の矩形を大きさに加工処理 */
            this.mainImage = ResizeImage(mainImage, destRect);
            if (this.mainImage == null) {
                this.initializeFlag = false;
                return;
            }
            /* 変数の保存 */
            this.destGraphics = destGraphics;
            this.destRect = destRect;
            this.mainDuration = mainDuration;

            /* トランジション系の初期化 */
            this.transInType = TransInTypes.none;
            this.transOutType = TransOutTypes.none;
            // A zero outDuration gives the main phase the whole mainDuration in DoDraw, e.g. 5.0 s
            // becomes 5000 ms minus the time since Init.
            this.inDuration = 0.0;
            this.outDuration = 0.0;

            /* 終了処理 */
            this.initializeFlag = true;
            this.processStatusFlag = false;
            // firstProccessFlag makes the next DoDraw that reaches the main phase compute the main
            // timer and draw the first frame.
            this.firstProccessFlag = true;

            /* タイマの初期化 */
            mainImageTimer = new TimerWait();

            // Runs last because it sizes the off-screen bitmap from destRect, stored above.
            this.InitillizeBitBlt();
        }
        /// <summary>
        /// ビットブリット初期化メソッド
        /// </summary>
        private void InitillizeBitBlt() {
            // The off-screen bitmap survives re-initialisation while the target size is unchanged
            // and is replaced only when the size differs, so repeated Init calls with one
            // rectangle allocate it once.
            if (this.offScreenBmp != null && this.offScreenBmp.Size != destRect.Size) {
                this.offScreenBmp.Dispose();
                this.offScreenBmp = null;
            }
            if (this.offScreenBmp == null)
                this.offScreenBmp = new System.Drawing.Bitmap(destRect.Width, destRect.Height);
        }
        /// <summary>
        /// ビットブリットで描画
        /// </summary>
        private void DrawByBitBlt() {
            // Selects a GDI bitmap made from offScreenBmp into a memory DC compatible with the
            // target's device context, then copies it to destRect with the SRCCOPY raster
            // operation, which overwrites the target pixels unchanged.
            IntPtr WndDC = destGraphics.GetHdc();
            IntPtr MemDC = WinGDI.CreateCompatibleDC(WndDC);
            IntPtr hBmp = offScreenBmp.GetHbitmap();
            IntPtr oldBmp = WinGDI.SelectObject(MemDC, hBmp);

            WinGDI.BitBlt(WndDC, destRect.X, destRect.Y, destRect.Width, destRect.Height, MemDC, 0, 0, 0x00CC0020u /* SRCCOPY */);
            // The device context is released right after the copy, since GDI+ drawing on
            // destGraphics is not possible while it is held.
            destGraphics.ReleaseHdc(WndDC);

            // GetHbitmap creates a new GDI bitmap on every call, so it is deleted each time; the
            // old bitmap is selected back first because a bitmap still selected into a DC cannot
            // be deleted.
            WinGDI.SelectObject(MemDC, oldBmp);
            WinGDI.DeleteObject(hBmp);
            WinGDI.DeleteDC(MemDC);
        }
        /// <summary>
        /// フレームレート動作のための超重要メソッド
        /// </summary>
        /// <param name="force">強制的に描画する場合は True</param>
        /// <returns>処理中であれば True：なければ False</returns>
        public bool DoDraw(bool force) {
            /* 初期化されているか */
            if (!this.initializeFlag) {
                /* 初期化されていない */
                return false;
            }

            // Each call advances at most one step of the timeline: an in-effect frame, the first
            // main frame, a main redraw, or an out-effect frame. Concurrent DoDraw calls on one
            // instance are serialised by drawLock.
            lock (drawLock) {
                // Phase one: each call draws the in-effect's current frame and returns true while
                // DoEffect reports progress. When it stops, transInType is cleared so later calls
                // skip this phase, and this same call falls through to start the main phase.
                if (this.transInType != TransInTypes.none) {
                    /* トランジションイン */
                    //エフェクトの設定
                    processStatusFlag = true;
                    bool processFlag = this.inEffectImage.DoEffect();
                    if (processFlag) {
                        DrawImage(this.inEffectImage.CurrntImage, "表示開始時のエフェクト描画");
                        return true;
                    } else {
                        this.transInType = TransInTypes.none;
                    }
                }
                if (this.firstProccessFlag) {
                    //経過時間帯のチェック
                    int elapsedTick = Environment.TickCount - initTick;
                    // Worked example: mainDuration 10 s, outDuration 2 s, and 3000 ms since Init
                    // spent loading and in the in-effect give WaitTick = 10000 - 2000 - 3000 =
                    // 5000 ms. Load time and the in-transition thus come out of mainDuration, and
                    // the out-transition's time is held back for the end.
                    mainImageTimer.WaitTick = (int)(this.mainDuration * 1000 - this.outDuration * 1000) - elapsedTick;
                    firstProccessFlag = false;
                    processStatusFlag = true;
                    // The first main frame is drawn at once; the draw timer is created only now,
                    // so redraws are throttled from this point.
                    DrawImage(mainImage, "静止画表示開始時のエフェクト描画");
                    //メイン描画タイマーの初期化
                    mainImageDrawTimer = new TimerWait();
                    // Redraws of the still image are spaced by DefaultDrawTimerWaitTick, 100 ms.
                    mainImageDrawTimer.WaitTick = DefaultDrawTimerWaitTick;
                    return true;
                } else if (this.mainImageTimer.IsWaitting()) {
                    processStatusFlag = true;
                    // With force set, every call redraws without restarting the throttle timer.
                    // Otherwise a redraw happens only when the 100 ms timer has run out, and the
                    // timer is then restarted. The method returns true either way, even when
                    // nothing was drawn.
                    if (force) {
                        DrawImage(mainImage, "静止画の通常描画");
                    } else if (!this.mainImageDrawTimer.IsWaitting()) {
                        DrawImage(mainImage, "静止画の通常描画");
                        mainImageDrawTimer.WaitTick = DefaultDrawTimerWaitTick;
                    }
                    return true;
                } else if (this.transOutType != TransOutTypes.none) {
                    /* トランジションアウト */
                    this.processStatusFlag = true;
                    // Phase three starts once the main timer has expired: out-effect frames while
                    // DoEffect reports progress, then one draw of outImage and a fall-through to
                    // return false. transOutType is left set, so later calls enter this branch
                    // again.
                    bool processFlag = this.outEffectImage.DoEffect();
                    if (processFlag) {
                        DrawImage(this.outEffectImage.CurrntImage, "静止画終了時のエフェクト描画");
                        return true;
                    } else {
                        if (this.outImage != null) {
                            DrawImage(this.outImage, "静止画終了時のエフェクト描画");
                        }
                    }
                }
                /* 終了処理 */
                this.processStatusFlag = false;
            }
            // False means there is nothing to show: either the instance is not initialised or
            // every phase has ended, in which case processStatusFlag was cleared just above.
            return false;
        }
        /// <summary>
        /// 描画メソッド
        /// </summary>
        /// <param name="image">描画すべき画像</param>
        /// <param name="errMsgCaption">エラーメッセージ用のコメント："・・・のエフェクト描画に失敗や、静止画の描画に失敗しました。"といった文言で使用します。</param>
        private void DrawImage(System.Drawing.Image image, string errMsgCaption) {
            // Drawing errors are logged when a log was given and otherwise swallowed, so DoDraw
            // keeps following its timeline even if a frame fails.
            if (!this.useBitBltFlag) {
                try {
                    /* 通常のGDI＋描画 */
                    this.destGraphics.DrawImage(image, destRect);
                } catch (Exception ex) {
                    if (this.log != null) {
                        log.Write(NsLog.Types.Error, string.Format("{0}に失敗しました。{1}", errMsgCaption, ex.Message));
                    }
                }
            } else {
                /* ビットブリット画像を使った描画 */
                System.Drawing.Graphics g = null;
                // In BitBlt mode the frame is first stretched into the off-screen bitmap at (0,0)
                // with destRect's size, then copied to destRect's position in one blit.
                try {
                    /* 画像書き込み先 */
                    g = System.Drawing.Graphics.FromImage(this.offScreenBmp);
                    /* 画像を書き込み先に描画 */
                    g.DrawImage(image, new System.Drawing.Rectangle(System.Drawing.Point.Empty, destRect.Size));
                    /* ビットブリットを実行 */
                    this.DrawByBitBlt();
                    /* 終了 */
                    g.Dispose();
                } catch (Exception ex) {
                    if (this.log != null) {
                        log.Write(NsLog.Types.Error, string.Format("{0}に失敗しました。{1}", errMsgCaption, ex.Message));
                    }
                    // The success path disposes g itself, so it is disposed here only when an
                    // exception skipped that.
                    if (g != null) {
                        /* 二次被害防止のためのDispose処理 */
                        try {
                            g.Dispose();
                        } catch {
                        }
                    }
                }
            }
        }

        #endregion
        #region Properties
        /// <summary>
        /// 静止画のステータスを取得するプロパティです
        /// </summary>
        public bool MainImageStatus
        {
            get
            {
                bool status = false;
                /* 外部ステータス */
                try {
                    // True while the main display timer runs; the catch turns a call on a timer
                    // that was never created, as after the log-only constructor, into false.
                    status = this.mainImageTimer.IsWaitting();
                } catch {
                    status = false;
                }
                return status;
            }
        }
        /// <summary>
        /// 処理中であるかを取得するプロパティです
        /// </summary>
        public bool ProccessStatus {
            get {
                // Set true by every DoDraw branch that still has work, and false at each Init and
                // when DoDraw finds all phases finished.
                return this.processStatusFlag;
            }
        }
        /// <summary>
        /// 初期化済みであるかを保存するプロパティです
        /// </summary>
        public bool InitializeStatus {
            get {
                // True after an Init whose main image was obtained; false after one where it was
                // not, and before any Init.
                return this.initializeFlag;
            }
        }
        /// <summary>
        /// BitBltの使用を設定／取得するプロパティです
        /// </summary>
        public bool UseBitBlt
        {
            get
            {
                return this.useBitBltFlag;
            }
            set
            {
                // Takes effect on the next drawn frame; the off-screen bitmap is created by every
                // successful initialisation whether or not this is set.
                this.useBitBltFlag = value;
            }
        }

        /// <summary>
        /// エラーメッセージを取得するプロパティです。
        /// </summary>
        public string ErrorMessage
        {
            get {
                // Accumulates the messages of every failed load on this instance; no method of
                // this class resets it.
                return this.errorMessage;
            }
        }
        #endregion
        #region Constractor
        /// <summary>
        /// クラス内部のデータを初期化
        /// </summary>
        private System.Drawing.Image inImage;
        /// <summary>
        /// Images owned by this instance and disposed by Purge; after initialisation they are the
        /// copies made by ResizeImage or, for in and out, a black placeholder.
        /// </summary>
        private System.Drawing.Image mainImage;
        private System.Drawing.Image outImage;
        private TransInTypes transInType;
        private TransOutTypes transOutType;
        /// <summary>
        /// Durations are in seconds; DoDraw converts them to milliseconds when setting the main
        /// timer.
        /// </summary>
        private double inDuration;
        private double mainDuration;
        private double outDuration;
        /// <summary>
        /// 描画対象のグラフィックスと矩形
        /// </summary>
        private System.Drawing.Graphics destGraphics;
        /// <summary>
        /// destRect's position is where frames land on destGraphics; its size sets the size of
        /// every resized image and of the off-screen bitmap.
        /// </summary>
        private System.Drawing.Rectangle destRect;
        /// <summary>
        /// BitBltを使用するフラグ
        /// </summary>
        private bool useBitBltFlag;
        /// <summary>
        /// BitBltで使用する一時的なビットマップを保持するオブジェクトへの参照
        /// </summary>
        private System.Drawing.Bitmap offScreenBmp;
        /// <summary>
        /// エフェクト系の変数
        /// </summary>
        private EffectImage inEffectImage;
        /// <summary>
        /// inEffectImage runs from inImage to mainImage and outEffectImage from mainImage to
        /// outImage; only the full-image setup creates them.
        /// </summary>
        private EffectImage outEffectImage;
        /// <summary>
        /// 描画処理中を表すフラグ
        /// </summary>
        private bool processStatusFlag;
        /// <summary>
        /// 初期化済みであるかを保存するフラグ
        /// </summary>
        private bool initializeFlag;
        /// <summary>
        /// メインイメージのタイマー
        /// </summary>
        private TimerWait mainImageTimer;
        /// <summary>
        /// メイン描画タイマー
        /// </summary>
        private TimerWait mainImageDrawTimer;
        /// <summary>
        /// 初期処理であるかどうかを表すフラグ
        /// </summary>
        private bool firstProccessFlag;
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// ログ情報
        /// </summary>
        private NsLog log;
        /// <summary>
        /// デフォルトの描画タイマーの値
        /// </summary>
        private const int DefaultDrawTimerWaitTick = 100;
        /// <summary>
        /// 画像読み込みのリトライ回数
        /// </summary>
        private const int RetryCount = 3;
        /// <summary>
        /// リトライスリープ時間
        /// </summary>
        private const int RetrySleep = 500;
        /// <summary>
        /// 描画ロック
        /// </summary>
        private object drawLock = new object();
        /// <summary>
        /// 初期時間
        /// </summary>
        int initTick;
        #endregion

        /// <summary>
        /// ログあり
        /// </summary>
        public NsDrawImage(NsLog log) {
            // Creates an instance holding only the log, with nothing to draw: DoDraw returns false
            // until one of the Init overloads succeeds. The other constructors leave log null, so
            // only instances made here write errors to a log.
            this.log = log;
        }

        #region Constractor1
        /// <summary>
        /// フルイメージ入力コンストラクタ
        /// </summary>
        /// <param name="inImagePath">画像フェードインまたはブラインドインで使用する画像パス。ブランクの場合は真っ暗な画像で作成。</param>
        /// <param name="mainImagePath">必須。メイン描画する画像のパス。</param>
        /// <param name="outImagePath">画像フェードアウトまたはブラインドアウトで使用する画像パス。ブランクの場合は真っ暗な画像で作成。</param>
        /// <param name="transInType">インにおけるエフェクトのタイプEffectTypes.None ＝画像インエフェクトは実行されません。Fade ＝フェードで画像インエフェクトを実行します。BlindUp ＝ブラインドアップで画像インエフェクトを実行します。BlindDown ＝ブラインドダウンで画像インエフェクトを実行します。</param>
        /// <param name="transOutType">アウトにおけるエフェクトのタイプEffectTypes.None ＝画像アウトエフェクトは実行されません。Fade ＝フェードで画像アウトエフェクトを実行します。BlindUp ＝ブラインドアップで画像アウトエフェクトを実行します。BlindDown ＝ブラインドダウンで画像アウトエフェクトを実行します。</param>
        /// <param name="inDuration">画像インエフェクトを実行する秒数。秒数を「0秒」として設定した場合は、画像インエフェクトを実行しません。ただし、1000ms未満の場合は、1000ms(1秒)で動作します。</param>
        /// <param name="mainDuration">メインイメージが表示される秒数。メインイメージ表示中以外は、DoDrawメソッドを実行しても描画指令は送られません。</param>
        /// <param name="outDuration">画像アウトエフェクトを実行する秒数。秒数を「0秒」として設定した場合は、画像アウトエフェクトを実行しません。ただし、1000ms未満の場合は、1000ms(1秒)で動作します。</param>
        /// <param name="destGraphics">必須。画像の描画対象となるGraphicsオブジェクト</param>
        /// <param name="destRect">画像の描画対象となるRectangle</param>
        /// <remarks>画像インエフェクトを実行する秒数とメインイメージが表示される秒数、そして画像アウトエフェクトを実行する秒数を加算した全体秒数は、あらかじめ4秒以上を指定してください。</remarks>
        public NsDrawImage(string inImagePath, string mainImagePath, string outImagePath, TransInTypes transInType, TransOutTypes transOutType, double inDuration, double mainDuration, double outDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            Init(inImagePath, mainImagePath, outImagePath, transInType, transOutType, inDuration, mainDuration, outDuration, destGraphics, destRect);
        }
        /// <summary>
        /// フルイメージ入力コンストラクタでの初期化メソッド
        /// </summary>
        public void Init(string inImagePath, string mainImagePath,string outImagePath, TransInTypes transInType, TransOutTypes transOutType, double inDuration, double mainDuration, double outDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            initTick = Environment.TickCount;
            this.processStatusFlag = false;
            /* 元の画像が有る場合は読み込み */
            this.mainImage = this.GetImageFromFile(mainImagePath, destRect);
            // The main image is required; failing to get it, even as the error image, leaves the
            // instance uninitialised and logs the path.
            if (this.mainImage == null) {
                this.initializeFlag = false;
                if (log != null) {
                    log.Write(NsLog.Types.Error, "画像の取得に失敗しました。mainImagePath:" + mainImagePath);
                }
                return;
            }
            /* 控え画像がある場合は読み込み */
            if (inImagePath == "")
                this.inImage = null;
            else
                this.inImage = this.GetImageFromFile(inImagePath, destRect);
            /* 控え画像がある場合は読み込み */
            if (outImagePath == "")
                this.outImage = null;
            else
                this.outImage = this.GetImageFromFile(outImagePath, destRect);

            /* メインのイメージ系の情報を渡して終了 */
            System.Drawing.Image[] loadedImages = { this.inImage, this.mainImage, this.outImage };
            // An empty in or out path leaves that image null, which Constractor1 replaces with a
            // black placeholder, whereas a path to a missing file yields the error image.
            // loadedImages keeps the loaded instances because Constractor1 replaces the fields
            // with resized copies.
            this.Constractor1(this.inImage, this.mainImage, this.outImage, transInType, transOutType, inDuration, mainDuration, outDuration, destGraphics, destRect);
            /* 読み込んだ画像は大きさを合わせた画像に置き換わったので開放 */
            foreach (System.Drawing.Image loaded in loadedImages) {
                // Each loaded image no longer referenced by a field is disposed; one that
                // ResizeImage failed to copy is still the field's value and is kept.
                if (loaded != null && loaded != this.inImage && loaded != this.mainImage && loaded != this.outImage) loaded.Dispose();
            }
        }
        /// <summary>
        /// フルイメージ入力コンストラクタ
        /// </summary>
        /// <param name="inImage">画像フェードインまたはブラインドインで使用するimage。Nothingの場合は真っ暗な画像で作成。</param>
        /// <param name="mainImage">必須。メイン描画するimage。</param>
        /// <param name="outImage">画像フェードアウトまたはブラインドアウトで使用するimage。Nothingの場合は真っ暗な画像で作成。</param>
        /// <param name="transInType">インにおけるエフェクトのタイプEffectTypes.None ＝画像インエフェクトは実行されません。Fade ＝フェードで画像インエフェクトを実行します。BlindUp ＝ブラインドアップで画像インエフェクトを実行します。BlindDown ＝ブラインドダウンで画像インエフェクトを実行します。</param>
        /// <param name="transOutType">アウトにおけるエフェクトのタイプEffectTypes.None ＝画像アウトエフェクトは実行されません。Fade ＝フェードで画像アウトエフェクトを実行します。BlindUp ＝ブラインドアップで画像アウトエフェクトを実行します。BlindDown ＝ブラインドダウンで画像アウトエフェクトを実行します。</param>
        /// <param name="inDuration">画像インエフェクトを実行する秒数。秒数を「0秒」として設定した場合は、画像インエフェクトを実行しません。ただし、1000ms未満の場合は、1000ms(1秒)で動作します。</param>
        /// <param name="mainDuration">メインイメージが表示される秒数。メインイメージ表示中以外は、DoDrawメソッドを実行しても描画指令は送られません。</param>
        /// <param name="outDuration">画像アウトエフェクトを実行する秒数。秒数を「0秒」として設定した場合は、画像アウトエフェクトを実行しません。ただし、1000ms未満の場合は、1000ms(1秒)で動作します。</param>
        /// <param name="destGraphics">必須。画像の描画対象となるGraphicsオブジェクト</param>
        /// <param name="destRect">画像の描画対象となるRectangle</param>
        /// <remarks>画像インエフェクトを実行する秒数とメインイメージが表示される秒数、そして画像アウトエフェクトを実行する秒数を加算した全体秒数は、あらかじめ4秒以上を指定してください。</remarks>
        public NsDrawImage(System.Drawing.Image inImage, System.Drawing.Image mainImage, System.Drawing.Image outImage, TransInTypes transInType, TransOutTypes transOutType, double inDuration, double mainDuration, double outDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            Init(inImage, mainImage, outImage, transInType, transOutType, inDuration, mainDuration, outDuration, destGraphics, destRect);
        }
        /// <summary>
        /// フルイメージ入力コンストラクタでの初期化メソッド
        /// </summary>
        /// <param name="inImage">画像フェードインまたはブラインドインで使用するimage。Nothingの場合は真っ暗な画像で作成。</param>
        /// <param name="mainImage">必須。メイン描画するimage。</param>
        /// <param name="outImage">画像フェードアウトまたはブラインドアウトで使用するimage。Nothingの場合は真っ暗な画像で作成。</param>
        /// <param name="transInType">インにおけるエフェクトのタイプEffectTypes.None ＝画像インエフェクトは実行されません。Fade ＝フェードで画像インエフェクトを実行します。BlindUp ＝ブラインドアップで画像インエフェクトを実行します。BlindDown ＝ブラインドダウンで画像インエフェクトを実行します。</param>
        /// <param name="transOutType">アウトにおけるエフェクトのタイプEffectTypes.None ＝画像アウトエフェクトは実行されません。Fade ＝フェードで画像アウトエフェクトを実行します。BlindUp ＝ブラインドアップで画像アウトエフェクトを実行します。BlindDown ＝ブラインドダウンで画像アウトエフェクトを実行します。</param>
        /// <param name="inDuration">画像インエフェクトを実行する秒数。秒数を「0秒」として設定した場合は、画像インエフェクトを実行しません。ただし、1000ms未満の場合は、1000ms(1秒)で動作します。</param>
        /// <param name="mainDuration">メインイメージが表示される秒数。メインイメージ表示中以外は、DoDrawメソッドを実行しても描画指令は送られません。</param>
        /// <param name="outDuration">画像アウトエフェクトを実行する秒数。秒数を「0秒」として設定した場合は、画像アウトエフェクトを実行しません。ただし、1000ms未満の場合は、1000ms(1秒)で動作します。</param>
        /// <param name="destGraphics">必須。画像の描画対象となるGraphicsオブジェクト</param>
        /// <param name="destRect">画像の描画対象となるRectangle</param>
        /// <remarks>画像インエフェクトを実行する秒数とメインイメージが表示される秒数、そして画像アウトエフェクトを実行する秒数を加算した全体秒数は、あらかじめ4秒以上を指定してください。</remarks>
        public void Init(System.Drawing.Image inImage, System.Drawing.Image mainImage, System.Drawing.Image outImage, TransInTypes transInType, TransOutTypes transOutType, double inDuration, double mainDuration, double outDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            /* 初期化 */
            initTick = Environment.TickCount;
            this.processStatusFlag = false;
            // The caller keeps ownership of the images passed in; this instance holds only the
            // resized copies made by Constractor1, unless resizing fell back to the same instance.
            if (mainImage == null) {
                this.initializeFlag = false;
                return;
            }
            this.Constractor1(inImage, mainImage, outImage, transInType, transOutType, inDuration, mainDuration, outDuration, destGraphics, destRect);
        }

        /// <summary>
        /// コンストラクターのメイン（２）
        /// </summary>
        public void Constractor1(System.Drawing.Image inImage, System.Drawing.Image mainImage, System.Drawing.Image outImage, TransInTypes transInType, TransOutTypes transOutType, double inDuration, double mainDuration, double outDuration, System.Drawing.Graphics destGraphics, System.Drawing.Rectangle destRect) {
            // Resizes the main image first and stops uninitialised if that yields null. A null in
            // or out image stays null through ResizeImage, because drawing a null image throws
            // inside it and the catch returns the input.
            this.processStatusFlag = false;
            /* 対象の矩形を大きさに加工処理 */
            this.mainImage = ResizeImage(mainImage, destRect);
            if (this.mainImage == null) {
                this.initializeFlag = false;
                return;
            }
            this.inImage = ResizeImage(inImage, destRect);
            this.outImage = ResizeImage(outImage, destRect);
            /* 変数の保存 */
            this.transInType = transInType;
            this.transOutType = transOutType;
            this.inDuration = inDuration;
            this.mainDuration = mainDuration;
            this.outDuration = outDuration;
            this.destGraphics = destGraphics;
            this.destRect = destRect;

            /* 画像インエフェクトの設定 */
            this.inEffectImage = new EffectImage();
            //インプットのイメージがnullである場合は、真っ黒な画像を代入する。
            if (this.inImage == null) {
                // The black placeholder is a fixed 320 by 240 bitmap rather than one of destRect's
                // size.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(320, 240);
                System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);
                g.FillRectangle(brush, 0, 0, 320, 240);
                this.inImage = bitmap;
                g.Dispose();
                brush.Dispose();
            }
            //エフェクトの設定
            this.inEffectImage.ImageStart = this.inImage;
            this.inEffectImage.ImageEnd = this.mainImage;
            this.inEffectImage.DestRect = this.destRect;
            //秒数が０以下の場合はエフェクトなし
            if (this.inDuration <= 0.0) {
                // A zero or negative duration turns the in-transition off, so the switch below
                // takes the default branch: EffectModes.Null, inDuration 0, and DoDraw skips phase
                // one.
                this.transInType = TransInTypes.none;
            }
            // Each transition type selects an effect mode and direction; for example blindUp
            // becomes Blinds moving Up, and coverLeftToRight becomes Cover moving Right.
            switch (this.transInType) {
                case TransInTypes.fade:
                    inEffectImage.EffectMode = EffectImage.EffectModes.Fade;
                    inEffectImage.Direction = EffectImage.Directions.In;
                    break;
                case TransInTypes.blindUp:
                    inEffectImage.EffectMode = EffectImage.EffectModes.Blinds;
                    inEffectImage.Direction = EffectImage.Directions.Up;
                    break;
                case TransInTypes.blindDown:
                    inEffectImage.EffectMode = EffectImage.EffectModes.Blinds;
                    inEffectImage.Direction = EffectImage.Directions.Down;
                    break;
                case TransInTypes.coverLeftToRight:
                    inEffectImage.EffectMode = EffectImage.EffectModes.Cover;
                    inEffectImage.Direction = EffectImage.Directions.Right;
                    break;
                default:
                    inEffectImage.EffectMode = EffectImage.EffectModes.Null;
                    this.inDuration = 0.0;
                    break;
            }
            inEffectImage.Duration = this.inDuration;

            /* 画像アウトエフェクトの設定 */
            this.outEffectImage = new EffectImage();
            //アウトのイメージがnullである場合は、真っ黒な画像を代入する。
            if (this.outImage == null) {
                // The out placeholder is likewise a fixed 320 by 240 black bitmap.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(320, 240);
                System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap);
                g.FillRectangle(brush, 0, 0, 320, 240);
                this.outImage = bitmap;
                g.Dispose();
                brush.Dispose();
            }
            //エフェクトの設定
            this.outEffectImage.ImageStart = this.mainImage;
            this.outEffectImage.ImageEnd = this.outImage;
            this.outEffectImage.DestRect = this.destRect;
            //秒数が０以下の場合はエフェクトなし
            if (this.outDuration <= 0.0) {
                // As with the in-transition, a zero or negative outDuration disables phase three
                // of DoDraw, and the effect gets mode Null and duration 0.
                this.transOutType = TransOutTypes.none;
            }
            switch (this.transOutType) {
                case TransOutTypes.fade:
                    // Fade out uses Directions.Out where fade in uses Directions.In; the blind
                    // types use the same directions for in and out.
                    outEffectImage.EffectMode = EffectImage.EffectModes.Fade;
                    outEffectImage.Direction = EffectImage.Directions.Out;
                    break;
                case TransOutTypes.blindUp:
                    outEffectImage.EffectMode = EffectImage.EffectModes.Blinds;
                    outEffectImage.Direction = EffectImage.Directions.Up;
                    break;
                case TransOutTypes.blindDown:
                    outEffectImage.EffectMode = EffectImage.EffectModes.Blinds;
                    outEffectImage.Direction = EffectImage.Directions.Down;
                    break;
                default:
                    outEffectImage.EffectMode = EffectImage.EffectModes.Null;
                    this.outDuration = 0.0;
                    break;
            }
            outEffectImage.Duration = this.outDuration;

            /* 終了処理 */
            this.initializeFlag = true;
            this.processStatusFlag = false;
            this.firstProccessFlag = true;

            /* タイマの初期化 */
            mainImageTimer = new TimerWait();

            // The main timer created just above gets its WaitTick only in DoDraw's first
            // main-phase call.
            this.InitillizeBitBlt();
        }
        #endregion
        /// <summary>
        /// 描画棒のDisposeメソッドです。
        /// </summary>
        public void Dispose() {
            //外部から実行されるときは、開放処理。
            Purge();
        }
        /// <summary>
        /// ファイルから画像を取得する処理
        /// </summary>
        /// <param name="imagePath">画像ファイルのパス</param>
        /// <param name="rect">画像の大きさとなる矩形</param>
        /// <returns>画像。生成エラーの場合はNothing。</returns>
        public System.Drawing.Image GetImageFromFile(string imagePath, System.Drawing.Rectangle rect) {
            // Returns a copy of the file's image at rect's size. If the file does not exist, or
            // every attempt to read it fails, it returns the image from GetErrorImage instead,
            // which is null only when that fallback also cannot be read.
            System.Drawing.Image retImage = null;
            if (System.IO.File.Exists(imagePath)) {
                System.IO.FileStream fso = null;
                bool faildFlag = false;
                // Up to RetryCount, 3, attempts with a 500 ms sleep after each failure, so a file
                // that stays unreadable costs about 1.5 s before the fallback; each failure
                // appends its message to errorMessage.
                for (int i = 0; i < RetryCount; i++) {
                    try {
                        fso = new System.IO.FileStream(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        System.Drawing.Image srcImage = System.Drawing.Image.FromStream(fso);
                        // The resized copy is taken before the stream is closed, since an image
                        // from Image.FromStream needs its stream open; the source is then disposed
                        // unless ResizeImage returned it unchanged.
                        retImage = ResizeImage(srcImage, rect);
                        if (retImage != srcImage) srcImage.Dispose();
                        fso.Close();
                        fso = null;
                        faildFlag = false;
                        break;
                    } catch (Exception ex) {
                        faildFlag = true;
                        retImage = null;
                        errorMessage += ex.Message + "\r\n";
                        System.Threading.Thread.Sleep(NsDrawImage.RetrySleep);
                    } finally {
                        try {
                            // On success fso was set to null, so the stream is closed here only
                            // after a failed attempt.
                            if (fso != null) {
                                fso.Close();
                            }
                        } catch { }
                    }
                }
                if (faildFlag) {
                    if (log != null) {
                        log.Write(NsLog.Types.Error, "画像ファイルの読み込みに失敗しました。" + imagePath);
                    }
                    retImage = GetErrorImage();
                }
            } else {
                // The accumulated errorMessage is logged, so earlier messages from this instance
                // are written again.
                errorMessage += "画像ファイル:" + imagePath + "が見つかりません。";
                if (log != null) {
                    log.Write(NsLog.Types.Error, errorMessage);
                }
                retImage = GetErrorImage();
            }
            return retImage;
        }
        /// <summary>
        /// エラー画像を取得するメソッド
        /// </summary>
        private System.Drawing.Image GetErrorImage() {
            System.Drawing.Image retImage = null;
            // Looks in the application's startup folder for ErrorImage.png, falling back to
            // background.png.
            string imagePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "ErrorImage.png");//とりあえず　ErrorImage.png を固定で読み込む
            if (System.IO.File.Exists(imagePath)==false) {
				imagePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "background.png");//ダメなら背景画像を代入
            }
			if (System.IO.File.Exists(imagePath)) {
                System.IO.FileStream fso = null;
                try {
                    fso = new System.IO.FileStream(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    // Copying into a new Bitmap inside using lets the source image and the stream
                    // be released while the returned image stays usable.
                    using (System.Drawing.Image srcImage = System.Drawing.Image.FromStream(fso)) retImage = new System.Drawing.Bitmap(srcImage);
                    fso.Close();
                } catch {
                    retImage = null;
                } finally {
                    try {
                        if (fso != null) {
                            fso.Close();
                        }
                    } catch { }
                }
            } else {
                retImage = null;
            }
            // A null here propagates: GetImageFromFile returns it, and the Init overloads treat a
            // null main image as a failed initialisation.
            if (retImage == null) {
                if (log != null) {
                    log.Write(NsLog.Types.Error, "エラー画像の読み込みに失敗しました。深刻なエラーです。");
                }
            }
            return retImage;
        }
        /// <summary>
        /// 画像を変形させるメソッドです。
        /// </summary>
        /// <param name="img">元画像</param>
        /// <param name="rect">変形後の大きさとなる矩形</param>
        /// <returns>作成された画像オブジェクト</returns>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image img, System.Drawing.Rectangle rect) {
            try {
                // Stretches img onto a new bitmap of rect.Width by rect.Height; rect's position is
                // ignored. For example, a 1920 by 1080 image with rect (100, 50, 640, 360) becomes
                // a 640 by 360 bitmap. Any exception, such as a null img or a zero or negative
                // size, returns the input unchanged, which is why callers compare the result with
                // the input before disposing the source.
                System.Drawing.Image newImg = new System.Drawing.Bitmap(rect.Width, rect.Height);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newImg);
                g.DrawImage(img, new System.Drawing.Rectangle(System.Drawing.Point.Empty, rect.Size));
                g.Dispose();
                return newImg;
            } catch {
                return img;
            }
        }
        /// <summary>
        /// 次シーン描画を開放処理
        /// </summary>
        private void Purge() {
            //描画グラフィック用のオブジェクトを開放
            try {
                // destGraphics comes from the caller but is disposed here, so the caller must not
                // use it after Dispose; a failure while disposing it is ignored.
                this.destGraphics.Dispose();
                this.destGraphics = null;
            } catch {
            }

            //各インスタンスを開放
            if (inImage != null) {
                // Images and effects are released and their fields set to null, so a second
                // Dispose skips them.
                inImage.Dispose();
                inImage = null;
            }
            if (outImage != null) {
                outImage.Dispose();
                outImage = null;
            }
            if (mainImage != null) {
                mainImage.Dispose();
                mainImage = null;
            }

            if (inEffectImage != null) {
                inEffectImage.Dispose();
                inEffectImage = null;
            }
            if (outEffectImage != null) {
                outEffectImage.Dispose();
                outEffectImage = null;
            }
            // The off-screen bitmap is released too; a later Init creates a new one because the
            // field is null.
            if (offScreenBmp != null) {
                offScreenBmp.Dispose();
                offScreenBmp = null;
            }
        }
    }
}
