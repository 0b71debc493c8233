using System.Windows.Forms;

namespace FileArrangeSpt
{
    partial class FileArrangeSpt
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TextBox textBox_CollectFolder;
        private Button button_CollectFolder;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button button_SaveFolder;
        private TextBox textBox_SaveFolder;
        private GroupBox groupBox3;
        private Button button_Quit;
        private Button button_Execute;
        private CheckBox checkBox_DeleteFolder;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileArrangeSpt));
            this.textBox_CollectFolder = new System.Windows.Forms.TextBox();
            this.button_CollectFolder = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button_SaveFolder = new System.Windows.Forms.Button();
            this.textBox_SaveFolder = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBox_DeleteFolder = new System.Windows.Forms.CheckBox();
            this.button_Quit = new System.Windows.Forms.Button();
            this.button_Execute = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox_CollectFolder
            // 
            this.textBox_CollectFolder.Location = new System.Drawing.Point(11, 21);
            this.textBox_CollectFolder.Name = "textBox_CollectFolder";
            this.textBox_CollectFolder.Size = new System.Drawing.Size(482, 19);
            this.textBox_CollectFolder.TabIndex = 0;
            // 
            // button_CollectFolder
            // 
            this.button_CollectFolder.Location = new System.Drawing.Point(500, 19);
            this.button_CollectFolder.Name = "button_CollectFolder";
            this.button_CollectFolder.Size = new System.Drawing.Size(42, 23);
            this.button_CollectFolder.TabIndex = 1;
            this.button_CollectFolder.Text = "参照";
            this.button_CollectFolder.UseVisualStyleBackColor = true;
            this.button_CollectFolder.Click += new System.EventHandler(this.button_CollectFolder_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button_CollectFolder);
            this.groupBox1.Controls.Add(this.textBox_CollectFolder);
            this.groupBox1.Location = new System.Drawing.Point(8, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(552, 51);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "回収、整理済みファイルのあるフォルダ";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.button_SaveFolder);
            this.groupBox2.Controls.Add(this.textBox_SaveFolder);
            this.groupBox2.Location = new System.Drawing.Point(8, 72);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(552, 51);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "集結するフォルダ";
            // 
            // button_SaveFolder
            // 
            this.button_SaveFolder.Location = new System.Drawing.Point(500, 19);
            this.button_SaveFolder.Name = "button_SaveFolder";
            this.button_SaveFolder.Size = new System.Drawing.Size(40, 24);
            this.button_SaveFolder.TabIndex = 1;
            this.button_SaveFolder.Text = "参照";
            this.button_SaveFolder.UseVisualStyleBackColor = true;
            this.button_SaveFolder.Click += new System.EventHandler(this.button_SaveFolder_Click);
            // 
            // textBox_SaveFolder
            // 
            this.textBox_SaveFolder.Location = new System.Drawing.Point(11, 22);
            this.textBox_SaveFolder.Name = "textBox_SaveFolder";
            this.textBox_SaveFolder.Size = new System.Drawing.Size(482, 19);
            this.textBox_SaveFolder.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBox_DeleteFolder);
            this.groupBox3.Controls.Add(this.groupBox2);
            this.groupBox3.Controls.Add(this.groupBox1);
            this.groupBox3.Location = new System.Drawing.Point(8, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(568, 157);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            // 
            // checkBox_DeleteFolder
            // 
            this.checkBox_DeleteFolder.AutoSize = true;
            this.checkBox_DeleteFolder.Location = new System.Drawing.Point(20, 133);
            this.checkBox_DeleteFolder.Name = "checkBox_DeleteFolder";
            this.checkBox_DeleteFolder.Size = new System.Drawing.Size(228, 16);
            this.checkBox_DeleteFolder.TabIndex = 2;
            this.checkBox_DeleteFolder.Text = "処理後、元のファイルをフォルダごと削除する";
            this.checkBox_DeleteFolder.UseVisualStyleBackColor = true;
            // 
            // button_Quit
            // 
            this.button_Quit.Location = new System.Drawing.Point(501, 168);
            this.button_Quit.Name = "button_Quit";
            this.button_Quit.Size = new System.Drawing.Size(75, 23);
            this.button_Quit.TabIndex = 2;
            this.button_Quit.Text = "閉じる";
            this.button_Quit.UseVisualStyleBackColor = true;
            this.button_Quit.Click += new System.EventHandler(this.button_Quit_Click);
            // 
            // button_Execute
            // 
            this.button_Execute.Location = new System.Drawing.Point(416, 168);
            this.button_Execute.Name = "button_Execute";
            this.button_Execute.Size = new System.Drawing.Size(75, 23);
            this.button_Execute.TabIndex = 1;
            this.button_Execute.Text = "集　結";
            this.button_Execute.UseVisualStyleBackColor = true;
            this.button_Execute.Click += new System.EventHandler(this.button_Execute_Click);
            // 
            // FileArrangeSpt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 198);
            this.Controls.Add(this.button_Execute);
            this.Controls.Add(this.button_Quit);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FileArrangeSpt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "回収、整理済みファイルの集結";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
