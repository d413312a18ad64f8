/*
 * Runs the license check for the Editor or Viewer app and hosts the dialog where keys are entered.
 * Each constructor first runs an external checker program and parses its standard output into
 * auth, isTraial, grade and _exKeyCount. DoCheck then builds a LicenseKey and re-evaluates those
 * fields from the stored key. If no valid key is found and display is allowed, DoCheck shows this
 * form modally. While it is open, the text-change, register, add, import and delete handlers
 * validate keys through LicenseKey, update the key list it holds, and rewrite the user key file
 * after each change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading; //ThreadExceptionEventHandler,ThreadExceptionEventArgs
using System.Diagnostics; //Process
using System.IO;          //Directry,FileInfo,Path
using System.Collections.Generic;
using System.Security;

namespace Ralvanex.NextScreen
{
	public class CheckLicenseKey : System.Windows.Forms.Form
	{
        /// <summary>
        /// 試用ビューワ数
        /// </summary>
        const int TrialViewerAmount = 3;
        /// <summary>
        /// エディタバージョン
        /// </summary>
        private LicenseKey.NextScreenApp app;
        /// <summary>
        /// ライセンスキークラス
        /// </summary>
        private LicenseKey key;
        /// <summary>
        /// 認証されるか
        /// </summary>
        private bool auth;
        /// <summary>
        /// グレード
        /// </summary>
        private NextScreenDefine.Grades grade = NextScreenDefine.Grades.Standard;
        /// <summary>
        /// 試用版かどうか
        /// </summary>
        private bool isTraial;
        /// <summary>
        /// 認証されるか
        /// </summary>
        public bool Auth
        {
            get { return auth; }
        }
        /// <summary>
        /// 試用版かどうか
        /// </summary>
        public bool IsTraial
        {
            get { return isTraial; }
        }
        /// <summary>
        /// ユーザ定義のキーの追加可能数
        /// </summary>
        public int ExKeyAmount
        {
            // When DoCheck has not yet created a key object, this returns the count parsed from
            // the external checker's output. Otherwise it is the stored key count minus one,
            // leaving out the main key. For example, KeyAmount 4 gives 3.
            get
            {
                if (key == null)
                {
                    return this._exKeyCount;
                }
                return key.KeyAmount - 1;
            }
        }
        /// <summary>
        /// エディタのグレード
        /// </summary>
        public NextScreenDefine.Grades Grade 
        {
            get { return grade; }
        }
        /// <summary>
        /// ユーザーによって入力されたキーの数
        /// </summary>
        private int _exKeyCount;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label_Header1;
        private System.Windows.Forms.Label label_Header2;
        private System.Windows.Forms.TextBox textBox_key;
        private System.Windows.Forms.Label label_Key;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Label label_StoredKey1;
        private System.Windows.Forms.TextBox textBox_StoredKey1;
        private System.Windows.Forms.Button button_RgistKey;
        private System.Windows.Forms.Panel panel_AddViewerKeys;
        private System.Windows.Forms.Button button_AddViewerKey;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label_ViewerHeader1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_AddViewerKey;
        private System.Windows.Forms.ListBox listBox_StoredViewerKeys;
        private System.Windows.Forms.Label label_ViewerHeader2;
        private System.Windows.Forms.Panel panel_AddViewerHeader;
        private System.Windows.Forms.Panel panel_KeyIcon;
        private Panel panel_InputKeyStatus1;
        private Panel panel_InputKeyStatus2;
        private TextBox textBox_StoredAmount;
        private Button button_Delete;
        /// <summary>
        /// Holds the designer text of label_Header2, captured in Constractor, so InputKeyInBox can
        /// restore the header when the input is cleared or shortened.
        /// </summary>
        private string messageNormal;
        /// <summary>
        /// Same role as messageNormal, but for label_ViewerHeader2 in the viewer key panel.
        /// </summary>
        private string messageNormalViewer;
        /// <summary>
        /// ウインドウを表示するかどうか
        /// </summary>
        private bool isShowen = true;
        private Label label_ExKeyNotice;
        private Button button_AddKeyFromFile;
        private ToolTip toolTip1;
        private OpenFileDialog openFileDialog1;
        private System.ComponentModel.IContainer components;
        

        /// <summary>
        /// 認証ウインドウの生成
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="app"></param>
		public CheckLicenseKey(Form owner, LicenseKey.NextScreenApp app)
		{
            // Owner is set before anything else because DoCheck passes it to ShowDialog and the
            // Load handler centres the window on it.
            if (owner != null)
            {
                this.Owner = owner;
            }
			InitializeComponent();
			Constractor(app, true);
		}
        /// <summary>
        /// 認証ウインドウの生成
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="app"></param>
        /// <param name="isShown"></param>
        public CheckLicenseKey(Form owner, LicenseKey.NextScreenApp app, bool isShown)
		{
            if (owner != null)
            {
                this.Owner = owner;
            }
			InitializeComponent();
			Constractor(app, isShown);
		}
        /// <summary>
        /// 認証ウインドウの生成
        /// </summary>
        /// <param name="app"></param>
        public CheckLicenseKey(LicenseKey.NextScreenApp app)
		{
			InitializeComponent();
			Constractor(app, true);

		}
        /// <summary>
        /// キーのチェックのみを行う際に使用する
        /// </summary>
        /// <param name="app"></param>
        /// <param name="isShowen"></param>
        public CheckLicenseKey(LicenseKey.NextScreenApp app, bool isShowen)
        {
            InitializeComponent();
            Constractor(app, isShowen);
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="app"></param>
        /// <param name="isShowen"></param>
        private void Constractor(LicenseKey.NextScreenApp app, bool isShowen)
		{
            this.isShowen = isShowen;

            string title = System.Windows.Forms.Application.ProductName + " - ライセンスキーの入力";
			this.Text = title;
			
			this.messageNormal = this.label_Header2.Text;
            this.messageNormalViewer = this.label_ViewerHeader2.Text;

			this.app = app;
            // Fills auth, isTraial, grade and _exKeyCount from the external checker. A later
            // DoCheck call recomputes auth and grade from the stored key.
            CheckLicenseKeyFcInputk();
            
            
		}
        /// <summary>
        /// Reads key, so it must run after DoCheck has created it. The trial branch reads the
        /// stored registry value: an empty value gets the expired wording, and any other value gets
        /// the remaining day count. The window grows to 481 pixels and shows the viewer key panel
        /// only for an authenticated MultiChannel Editor. Every other case uses 220 pixels with the
        /// panel hidden.
        /// </summary>
        private void ShowHideExtraInputArea()
        {
            //試用版ではウインドウサイズが異なるためメッセージを整えておく
            if(this.isTraial)
            {
                string storedKey = key.ReadFromRegistry();
                if (storedKey == string.Empty)
                {
                    label_Header1.Text = "使用期限が切れています。";
                    label_Header2.Text = "製品版のライセンスキーを入力してください。";
                }
                else
                {
                    int days = key.GetRemnantsOfDays(storedKey);
                    label_Header1.Text = string.Format("※現在は試用版のライセンスキーを使用しています。(残り{0}日)", days);
                    label_Header2.Text = "製品版のライセンスキーを入力することができます。";
                }
            }
            else if(this.auth) 
            {
                label_Header1.Text = "※現在は製品版のライセンスキーを使用しています。";
                if (this.app == LicenseKey.NextScreenApp.Editor)
                {
                    label_Header1.Text += string.Format("({0} Edition)", System.Enum.GetName(typeof(NextScreenDefine.Grades), grade));
                }
                label_Header2.Text = "別のライセンスキーを入力することができます。";
            }

            //マルチチャンネルエディタ以外ではウインドウサイズを変更する
            if (this.grade == NextScreenDefine.Grades.MultiChannel)
            {
                if (this.app == LicenseKey.NextScreenApp.Editor)
                {
                    if (this.auth)
                    {
                        this.Height = 481;
                        panel_AddViewerKeys.Visible = true;
                    }
                    else
                    {
                        this.Height = 220;
                        panel_AddViewerKeys.Visible = false;
                    }
                }
                else    //ビューワではマルチチャンネルでもユーザ定義キーの追加を行わない
                {
                    this.Height = 220;
                    panel_AddViewerKeys.Visible = false;
                }
            }
            else
            {
                this.Height = 220;
                panel_AddViewerKeys.Visible = false;
            }
        }
		/// <summary>
		/// Disposes the designer component container, which owns toolTip1, and then lets the base
		/// form dispose its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// The three key text boxes have MaxLength 29, which matches the length InputKeyInBox
		/// requires before it validates a key. button_Close is the form's CancelButton, so Esc also
		/// closes the dialog. The viewer list allows extended multi-selection for bulk deletion.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckLicenseKey));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel_KeyIcon = new System.Windows.Forms.Panel();
            this.label_Header2 = new System.Windows.Forms.Label();
            this.label_Header1 = new System.Windows.Forms.Label();
            this.textBox_key = new System.Windows.Forms.TextBox();
            this.label_Key = new System.Windows.Forms.Label();
            this.button_Close = new System.Windows.Forms.Button();
            this.label_StoredKey1 = new System.Windows.Forms.Label();
            this.textBox_StoredKey1 = new System.Windows.Forms.TextBox();
            this.panel_AddViewerKeys = new System.Windows.Forms.Panel();
            this.button_AddKeyFromFile = new System.Windows.Forms.Button();
            this.button_Delete = new System.Windows.Forms.Button();
            this.panel_InputKeyStatus2 = new System.Windows.Forms.Panel();
            this.button_AddViewerKey = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_AddViewerKey = new System.Windows.Forms.TextBox();
            this.listBox_StoredViewerKeys = new System.Windows.Forms.ListBox();
            this.panel_AddViewerHeader = new System.Windows.Forms.Panel();
            this.label_ExKeyNotice = new System.Windows.Forms.Label();
            this.textBox_StoredAmount = new System.Windows.Forms.TextBox();
            this.label_ViewerHeader2 = new System.Windows.Forms.Label();
            this.label_ViewerHeader1 = new System.Windows.Forms.Label();
            this.panel_InputKeyStatus1 = new System.Windows.Forms.Panel();
            this.button_RgistKey = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.panel1.SuspendLayout();
            this.panel_AddViewerKeys.SuspendLayout();
            this.panel_AddViewerHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            this.panel1.Controls.Add(this.panel_KeyIcon);
            this.panel1.Controls.Add(this.label_Header2);
            this.panel1.Controls.Add(this.label_Header1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 64);
            this.panel1.TabIndex = 0;
            // 
            // panel_KeyIcon
            // 
            this.panel_KeyIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_KeyIcon.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel_KeyIcon.BackgroundImage")));
            this.panel_KeyIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel_KeyIcon.Location = new System.Drawing.Point(396, 1);
            this.panel_KeyIcon.Name = "panel_KeyIcon";
            this.panel_KeyIcon.Size = new System.Drawing.Size(43, 43);
            this.panel_KeyIcon.TabIndex = 2;
            // 
            // label_Header2
            // 
            this.label_Header2.Location = new System.Drawing.Point(8, 40);
            this.label_Header2.Name = "label_Header2";
            this.label_Header2.Size = new System.Drawing.Size(430, 23);
            this.label_Header2.TabIndex = 1;
            this.label_Header2.Text = "ライセンスキーを入力してください。";
            // 
            // label_Header1
            // 
            this.label_Header1.Location = new System.Drawing.Point(8, 8);
            this.label_Header1.Name = "label_Header1";
            this.label_Header1.Size = new System.Drawing.Size(424, 32);
            this.label_Header1.TabIndex = 0;
            this.label_Header1.Text = "このプログラムを利用するためにはライセンスキーが必要です。";
            // 
            // textBox_key
            // 
            this.textBox_key.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_key.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textBox_key.Location = new System.Drawing.Point(84, 79);
            this.textBox_key.MaxLength = 29;
            this.textBox_key.Name = "textBox_key";
            this.textBox_key.Size = new System.Drawing.Size(271, 20);
            this.textBox_key.TabIndex = 1;
            this.textBox_key.TextChanged += new System.EventHandler(this.textBox_key_TextChanged);
            this.textBox_key.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_key_KeyDown);
            // 
            // label_Key
            // 
            this.label_Key.AutoSize = true;
            this.label_Key.Location = new System.Drawing.Point(8, 85);
            this.label_Key.Name = "label_Key";
            this.label_Key.Size = new System.Drawing.Size(70, 12);
            this.label_Key.TabIndex = 2;
            this.label_Key.Text = "ライセンスキー";
            // 
            // button_Close
            // 
            this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Close.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button_Close.Location = new System.Drawing.Point(357, 414);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(75, 23);
            this.button_Close.TabIndex = 8;
            this.button_Close.Text = "閉じる";
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // label_StoredKey1
            // 
            this.label_StoredKey1.AutoSize = true;
            this.label_StoredKey1.Location = new System.Drawing.Point(8, 113);
            this.label_StoredKey1.Name = "label_StoredKey1";
            this.label_StoredKey1.Size = new System.Drawing.Size(71, 12);
            this.label_StoredKey1.TabIndex = 5;
            this.label_StoredKey1.Text = "登録済のキー";
            // 
            // textBox_StoredKey1
            // 
            this.textBox_StoredKey1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.textBox_StoredKey1.Enabled = false;
            this.textBox_StoredKey1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_StoredKey1.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textBox_StoredKey1.Location = new System.Drawing.Point(84, 109);
            this.textBox_StoredKey1.MaxLength = 29;
            this.textBox_StoredKey1.Name = "textBox_StoredKey1";
            this.textBox_StoredKey1.Size = new System.Drawing.Size(271, 20);
            this.textBox_StoredKey1.TabIndex = 6;
            // 
            // panel_AddViewerKeys
            // 
            this.panel_AddViewerKeys.BackColor = System.Drawing.SystemColors.Control;
            this.panel_AddViewerKeys.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_AddViewerKeys.Controls.Add(this.button_AddKeyFromFile);
            this.panel_AddViewerKeys.Controls.Add(this.button_Delete);
            this.panel_AddViewerKeys.Controls.Add(this.panel_InputKeyStatus2);
            this.panel_AddViewerKeys.Controls.Add(this.button_AddViewerKey);
            this.panel_AddViewerKeys.Controls.Add(this.label3);
            this.panel_AddViewerKeys.Controls.Add(this.label1);
            this.panel_AddViewerKeys.Controls.Add(this.textBox_AddViewerKey);
            this.panel_AddViewerKeys.Controls.Add(this.listBox_StoredViewerKeys);
            this.panel_AddViewerKeys.Controls.Add(this.panel_AddViewerHeader);
            this.panel_AddViewerKeys.Location = new System.Drawing.Point(-6, 153);
            this.panel_AddViewerKeys.Name = "panel_AddViewerKeys";
            this.panel_AddViewerKeys.Size = new System.Drawing.Size(454, 255);
            this.panel_AddViewerKeys.TabIndex = 11;
            this.panel_AddViewerKeys.Paint += new System.Windows.Forms.PaintEventHandler(this.panel_AddViewerKeys_Paint);
            // 
            // button_AddKeyFromFile
            // 
            this.button_AddKeyFromFile.BackgroundImage = global::Ralvanex.NextScreen.Properties.Resources.OpenFile;
            this.button_AddKeyFromFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.button_AddKeyFromFile.Location = new System.Drawing.Point(399, 140);
            this.button_AddKeyFromFile.Name = "button_AddKeyFromFile";
            this.button_AddKeyFromFile.Size = new System.Drawing.Size(32, 23);
            this.button_AddKeyFromFile.TabIndex = 6;
            this.toolTip1.SetToolTip(this.button_AddKeyFromFile, "ファイルからライセンスキーを読み込みます。\r\n1行につき1ライセンスキーを記載したテキストファイルを用意してください。\r\n改行コードは" +
                    "、CR+LFです。");
            this.button_AddKeyFromFile.UseVisualStyleBackColor = true;
            this.button_AddKeyFromFile.Click += new System.EventHandler(this.button_AddKeyFromFile_Click);
            // 
            // button_Delete
            // 
            this.button_Delete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Delete.Enabled = false;
            this.button_Delete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button_Delete.Location = new System.Drawing.Point(381, 212);
            this.button_Delete.Name = "button_Delete";
            this.button_Delete.Size = new System.Drawing.Size(52, 23);
            this.button_Delete.TabIndex = 7;
            this.button_Delete.Text = "削除";
            this.button_Delete.Click += new System.EventHandler(this.button_Delete_Click);
            // 
            // panel_InputKeyStatus2
            // 
            this.panel_InputKeyStatus2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel_InputKeyStatus2.Location = new System.Drawing.Point(362, 116);
            this.panel_InputKeyStatus2.Name = "panel_InputKeyStatus2";
            this.panel_InputKeyStatus2.Size = new System.Drawing.Size(16, 16);
            this.panel_InputKeyStatus2.TabIndex = 13;
            // 
            // button_AddViewerKey
            // 
            this.button_AddViewerKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_AddViewerKey.Enabled = false;
            this.button_AddViewerKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button_AddViewerKey.Location = new System.Drawing.Point(380, 112);
            this.button_AddViewerKey.Name = "button_AddViewerKey";
            this.button_AddViewerKey.Size = new System.Drawing.Size(52, 23);
            this.button_AddViewerKey.TabIndex = 4;
            this.button_AddViewerKey.Text = "登録";
            this.button_AddViewerKey.Click += new System.EventHandler(this.button_AddViewerKey_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 143);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 12);
            this.label3.TabIndex = 12;
            this.label3.Text = "登録済のキー";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 118);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 12);
            this.label1.TabIndex = 12;
            this.label1.Text = "ライセンスキー";
            // 
            // textBox_AddViewerKey
            // 
            this.textBox_AddViewerKey.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_AddViewerKey.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textBox_AddViewerKey.Location = new System.Drawing.Point(88, 114);
            this.textBox_AddViewerKey.MaxLength = 29;
            this.textBox_AddViewerKey.Name = "textBox_AddViewerKey";
            this.textBox_AddViewerKey.Size = new System.Drawing.Size(271, 20);
            this.textBox_AddViewerKey.TabIndex = 3;
            this.textBox_AddViewerKey.TextChanged += new System.EventHandler(this.textBox_key_TextChanged);
            // 
            // listBox_StoredViewerKeys
            // 
            this.listBox_StoredViewerKeys.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.listBox_StoredViewerKeys.ForeColor = System.Drawing.SystemColors.GrayText;
            this.listBox_StoredViewerKeys.FormattingEnabled = true;
            this.listBox_StoredViewerKeys.Location = new System.Drawing.Point(88, 140);
            this.listBox_StoredViewerKeys.Name = "listBox_StoredViewerKeys";
            this.listBox_StoredViewerKeys.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox_StoredViewerKeys.Size = new System.Drawing.Size(271, 95);
            this.listBox_StoredViewerKeys.TabIndex = 5;
            this.listBox_StoredViewerKeys.SelectedIndexChanged += new System.EventHandler(this.listBox_StoredViewerKeys_SelectedIndexChanged);
            // 
            // panel_AddViewerHeader
            // 
            this.panel_AddViewerHeader.BackColor = System.Drawing.Color.Gainsboro;
            this.panel_AddViewerHeader.Controls.Add(this.label_ExKeyNotice);
            this.panel_AddViewerHeader.Controls.Add(this.textBox_StoredAmount);
            this.panel_AddViewerHeader.Controls.Add(this.label_ViewerHeader2);
            this.panel_AddViewerHeader.Controls.Add(this.label_ViewerHeader1);
            this.panel_AddViewerHeader.Location = new System.Drawing.Point(3, -1);
            this.panel_AddViewerHeader.Name = "panel_AddViewerHeader";
            this.panel_AddViewerHeader.Size = new System.Drawing.Size(444, 107);
            this.panel_AddViewerHeader.TabIndex = 16;
            // 
            // label_ExKeyNotice
            // 
            this.label_ExKeyNotice.BackColor = System.Drawing.Color.Gainsboro;
            this.label_ExKeyNotice.ForeColor = System.Drawing.Color.Blue;
            this.label_ExKeyNotice.Location = new System.Drawing.Point(9, 35);
            this.label_ExKeyNotice.Name = "label_ExKeyNotice";
            this.label_ExKeyNotice.Size = new System.Drawing.Size(425, 41);
            this.label_ExKeyNotice.TabIndex = 17;
            this.label_ExKeyNotice.Text = "ビューワのライセンスキーを登録しない場合はアップロードを行うことができません。1つ以上のラ" +
                "イセンスキーを登録してください。";
            // 
            // textBox_StoredAmount
            // 
            this.textBox_StoredAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_StoredAmount.BackColor = System.Drawing.Color.LightSlateGray;
            this.textBox_StoredAmount.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.textBox_StoredAmount.Location = new System.Drawing.Point(334, 5);
            this.textBox_StoredAmount.Name = "textBox_StoredAmount";
            this.textBox_StoredAmount.ReadOnly = true;
            this.textBox_StoredAmount.ShortcutsEnabled = false;
            this.textBox_StoredAmount.Size = new System.Drawing.Size(100, 19);
            this.textBox_StoredAmount.TabIndex = 16;
            this.textBox_StoredAmount.Text = "登録数：";
            this.textBox_StoredAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBox_StoredAmount.WordWrap = false;
            // 
            // label_ViewerHeader2
            // 
            this.label_ViewerHeader2.BackColor = System.Drawing.Color.Gainsboro;
            this.label_ViewerHeader2.Location = new System.Drawing.Point(10, 88);
            this.label_ViewerHeader2.Name = "label_ViewerHeader2";
            this.label_ViewerHeader2.Size = new System.Drawing.Size(424, 19);
            this.label_ViewerHeader2.TabIndex = 14;
            this.label_ViewerHeader2.Text = "登録するライセンスキーを入力してください。";
            // 
            // label_ViewerHeader1
            // 
            this.label_ViewerHeader1.BackColor = System.Drawing.Color.Gainsboro;
            this.label_ViewerHeader1.Location = new System.Drawing.Point(10, 5);
            this.label_ViewerHeader1.Name = "label_ViewerHeader1";
            this.label_ViewerHeader1.Size = new System.Drawing.Size(348, 27);
            this.label_ViewerHeader1.TabIndex = 13;
            this.label_ViewerHeader1.Text = "アップロードを行うためには、ビューワのライセンスキーが必要です。\r\nアップロード対象のビュ" +
                "ーワ数分のライセンスキーを登録してください。";
            // 
            // panel_InputKeyStatus1
            // 
            this.panel_InputKeyStatus1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel_InputKeyStatus1.Location = new System.Drawing.Point(358, 81);
            this.panel_InputKeyStatus1.Name = "panel_InputKeyStatus1";
            this.panel_InputKeyStatus1.Size = new System.Drawing.Size(16, 16);
            this.panel_InputKeyStatus1.TabIndex = 12;
            // 
            // button_RgistKey
            // 
            this.button_RgistKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_RgistKey.Enabled = false;
            this.button_RgistKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button_RgistKey.Location = new System.Drawing.Point(376, 78);
            this.button_RgistKey.Name = "button_RgistKey";
            this.button_RgistKey.Size = new System.Drawing.Size(50, 23);
            this.button_RgistKey.TabIndex = 2;
            this.button_RgistKey.Text = "登録";
            this.button_RgistKey.Click += new System.EventHandler(this.button_RegistKey_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // CheckLicenseKey
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.button_Close;
            this.ClientSize = new System.Drawing.Size(440, 449);
            this.Controls.Add(this.panel_InputKeyStatus1);
            this.Controls.Add(this.panel_AddViewerKeys);
            this.Controls.Add(this.button_RgistKey);
            this.Controls.Add(this.textBox_StoredKey1);
            this.Controls.Add(this.label_StoredKey1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.label_Key);
            this.Controls.Add(this.textBox_key);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckLicenseKey";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ライセンスキーの入力";
            this.Load += new System.EventHandler(this.CheckLicenseKey_Load);
            this.panel1.ResumeLayout(false);
            this.panel_AddViewerKeys.ResumeLayout(false);
            this.panel_AddViewerKeys.PerformLayout();
            this.panel_AddViewerHeader.ResumeLayout(false);
            this.panel_AddViewerHeader.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
        /// <summary>
        /// キーの検査
        /// </summary>
        /// <returns>キーが有効かどうか</returns>
        public bool DoCheck()
        {
            // A new LicenseKey is created on every call, and it is the only place key is assigned.
            // The Load handler and the other handlers all dereference key, so they depend on this
            // call having run first.
            this.key = new LicenseKey(this.app);
            if (key.GetUserKey())
            {
                // The stored key is tried as a trial key first. A trial key also needs a registry
                // value whose term IsValidTerm accepts; an empty value means not authenticated
                // without a message.
                if (key.AuthTrialKey(key.Key)) //試用キーのとき
                {
                    // isTraial is set only in this branch. In the product-key and no-key branches
                    // it keeps the value taken from the external checker.
                    this.isTraial = true;
                    string str = key.ReadFromRegistry();
                    if (string.IsNullOrEmpty(str))
                    {
                        this.auth = false;
                    }
                    else if( ! key.IsValidTerm(str))
                    {
                        this.auth = false;
                        string msg = "試用期限が切れています。製品版のライセンスキーを入力してください。";
                        string title = this.app.ToString();
                        System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    }
                    else
                    {
                        this.auth = true;
                    }
                }
                else if (key.AuthKey(key.Key))
                {
                    this.auth = true;
                }
                else
                {
                    this.auth = false;
                }
            }
            else
            {
                this.auth = false;
            }

            //製品版のキーを作成したかの定数判定
            if (this.auth)
            {
                this.grade = key.Grade;
            }
            else
            {
                this.grade = NextScreenDefine.Grades.Standard;
            }
            //OKキーが見つかればダイアログは表示しない
            if (!this.auth && this.isShowen)
            {
                // ShowDialog blocks until the form closes, so the auth value returned below
                // already reflects any key registered in the dialog.
                this.ShowDialog(this.Owner);
            }

            return this.auth;
        }
        
        private void button_Close_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}
        private bool CheckInputLicenseKey()
        {
            return this.CheckInputLicenseKey(true);
        }
        /// <summary>
        /// Validates the text in the main key box and records the outcome in auth and isTraial.
        /// Trial keys are handled through the registry. Product keys go through AuthKey, with
        /// addKeys passed on. On success the in-memory key list is updated and the user key file is
        /// written.
        /// </summary>
        private bool CheckInputLicenseKey(bool addKeys)
        {
            string inputText = this.textBox_key.Text;
            // The previous trial state is captured before the branches below overwrite isTraial.
            // It decides later whether the viewer keys must be dropped.
            bool oldTrial = this.isTraial;
            if(key.AuthTrialKey(inputText))
            {
                this.isTraial = true;
                string tryKey = key.ReadFromRegistry();
                // The first time a trial key is entered, nothing is stored yet, so it is written
                // and read back. If the value is still empty afterwards, the write is treated as
                // failed.
                if(string.IsNullOrEmpty(tryKey))
                {
                    key.WriteToRegistry();
                    tryKey = key.ReadFromRegistry();
                }
                //レジストリへの書き込み失敗
                if(string.IsNullOrEmpty(tryKey))
                {
                    this.auth = false;
                    string title = System.Windows.Forms.Application.ProductName + " - エラー";
                    string msg = "システムエラーです。\r\nライセンスキーの登録に失敗しました。登録を行うためには、管理者権限でアプリケーションを起動してください。";
                    System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                    // The registry write failure ends the whole application after the message, not
                    // just this dialog.
                    System.Windows.Forms.Application.Exit();
                    return this.auth;
                }
                if(key.IsValidTerm(tryKey))
                {
                    this.auth = true;
                    string msg = "試用版のライセンスキーです。最初にキーを登録してから30日間使用することができます。";
                    string title = this.app.ToString();
                    System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.OK, 
                                MessageBoxIcon.Information);
                }
                else
                {
                    this.auth = false;
                    string msg = "試用期限が切れています。製品版のライセンスキーを入力してください。";
                    string title = this.app.ToString();
                    System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                }
            }
            else if(key.AuthKey(inputText, addKeys, true))
            {
                this.auth = true;
                this.isTraial = false;
            }
            else
            {
                this.auth = false;
                this.isTraial = false;
            }
            // The first entry of key.Keys is not shown in the viewer list, which lists entries
            // from index 1 on. For the Editor, the old main key is removed and the new one
            // appended. When switching from a trial key, all viewer keys and the list box are also
            // cleared. For the Viewer, the list is replaced entirely.
            if(this.auth)
            {
                if (key.Keys.Count < 1)
                {
                    key.Keys.Add(inputText);
                }
                else
                {
                    if(key.NsApp == LicenseKey.NextScreenApp.Editor)
                    {
                        key.RemoveMainKey();
                        if(oldTrial)
                        {
                            key.Keys.Clear();
                            this.listBox_StoredViewerKeys.Items.Clear();
                        }
                    }
                    else
                    {
                        key.Keys.Clear();
                    }
                   key.Keys.Add(inputText);
                }

                // If the key file cannot be written, the user can still continue unregistered by
                // answering Yes. Answering No turns the successful authentication into a failure
                // for the caller.
                if(! key.CreateUserKeyFile(inputText))
                {
                    string title = System.Windows.Forms.Application.ProductName + " - エラー";
                    string msg = "システムエラーです。\r\nライセンスキーの認証は成功しましたが、登録に失敗しました。\r\nライセンスキーの登録は管理者権限が必要です。登録を行わないままアプリケーションを利用することもできますが、\r\n起動する度にライセンスキーの入力が必要になります。\r\n登録を行うためには、管理者権限でアプリケーションを起動し、再度キーの入力を行う必要があります。\r\n\r\nこのままアプリケーションを起動しますか？";
                    DialogResult result = System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning);
                    if (result == DialogResult.No)
                    {
                        this.auth = false;
                    }
                }

            }
            else
            {
                // Red text and focus on the input invite another try. Refresh repaints the label
                // at once.
                this.label_Header2.Text = "ライセンスキーが間違っています。再度入力してください。";
                this.label_Header2.ForeColor = Color.Red;
                this.label_Header2.Refresh();
                this.textBox_key.Focus();
            }
            return this.auth;
        }
        private void textBox_key_KeyDown(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Centres the dialog over its owner and clamps to 0 so it never starts off the top or left
        /// of the screen. For example, an owner at Left 100 and 800 wide with a 446-wide dialog
        /// gives (800 − 446) / 2 + 100 = 277. This title replaces the one set in Constractor.
        /// </summary>
        private void CheckLicenseKey_Load(object sender, System.EventArgs e)
        {
            if (this.Owner != null)
            {
                int left, top;
                left = (this.Owner.Size.Width - this.Size.Width) / 2 + this.Owner.Left;
                left = (left < 0) ? 0 : left;
                top = (this.Owner.Size.Height - this.Size.Height) / 2 + this.Owner.Top;
                top = (top < 0) ? 0 : top;

                this.StartPosition = FormStartPosition.Manual;
                this.Left = left;
                this.Top = top;
            }
            else
            {
                this.StartPosition = FormStartPosition.CenterScreen;
            }
            this.Text = System.Windows.Forms.Application.ProductName 
                        + " ライセンスキーの入力";
            this.SetStoredKeyToControl();
            this.SetSotredViewerKeysToControl();

        }
        private void SetStoredKeyToControl()
        {
            this.textBox_StoredKey1.Text = key.MaskKey;
        }
        /// <summary>
        /// Entries from index 1 on are the added viewer keys; each is shown masked. With one or no
        /// entries, the list stays empty and the count text keeps its designer value.
        /// </summary>
        private void SetSotredViewerKeysToControl()
        {
            if(key.Keys.Count > 1)
            {
                for (int i = 1; i < key.Keys.Count; i++)
                {
                    string maskKey = LicenseKey.GetMaskKey(key.Keys[i]);
                    this.listBox_StoredViewerKeys.Items.Add(maskKey);
                }
                this.SetAmountOfStoredKey();
            }
        }
        private void SetAmountOfStoredKey()
        {
            // The main key is excluded from the count shown, so four stored keys display as 3.
            int amount = key.KeyAmount - 1;
            this.textBox_StoredAmount.Text = string.Format("登録数：{0}", amount);
        }

        private void button_AddViewerKey_Click(object sender, EventArgs e)
        {
            this.AddViewerKey();
        }
        /// <summary>
        /// CheckAddKey with true validates the key and adds it to the key object. The file is then
        /// rewritten with the main key. Only after a successful save does the masked key appear in
        /// the list.
        /// </summary>
        private void AddViewerKey()
        {
            string inputText = this.textBox_AddViewerKey.Text;
            if (key.CheckAddKey(inputText, LicenseKey.NextScreenApp.Viewer, true))
            {
                if(key.CreateUserKeyFile(key.Key))
                {

                    string maskKey = LicenseKey.GetMaskKey(inputText);
                    this.listBox_StoredViewerKeys.Items.Add(maskKey);

                    // Clearing the box fires TextChanged, so InputKeyInBox resets the status icon,
                    // disables the register button and restores the viewer header text.
                    this.textBox_AddViewerKey.Clear();

                    this.SetAmountOfStoredKey();
                }
                else
                {
                    string msg = "ライセンスキーの追加に失敗しました。" + Environment.NewLine
                                 + key.ErrorMessage;
                    string title = System.Windows.Forms.Application.ProductName;
                    System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                }            
            }
            else
            {
                // A rejected key turns the viewer header red with LicenseKey's error text. The
                // header returns to its normal text the next time the box is emptied or its length
                // changes away from 29.
                string msg = key.ErrorMessage + "もう一度入力してください。";
                this.label_ViewerHeader2.Text = msg;
                this.label_ViewerHeader2.ForeColor = Color.Red;
            }
        }
        /// <summary>
        /// ライセンスキー一括登録
        /// </summary>
        private void AddViewerKeysFromFile()
        {
            this.openFileDialog1.Multiselect = false;
            this.openFileDialog1.FileName = string.Empty;
            this.openFileDialog1.Title = "ライセンスキーを記載したテキストファイルを指定してください。";
            this.openFileDialog1.Filter = "テキストファイル(*.txt)|*.txt|すべてのファイル(*.*)|*.*";
            DialogResult res = this.openFileDialog1.ShowDialog(this);
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                //カーソルを砂時計に  
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                string path = this.openFileDialog1.FileName;
                List<CheckLicenseKey.KeyMessage> result = new List<CheckLicenseKey.KeyMessage>();
                try
                {
                    //ファイルを開く  
                    using (StreamReader sr = new StreamReader(
                        path, System.Text.Encoding.Default))
                    {
                        string line = string.Empty;
                        int lineNo = 1;
                        while ((line = sr.ReadLine()) != null)
                        {
                            CheckLicenseKey.KeyMessage keyMsg = new KeyMessage();
                            keyMsg.Line = lineNo;
                            keyMsg.Key = line;
                            result.Add(keyMsg);
                            lineNo++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string msgStr = string.Format("ファイルの読み込み中にエラーが発生しました。{0}{1}", Environment.NewLine, ex.Message);
                    string titleStr = this.Text;
                    System.Windows.Forms.MessageBox.Show(this, msgStr, titleStr,
                            MessageBoxButtons.OK, MessageBoxIcon.Error
                            );
                    // The wait cursor is reset here because this path returns before the reset
                    // after the validation loop.
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    return;
                }
                List<CheckLicenseKey.KeyMessage> errors = new List<CheckLicenseKey.KeyMessage>();
                int keyCount = 0;
                foreach (CheckLicenseKey.KeyMessage keyMsg in result)
                {
                    // Accepted keys go straight into the list and the count label. Rejected ones
                    // keep LicenseKey's error message for the error list dialog.
                    if (key.CheckAddKey(keyMsg.Key, LicenseKey.NextScreenApp.Viewer, true))
                    {
                        string maskKey = LicenseKey.GetMaskKey(keyMsg.Key);
                        this.listBox_StoredViewerKeys.Items.Add(maskKey);
                        this.SetAmountOfStoredKey();
                        keyCount++;

                    }
                    else
                    {
                        keyMsg.Error = true;
                        keyMsg.Message = key.ErrorMessage;
                        errors.Add(keyMsg);
                    }

                }
                this.Cursor = System.Windows.Forms.Cursors.Default;
                // Saving happens once for the whole batch. If it fails, the error is shown and the
                // summary and error list are skipped.
                if (!key.CreateUserKeyFile(key.Key))
                {
                    string msgStr = string.Format("ライセンスキーの保存に失敗しました。{0}{1}", Environment.NewLine, key.ErrorMessage);
                    string titleStr = this.Text;
                    System.Windows.Forms.MessageBox.Show(this, msgStr, titleStr,
                            MessageBoxButtons.OK, MessageBoxIcon.Error
                            );
                    return;
                }

                string message = string.Format("登録件数：{0}{1}エラー件数：{2}", keyCount, Environment.NewLine,errors.Count);
                string title = this.Text;
                System.Windows.Forms.MessageBox.Show(this, message, title,
                        MessageBoxButtons.OK, MessageBoxIcon.Information
                        );

                // The per-line error dialog opens only after the summary box is dismissed, and
                // only when at least one line was rejected.
                if (errors.Count > 0)
                {
                    LicenseErrorList list = new LicenseErrorList(errors);
                    list.ShowDialog(this);
                }
                
            }
            
        }
        private void button_RegistKey_Click(object sender, System.EventArgs e)
        {
            // Runs the full check, which may write the registry and the key file and update the
            // key list.
            bool rslt = this.CheckInputLicenseKey();
            if(rslt == true)
            {
                this.SetStoredKeyToControl();
                // Clearing the input fires InputKeyInBox, which restores the normal header text.
                // The lines below then set the header again and ShowHideExtraInputArea rewrites it
                // for the new state and resizes the window.
                textBox_key.Text = string.Empty;
                this.label_Header2.Text = "ライセンスキーは登録されました。";
                this.label_Header2.ForeColor = Color.Blue;
                this.ShowHideExtraInputArea();
            }
        }

        

        /// <summary>
        /// Both key text boxes share this handler. The sender decides which status icon, button and
        /// header are updated.
        /// </summary>
        private void textBox_key_TextChanged(object sender, EventArgs e)
        {
            this.InputKeyInBox((TextBox)sender);
        }
        /// <summary>
        /// The local key holds the typed text and shadows the key field, which is reached through
        /// this.key. Empty text clears the icon and restores the normal header. Any length other
        /// than 29 shows the editing icon and keeps the button disabled. Only a 29-character entry
        /// is validated, with false passed as the last argument of CheckKey or CheckAddKey.
        /// </summary>
        private void InputKeyInBox(TextBox box)
        {
            string key = box.Text;
            string msg;
            Panel panel;
            Button buttonRegist;
            Label label;
            if (box == this.textBox_key)
            {
                panel = this.panel_InputKeyStatus1;
                buttonRegist = this.button_RgistKey;
                msg = this.messageNormal;
                label = this.label_Header2;
            }
            else
            {
                panel = this.panel_InputKeyStatus2;
                buttonRegist = this.button_AddViewerKey;
                msg = this.messageNormalViewer;
                label = this.label_ViewerHeader2;
            }
            if (string.IsNullOrEmpty(key))
            {
                panel.BackgroundImage = null;
                buttonRegist.Enabled = false;
                label.Text = msg;
                label.ForeColor = SystemColors.ControlText;
            }

            else if (key.Length != 29)
            {
                panel.BackgroundImage = global::Ralvanex.NextScreen.Properties.Resources.Pencil_Edit;
                buttonRegist.Enabled = false;
                if (label.Text != msg)
                {
                    label.Text = msg;
                    label.ForeColor = SystemColors.ControlText;
                }
            }
            else
            {
                bool auth = false;
                if (box == this.textBox_key)
                {
                    auth = this.key.CheckKey(key, false);
                }
                else
                {
                    auth = this.key.CheckAddKey(key, LicenseKey.NextScreenApp.Viewer, false);
                }
                if (auth)
                {
                    panel.BackgroundImage = global::Ralvanex.NextScreen.Properties.Resources.CheckStatus_OK;
                    label.Text = "このラインセンスキーは登録できます。";
                    if (this.app == LicenseKey.NextScreenApp.Editor)
                    {
                        // Only the Editor shows the edition name, taken from the grade LicenseKey
                        // reports for the typed key.
                        label.Text += string.Format("({0} Edition)", System.Enum.GetName(typeof(NextScreenDefine.Grades), this.key.Grade));
                    }
                    label.ForeColor = Color.Green;
                    buttonRegist.Enabled = true;
                }
                else
                {
                    panel.BackgroundImage = global::Ralvanex.NextScreen.Properties.Resources.CheckStatus_NG;
                    label.Text = this.key.ErrorMessage +"別のキーを入力してください。";
                    label.ForeColor = Color.Red;
                    buttonRegist.Enabled = false;
                }
            }
            // grade is refreshed from the key object on every text change, whatever branch ran
            // above.
            this.grade = this.key.Grade;
            panel.Refresh();
        }

        private void listBox_StoredViewerKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListBox box = (ListBox)sender;
            // Delete is enabled only while at least one stored viewer key is selected.
            if (box.SelectedIndices.Count > 0)
            {
                this.button_Delete.Enabled = true;
            }
            else
            {
                this.button_Delete.Enabled = false;
            }
        }

        private void button_Delete_Click(object sender, EventArgs e)
        {
            ListBox.SelectedIndexCollection idx = this.listBox_StoredViewerKeys.SelectedIndices;
            if (idx.Count < 1)
            {
                return;
            }
            string msg = "選択されたライセンスキーを削除しますか？";
            string title = this.Text;
            DialogResult result = System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // Indices are handled from last to first so that removing an item never shifts the
                // positions of selected items still waiting to be removed. A list item is removed
                // only when RemoveAddedKey reports success, which keeps the list and the key
                // object in step.
                for (int i = idx.Count - 1; i > -1; i--)
                {
                    int ix = idx[i];
                    if (key.RemoveAddedKey(ix))
                    {
                        this.listBox_StoredViewerKeys.Items.RemoveAt(ix);
                    }
                }
                // The key file is rewritten once after all removals, not once per key.
                if (!key.CreateUserKeyFile(key.Key))
                {
                    msg = "ライセンスキーの削除に失敗しました。" + Environment.NewLine
                                 + key.ErrorMessage;
                    title = this.Text;
                    System.Windows.Forms.MessageBox.Show(this, msg, title, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                }
                this.SetAmountOfStoredKey();
            }
        }

        private void panel_AddViewerKeys_Paint(object sender, PaintEventArgs e)
        {

        }

        private void button_AddKeyFromFile_Click(object sender, EventArgs e)
        {
            this.AddViewerKeysFromFile();
        }

        /// <summary>
        /// ライセンスキー認証ソフトの取得を開始する
        /// </summary>
        /// <returns></returns>
        public bool CheckLicenseKeyFcInputk()
        {
            this.auth = false;
            string appPath = Application.StartupPath;
            appPath = Path.Combine(appPath, "Fdse");
            appPath = Path.Combine(appPath, "x86");
            appPath = Path.Combine(appPath, "FcInputk.exe");
            if(!File.Exists(appPath))
            {
                return false;
            }

            string targetName = (this.app== LicenseKey.NextScreenApp.Editor) ? "NsEditor" : "NsViewer";

            try
            {

                ProcessStartInfo psi = new ProcessStartInfo(appPath);
                string waitWindow = (this.isShowen) ? " -sf" : "";
                string arg = string.Format("-t {0}{1}", targetName, waitWindow); 
                psi.Arguments = arg;
                psi.RedirectStandardOutput = true;
                psi.UseShellExecute = false;
            
                // The program runs synchronously: this thread waits for it to exit, then reads all
                // of its redirected standard output and parses it. Any exception during start,
                // wait or read is caught here.
                Process p = Process.Start(psi);
                p.WaitForExit();

                System.IO.StreamReader stdout = p.StandardOutput;
                string rtstr = stdout.ReadToEnd();
            
                bool rslt = this.SetPropertiesByReturnText(rtstr);
                this.auth = rslt;
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Expects up to three space-separated fields. The first must start with "R:" followed by
        /// "1", the second must start with "K:", and the optional third is read only for Editor
        /// grades 6 and above. For example, "R:1 K:1/6/0/0 X:2/0/3/0" gives statuses 1, 6, 0, 0, so
        /// the Editor is not in trial, is MultiChannel, and has _exKeyCount 3. Any malformed part
        /// returns false, and a too-short first field throws inside the try and also yields false.
        /// </summary>
        private bool SetPropertiesByReturnText(string text)
        {
            this.auth = false;
            if(string.IsNullOrEmpty(text))
            {
                return false;
            }
            try
            {
                string[] splstrs = text.Split(new char[]{' '},3);
                if (splstrs.Length < 2)
                {
                    return false;
                }
                if(! splstrs[0].StartsWith("R:"))
                {
                    return false;
                }
                string rstr = splstrs[0].Substring(2, 1);
                if(rstr != "1")
                {
                    return false;
                }
                if(! splstrs[1].StartsWith("K:"))
                {
                    return false;
                }
                int[] statuses = this.GetSepalatedKeyNumber(splstrs[1]);
                // The first status must be 1 for the Editor or 2 for the Viewer; any other
                // combination is rejected. A fourth status of 1 marks a trial.
                if (this.app == LicenseKey.NextScreenApp.Editor && statuses[0] == 1)
                {
                    isTraial = (statuses[3] == 1) ? true : false;
                    // Mapping of the second status: 5 is Standard, 6 is MultiChannel, 7 is
                    // Professional, 9 is Ultimate, and 8 or anything above 9 is MultiChannel.
                    // Values below 5, including the −1 for an unparsed field, fail.
                    if (statuses[1] == 5)
                    {
                        this.grade = NextScreenDefine.Grades.Standard;
                    }
                    else if (statuses[1] >= 6)
                    {
                        switch (statuses[1])
                        {
                            case 6:
                                this.grade = NextScreenDefine.Grades.MultiChannel; break;
                            case 7:
                                this.grade = NextScreenDefine.Grades.Professional; break;
                            case 9:
                                this.grade = NextScreenDefine.Grades.Ultimate; break;
                            default:
                                this.grade = NextScreenDefine.Grades.MultiChannel; break;

                        }
                        if (splstrs.Length > 2)
                        {
                            int[] exKeys = this.GetSepalatedKeyNumber(splstrs[2]);
                            // The extra count is taken only when the third field's first number is
                            // 2, and an unparsed count becomes 0. A third field with any other
                            // first number leaves _exKeyCount unchanged.
                            if (exKeys[0] == 2)
                            {
                                this._exKeyCount = (exKeys[2] > -1) ? exKeys[2] : 0;
                            }
                        }
                        else
                        {
                            this._exKeyCount = 0;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (this.app == LicenseKey.NextScreenApp.Viewer && statuses[0] == 2)
                {
                    isTraial = (statuses[3] == 1) ? true : false;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Splits on '/' into at most four parts and takes the number after the first colon of part
        /// one, ignoring the text before it. Every slot that cannot be parsed stays −1. Fewer than
        /// four parts returns all −1, as with "K:1/7". Extra slashes end up in the last part, so
        /// its parse fails. int.TryParse allows surrounding whitespace, so a trailing line break
        /// still parses.
        /// </summary>
        private int[] GetSepalatedKeyNumber(string text)
        {
            int[] ints = new int[] { -1, -1, -1, -1 };
            try
            {
                string[] spls = text.Split(new char[]{'/'},4);
                if (spls.Length < 4)
                {
                    return ints;
                }
                string[] fl = spls[0].Split(new char[]{':'},2);
                if (fl.Length < 2)
                {
                    return ints;
                }
                int value;
                if (int.TryParse(fl[1], out value))
                {
                    ints[0] = value;
                }
                for (int i = 1; i < 4; i++)
                {
                    if (int.TryParse(spls[i], out value))
                    {
                        ints[i] = value;
                    }
                }

            }
            catch
            {
                return ints;
            }
            return ints;
        }
        /// <summary>
        /// One line of an imported key file: its 1-based line number, its raw text, and, if it was
        /// rejected, the error flag and LicenseKey's message. The rejected entries are passed to
        /// LicenseErrorList.
        /// </summary>
        public class KeyMessage
        {
            public bool Error = false;
            public int Line = -1;
            public string Key = string.Empty;
            public string Message = string.Empty;
        }
	}

}
