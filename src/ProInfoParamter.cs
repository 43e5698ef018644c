/*
 * Holds a project's descriptive text, date and time, and converts them to and from a fixed
 * 418-byte segment. Five GB2312 text slots of 80 bytes each start at offsets 0 to 320 and are
 * padded with spaces. The date (10 bytes at 400) and the time (8 bytes at 410) are UTF-8 and
 * padded with '\0'. Initialized trims each padding back off, and GetBytes writes the same layout,
 * cutting text that does not fit through PutText.
 */
using System;
using System.Text;

namespace DRANEVIO
{
    public class ProInfoParamter
    {
        /// <summary>
        /// Five 80-byte text slots plus 10 and 8 bytes make 418.
        /// </summary>
        public const int Segmentlength = 418;       //段长度

        string _proname = "";				//项目名称
        string _holenum = "";				//施工钻孔编号
        string _detectUnit = "";				//检测单位
        string _constructUnit = "";				//施工单位
        string _detectPerson = "";				//检测人员
        string _detectdate = "2015-07-07";
        string _detecttime = "09:25:30";
        public ProInfoParamter()
        {

        }

        public Boolean Initialized(byte[] _bytes)
        {
            // A shorter buffer is refused before any field changes.
            if (Buffer.ByteLength(_bytes) < Segmentlength)
            {
                return false;
            }

            //解析相应的字符数据
            char token = ' ';

            // TrimEnd removes only trailing spaces, so text that ended in spaces loses them after
            // a write and read back.
            _proname = Encoding.GetEncoding("gb2312").GetString(_bytes, 0, 80).TrimEnd(token);
            _holenum = Encoding.GetEncoding("gb2312").GetString(_bytes, 80, 80).TrimEnd(token);
            _detectUnit = Encoding.GetEncoding("gb2312").GetString(_bytes, 160, 80).TrimEnd(token);
            _constructUnit = Encoding.GetEncoding("gb2312").GetString(_bytes, 240, 80).TrimEnd(token);
            _detectPerson = Encoding.GetEncoding("gb2312").GetString(_bytes, 320, 80).TrimEnd(token);

            token = '\0';
            // '\0' rather than space is trimmed here, which matches how GetBytes pads these two
            // slots.
            _detectdate = Encoding.UTF8.GetString(_bytes, 400, 10).TrimEnd(token);
            _detecttime = Encoding.UTF8.GetString(_bytes, 410, 8).TrimEnd(token);

            return true;
        }

        public int GetBytes(ref byte[] bytes)
        {

            if (Buffer.ByteLength(bytes) < Segmentlength)
            {
                return 0;
            }

            //首先用空格填充文件头
            ArrayInitialize.memset(bytes, (byte)' ', Segmentlength);
            // The date and time are padded with '\0', which Initialized trims.
            Array.Clear(bytes, 400, 18);

            // A null string leaves its slot as spaces, which reads back as an empty string.
            if (_proname != null)
            {
                PutText(Encoding.GetEncoding("gb2312"), _proname, bytes, 0, 80);
            }

            if (_holenum != null)
            {
                PutText(Encoding.GetEncoding("gb2312"), _holenum, bytes, 80, 80);
            }
            if (_detectUnit != null)
            {
                PutText(Encoding.GetEncoding("gb2312"), _detectUnit, bytes, 160, 80);
            }
            if (_constructUnit != null)
            {
                PutText(Encoding.GetEncoding("gb2312"), _constructUnit, bytes, 240, 80);
            }
            if (_detectPerson != null)
            {
                PutText(Encoding.GetEncoding("gb2312"), _detectPerson, bytes, 320, 80);
            }

            if (_detectdate != null)
            {
                PutText(Encoding.UTF8, _detectdate, bytes, 400, 10);
            }
            else
            {
                Array.Clear(bytes, 400, 10);
            }

            if (_detecttime != null)
            {
                PutText(Encoding.UTF8, _detecttime, bytes, 410, 8);
            }
            else
            {
                Array.Clear(bytes, 410, 8);
            }

            return Segmentlength;
        }

        /// <summary>
        /// Writes text into its slot of the given length, cut after the last whole character that fits.
        /// </summary>
        private static void PutText(Encoding encoding, string text, byte[] bytes, int offset, int length)
        {
            // Drops characters from the end one at a time until the encoded bytes fit the slot.
            // Example: 41 two-byte GB2312 characters need 82 bytes and are cut to 40 characters,
            // or 80 bytes.
            int count = text.Length;
            while (encoding.GetByteCount(text, 0, count) > length)
            {
                count--;
            }
            encoding.GetBytes(text, 0, count, bytes, offset);
        }

        public void setDefault()
        {
            // Also empties the date and time, unlike the field initial values. An empty date or
            // time is then written as zero bytes.
            _proname = "";				//项目名称
            _holenum = "";			//施工钻孔编号
            _detectUnit = "";				//检测单位
            _constructUnit = "";				//施工单位
            _detectPerson = "";				//检测人员
            _detectdate = "";
            _detecttime = "";
        }
        public string ProName
        {
            get { return _proname; }
            set { _proname = value; }
        }

        public string Holenum
        {
            get { return _holenum; }
            set { _holenum = value; }
        }

        public string DetectUnit
        {
            get { return _detectUnit; }
            set { _detectUnit = value; }
        }

        public string ConstructUnit
        {
            get { return _constructUnit; }
            set { _constructUnit = value; }
        }

        public string DetectPerson
        {
            get { return _detectPerson; }
            set { _detectPerson = value; }
        }

        public string DetectDate
        {
            get { return _detectdate; }
            set { _detectdate = value; }
        }

        public string DetectTime
        {
            get { return _detecttime; }
            set { _detecttime = value; }
        }
    }
}
