/*
 * Collects operating system, hardware, locale and screen details and logs each as a key-value pair
 * through the library's LogKeyval. LogSysinfo picks a platform path: Windows reads WMI classes and
 * the .NET setup registry keys. Unix and macOS first call libc uname through UnixFillVars, and
 * IsRunningOnMac, LogLinux and LogMacOSX read the static fields it fills. Each platform logger
 * returns false, so the Environment.OSVersion fallback runs only on platforms the switch does not
 * list. Architecture, processor count, culture, UTC offset and screen values are logged on every
 * platform.
 */
using System;
using System.Runtime.InteropServices;
using System.Management;
using Microsoft.Win32;
using System.IO;

namespace MileFen
{
	/// <summary>
	/// This class serves for gathering system info.
	/// 
	/// It has few function that can be used temporarily.
	/// 
	/// </summary>
	internal static class SystemInfo
	{
        /// <summary>
        /// Size of the unmanaged buffer handed to uname and the scan limit for AsciiBytesToString.
        /// </summary>
        const int maxUnameLength = 8192;

        /// <summary>
        /// Filled by UnixFillVars from uname in field order; they stay null on Windows or when
        /// uname fails.
        /// </summary>
        private static string unixSysname;
        private static string unixNodename;
        private static string unixRelease;
        private static string unixVersion;
        private static string unixMachine;

        //
        // uname is *nix call for identifying system vars
        //

        [DllImport("libc")]
        static extern int uname(IntPtr buf);

		/// <summary>
		/// Both overloads wrap one value in an object array for LogKeyval. Wider values are cast to
		/// int at the call sites, while Sys.Physram calls LogKeyval directly to keep its long.
		/// </summary>
		static private void Log(MileFen lib, string s, string val)
		{
			lib.LogKeyval(s, new object[] { val });
		}

		static private void Log(MileFen lib, string s, int val)
		{
			lib.LogKeyval(s, new object[] { val });
		}

		/// <summary>
		/// Builds a "; "-separated list of installed .NET versions from the NDP setup keys under
		/// HKEY_LOCAL_MACHINE, opened through OpenRemoteBaseKey with an empty machine name.
		/// </summary>
		static private string GetVersionFromRegistry()
		{
			using (RegistryKey ndpKey =
				RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").
				OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
			{

				System.Text.StringBuilder str = new System.Text.StringBuilder();

				foreach (string versionKeyName in ndpKey.GetSubKeyNames())
				{
					// Only subkeys whose names start with "v" are treated as version entries.
					if (versionKeyName.StartsWith("v"))
					{
						RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);
						string versionvalue = (string)versionKey.GetValue("Version", "");
						string servicepack = versionKey.GetValue("SP", "").ToString();
						string install = versionKey.GetValue("Install", "").ToString();

						// A key with no Install value is listed as name and version, and one with
						// Install "1" and a service pack gets an SP suffix; Install "1" without a
						// service pack adds nothing at this level.
						if (install == "")
						{
							str.Append(versionKeyName);
							str.Append(" ");
							str.Append(versionvalue);
							str.Append("; ");
						}
						else
						{
							if (servicepack != "" && install == "1")
							{
								str.Append(versionKeyName);
								str.Append(" ");
								str.Append(versionvalue);
								str.Append(" SP");
								str.Append(servicepack);
								str.Append("; ");
							}
						}

						// A version key without its own Version value is described through its
						// subkeys, each entry taking the subkey name unless Install is absent.
						if (versionvalue == "")
						{
							foreach (string subKeyName in versionKey.GetSubKeyNames())
							{
								RegistryKey subKey = versionKey.OpenSubKey(subKeyName);
								versionvalue = (string)subKey.GetValue("Version", "");

								if (versionvalue != "")
								{
									// SP is refreshed only when the subkey has a Version;
									// otherwise the value read earlier carries over to this
									// subkey.
									servicepack = subKey.GetValue("SP", "").ToString();
								}

								install = subKey.GetValue("Install", "").ToString();

								if (install == "")
								{
									str.Append(versionKeyName + "  " + versionvalue + "; ");
								}
								else
								{
									if (servicepack != "" && install == "1")
									{
										str.Append(subKeyName + "  " + versionvalue + "  SP" + servicepack + "; ");
									}
									else
									{
										if (install == "1")
										{
											str.Append(subKeyName + "  " + versionvalue + "; ");
										}
									}
								}
							}
						}
					}
				}
				return (str.ToString());
			}
		}


