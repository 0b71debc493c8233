/*
 * Drives the FileArrangeSpt form in this process: each test shows the form, fills its text boxes
 * and check box by control name, presses buttons, and answers the modal boxes they open through a
 * timer. The static constructor points the mono registry at a fresh folder before any registry
 * access, so saved settings come only from these tests, and the first test relies on that to see
 * its values in a second form. Results are checked on disk and by whether the form was disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class FileArrangeSptTests
    {
        static FileArrangeSptTests()
        {
            // レジストリはこのテスト専用のフォルダ (最初のレジストリ操作より前に設定する)
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", ExeRun.NewFolder());
        }

        private static FileArrangeSpt.FileArrangeSpt OpenForm()
        {
            FileArrangeSpt.FileArrangeSpt form = new FileArrangeSpt.FileArrangeSpt();
            form.Show();
            return form;
        }

        /// <summary>
        /// Searches child controls at every depth and takes the first match; a name with no match
        /// throws IndexOutOfRangeException instead of giving null.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        // ボタンを押し、開いたモーダルの画面に順に答える。答えた画面の見出しを返す
        private static List<string> Click(Form form, string button, params DialogResult[] answers)
        {
            List<string> captions = new List<string>();
            // A Windows Forms timer ticks on the UI thread, and PerformClick waits inside the
            // modal box's message loop, so the ticks still run while a box is open.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    // Answers one modal box per tick and none after the answers run out; setting
                    // DialogResult closes the box so the click can go on. With two answers, the
                    // first box's caption goes to captions[0] and it gets answers[0].
                    if (open.Modal && open.Visible && captions.Count < answers.Length)
                    {
                        captions.Add(open.Text);
                        open.DialogResult = answers[captions.Count - 1];
                        return;
                    }
                }
            };
            timer.Start();
            Find<Button>(form, button).PerformClick();
            timer.Stop();
            timer.Dispose();
            return captions;
        }

        [Fact]
        public void GatherCopiesFilesWithPrefixAndDeletesSubfolders()
        {
            string root = ExeRun.NewFolder();
            string collect = Path.Combine(root, "Collect");
            string save = Path.Combine(root, "Save");
            Directory.CreateDirectory(Path.Combine(collect, "A", "sub"));
            Directory.CreateDirectory(Path.Combine(collect, "B"));
            File.WriteAllText(Path.Combine(collect, "A", "a.txt"), "a");
            File.WriteAllText(Path.Combine(collect, "A", "sub", "s.txt"), "s");
            File.WriteAllText(Path.Combine(collect, "B", "b.txt"), "b");
            File.WriteAllText(Path.Combine(collect, "top.txt"), "top");

            FileArrangeSpt.FileArrangeSpt form = OpenForm();
            Find<TextBox>(form, "textBox_CollectFolder").Text = collect;
            Find<TextBox>(form, "textBox_SaveFolder").Text = save;
            Find<CheckBox>(form, "checkBox_DeleteFolder").Checked = true;

            // 集結するフォルダが無いので作成を聞かれ、はいで作られる。最後に完了の通知
            Assert.Equal(new[] { "", "処理完了" }, Click(form, "button_Execute", DialogResult.Yes, DialogResult.OK));

            // A finished gather closes the form.
            Assert.True(form.IsDisposed);
            Assert.Equal("a", File.ReadAllText(Path.Combine(save, "A_a.txt")));
            Assert.Equal("s", File.ReadAllText(Path.Combine(save, "A_s.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(save, "B_b.txt")));
            // Each file is named by its top subfolder plus an underscore, even from deeper levels:
            // A/sub/s.txt becomes A_s.txt, while top.txt lying directly in the collect folder is
            // not copied.
            Assert.Equal(3, Directory.GetFiles(save).Length);
            // With delete checked, subfolders A and B are gone and only the loose file stays.
            Assert.Equal(new[] { Path.Combine(collect, "top.txt") }, Directory.GetFileSystemEntries(collect));

            // 集結するフォルダと削除の指定はレジストリに残り、次に開いたときに表示される
            FileArrangeSpt.FileArrangeSpt next = OpenForm();
            Assert.Equal(save, Find<TextBox>(next, "textBox_SaveFolder").Text);
            Assert.True(Find<CheckBox>(next, "checkBox_DeleteFolder").Checked);
            Find<Button>(next, "button_Quit").PerformClick();
            Assert.True(next.IsDisposed);
        }

        [Fact]
        public void GatherWarnsAndStaysOpen()
        {
            string root = ExeRun.NewFolder();
            FileArrangeSpt.FileArrangeSpt form = OpenForm();
            Find<TextBox>(form, "textBox_CollectFolder").Text = "";
            Find<TextBox>(form, "textBox_SaveFolder").Text = root;

            // 空の欄
            Assert.Equal(new[] { "エラー" }, Click(form, "button_Execute", DialogResult.OK));

            // サブフォルダの無いトップフォルダ
            File.WriteAllText(Path.Combine(root, "loose.txt"), "x");
            Find<TextBox>(form, "textBox_CollectFolder").Text = root;
            Assert.Equal(new[] { "エラー" }, Click(form, "button_Execute", DialogResult.OK));

            // The two failed runs leave the folder untouched.
            Assert.Equal(new[] { Path.Combine(root, "loose.txt") }, Directory.GetFileSystemEntries(root));

            // コピーできないファイル (開いたまま) があれば、完了とせずフォルダも消さない
            Directory.CreateDirectory(Path.Combine(root, "A", "sub"));
            File.WriteAllText(Path.Combine(root, "A", "x.txt"), "1");
            Find<TextBox>(form, "textBox_SaveFolder").Text = ExeRun.NewFolder();
            Find<CheckBox>(form, "checkBox_DeleteFolder").Checked = true;
            using (File.Open(Path.Combine(root, "A", "x.txt"), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.Equal(new[] { "エラー" }, Click(form, "button_Execute", DialogResult.OK));
            }

            // 削除するとき、同じ名前になるファイルは上書きせずに止める
            File.WriteAllText(Path.Combine(root, "A", "sub", "x.txt"), "2");
            Assert.Equal(new[] { "エラー" }, Click(form, "button_Execute", DialogResult.OK));
            // A/x.txt and A/sub/x.txt would both become A_x.txt, so the run stops and both files
            // stay under A.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(root, "A"), "*", SearchOption.AllDirectories).Length);

            // Every error leaves the form open.
            Assert.False(form.IsDisposed);
            form.Close();
        }

        [Fact]
        public void BrowseOpensAtCollectFolderAndPutsThePickInTheBox()
        {
            string root = ExeRun.NewFolder();
            FileArrangeSpt.FileArrangeSpt form = OpenForm();
            TextBox collectBox = Find<TextBox>(form, "textBox_CollectFolder");
            TextBox saveBox = Find<TextBox>(form, "textBox_SaveFolder");
            // 集結を押すと、サブフォルダが無くても CollectFolder は欄の値になる
            collectBox.Text = root;
            saveBox.Text = root;
            Click(form, "button_Execute", DialogResult.OK);
            collectBox.Text = "";

            // The browse dialog answered with OK puts the folder it opened at, root, into the box.
            Assert.Single(Click(form, "button_CollectFolder", DialogResult.OK));
            Assert.Equal(root, collectBox.Text);

            // 取り消しでは欄は変わらない
            Assert.Single(Click(form, "button_SaveFolder", DialogResult.Cancel));
            Assert.Equal(root, saveBox.Text);
            form.Close();
        }
    }
}
