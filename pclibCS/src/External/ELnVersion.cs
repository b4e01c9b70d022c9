/*
 * Holds a five-byte firmware version as it crosses the native boundary and turns it into dotted
 * text or checks it for the all-zero value.
 */
using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// Firmware version, five bytes in this order (C: uint8[5]). The default value is the null
    /// version 0.0.0.0.0.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ELnVersion
    {
        /// <summary>
        /// The field order is the byte order of the native array, so reordering these fields would
        /// misread every version.
        /// </summary>
        public byte app_version_major;
        public byte app_version_minor;
        public byte rel_version_branch_num;
        public byte dev_version_branch_num;
        public byte dev_version_branch_ver;

        public ELnVersion(byte appMajor, byte appMinor, byte relBranchNum, byte devBranchNum, byte devBranchVer)
        {
            app_version_major = appMajor;
            app_version_minor = appMinor;
            rel_version_branch_num = relBranchNum;
            dev_version_branch_num = devBranchNum;
            dev_version_branch_ver = devBranchVer;
        }

        public bool IsNullVersion()
        {
            return app_version_major == 0 && app_version_minor == 0 && rel_version_branch_num == 0
                && dev_version_branch_num == 0 && dev_version_branch_ver == 0;
        }

        public string ToShortVersionString()
        {
            // For 2.1.3.0.7 this gives "2.1.3", leaving out the two dev bytes.
            return string.Format("{0}.{1}.{2}", app_version_major, app_version_minor, rel_version_branch_num);
        }

        public string ToLongVersionString()
        {
            // Every byte is shown, so 2.1.3.0.7 gives "2.1.3.0.7".
            return string.Format("{0}.{1}.{2}.{3}.{4}", app_version_major, app_version_minor, rel_version_branch_num, dev_version_branch_num, dev_version_branch_ver);
        }
    }
}
