/*
 * Runs as a command-line helper. From its arguments it takes a WMI scope, a class name, a field
 * list, a reply prefix, a dialog title, a write flag and an optional output file. It queries every
 * instance of the class and joins the chosen property values for each object. Rows can be written
 * to a Shift_JIS file beside the executable, and the joined text is sent to a dialog window, found
 * by its title, with WM_COPYDATA. The constructor drives the whole run and then ends the process,
 * so the form is never shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.IO;
using System.Runtime.InteropServices;

namespace WMIGet
{
    /// <summary> 
    /// Form 名 : Form1
    /// 機能　　: WMIGetメインフォーム
    /// </summary> 

    public partial class Form1 : Form
    {
        public const int WM_COPYDATA = 0x4a;
        public const int WM_USER = 1024;

        private System.ComponentModel.IContainer components;

        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(String lpClassName, string lpWindowName);

        [DllImport("User32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, IntPtr Msg, IntPtr wParam, ref WMIGet.Form1.COPYDATASTRUCT lParam);

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT that is passed by reference to SendMessage; lpData is a
        /// string field, so the marshaler passes it as a pointer to native text, and cbData must
        /// give that text's length in bytes.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public UInt32 cbData;
            public String lpData;
        }

        public Form1()
        {
            InitializeComponent();

            // GetCommandLineArgs puts the executable path at index 0, so 7 or 8 elements mean 6 or
            // 7 user arguments.
            string[] cmds = System.Environment.GetCommandLineArgs();
            int cmdc = cmds.Length;
            if (cmdc == 7 || cmdc == 8)
            {
                this.ExecuteWMI();
            }

            // The process ends here whether or not a query ran, so normal form startup is never
            // reached.
            System.Environment.Exit(0);
        }

        //WMIGet処理
        public void ExecuteWMI()
        {
            string scope = "";
            string className = "";
            string fieldList = "";
            string replyPrefix = "";
            string dialogTitle = "";
            string writeFlag = "";
            string outputFileName = "";
            string fieldValue = "";
            string replyText = "";
            string[] cmds = System.Environment.GetCommandLineArgs();
            int cmdc = cmds.Length;
            if (cmdc == 7)
            {
                scope = cmds[1];
                className = cmds[2];
                fieldList = cmds[3];
                replyPrefix = cmds[4];
                dialogTitle = cmds[5];
                writeFlag = cmds[6];
                //7を受けて出力ファイルはデフォルト名称
                outputFileName = "WMIResult.dat";
            }
            else if (cmdc == 8)
            {
                scope = cmds[1];
                className = cmds[2];
                fieldList = cmds[3];
                replyPrefix = cmds[4];
                dialogTitle = cmds[5];
                writeFlag = cmds[6];
                //8を受け入れ
                outputFileName = cmds[7];
            }
            else
            {
                return;
            }


            // Holds up to 30 field names; unused slots stay "", and the first empty slot marks the
            // end of the list in the record loop.
            string[] fieldNames = new string[30];
            for (int i = 0; i < 30; i++)
            {
                fieldNames[i] = "";
            }

            int fieldCount = 0;
            int separatorPos = -1;

            //WMIのフィールド名 を「｜」分解して配列へ格納
            if (fieldList.IndexOf("|") == -1)
            {
                fieldNames[0] = fieldList;
            }
            else
            {
                // Each pass stores the text before the next '|' and then drops it along with the
                // separator; the loop stops when no '|' remains, so a name is stored only if a '|'
                // follows it. For example, "Name|Size|" stores Name and Size, while "Name|Size"
                // stores only Name.
                while (fieldList.Length > 0)
                {
                    separatorPos = fieldList.IndexOf("|");
                    if (separatorPos == -1)
                    {
                        break;
                    }
                    fieldNames[fieldCount] = fieldList.Substring(0, separatorPos);
                    fieldList = fieldList.Substring(separatorPos + 1);
                    fieldCount++;
                }
            }


            try
            {
                int recordCount = 0;
                //コマンドのフルパスを取得
                string pPath = Application.ExecutablePath;
                //コマンドのパスだけ取得（ファイル名を含まない部分
                string dPath = Path.GetDirectoryName(pPath);
                //出力ファイル名をフルパスに変換
                string wPath = dPath + "\\" + outputFileName;

                //出力前に同名ファイル消滅
                System.IO.File.Delete(wPath);

                // The file was just deleted, so opening it in append mode starts from an empty
                // file.
                StreamWriter writer = new StreamWriter(wPath, true, System.Text.Encoding.GetEncoding("shift_jis"));

                //WMI情報の取得はここだけ
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, "SELECT * FROM " + className);

                //WMIのクエリー文で射影した結果を出力用テキストバッファに格納
                foreach (ManagementObject os in searcher.Get())
                {
                    ///
                    /// 健(=パラメーターで指定したフィールド)１つに対して、項目(=パラメーターで指定されたフィールド名など)は複数を編集しての出力が選択できるように再設計(2017.06.17)
                    ///

                    //
                    // 1レコード分の出力情報編集バッファ
                    //
                    string wResult = "";

                    ///
                    /// 取得したフィールドは　指定した項目数分　ループする 
                    for (int n1= 0; n1 < 30; n1++)
                    {
                        // 編集開始位置が空なら終わり
                        if (fieldNames[1] == "")
                        {
                            //Version5(変換）
                            fieldValue = Convert.ToString(os[fieldNames[0]]);
                            // A one-field list takes this path, because the second slot is empty.
                            // A null property value becomes "".
                            wResult = fieldValue;
                            break;
                        }

                        //Version5(変換）
                        fieldValue = Convert.ToString(os[fieldNames[n1]]);
                        // Values within one record are joined with a full-width comma, so the
                        // fields A and B give "A，B".
                        if (n1 == 0)
                        {
                            wResult = fieldValue;
                        }
                        else
                        {
                            wResult += "，" + fieldValue;
                        }
                        // The field list ends at the first empty slot or at the last slot, so
                        // field names must be contiguous from slot 0.
                        if (n1 + 1 == fieldNames.Length || fieldNames[n1 + 1] == "")
                        {
                            break;
                        }

                    }

                    // Records whose joined text is "File 1" or empty are skipped, so they reach
                    // neither the file nor the count that decides whether a separator is needed.
                    if (wResult != "File 1"  &&  wResult != "")
                    {
                        // The file line uses ASCII commas, while the reply keeps the full-width
                        // ones.
                        string fileLine = wResult.Replace("，", ",");
                        // Only the exact text ON enables file output; in every other case the file
                        // is still created, but left empty.
                        if (writeFlag == "ON")
                        {       //結果はWMIResult.datへも書き込む
                            writer.WriteLine(fileLine);
                        }
                        if (recordCount == 0)
                        {       //１レコード目は余分な区切り文字を出力しない
                            replyText += wResult;
                        }
                        else
                        {       //レコードの区切りは(｜）
                            // Records are separated by a full-width bar, so three records give
                            // "r1｜r2｜r3".
                            replyText = replyText + "｜" + wResult;
                        }

                        recordCount += 1;
                    }
                }
                writer.Close();

                //総文字長を1500未満に制限
                int outLength = replyText.Length;
                // The limit counts characters of the joined records before the prefix and colon
                // are added; at 1500 or more, only the prefix with an overflow marker is sent.
                if (outLength < 1500)
                {
                    replyText = replyPrefix + ":" + replyText;
                    //Winmgmtsへ結果を送信
                    IntPtr formPtr = FindWindow("#32770", dialogTitle);
                    if (formPtr.ToInt32() == 0)
                    {
                        return;
                    }
                    if (replyText != string.Empty)
                    {
                        // cbData counts the bytes of the text in the system ANSI code page plus
                        // one for the terminating null; for example, "P:ab" is 4 bytes, so cbData
                        // is 5.
                        byte[] lpBinary = System.Text.Encoding.Default.GetBytes(replyText);
                        int lpLength = lpBinary.Length;

                        COPYDATASTRUCT copyData;
                        copyData.dwData = IntPtr.Zero;
                        copyData.lpData = replyText;

                        //受け側の文字列長に+1する2016-08-24
                        copyData.cbData = ((UInt32)(lpLength + 1));

                        // SendMessage waits until the receiving window has handled the message, so
                        // the marshaled text stays valid for the whole exchange.
                        SendMessage(formPtr, (IntPtr)WM_COPYDATA, IntPtr.Zero, ref copyData);
                    }
                }
                else
                {
                    replyText = replyPrefix + ":サイズオーバー";
                    //Winmgmtsへ結果を送信
                    IntPtr formPtr = FindWindow("#32770", dialogTitle);
                    if (formPtr.ToInt32() == 0)
                    {
                        return;
                    }
                    if (replyText != string.Empty)
                    {
                        byte[] lpBinary = System.Text.Encoding.Default.GetBytes(replyText);
                        int lpLength = lpBinary.Length;

                        COPYDATASTRUCT copyData;
                        copyData.dwData = IntPtr.Zero;
                        copyData.lpData = replyText;

                        //受け側の文字列長に+1する2016-08-24
                        copyData.cbData = ((UInt32)(lpLength + 1));

                        SendMessage(formPtr, (IntPtr)WM_COPYDATA, IntPtr.Zero, ref copyData);
                    }
                }
            }
            catch
            {
                //Version5
                replyText = replyPrefix + ":調査不可";

                //Winmgmtsへ結果を送信
                IntPtr formPtr = FindWindow("#32770", dialogTitle);
                // Any exception from the file, query or sending steps lands here, and the reply
                // becomes the prefix with a failure marker, found and sent the same way as a
                // normal reply.
                if (formPtr.ToInt32() == 0)
                {
                    return;
                }
                if (replyText != string.Empty)
                {
                    byte[] lpBinary = System.Text.Encoding.Default.GetBytes(replyText);
                    int lpLength = lpBinary.Length;

                    //Version5
                    COPYDATASTRUCT copyData;
                    copyData.dwData = IntPtr.Zero;
                    copyData.lpData = replyText;

                    //受け側の文字列長に+1する2016-08-24
                    copyData.cbData = ((UInt32)(lpLength + 1));

                    SendMessage(formPtr, (IntPtr)WM_COPYDATA, IntPtr.Zero, ref copyData);
                }
            }
        }

        /// <summary>
        /// On WM_COPYDATA the lParam is copied into a local COPYDATASTRUCT; every message,
        /// including that one, still goes on to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            COPYDATASTRUCT copyData = new COPYDATASTRUCT();
            Type mytype = copyData.GetType();

            switch (m.Msg)
            {
                case WM_COPYDATA:
                    copyData = (COPYDATASTRUCT)m.GetLParam(mytype);
                    break;
            }

            base.WndProc(ref m);
        }

        //独自追加(破棄)
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose call, not from
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        //デザイナーサポートに必要なメソッドです。
        //このメソッドの内容をコード エディターで変更しないでください。
        private void InitializeComponent()
        {
            this.Execute = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.Execute.Location = new System.Drawing.Point(0, 0);
            this.Execute.Name = "Execute";
            this.Execute.Size = new System.Drawing.Size(75, 23);
            this.Execute.TabIndex = 0;
            this.Execute.Text = "Execute";
            this.Execute.UseVisualStyleBackColor = true;
            this.Execute.Click += new System.EventHandler(this.Execute_Click);
            //
            // Form1
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(115, 0);
            this.Controls.Add(this.Execute);
            this.Name = "Form1";
            this.Text = "WMIGet";
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.Button Execute;

        private void Execute_Click(object sender, EventArgs e)
        {

        }
    }
}
