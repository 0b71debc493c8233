/*
 * Gives the tests fresh temporary folders, a private copy of a built program's output folder, and
 * a way to run that program under mono with extra environment variables and wait for its exit
 * code. CopyExeFolder copies into a folder from NewFolder, so each call works on its own copy and
 * files the program writes next to itself stay apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    //==== プログラムを利用者と同じく mono で起動する
    internal static class ExeRun
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // tests/bin/<構成>/net48 と同じ構成でビルドされたプログラムの出力フォルダを写す
        public static string CopyExeFolder(string project)
        {
            DirectoryInfo tfm = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            // Four parents up from the test binaries is the folder holding tests: from
            // tests/bin/Debug/net48 this gives <root>/<project>/bin/Debug/net48, reusing the
            // configuration and framework folder names.
            string from = Path.Combine(tfm.Parent.Parent.Parent.Parent.FullName, project, "bin", tfm.Parent.Name, tfm.Name);
            string to = NewFolder();
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(to + dir.Substring(from.Length));
            }
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, to + file.Substring(from.Length));
            }
            return to;
        }

        public static int Run(string exe, Dictionary<string, string> environment, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
            foreach (string arg in args)
            {
                // Each argument is wrapped in double quotes, so values containing spaces or |
                // reach the program as one argument.
                info.Arguments += " \"" + arg + "\"";
            }
            info.UseShellExecute = false;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            foreach (KeyValuePair<string, string> pair in environment)
            {
                info.EnvironmentVariables[pair.Key] = pair.Value;
            }
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
