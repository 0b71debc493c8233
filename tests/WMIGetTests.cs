/*
 * Runs WMIGet.exe under mono with a WMI repository holding three Win32_LogicalDisk instances and a
 * USER32_WINDOWS folder where an open window is a file named by its title inside a folder named by
 * its class. Fields and the constructor give each test fresh folders and delete WMIResult.dat from
 * the copy so its presence can be checked. What the program sends to the window is read back as
 * lines of that file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    public class WMIGetTests
    {
        private readonly string exeFolder = ExeRun.CopyExeFolder("003_WMIGet/src");
        private readonly string wmi = ExeRun.NewFolder();
        private readonly string windows = ExeRun.NewFolder();
        private readonly string dialog;

        public WMIGetTests()
        {
            Directory.CreateDirectory(Path.Combine(wmi, "root", "cimv2"));
            File.WriteAllText(Path.Combine(wmi, "root", "cimv2", "Win32_LogicalDisk"), "Name=C:\nSize=100\n\nName=D:\nSize=200\n\nName=E:\n");
            // 呼び出し側のダイアログ (クラス #32770) が開いている
            Directory.CreateDirectory(Path.Combine(windows, "#32770"));
            dialog = Path.Combine(windows, "#32770", "WMI照会");
            File.WriteAllText(dialog, "");
            File.Delete(Path.Combine(exeFolder, "WMIResult.dat"));
        }

        private int Run(params string[] args)
        {
            return ExeRun.Run(Path.Combine(exeFolder, "WMIGet.exe"), new Dictionary<string, string>
            {
                { "WMI_REPOSITORY", wmi },
                { "USER32_WINDOWS", windows },
            }, args);
        }

        [Fact]
        public void WritesRecordsAndSendsThemToTheDialog()
        {
            // Arguments: namespace, class, property names each ending in |, a prefix for the sent
            // text, the window title, and ON.
            Assert.Equal(0, Run("root\\cimv2", "Win32_LogicalDisk", "Name|Size|", "DISK", "WMI照会", "ON"));

            // E: の Size は null で、空の値になる
            Assert.Equal(new[] { "C:,100", "D:,200", "E:," }, File.ReadAllLines(Path.Combine(exeFolder, "WMIResult.dat"), Encoding.GetEncoding("shift_jis")));
            // Sent text joins values with a full-width comma and records with a full-width bar,
            // while the file uses ASCII commas.
            Assert.Equal("DISK:C:，100｜D:，200｜E:，\n", File.ReadAllText(dialog));
        }

        [Fact]
        public void Branches()
        {
            // 7 番目の引数は出力ファイル名。ON でなければファイルは空
            Assert.Equal(0, Run("root\\cimv2", "Win32_LogicalDisk", "Name|", "A", "WMI照会", "OFF", "disk.dat"));
            Assert.Equal("", File.ReadAllText(Path.Combine(exeFolder, "disk.dat")));
            Assert.False(File.Exists(Path.Combine(exeFolder, "WMIResult.dat")));

            // 1500 文字以上はサイズオーバー
            File.WriteAllText(Path.Combine(wmi, "root", "cimv2", "Win32_Big"), "Name=" + new string('x', 1500) + "\n");
            Assert.Equal(0, Run("root\\cimv2", "Win32_Big", "Name|", "B", "WMI照会", "ON"));

            // 無いクラスやフィールドは調査不可
            Assert.Equal(0, Run("root\\cimv2", "Win32_Missing", "Name|", "C", "WMI照会", "ON"));
            Assert.Equal(0, Run("root\\cimv2", "Win32_LogicalDisk", "Name|Missing|", "D", "WMI照会", "ON"));

            // ダイアログが開いていなければ何も送らない。引数の数が違えば何もしない
            Assert.Equal(0, Run("root\\cimv2", "Win32_LogicalDisk", "Name|", "E", "閉じた画面", "ON"));
            Assert.Equal(0, Run("root\\cimv2", "Win32_LogicalDisk", "Name|", "F", "WMI照会"));

            Assert.Equal(new[] { "A:C:｜D:｜E:", "B:サイズオーバー", "C:調査不可", "D:調査不可" }, File.ReadAllLines(dialog));
            // Run E found no window with its title and created no file for it.
            Assert.Equal(new[] { dialog }, Directory.GetFiles(windows, "*", SearchOption.AllDirectories));
        }
    }
}
