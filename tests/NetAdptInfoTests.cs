/*
 * Runs NetAdptInfo.exe under mono against a WMI repository and a mono registry built in temporary
 * folders, then reads the Data/NetAdptInfo.dat it writes in its copied folder as Shift_JIS. Of the
 * three adapters only LAN and WLAN have IPEnabled=True, and only WLAN has a NameServer value, so
 * the output has one line per enabled adapter with fields split by a full-width bar. A third test
 * calls RecordDebugLog on a form made without its constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using NetAdptInfo;
using Xunit;

namespace Tests
{
    public class NetAdptInfoTests
    {
        // 3 つのアダプタの機械で NetAdptInfo.exe を走らせ、出力の行を返す。extraConfiguration は構成の最後に足す
        private static string[] RunOnAdapters(string extraConfiguration, out int exitCode)
        {
            string exeFolder = ExeRun.CopyExeFolder("001_NetAdptInfo/src");
            string wmi = ExeRun.NewFolder();
            Directory.CreateDirectory(Path.Combine(wmi, "root", "cimv2"));
            // Gives the domain that appears as the twelfth field of each line.
            File.WriteAllText(Path.Combine(wmi, "root", "cimv2", "Win32_ComputerSystem"), "Domain=example.local\n");
            File.WriteAllText(Path.Combine(wmi, "root", "cimv2", "Win32_NetworkAdapter"),
                "Index=2\nNetConnectionID=イーサネット\nCaption=[2] LAN\nDescription=LAN\n\n" +
                "Index=4\nCaption=[4] WAN\nDescription=WAN\n\n" +
                "Index=9\nNetConnectionID=Wi-Fi\nCaption=[9] WLAN\nDescription=WLAN\n");
            File.WriteAllText(Path.Combine(wmi, "root", "cimv2", "Win32_NetworkAdapterConfiguration"),
                "Index=2\nCaption=[2] LAN\nDescription=LAN\nIPEnabled=True\nMACAddress=00:11:22:33:44:55\n" +
                "IPAddress={192.168.0.5,fe80::5}\nDefaultIPGateway={192.168.0.1}\nIPSubnet={255.255.255.0,64}\n" +
                "DNSServerSearchOrder={192.168.0.1}\nDHCPEnabled=True\nSettingID=guid-lan\n\n" +
                "Index=4\nCaption=[4] WAN\nDescription=WAN\nIPEnabled=False\nDHCPEnabled=False\nSettingID=guid-wan\n\n" +
                "Index=9\nCaption=[9] WLAN\nDescription=WLAN\nIPEnabled=True\nMACAddress=66:77:88:99:AA:BB\n" +
                "IPAddress={10.1.2.3}\nDefaultIPGateway={}\nIPSubnet={255.0.0.0}\n" +
                "DNSServerSearchOrder={10.0.0.53,10.0.0.54}\nDHCPEnabled=False\nSettingID=guid-wlan\n" + extraConfiguration);
            string registry = ExeRun.NewFolder();
            // Folders follow the key path
            // SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\Interfaces under LocalMachine,
            // with one adapter key named by each SettingID.
            string interfaces = Path.Combine(registry, "LocalMachine", "system", "currentcontrolset", "services", "tcpip", "parameters", "interfaces");
            Directory.CreateDirectory(Path.Combine(interfaces, "guid-lan"));
            Directory.CreateDirectory(Path.Combine(interfaces, "guid-wlan"));
            // guid-lan には NameServer の値が無い (DHCP の DNS)
            File.WriteAllText(Path.Combine(interfaces, "guid-wlan", "values.xml"), "<values>\n<value name=\"NameServer\" type=\"string\">10.0.0.53</value>\n</values>\n");

            exitCode = ExeRun.Run(Path.Combine(exeFolder, "NetAdptInfo.exe"), new Dictionary<string, string>
            {
                { "WMI_REPOSITORY", wmi },
                { "MONO_REGISTRY_PATH", registry },
            });
            return File.ReadAllLines(Path.Combine(exeFolder, "Data", "NetAdptInfo.dat"), Encoding.GetEncoding("shift_jis"));
        }

        [Fact]
        public void WritesOneLinePerIPEnabledAdapter()
        {
            int exitCode;
            string[] lines = RunOnAdapters("", out exitCode);

            Assert.Equal(0, exitCode);
            Assert.Equal(2, lines.Length);
            Assert.Equal(new[] { "2", "[2] LAN", "LAN", "True", "00:11:22:33:44:55", "192.168.0.5,fe80::5,", "192.168.0.1,",
                "255.255.255.0,64,", "192.168.0.1,", "True", "True", "example.local", "イーサネット" }, lines[0].Split('｜'));
            Assert.Equal(new[] { "9", "[9] WLAN", "WLAN", "True", "66:77:88:99:AA:BB", "10.1.2.3,", "",
                "255.0.0.0,", "10.0.0.53,10.0.0.54,", "False", "False", "example.local", "Wi-Fi" }, lines[1].Split('｜'));
        }

        [Fact]
        public void KeepsTheLinesWrittenBeforeAFailingAdapter()
        {
            // インターフェイスのキーが無いアダプタで止まっても、それまでの行はファイルに残る
            int exitCode;
            // The leading newline adds the blank line that starts a new instance; VPN is enabled
            // but has no guid-vpn key, so the run stops there with LAN and WLAN already written.
            string[] lines = RunOnAdapters("\nIndex=11\nCaption=[11] VPN\nIPEnabled=True\nDHCPEnabled=False\nSettingID=guid-vpn\n", out exitCode);

            Assert.Equal(2, lines.Length);
        }

        [Fact]
        public void RecordDebugLogAppendsDateTimeAndText()
        {
            // コンストラクタはプロセスを終了させるので、コンストラクタを通さずに作る
            NetAdptInfoCtrlForm1 form = (NetAdptInfoCtrlForm1)FormatterServices.GetUninitializedObject(typeof(NetAdptInfoCtrlForm1));
            string log = Path.Combine(ExeRun.NewFolder(), "debug.log");

            form.RecordDebugLog(log, "first");
            form.RecordDebugLog(log, "second");

            string[] lines = File.ReadAllLines(log);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(",first", lines[0]);
            Assert.EndsWith(",second", lines[1]);
            // The format yyyy/MM/dd,HH:mm:ss.fff is exactly 23 characters, so the logged text
            // follows it after a comma.
            DateTime logged = DateTime.ParseExact(lines[1].Substring(0, 23), "yyyy/MM/dd,HH:mm:ss.fff", CultureInfo.CurrentCulture);
            Assert.True((DateTime.Now - logged).TotalMinutes < 1);
        }
    }
}
