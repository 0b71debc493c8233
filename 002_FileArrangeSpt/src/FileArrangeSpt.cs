/*
 * Gathers the files under each subfolder of a chosen source folder into one flat target folder,
 * prefixing each copied file name with its subfolder's name, and can delete each subfolder once
 * its files are copied. The constructor runs InitialProcess after InitializeComponent, because
 * that method fills the two folder text boxes and the delete check box from settings under
 * HKEY_LOCAL_MACHINE. The browse buttons only change the text boxes. The execute handler reads
 * them and copies the files, and on success it writes the target folder and delete flag back to
 * the same registry key so the next start shows them again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace FileArrangeSpt
{
    public partial class FileArrangeSpt : Form
    {
        /// <summary>
        /// Set from the process pointer size in InitialProcess and used only to choose the registry
        /// key path; "64" selects the Wow6432Node path.
        /// </summary>
        private string OSBitVersion = "32";
        /// <summary>
        /// Keeps 17777 when the Port value is missing or does not parse as an integer, because the
        /// read in InitialProcess swallows every exception.
        /// </summary>
        private int LocalPort = 17777;
        private string LocalComputerName = "", LocalIPAddress = "", LogonUserName = "", RemoteIPAddress = "";
        private string AppDirectory = "", CollectFolder = "", SaveFolder = "";


        public FileArrangeSpt()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitialProcess writes into the text boxes
            // and check box that it creates.
            InitialProcess();

        }


        //===== 初期設定
        public void InitialProcess()
        {
            //==== 動作するOSがx86かx64かをチェック
            if (System.IntPtr.Size == 8)
            {
                OSBitVersion = "64";
            }
            else
            {
                OSBitVersion = "32";
            }


            //==== 端末のポート番号をレジストリから取得
            try
            {
                string KeyName = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") { KeyName = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData"; }
                // OpenSubKey returns null when the key is absent, so the GetValue call below
                // throws and the empty catch leaves the field at its default.
                RegistryKey rk1 = Registry.LocalMachine.OpenSubKey(KeyName);
                string ValueName = "Port";
                // A missing Port value gives null, which Int32.Parse rejects, so LocalPort keeps
                // its default.
                string CheckPort = (string)rk1.GetValue(ValueName);
                rk1.Close();
                LocalPort = Int32.Parse(CheckPort);
            }
            catch
            {

            }

            LogonUserName = Environment.UserName;


            //==== ローカルコンピュータ名を取得
            LocalComputerName = Dns.GetHostName();

            //==== 端末のIPアドレスをレジストリから取得
            try
            {
                string KeyName = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") { KeyName = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData"; }
                RegistryKey rk1 = Registry.LocalMachine.OpenSubKey(KeyName);
                string ValueName = "ReferenceIPAddress";
                // A missing value raises no error here; LocalIPAddress simply becomes null.
                string CheckIPAddress = (string)rk1.GetValue(ValueName);
                LocalIPAddress = CheckIPAddress;
                rk1.Close();
            }
            catch
            {

            }


            //==== アプリケーションの所在するフォルダを取得
            string AppPath = Application.ExecutablePath;
            AppDirectory = Path.GetDirectoryName(AppPath);



            //==== 回収、整理済みフォルダをレジストリから取得
            try
            {
                string KeyName = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") { KeyName = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData"; }
                RegistryKey rk1 = Registry.LocalMachine.OpenSubKey(KeyName);
                string ValueName = "FileArrangeFolder";
                string strValue = (string)rk1.GetValue(ValueName);
                CollectFolder = strValue;
                rk1.Close();
                // Set inside the try, so if the key cannot be opened the text box stays empty.
                textBox_CollectFolder.Text = CollectFolder;
            }
            catch
            {

            }

            //==== ファイル集結フォルダをレジストリから取得
            try
            {
                string KeyName = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") { KeyName = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData"; }
                // Unlike OpenSubKey above, CreateSubKey creates the key when it is absent and
                // opens it writable, which needs write access to HKEY_LOCAL_MACHINE. If that
                // access is refused, the exception is swallowed and the text box stays empty.
                RegistryKey rk1 = Registry.LocalMachine.CreateSubKey(KeyName);
                string RegValueName = "CollectedFileGatherFolder";
                string strValue = (string)rk1.GetValue(RegValueName);
                SaveFolder = strValue;
                rk1.Close();
                textBox_SaveFolder.Text = SaveFolder;
            }
            catch
            {

            }

            //==== 元のフォルダ削除状態をレジストリから取得
            try
            {
                string RegValue = "OFF";
                string KeyName = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") { KeyName = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData"; }
                RegistryKey Key = Registry.LocalMachine.CreateSubKey(KeyName);
                string ValueName = "CollectedFileGatherAndDeleteFlag";
                string strValue = (string)Key.GetValue(ValueName);
                RegValue = strValue;
                Key.Close();
                // Only the exact string "ON" ticks the box; a missing value, "on" or any other
                // text leaves it unticked.
                if (RegValue == "ON")
                {
                    checkBox_DeleteFolder.Checked=true;
                }
            }
            catch
            {

            }
        }


        //== 「閉じる」ボタン
        private void button_Quit_Click(object sender, EventArgs e)
        {
            Close();
        }


        //== 「参照」ボタン
        private void button_CollectFolder_Click(object sender, EventArgs e)
        {
            // Assigns only the text box. The CollectFolder field changes only when the execute
            // button runs, so the dialog opens at the folder loaded at startup or used in the last
            // run, not at any text typed since.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "回収済みファイルのあるトップフォルダを選択";
            dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            dialog.SelectedPath = CollectFolder;
            dialog.ShowNewFolderButton = false;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                textBox_CollectFolder.Text = dialog.SelectedPath;
            }

            dialog.Dispose();
        }

        private void button_SaveFolder_Click(object sender, EventArgs e)
        {
            // Unlike the source dialog, this one sets no SelectedPath, so it does not preselect
            // the current target folder.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "整理済みファイルを集結するフォルダを選択";
            dialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
            dialog.ShowNewFolderButton = false;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                textBox_SaveFolder.Text = dialog.SelectedPath;
            }

            dialog.Dispose();

        }

        private void button_Execute_Click(object sender, EventArgs e)
        {
            // Only empty text is rejected here. A path that does not exist is caught later, by the
            // prompt for the target and by the Directory.Exists check for the source.
            if (textBox_CollectFolder.Text == "" || textBox_CollectFolder.Text == null)
            {
                MessageBox.Show("フォルダの指定に誤りがあります。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (textBox_SaveFolder.Text == "" || textBox_SaveFolder.Text == null)
            {
                MessageBox.Show("フォルダの指定に誤りがあります。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            CollectFolder = textBox_CollectFolder.Text;
            SaveFolder = textBox_SaveFolder.Text;

            // Declining stops the run before anything is copied or written to the registry.
            if (Directory.Exists(SaveFolder) == false)
            {
                DialogResult result1 = MessageBox.Show("集結するフォルダが存在しません。作成しますか？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result1 == DialogResult.Yes)
                {
                    Directory.CreateDirectory(SaveFolder);
                }
                else
                {
                    return;
                }
            }


            string DeleteFlag = "OFF";
            if (checkBox_DeleteFolder.Checked == true)
            {
                DeleteFlag = "ON";
            }

            // Any exception here abandons the remaining subfolders, shows the error and leaves the
            // form open, without the registry writes and the completion message.
            try
            {
                string SourceFile="";
                string DestFile="";
                string ParentFolderName="";
                int iPos=0;
                // Used only when deletion is on. It compares case-insensitively to match Windows
                // file names, and it lasts for the whole run rather than per subfolder, so it also
                // catches clashes across subfolders: A\b_x.txt and A_b\x.txt both map to
                // Save\A_b_x.txt. Files already in the target folder before the run are not
                // tracked and are overwritten.
                HashSet<string> CopiedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

                //回収済みファイルのトップフォルダ以下検索
                if (Directory.Exists(CollectFolder) == true)
                {
                    int iExecCount = 0;

                    // Only the direct subfolders are walked, so files lying directly in the source
                    // folder are never copied. Each prefix is the text after the last separator of
                    // the full path that GetDirectories returns.
                    foreach (string FolderPath in Directory.GetDirectories(CollectFolder))
                    {
                        //親フォルダ取得
                        iPos = FolderPath.LastIndexOf(Path.DirectorySeparatorChar);
                        ParentFolderName = FolderPath.Substring(iPos + 1);

                        foreach (string FilePath in Directory.GetFiles(FolderPath, "*", SearchOption.AllDirectories))
                        {
                            SourceFile = FilePath;
                            // Only the first folder level becomes the prefix, and deeper folder
                            // names are dropped. For example, Collect\A\sub\x.txt becomes
                            // Save\A_x.txt. Files with the same name anywhere under one subfolder
                            // land on the same target, and with overwrite true the last one copied
                            // wins, unless the folder is to be deleted: then the second one stops
                            // the run before the first copy is overwritten.
                            DestFile = SaveFolder + "\\" + ParentFolderName + "_" + Path.GetFileName(FilePath);
                            if (DeleteFlag == "ON" && CopiedFiles.Add(DestFile) == false)
                            {
                                throw new IOException("同じ名前のファイルがあります。" + DestFile);
                            }
                            File.Copy(SourceFile, DestFile, true);
                        }

                        if (DeleteFlag == "ON")
                        {
                            // Deletion happens per subfolder, right after that subfolder's files
                            // are copied. If a later subfolder fails, earlier ones are already
                            // gone while their copies remain in the target folder, and the
                            // subfolder being processed at the error is kept.
                            Directory.Delete(FolderPath, true);
                        }

                        // Counts subfolders, not files, so a source that holds only empty
                        // subfolders still counts as done.
                        iExecCount += 1;
                    }

                    // Zero means the source has no subfolders, and the return skips the registry
                    // writes below.
                    if (iExecCount == 0)
                    {
                        MessageBox.Show("回収、整理済みファイルを格納したフォルダが存在しません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("回収、整理済みファイルを格納したフォルダが存在しません。", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ファイルの集結に失敗しました。" + Environment.NewLine + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }



            //==== ファイル集結フォルダをレジストリに書込む
            try
            {
                // Reached only after every subfolder was processed. The target folder and the flag
                // are stored for the next InitialProcess, and a failed write is swallowed, so the
                // completion message still appears. The source folder value read at startup is
                // never written back.
                string KeyName = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") { KeyName = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData"; }
                RegistryKey rk1 = Registry.LocalMachine.CreateSubKey(KeyName);
                string RegValueName = "CollectedFileGatherFolder";
                string InputValue = SaveFolder;
                rk1.SetValue(RegValueName, InputValue, RegistryValueKind.String);
                rk1.Close();
            }
            catch
            {

            }


            //==== 元フォルダ削除状態をレジストリに書込む
            try
            {
                string InputValue = "OFF";
                if (DeleteFlag == "ON") { InputValue = "ON"; }
                string KeyName = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") { KeyName = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData"; }
                RegistryKey rk1 = Registry.LocalMachine.CreateSubKey(KeyName);
                string RegValueName = "CollectedFileGatherAndDeleteFlag";
                rk1.SetValue(RegValueName, InputValue, RegistryValueKind.String);
                rk1.Close();
            }
            catch
            {

            }

            MessageBox.Show("すべてのファイルを集結しました。","処理完了", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Closing after success means each opening of the form gathers files at most once.
            Close();
        }


    }
}
