/*
 * Holds the position, size, stacking order, colours, player choices and event lists of one screen
 * object, and keeps each coordinate at two scales: the stored value (x, y, width, height) and a
 * view value scaled by rait. Setting a stored coordinate recomputes its view value as the product
 * truncated to int. Setting a view value divides back by rait. Setting Rait recomputes all four
 * view values at once. A fresh object has rait 0, so every view value stays 0 until Rait is set.
 */
using System;
using System.Collections.Generic;

namespace Ralvanex.NextScreen.NextScreenAuthor {
    /// <summary>
    /// スクリーンオブジェクトの基準を表すクラスです。
    /// </summary>
    [Serializable]
    public class ScreenObjectBase {
        protected int x;
        protected int y;
        protected int width;
        protected int height;
        /// <summary>
        /// Stacking order; unlike the other coordinates it has no view counterpart and is never
        /// scaled.
        /// </summary>
        protected int z;

        protected int vX;
        protected int vY;
        protected int vWidth;
        protected int vHeight;
        /// <summary>
        /// Scale factor from stored to view coordinates, e.g. rait 0.5 with x 200 gives vX 100.
        /// </summary>
        protected double rait;
        public ScreenObject.PlayerTypes moviePlayer = ScreenObject.PlayerTypes.PlatformDefault;
        public ScreenObject.PlayerTypes flashPlayer = ScreenObject.PlayerTypes.PlatformDefault;
        public ScreenObject.PlayerTypes webBrowser = ScreenObject.PlayerTypes.PlatformDefault;
        public ScreenObject.ContentBehaviors contentFinishedBehavior = ScreenObject.ContentBehaviors.Unknown;
        public List<ScreenEvent> raiseEventList = new List<ScreenEvent>();
        public List<ScreenEvent> waitEventList = new List<ScreenEvent>();
        //ドラッグしていることを示すオリジナルフラグ
        public bool doDrag;
        //オブジェクトが選択されていることを示すオリジナルフラグ
        public bool selected;

        protected string foreColor;
        protected string backColor;

        public string screenType;
        public string screenSubType;
        public string screenID;
        public string name;
        public bool lockScreen;
        public ScreenObject.GraphicsTypes graphicsType;
        public string parameters;//余剰パラメータ

        public double Rait {
            get{
                return rait;
            }
            set {
                rait = value;
                // The cast truncates rather than rounds: x 101 at rait 0.5 gives vX 50.
                vX = (int)(x * rait);
                vY = (int)(y * rait);
                vWidth = (int)(width * rait);
                vHeight = (int)(height * rait);
            }
        }

        public int X {
            get {
                return x;
            }
            set {
                this.x = value;
                vX = (int)(this.x * rait);
            }
        }

        public int Y {
            get {
                return y;
            }
            set {
                this.y = value;
                vY = (int)(this.y * rait);
            }
        }

        public int Z {
            get {
                return z;
            }
            set {
                this.z = value;
            }
        }

        public int Width {
            get {
                return width;
            }
            set {
                this.width = value;
                vWidth = (int)(this.width * rait);
            }
        }

        public int Height {
            get {
                return height;
            }
            set {
                this.height = value;
                vHeight = (int)(this.height * rait);
            }
        }

        public int VX {
            get {
                return vX;
            }
            set {
                this.vX = value;
                // A view value of zero or below clamps the stored value to 0. Otherwise the
                // division truncates, so a round trip can drift: x 101 at rait 0.5 gives vX 50,
                // and setting VX 50 back gives x 100.
                this.x = this.vX <= 0 ? 0 : (int)(this.vX / this.rait);
            }
        }

        public int VY
        {
            get
            {
                return vY;
            }
            set
            {
                this.vY = value;
                this.y = this.vY <= 0 ? 0 : (int)(this.vY / this.rait);
            }
        }

        public int VWidth {
            get {
                return vWidth;
            }
            set {
                this.vWidth = value;
                this.width = this.vWidth <= 0 ? 0 : (int)(this.vWidth / this.rait);
            }
        }

        public int VHeight {
            get {
                return vHeight;
            }
            set {
                this.vHeight = value;
                this.height = this.vHeight <= 0 ? 0 : (int)(this.vHeight / this.rait);
            }
        }

        public string BackColor {
            get {
                return backColor;
            }
            set {
                this.backColor = value;
            }
        }
        public string ForeColor {
            get {
                return foreColor;
            }
            set {
                this.foreColor = value;
            }
        }
        public ScreenObjectBase() {
        }
    }
}
