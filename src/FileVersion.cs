/*
 * Reads and writes a 40-byte text header of dash-separated company, machine, version and date
 * fields. ParseFileVersion accepts a header only when company and machine equal the stored fields,
 * then splits the version into three byte numbers and keeps an optional date. GetVersionBytes
 * writes a header built from myAppVersionInfo, and setDefault, called by the constructor, restores
 * the default fields.
 */
using System;
using System.Text;
using System.Windows;

namespace DRANEVIO
{
    public partial class FileVersion
    {
        public FileVersion()
        {
            setDefault();
        }

        public bool ParseFileVersion(byte[] bytes, int bytelen = 40)
        {
            // The first 40 bytes are decoded as UTF-8 whatever bytelen says, so the array must
            // hold at least 40 bytes.
            string strHeader = System.Text.Encoding.UTF8.GetString(bytes, 0, 40);
            char[] separators = new char[3] { '-', '-', '-' };
            // The field separator is a single '-', so "IXREMEX-CZ-5.0.0-20190326" splits into
            // company, machine, version and date, and any later '-' stays in the date part.
            string[] fields = strHeader.Split(separators, 4);

            if (fields == null || fields.Length < 3) return false;

            // Only setDefault sets these stored fields, so a header naming another company or
            // machine is rejected.
            if (fields[0].CompareTo(this.szCompany) != 0) return false;
            if (fields[1].CompareTo(this.szMachine) != 0) return false;

            separators[0] = '.';
            separators[1] = '.';
            separators[2] = '.';
            // Example: "5.0.0" gives file source 5, important 0 and minor 0. Each part must parse
            // as a byte (0 to 255), or the header is rejected.
            string[] versionParts = fields[2].Split(separators, 3);

            if (versionParts == null || versionParts.Length < 3) return false;

            szVersion = fields[2];
            if (!byte.TryParse(versionParts[0], out _fileSourceNum) || !byte.TryParse(versionParts[1], out _importantNum)
                || !byte.TryParse(versionParts[2], out _minorNum)) return false;
            // Zero padding leaves NUL characters after the date, which are trimmed; without a
            // fourth field, the date keeps its previous value.
            if (fields.Length > 3) szDate = fields[3].TrimEnd('\0');

            return true;
        }

        public void GetVersionBytes(ref byte[] bytes, int bytelen)
        {
            // Buffers shorter than 40 bytes are left untouched; otherwise the first 40 bytes are
            // zeroed, so a shorter header ends in NUL padding.
            if (bytelen < 40) return;
            ShareElement.memset(bytes, 0, 40);

            string strVersion = GenerateNewVersion();
            System.Text.Encoding.UTF8.GetBytes(strVersion, 0, strVersion.Length, bytes, 0);
        }

        public string GenerateNewVersion()
        {
            // Uses the same dash-separated layout that ParseFileVersion splits.
            return "IXREMEX-CZ-" + myAppVersionInfo.AppVersion + "-" + myAppVersionInfo.AppVersionDate;
        }

        public string VersionString
        {
            get { return szVersion; }
        }

        public string DateString
        {
            get { return szDate; }
        }

        public byte FileSourceNum
        {
            get { return _fileSourceNum; }
        }

        public byte ImportantNum
        {
            get { return _importantNum; }
        }

        public byte MinorNum
        {
            get { return _minorNum; }
        }

        public void setDefault()
        {
            szCompany = "IXREMEX";
            szMachine = "CZ";
            szVersion = "5.0.0";
            szDate = "20190326";
            _fileSourceNum = 5;
            _importantNum = 0;
            _minorNum = 0;
        }

        private string szCompany = "IXREMEX";

        private string szMachine = "CZ";

        private string szVersion = "5.0.0";

        private string szDate = "20190326";

        private byte _fileSourceNum = 5;

        private byte _importantNum = 0;

        private byte _minorNum = 0;
    }
}
