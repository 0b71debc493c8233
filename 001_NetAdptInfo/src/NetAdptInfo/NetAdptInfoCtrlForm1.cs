/*
 * Writes a snapshot of this machine's network adapter settings to Data\NetAdptInfo.dat beside the
 * executable, then exits without ever showing the form. InitialProcess first records the bitness
 * and the host name, reads three values from a RegData key under HKLM, and sets AppDirectory.
 * GetNetworkAdapterConfiguration then combines three WMI queries: the domain from
 * Win32_ComputerSystem, connection names from Win32_NetworkAdapter matched by Index, and one
 * output line per IP-enabled Win32_NetworkAdapterConfiguration. For each adapter it calls
 * IsDNSAuto, which reads the Tcpip interface registry key to tell DHCP-supplied DNS from DNS
 * servers entered by hand. Any failure while collecting or writing sets the process exit code to
 * 1.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Management;
using System.Net;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using Microsoft.Win32;

namespace NetAdptInfo
{
	//===============================================================
	// [Machine]/SOFTWARE/Wow6432Node/SOLRINEX/WAYDController/RegData
	// String: AppDir=d:\Program Files(x86)\WAYDController(, Win10 WOW)
	// String: Port=17777
	// String: ReferenceIPAddress=169.254.16.216
	//===============================================================

	public partial class NetAdptInfoCtrlForm1: Form
	{
        /// <summary>
        /// These defaults stay in place when a registry read below fails: "32" for bitness, port
        /// 17777, and empty strings for the rest.
        /// </summary>
        private String OSBitVersion		= "32";
		private Int32  LocalPort		= 17777;
		private String LocalComputerName    = "";
        private String LocalIPAddress = "";
        private String AppDirectory = "";
        private String ApplicationPath = "";
        /// <summary>
        /// The call order matters. InitialProcess must run before GetNetworkAdapterConfiguration,
        /// because the output path is built from AppDirectory. Left empty, AppDirectory would turn
        /// that path into "\Data\NetAdptInfo.dat" at the root of the current drive.
        /// </summary>
        public NetAdptInfoCtrlForm1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
            InitializeComponent();
            InitialProcess();

            GetNetworkAdapterConfiguration();
            // Exiting inside the constructor ends the process before the form is ever shown. The
            // exit code is 1 when collecting or writing the adapter data failed, else 0.
            Environment.Exit(Environment.ExitCode);
        }

        //**********************************************************************
        // 初期処理
        //**********************************************************************
        public void InitialProcess()
        {
            //----------------------------------------------------------
            // OSのビット数を取得
            //----------------------------------------------------------
            if (IntPtr.Size == 8) {   		// if 64 bit operating system
                OSBitVersion = "64";   		// OSのビット数
            } else {   						// if 32 bit operating system
                OSBitVersion = "32";   		// OSのビット数
            }
            //----------------------------------------------------------
            // Windows10のコンピュータ名かワークグループ名を取得（自機には存在する）
            //----------------------------------------------------------
            LocalComputerName = Dns.GetHostName();

            //----------------------------------------------------------
            // レジストリからWAYDControllerのApplicationPathを読み込む
            //----------------------------------------------------------
            try {
                // OSBitVersion picks the key path: "64" reads under Wow6432Node and "32" reads
                // directly under SOFTWARE. Each of the three values opens the key in its own try
                // block, so a missing key or value leaves only that one field at its default. A
                // missing key makes OpenSubKey return null, and the GetValue call on it then
                // throws, which the catch swallows.
                string keyName01 = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") keyName01 = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData";
                RegistryKey regkey01 = Registry.LocalMachine.OpenSubKey(keyName01);
                string valName01 = "AppDir";
                string val01 = (String)regkey01.GetValue(valName01);
                ApplicationPath = val01;
                regkey01.Close();
            } catch (Exception ex) {
            }
            //----------------------------------------------------------
            // レジストリからWAYDControllerのポート番号を読み込む
            //----------------------------------------------------------
            try {
                string keyName04 = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") keyName04 = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData";
                RegistryKey regkey04 = Registry.LocalMachine.OpenSubKey(keyName04);
                string valName04 = "Port";
                string val04 = (String)regkey04.GetValue(valName04);
                regkey04.Close();
                // The port is stored as a string, so "17777" parses to 17777. A missing or
                // non-numeric value throws before the assignment, so LocalPort keeps its default.
                LocalPort = Int32.Parse(val04);
            } catch (Exception ex) {
            }
            //----------------------------------------------------------
            // レジストリから参照IPAddressを読み込む
            //----------------------------------------------------------
            try {
                string keyName05 = "SOFTWARE\\Wow6432Node\\SOLRINEX\\WAYDController\\RegData";
                if (OSBitVersion == "32") keyName05 = "SOFTWARE\\SOLRINEX\\WAYDController\\RegData";
                RegistryKey regkey05 = Registry.LocalMachine.OpenSubKey(keyName05);
                string valName05 = "ReferenceIPAddress";
                string val05 = (String)regkey05.GetValue(valName05);
                LocalIPAddress = val05;
                regkey05.Close();
            } catch (Exception ex) {
            }

            // For example, an executable at C:\Tools\NetAdptInfo.exe gives C:\Tools, so the output
            // file becomes C:\Tools\Data\NetAdptInfo.dat.
            AppDirectory = Path.GetDirectoryName(Application.ExecutablePath);
        }

        public void GetNetworkAdapterConfiguration()
        {
            String outputBuffer;
            String fileOutput = AppDirectory + "\\Data\\NetAdptInfo.dat";
            try {
                // Deleting the previous run's file means the append-mode writer below starts from
                // an empty file. File.Delete raises no error when the file does not exist, and any
                // other failure here is ignored.
                File.Delete(fileOutput);
            } catch (Exception ex) {
            }
            StreamWriter fileStream = null;
            try {
                // The file is written in Shift_JIS. If the Data folder does not exist, this
                // constructor throws, the catch below sets exit code 1, and no file is produced.
                fileStream = new StreamWriter(fileOutput, true, Encoding.GetEncoding("shift_jis"));
                String index = "";
                String caption = "";
                String description = "";
                String ipEnabled = "";
                String macAddress = "";
                String ipAddress = "";
                String defaultIPGateway = "";
                String ipSubnet = "";
                String dnsServerSearchOrder = "";
                String dhcpEnabled = "";
                String dhcpAutoDNSSet = "";
                String domainDNS = "";
                String conectionName = "";
                // These four arrays run in parallel, with slot i holding one Win32_NetworkAdapter
                // row. Every slot starts as "", so the lookup further down can treat an empty
                // connection name as the end of the filled rows.
                String[] adapterIndex = new String[100];
                String[] adapterConectionName = new String[100];
                String[] adapterCaption = new String[100];
                String[] adapterDescription = new String[100];
                int tempCnt = 0;
                int ii;
                for (ii = 0; ii < 100; ii++) {
                    adapterIndex[ii] = "";
                    adapterConectionName[ii] = "";
                    adapterCaption[ii] = "";
                    adapterDescription[ii] = "";
                }
                ManagementObjectSearcher computerSystemSearcher =
                              new ManagementObjectSearcher(
                                      "root\\CIMV2",
                                      "SELECT * FROM Win32_ComputerSystem");
                // Domain ends up as the value from the last instance returned; normally there is
                // only one.
                foreach (ManagementObject queryObj in computerSystemSearcher.Get()) {
                    domainDNS = (String)queryObj["Domain"];
                }
                ManagementObjectSearcher searcher =
                                new ManagementObjectSearcher(
                                        "root\\CIMV2",
                                        "SELECT * FROM Win32_NetworkAdapter");

                // Rows are stored in the order WMI returns them. Only the Index value links a row
                // to its configuration row below.
                foreach (ManagementObject queryObj in searcher.Get()) {
                    adapterIndex[tempCnt]   =            queryObj["Index"].ToString();
                    adapterConectionName[tempCnt] = (String)queryObj["NetConnectionID"];
                    adapterCaption[tempCnt] = (String)queryObj["Caption"];
                    adapterDescription[tempCnt] = (String)queryObj["Description"];
                    tempCnt++;
                }
                ManagementObjectSearcher configurationSearcher =
                                new ManagementObjectSearcher(
                                        "root\\CIMV2",
                                        "SELECT * FROM Win32_NetworkAdapterConfiguration");

                foreach (ManagementObject queryObj in configurationSearcher.Get()) {
                    index = queryObj["Index"].ToString();
                    caption = (String)queryObj["Caption"];
                    description = (String)queryObj["Description"];
                    ipEnabled = queryObj["IPEnabled"].ToString();
                    macAddress = (String)queryObj["MACAddress"];
                    ipAddress         = "";
                    if (queryObj["IPAddress"] == null) {
                        ipAddress = "";
                    } else {
                        ipAddress = "";
                        string[] addresses = (string[])queryObj["IPAddress"];
                        foreach (string address in addresses) ipAddress += address + ",";
                    }
                    defaultIPGateway  = "";
                    if (queryObj["DefaultIPGateway"] == null) {
                        defaultIPGateway = "";
                    } else {
                        defaultIPGateway = "";
                        string[] gateways = (string[])queryObj["DefaultIPGateway"];
                        foreach (string gateway in gateways) defaultIPGateway += gateway + ",";
                    }
                    ipSubnet          = "";
                    if (queryObj["IPSubnet"] == null) {
                        ipSubnet = "";
                    } else {
                        ipSubnet = "";
                        string[] ipsubs = (string[])queryObj["IPSubnet"];
                        foreach (string ipsub in ipsubs) ipSubnet += ipsub + ",";
                    }
                    dnsServerSearchOrder = "";
                    if (queryObj["DNSServerSearchOrder"] == null) {
                        dnsServerSearchOrder = "";
                    } else {
                        dnsServerSearchOrder = "";
                        string[] dnss = (string[])queryObj["DNSServerSearchOrder"];
                        foreach (string dns in dnss) dnsServerSearchOrder += dns + ",";
                    }
                    // Calling ToString on a boolean gives "True" or "False", the same text that
                    // ipEnabled is compared against below.
                    dhcpEnabled = queryObj["DHCPEnabled"].ToString();
                    // This runs a fresh WMI query for every adapter.
                    bool isAuto = IsDNSAuto(caption);        // 接続名
                    //          true = 自動 ／ false = DNSサーバを設定している
                    if (isAuto) {           // Auto Connect
                        // This flag is written as "True"/"False" text so it matches the other
                        // boolean columns.
                        dhcpAutoDNSSet = "True";
                    } else {                // Manual Conect   
                        dhcpAutoDNSSet = "False";
                    }
                    // The connection name is looked up by Index. The scan stops with "" at the
                    // first slot whose name is still "", and takes the name on an Index match.
                    // Example: slots {Index "0", "Ethernet"} and {Index "7", "Wi-Fi"}; a
                    // configuration row with Index "7" misses slot 0, matches slot 1, and gets
                    // "Wi-Fi". A null NetConnectionID does not equal "", so the scan moves past
                    // it.
                    for (ii = 0; ii < 100; ii++) {
                        if (adapterConectionName[ii] == "") {
                            conectionName = "";
                            break;
                        } else if (index == adapterIndex[ii]) {
                            conectionName = adapterConectionName[ii];
                            break;
                        }
                        conectionName = "";
                    }
                    // The line has thirteen fields separated by the full-width bar "｜", with no
                    // separator after the last field (the connection name). Multi-valued fields
                    // keep their own trailing commas inside their column.
                    outputBuffer = index             + "｜"
                                 + caption           + "｜"
                                 + description       + "｜"
                                 + ipEnabled         + "｜"
                                 + macAddress        + "｜"
                                 + ipAddress         + "｜"
                                 + defaultIPGateway  + "｜"
                                 + ipSubnet          + "｜"
                                 + dnsServerSearchOrder + "｜"
                                 + dhcpEnabled       + "｜"
                                 + dhcpAutoDNSSet    + "｜"
                                 + domainDNS         + "｜"
                                 + conectionName;

                    // Only IP-enabled rows are written, yet every row is still queried, including
                    // the IsDNSAuto call.
                    if (ipEnabled == "True") {
                        fileStream.WriteLine(outputBuffer);
                    }
                }

            } catch (Exception ex) {
                // Any exception while querying or writing ends the loop. Lines written before it
                // are kept, because Close in finally flushes them. Exit code 1 is what the
                // constructor's Environment.Exit then reports.
                Environment.ExitCode = 1;
            } finally {
                // Close flushes the buffered lines, and nothing else would before
                // Environment.Exit, so it also runs when the loop fails.
                if (fileStream != null) fileStream.Close();
            }
        }
        /// <summary>
        /// Returns true only when the adapter's NameServer value is empty or missing, meaning DNS
        /// comes from DHCP. A static DNS entry, or no IP-enabled adapter with that caption, gives
        /// false.
        /// </summary>
        public bool IsDNSAuto(string adapter) {           // true = 自動 ／ false = DNSサーバを設定している
            // This runs its own query of IP-enabled configurations and matches them by Caption, so
            // the first adapter with an equal caption decides the result.
            string query = "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=TRUE";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection adapters = searcher.Get();
            foreach (ManagementObject adapter1 in adapters) {
                if (adapter1.Properties["Caption"].Value.ToString() == adapter) {

                    // The key under Tcpip\Parameters\Interfaces is named by the adapter's
                    // SettingID, and its NameServer value holds DNS servers set by hand. If that
                    // key is missing, OpenSubKey returns null and GetValue throws. The exception
                    // reaches the caller's catch, which sets exit code 1.
                    string keynam = "SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters\\Interfaces\\";
                    keynam += adapter1.Properties["SettingID"].Value.ToString();
                    RegistryKey regkey = Registry.LocalMachine.OpenSubKey(keynam);
                    // The "" default covers a missing NameServer value. Because of the Trim below,
                    // a value made only of spaces also counts as empty and gives true.
                    string val = regkey.GetValue("NameServer", "").ToString();
                    regkey.Close();
                    if (val.Trim() != "") {
                        return false;
                    } else {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Appends one line to WriteFilePath, creating the file if needed, using StreamWriter's
        /// default UTF-8 encoding. The local timestamp in the format "yyyy/MM/dd,HH:mm:ss.fff" is
        /// added in front, so the date and the time become two comma-separated columns ahead of
        /// WriteData. In that format, "/" and ":" follow the current culture's separators.
        /// </summary>
        public void RecordDebugLog(String WriteFilePath, String WriteData)
        {
            DateTime dt = DateTime.Now;
            String dtw = dt.ToString("yyyy/MM/dd,HH:mm:ss.fff");
            WriteData = dtw + "," + WriteData;
            StreamWriter SWl = new StreamWriter(WriteFilePath, true);
            SWl.WriteLine(WriteData);
            SWl.Close();
        }
    }
}
#pragma warning restore 1591
