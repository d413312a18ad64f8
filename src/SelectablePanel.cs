/*
 * A Windows Forms user control that shows a label on a panel filling the whole control, with a
 * selected flag that has two states. ChangeSelectedState, which the Selected setter also calls,
 * switches the panel background and label text between the normal and selected colour pairs and
 * records the flag. The panel's Paint handler reads that flag and, when selected, adds a 32-pixel
 * gradient strip at the right edge. The selected colour properties only store their values, while
 * the normal ones also write straight to the controls.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ralvanex.NextScreen
{
    /// <summary>
    /// 選択可能なパネルです。
    /// </summary>
    public class SelectablePanel : UserControl
    {
        /// <summary>選択状態（trueならば選択中を意味する）</summary>
        private bool _selected;
        /// <summary>
        /// 選択状態を取得または設定します。
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            // Goes through ChangeSelectedState so the stored flag and the colours on screen always
            // change together.
            set { ChangeSelectedState(value); }
        }

        /// <summary>通常時の色</summary>
        private Color _normalColor = Color.Silver;
        /// <summary>
        /// 通常時の色を取得または設定します
        /// </summary>
        public Color NormalColor
        {
            get { return _normalColor; }
            set
            {
                _normalColor = value;
                panel.BackColor = _normalColor;
            }
        }

        /// <summary>選択時の色</summary>
        private Color _selectedColor = Color.DarkSlateBlue;
        /// <summary>
        /// 選択時の色を取得または設定します
        /// </summary>
        public Color SelectedColor
        {
            get { return _selectedColor; }
            // Only stored: the new colour appears at the next ChangeSelectedState(true) call and
            // also becomes the gradient's start colour.
            set { _selectedColor = value; }
        }

        /// <summary>通常時のラベルの色</summary>
        private Color _normalLabelColor = Color.Black;
        /// <summary>
        /// 通常時のラベルの色を取得または設定します。
        /// </summary>
        public Color NormalLabelColor
        {
            get { return _normalLabelColor; }
            set
            {
                _normalLabelColor = value;
                label.ForeColor = _normalLabelColor;
            }
        }

        /// <summary>選択時のラベルの色</summary>
        private Color _selectedLabelColor = Color.White;
        /// <summary>
        /// 選択時のラベルの色を取得または設定します。
        /// </summary>
        public Color SelectedLabelColor
        {
            get { return _selectedLabelColor; }
            // Only stored: it is used as the selected text colour and as the gradient's end
            // colour.
            set { _selectedLabelColor = value; }
        }

        /// <summary>
        /// ラベルの文字列を取得または設定します
        /// </summary>
        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        /// <summary>
        /// ラベルに適用するフォントを取得または設定します
        /// </summary>
        public Font LabelFont
        {
            get { return label.Font; }
            set { label.Font = value; }
        }

        /// <summary>
        /// SelectablePanelクラスの新しいインスタンスを初期化します。
        /// </summary>
        public SelectablePanel()
        {
            // InitializeComponent does not set the panel or label colours, so the field defaults
            // stay unshown until a property setter or ChangeSelectedState applies them.
            InitializeComponent();
        }

        /// <summary>
        /// 色を通常状態に戻します
        /// </summary>
        private void RestoreNormalColor()
        {
            panel.BackColor = _normalColor;
            label.ForeColor = _normalLabelColor;
        }

        /// <summary>
        /// 色を選択状態に変更します
        /// </summary>
        private void SetColorAsSelected()
        {
            panel.BackColor = _selectedColor;
            label.ForeColor = _selectedLabelColor;
        }

        /// <summary>
        /// 選択状態を変更します
        /// </summary>
        /// <param name="state">trueで選択中にします。</param>
        public void ChangeSelectedState(bool state)
        {
            // Changing panel.BackColor makes Windows Forms repaint the panel, so panel_Paint runs
            // later with the updated _selected and draws or drops the gradient; passing the
            // current state again just reapplies the same colours.
            if(state)
            {
                SetColorAsSelected();
                _selected = true;
            }
            else
            {
                RestoreNormalColor();
                _selected = false;
            }
        }

        /// <summary>
        /// Panelの描き込みをおこないます。
        /// 選択されているときはグラデーションで示します。
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">Paint イベントの発生理由に固有の状態</param>
        private void panel_Paint(object sender, PaintEventArgs e)
        {
            // When not selected nothing extra is drawn, so only the plain BackColor shows.
            if(_selected == true)
            {
                Graphics gr = e.Graphics;
                // アンチエイリアスを使用
                gr.SmoothingMode = SmoothingMode.AntiAlias;

                // グラデーションには32ピクセル使う
                int widthGradient = 32;

                // 描き込みひかえ
                int left = panel.Width - widthGradient;
                // At the designer size of 209 by 32, left is 177 and the strip covers x from 177
                // to 209 over the full height; a panel narrower than 32 pixels gives a negative
                // left.
                int width = widthGradient;
                int height = panel.Height;

                // グラデーションのルールを定める
                LinearGradientBrush gb = new LinearGradientBrush(
                    new Point(left, 0), // 始点はグラデーション領域の左端
                    new Point(panel.Width, 0), // 終点はパネルの右端
                    _selectedColor, // 始点の色は選択色
                    _selectedLabelColor); // 終点の色は選択文字色

                // グラデーションを施したRectangleを描く。
                gr.FillRectangle(gb, new Rectangle(left, 0, width, height));
                gb.Dispose();
            }
        }

        /// <summary>必要なデザイナ変数です。</summary>
        private IContainer components;
        private Label label;
        /// <summary>
        /// Docked to fill the control, so its BackColor is the background the user sees, and its
        /// Paint event draws the gradient.
        /// </summary>
        private Panel panel;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose; base.Dispose then releases the
            // control and its child controls.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// コントロールを初期化します。
        /// </summary>
        private void InitializeComponent()
        {
            this.label = new Label();
            this.panel = new Panel();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Location = new Point(3, 3);
            this.label.Name = "label";
            this.label.Size = new Size(29, 12);
            this.label.TabIndex = 0;
            this.label.Text = "label";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.label);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(209, 32);
            this.panel.TabIndex = 1;
            this.panel.Paint += new PaintEventHandler(this.panel_Paint);
            // 
            // SelectablePanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Name = "SelectablePanel";
            this.Size = new Size(209, 32);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