        // getting info about windows services from Windows Management system
        public static string GetComponent(string hwclass, string syntax)
        {
            // Runs a WMI query on root\CIMV2 and returns the named property of the first object as
            // a string; no objects, a missing property or any query error all give "unknown".
            try
            {
				ManagementObjectSearcher hwInfo = new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT * FROM " + hwclass);

                foreach (ManagementObject hw in hwInfo.Get())
                {
                    try
                    {
                        return Convert.ToString(hw[syntax]);
                    }
                    catch
                    {
                        return "unknown";
                    }
                }

                return "unknown";
            }
            catch
            {
            }
            return "unknown";
        }

        /// <summary>
        /// Same query as GetComponent, but the property is parsed as a long; no objects, a parse
        /// failure or any error all give 0.
        /// </summary>
        public static long GetComponentLong(string hwclass, string syntax)
        {
            try
            {
                ManagementObjectSearcher hwInfo = new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT * FROM " + hwclass);

                foreach (ManagementObject hw in hwInfo.Get())
                {
                    try
                    {
                        long ret = 0;
                        string str = Convert.ToString(hw[syntax]);

                        try
                        {
                            ret = long.Parse(str);
                        }
                        catch
                        {
                            return 0;
                        }

                        return ret;
                    }
                    catch
                    {
                        return 0;
                    }
                }
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Logs information about the Windows product
        /// </summary>
        /// <returns>False if the operation was successful.</returns>
        internal static bool LogWindows(MileFen lib)
        {
            string str;

            // OS name
            str = JCS.OSVersionInfo.Name + " " + JCS.OSVersionInfo.Edition;
            // The service pack is appended only when non-empty, with single spaces between name,
            // edition and pack.
            if (JCS.OSVersionInfo.ServicePack != string.Empty)
            {
                str = str + " " + JCS.OSVersionInfo.ServicePack;
            }
            Log(lib, "Sys.Osname", str);

            // OS version
            Log(lib, "Sys.Osversion", JCS.OSVersionInfo.VersionString);

            // BIOS version
            Log(lib, "Sys.Biosver", SystemInfo.GetComponent("Win32_BIOS", "Name"));

            // CPU type
            Log(lib, "Sys.Proctype", SystemInfo.GetComponent("Win32_Processor", "Name"));

            // CPU frequency
            Log(lib, "Sys.Procfreqv", (int)SystemInfo.GetComponentLong("Win32_Processor", "CurrentClockSpeed"));

            // Amount of physical memory
            lib.LogKeyval("Sys.Physram", new object[] { SystemInfo.GetComponentLong("Win32_ComputerSystem", "TotalPhysicalMemory") });

            // Amount of virtual memory
            Log(lib, "Sys.Virtram", (int)SystemInfo.GetComponentLong("Win32_OperatingSystem", "TotalVirtualMemorySize"));

            // .NET
            Log(lib, "Sys.Dotnetver", GetVersionFromRegistry());

            // success
            return false;
        }

        /// <summary>
        /// Skips NUL padding from offset, returns the ASCII text up to the next NUL, and leaves
        /// offset on that NUL. "Linux\0\0\0host\0" from offset 0 gives "Linux" with offset 5, and
        /// the next call skips to 8 and gives "host" with offset 12. Returns null when no
        /// terminator appears before maxUnameLength.
        /// </summary>
        public static string AsciiBytesToString(byte[] buffer, ref int offset)
        {
            while (offset < maxUnameLength)
            {
                if (buffer[offset] != 0)
                {
                    break;
                }
                offset++;
            }

            for (int i = offset; i < maxUnameLength; i++)
            {
                if (buffer[i] == 0)
                {
                    int start = offset;
                    offset = i;

                    return System.Text.Encoding.ASCII.GetString(buffer, start, i - start);
                }
            }

            return null;
        }

        /// <summary>
        /// Zeroing the unmanaged buffer before uname makes every unfilled byte act as a terminator
        /// for AsciiBytesToString. Any exception, such as a failed libc load, leaves the buffer
        /// null and the static fields untouched.
        /// </summary>
        internal static void UnixFillVars(MileFen lib)
        {
            IntPtr ptr = IntPtr.Zero;

            byte[] buffer = null;

            try
            {
                ptr = Marshal.AllocHGlobal(maxUnameLength);

                for (int i = 0; i < maxUnameLength; i++)
                {
                    Marshal.WriteByte(ptr, i, 0);
                }

                // uname returns 0 on success, and only then are the bytes copied into managed
                // memory.
                if (uname(ptr) == 0)
                {
                    buffer = new byte[maxUnameLength];
                    Marshal.Copy(ptr, buffer, 0, maxUnameLength);
                }
            }
            catch
            {
                buffer = null;
            }
            finally
            {
                // The unmanaged memory is freed in every case, after its bytes have been copied
                // out.
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }

            if (buffer != null)
            {
                int offset = 0;

                // Fields are read in the order uname lays them out: system name, node name,
                // release, version, machine.
                unixSysname = AsciiBytesToString(buffer, ref offset);
                unixNodename = AsciiBytesToString(buffer, ref offset);
                unixRelease = AsciiBytesToString(buffer, ref offset);
                unixVersion = AsciiBytesToString(buffer, ref offset);
                unixMachine = AsciiBytesToString(buffer, ref offset);
            }

            // physmem
            try
            {
                // Physical memory comes from the Mono Memory performance counter; where that
                // category is missing, the exception is swallowed and Sys.Physram is not logged.
                System.Diagnostics.PerformanceCounter pc = new System.Diagnostics.PerformanceCounter("Mono Memory", "Total Physical Memory");
                lib.LogKeyval("Sys.Physram", new object[] { pc.RawValue });
            }
            catch
            {
            }

            // CPU type
            if (unixMachine != null)
            {
                // The machine field from uname is logged as the processor type.
                Log(lib, "Sys.Proctype", unixMachine);
            }
        }

        /// <summary>
        /// UnixFillVars must have run first; a Darwin system name from uname selects the macOS
        /// path.
        /// </summary>
        private static bool IsRunningOnMac()
        {
            if (unixSysname == null)
            {
                return false;
            }
        
            return unixSysname.Equals("Darwin");
        }

        /// <summary>
        /// Scans files in /etc that match pattern for KEY=VALUE lines, trimming spaces and one pair
        /// of surrounding quotes. PRETTY_NAME wins at once. Otherwise the result is
        /// DISTRIB_DESCRIPTION, with DISTRIB_RELEASE appended when present, then the last line
        /// without "=" seen in any file, and null if nothing matched. Values carry over between
        /// files, so description and release may come from different files.
        /// </summary>
        private static string LinuxReadFiles(string pattern)
        {
            string[] files = Directory.GetFiles("/etc", pattern);

            string pretty_name = null;
            string distrib_desc = null;
            string distrib_release = null;
            string singlevalue = null;


            foreach (string file in files)
            {
                StreamReader reader = null;
                try
                {
                    reader = new StreamReader(file);
                }
                catch
                {
                    continue;
                }

                while (reader.EndOfStream == false)
                {
                    string line = reader.ReadLine();

                    if (line != null && !line.Equals(string.Empty))
                    {
                        int index = line.IndexOf("=");
                        // Lines where "=" is the last character are ignored; lines with no "=" are
                        // kept as a possible single-value description.
                        if (index >= 0 && (index + 1 < line.Length))
                        {

                            string sep1 = line.Substring(0, index);
                            string sep2 = line.Substring(index + 1);

                            sep1 = sep1.Trim();
                            sep2 = sep2.Trim();

                            // PRETTY_NAME="Example OS" becomes the value Example OS.
                            if (sep2[0] == '\"')
                            {
                                sep2 = sep2.Substring(1);
                            }

                            if (sep2[sep2.Length - 1] == '\"')
                            {
                                sep2 = sep2.Substring(0, sep2.Length - 1);
                            }

                            if (sep1.Equals("DISTRIB_DESCRIPTION"))
                            {
                                distrib_desc = sep2;
                            }
                            else if (sep1.Equals("DISTRIB_RELEASE"))
                            {
                                distrib_release = sep2;
                            }
                            else if (sep1.Equals("PRETTY_NAME"))
                            {
                                pretty_name = sep2;
                                // Stops reading this file; the reader is still closed before the
                                // value is returned.
                                break;
                            }
                        }
                        else
                        {
                            if (index < 0)
                            {
                                singlevalue = line;
                            }
                        }
                    }
                }

                reader.Close();

                if (pretty_name != null)
                {
                    return pretty_name;
                }
            }

            if (pretty_name != null)
            {
                return pretty_name;
            }

            if (distrib_desc != null)
            {
                if (distrib_release == null)
                {
                    return distrib_desc;
                }

                return distrib_desc + " " + distrib_release;
            }

            return singlevalue;
        }

        /// <summary>
        /// Sys.Osname is the uname system name, or "Linux" if uname failed, followed by the uname
        /// version string. Sys.Osversion comes from release files, tried from the narrowest pattern
        /// to the broadest, and is skipped if none yields a value.
        /// </summary>
        internal static bool LogLinux(MileFen lib)
        {
            string osver;

            if (unixSysname != null)
            {
                osver = unixSysname;
            }
            else
            {
                osver = "Linux";
            }

            if (unixVersion != null)
            {
                osver = osver + " " + unixVersion;
            }

            Log(lib, "Sys.Osname", osver);

            osver = LinuxReadFiles("os-release");
            if (osver == null)
            {
                osver = LinuxReadFiles("*-release");
            }
            if (osver == null)
            {
                osver = LinuxReadFiles("*release*");
            }

            if (osver != null)
            {
                Log(lib, "Sys.Osversion", osver);
            }

            return false;
        }

        /// <summary>
        /// Sys.Osname is fixed; Sys.Osversion is the uname version string, or the Environment
        /// version when uname gave nothing.
        /// </summary>
        internal static bool LogMacOSX(MileFen lib)
        {
            Log(lib, "Sys.Osname", "Mac OSX");

            string osver = null;

            if (unixVersion != null)
            {
                osver = unixVersion;
            }
            else
            {
                osver = Environment.OSVersion.Version.ToString();
            }

            Log(lib, "Sys.Osversion", osver);

            return false;
        }

        /// <summary>
        /// Logs information about system configuration.
        /// 
        /// If not able to retrieve information, automatically use default method
        /// </summary>
        internal static void LogSysinfo(MileFen lib)
        {
            string str;
            
            // First try to read native system data

            bool fallback = true;

            // PlatformID.Unix is split further by the uname system name, so a Darwin kernel takes
            // the macOS path.
            PlatformID platform = Environment.OSVersion.Platform;
            switch (platform)
            {
                case PlatformID.Win32S:
                case PlatformID.Win32Windows:
                case PlatformID.Win32NT:
                case PlatformID.WinCE:

                    // run on windows
                    fallback = SystemInfo.LogWindows(lib);

                    break;

                case PlatformID.Unix:

                    UnixFillVars(lib);

                    if (IsRunningOnMac())
                    {
                        fallback = SystemInfo.LogMacOSX(lib);
                    }
                    else
                    {
                        fallback = SystemInfo.LogLinux(lib);
                    }

                    break;

                case PlatformID.MacOSX:

                    UnixFillVars(lib);

                    // run on OSX
                    fallback = SystemInfo.LogMacOSX(lib);

                    break;
            }

            // when native API is not avaliable or an error has occured, use default
            if (fallback)
            {
                // OS name
                str = Environment.OSVersion.ToString();
                // Runs only when the switch matched no listed platform, since every platform
                // logger above returns false.
                Log(lib, "Sys.Osname", Environment.OSVersion.ToString());

                // OS version
                Log(lib, "Sys.Osversion", Environment.OSVersion.Version.ToString());
            }

            // OS type
            Log(lib, "Sys.Ostype", Environment.Is64BitOperatingSystem ? "64 bits" : "32 bits");
            
            // Processors count
            Log(lib, "Sys.Procnum", Environment.ProcessorCount);

            // Cores count
            Log(lib, "Sys.Corenum", Environment.ProcessorCount);

            // Current language/Locale/Timezone - native API method
            Log(lib, "Sys.Lang", System.Globalization.CultureInfo.InstalledUICulture.ThreeLetterISOLanguageName);
            // Locale is the current culture name, while Sys.Lang above uses the installed UI
            // culture's three-letter ISO code.
            Log(lib, "Sys.Locale", System.Globalization.CultureInfo.CurrentCulture.Name);

			// The UTC offset is logged as signed hours and two-digit minutes: -300 minutes gives
			// -5:00 and 330 gives +5:30.
			TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
			int minutes = (int)offset.TotalMinutes;
			if (minutes < 0)
			{
                str = string.Format("-{0}:{1:00}", -minutes / 60, -minutes %  60);
			}
			else
			{
				str = string.Format("+{0}:{1:00}", minutes / 60, minutes % 60);
			}

            Log(lib, "Sys.Timezone", str);

            // Number of screens
            try
            {
                // Screen count comes from Windows Forms; if the screen API throws, one screen is
                // assumed.
                Log(lib, "Sys.Vcardcount", System.Windows.Forms.Screen.AllScreens.Length);
            }
            catch
            {
                lib.LogKeyval("Sys.Vcardcount", new object[] { 1 });
            }

            // Screen Resolution
            try
            {
                // Primary monitor size in pixels; both dimensions are logged as 0 if it cannot be
                // read.
                Log(lib, "Sys.Resolutionx", System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width);
                Log(lib, "Sys.Resolutiony", System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height);
            }
            catch
            {
                Log(lib, "Sys.Resolutionx", 0);
                Log(lib, "Sys.Resolutiony", 0);
            }
        }
	}
}
