/*
 * Dialog listing licence keys that could not be registered, one row per entry with its line
 * number, key and message. The caller passes the list to the constructor, the rows are filled when
 * the form loads, and the close button only closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvanex.NextScreen
{
    public class LicenseErrorList : Form
    {
        private List<CheckLicenseKey.KeyMessage> errorKeys;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader Line;
        private System.Windows.Forms.ColumnHeader Key;
        private System.Windows.Forms.ColumnHeader Message;
        private System.Windows.Forms.Button button_Close;

        public LicenseErrorList(List<CheckLicenseKey.KeyMessage> errKeys)
        {
            // Stored before InitializeComponent, so the list is set by the time the Load handler
            // wired up there runs.
            this.errorKeys = errKeys;
            InitializeComponent();
        }

        // ライセンスキーのエラーリスト
        private void LicenseErrorList_Load(object sender, EventArgs e)
        {
            // A null list passed to the constructor makes this loop throw when the form loads.
            foreach (CheckLicenseKey.KeyMessage msgs in errorKeys)
            {
                // Order matches the column headers Line, Key and Message; the line number is
                // turned into text with ToString.
                string[] array = {msgs.Line.ToString(), 
                                  msgs.Key,
                                  msgs.Message};
                ListViewItem item1 = new ListViewItem(array);
                listView1.Items.Add(item1);
            }
        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it exists and when called with disposing true;
            // base.Dispose runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseErrorList));
            this.label1 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.Line = new System.Windows.Forms.ColumnHeader();
            this.Key = new System.Windows.Forms.ColumnHeader();
            this.Message = new System.Windows.Forms.ColumnHeader();
            this.button_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(261, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "次のライセンスはエラーのため登録が出来ませんでした。";
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Line,
            this.Key,
            this.Message});
            this.listView1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(14, 37);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(550, 305);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // Line
            // 
            this.Line.Text = "エラー行";
            this.Line.Width = 73;
            // 
            // Key
            // 
            this.Key.Text = "ライセンスキー";
            this.Key.Width = 230;
            // 
            // Message
            // 
            this.Message.Text = "エラー内容";
            this.Message.Width = 240;
            // 
            // button_Close
            // 
            this.button_Close.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.button_Close.Location = new System.Drawing.Point(257, 351);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(75, 23);
            this.button_Close.TabIndex = 2;
            this.button_Close.Text = "閉じる";
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // LicenseErrorList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(576, 386);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LicenseErrorList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ライセンス登録エラーの表示";
            this.Load += new System.EventHandler(this.LicenseErrorList_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
