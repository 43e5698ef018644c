using System;
using System.Text;

namespace DRANEVIO
{
    /// <summary>
    /// Project information stored as a 418-byte block: five 80-byte GB2312 text fields padded with
    /// spaces, then a 10-byte date and an 8-byte time.
    /// </summary>
    public class ProInfoParamter
    {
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
            if (Buffer.ByteLength(_bytes) < Segmentlength)
            {
                return false;
            }

            //解析相应的字符数据
            char token = ' ';

            // Text fields are trimmed of trailing spaces only. A field filled with zero bytes
            // keeps its '\0' characters.
            _proname = Encoding.GetEncoding("gb2312").GetString(_bytes, 0, 80).TrimEnd(token);
            _holenum = Encoding.GetEncoding("gb2312").GetString(_bytes, 80, 80).TrimEnd(token);
            _detectUnit = Encoding.GetEncoding("gb2312").GetString(_bytes, 160, 80).TrimEnd(token);
            _constructUnit = Encoding.GetEncoding("gb2312").GetString(_bytes, 240, 80).TrimEnd(token);
            _detectPerson = Encoding.GetEncoding("gb2312").GetString(_bytes, 320, 80).TrimEnd(token);

            token = '\0';
            // The date and time fields are padded with '\0' instead of spaces.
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

            if (_proname != null)
            {
                // Length is not checked. Text longer than 80 bytes overwrites the next field, or
                // throws when it runs past the buffer.
                Encoding.GetEncoding("gb2312").GetBytes(_proname, 0, _proname.Length, bytes, 0);
            }

            if (_holenum != null)
            {
                Encoding.GetEncoding("gb2312").GetBytes(_holenum, 0, _holenum.Length, bytes, 80);
            }
            if (_detectUnit != null)
            {
                Encoding.GetEncoding("gb2312").GetBytes(_detectUnit, 0, _detectUnit.Length, bytes, 160);
            }
            if (_constructUnit != null)
            {
                Encoding.GetEncoding("gb2312").GetBytes(_constructUnit, 0, _constructUnit.Length, bytes, 240);
            }
            if (_detectPerson != null)
            {
                Encoding.GetEncoding("gb2312").GetBytes(_detectPerson, 0, _detectPerson.Length, bytes, 320);
            }

            if (_detectdate != null)
            {
                // A string shorter than 10 bytes leaves space padding, not '\0', so trailing
                // spaces survive the next read.
                Encoding.UTF8.GetBytes(_detectdate, 0, _detectdate.Length, bytes, 400);
            }
            else
            {
                Array.Clear(bytes, 400, 10);
            }

            if (_detecttime != null)
            {
                Encoding.UTF8.GetBytes(_detecttime, 0, _detecttime.Length, bytes, 410);
            }
            else
            {
                Array.Clear(bytes, 410, 8);
            }

            return Segmentlength;
        }

        public void setDefault()
        {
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
