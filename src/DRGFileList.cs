/*
 * Keeps a list of data-file entries with no repeated file names, and orders it by name, by
 * experiment date or by experiment time. OneFileInfo.GetFileInfo fills one entry from the header
 * of a file whose path ends in one of four extensions, and DRGFileList.PushBack adds entries to
 * the list. Sort stores the chosen order in SortType, and CompareFunc reads that field on every
 * comparison. Name order goes through CompareString, which compares names run by run: digits as
 * numbers, other characters as text. Clear resets the order to name and can also drop the list,
 * after which Size reports zero and PushBack builds a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using DRANEVIO.PSTDRGTestLib;

namespace DRANEVIO
{
    public class DRGFileList
    {
        /// <summary>
        /// Null after Clear(true). PushBack rebuilds it, and Size, Clear, InList and the indexer
        /// treat null as empty.
        /// </summary>
        private List<OneFileInfo> _fileLst;
        /// <summary>
        /// Read by CompareFunc during List.Sort. Sort sets it and Clear puts it back to name order.
        /// </summary>
        private FileSortType _sortType;

        public List<OneFileInfo> FileLst
        {
            get { return _fileLst; }
        }

        public FileSortType SortType
        {
            get { return _sortType; }
            set { _sortType = value; }
        }

        public DRGFileList()
        {
            _fileLst = new List<OneFileInfo>();
        }

        public void PushBack(OneFileInfo _onefile)
        {
            // Rejects null, any entry equal to one already held and any entry whose file name
            // matches one already held, so names stay unique. For example, two files with the same
            // name in different folders keep only the first.
            if (_onefile == null)
            {
                return;
            }

            // Rebuilds the list that Clear(true) dropped, so entries can be added again
            // afterwards.
            if (_fileLst == null)
            {
                _fileLst = new List<OneFileInfo>();
            }

            // Linear scan, so adding n entries one by one costs on the order of n squared
            // comparisons.
            foreach (OneFileInfo _item in _fileLst)
            {
                if (_item.Equals(_onefile) || _item.FileName.CompareTo(_onefile.FileName) == 0)
                {
                    return;
                }
            }

            _fileLst.Add(_onefile);
        }

        //大小
        public int Size()
        {
            // Reports zero for a dropped list, so callers need no null check of their own.
            if (_fileLst == null)
            {
                return 0;
            }

            return _fileLst.Count;
        }

        //clear
        public void Clear(bool bDestory = true)
        {
            // Resets the sort order to name even when the list ends up kept. Pass false to keep
            // the same list object, emptied, for reuse.
            if (_fileLst == null)
            {
                return;
            }
            _sortType = FileSortType.SORTBYNAME;

            // Size() is read on each pass, but only slots change here and not the count, so every
            // slot is nulled before List.Clear.
            for (int i = 0; i < Size(); i++)
            {
                _fileLst[i] = null;
            }

            _fileLst.Clear();

            // After this, Size and InList treat the list as empty and PushBack makes a new one.
            if (bDestory)
            {
                _fileLst = null;
            }

        }

        //排序
        public void Sort(FileSortType _sort = FileSortType.SORTBYNAME)
        {
            // The order is stored before sorting because CompareFunc reads SortType, not a
            // parameter. It stays stored even when the list is empty and nothing is sorted.
            _sortType = _sort;

            if (Size() > 0)
            {
                _fileLst.Sort(CompareFunc);
            }
        }

        //是否在链表中
        public bool InList(string _filepath)
        {
            if (_fileLst == null)
            {
                return false;
            }

            // Matches on the full path, while PushBack rejects repeats by file name. An entry can
            // therefore be absent by path and still block a new entry that has the same name.
            if (_fileLst.Find(_one => _one.FilePath.CompareTo(_filepath) == 0) != null)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Returns the path of the first entry whose file name matches, or null when none does.
        /// PushBack keeps names unique, but the indexer's setter can place a repeat.
        /// </summary>
        public string GetFilePath(string _fileName)
        {
            OneFileInfo _oneinfo = _fileLst.Find(_one => _one.FileName.CompareTo(_fileName) == 0);
            if (_oneinfo == null)
            {
                return null;
            }
            return _oneinfo.FilePath;
        }
        // 重载[]
        public OneFileInfo this[int index]
        {
            get
            {
                // An out-of-range index or a dropped list gives null rather than an exception.
                if (_fileLst == null || index < 0 || index >= _fileLst.Count)
                {
                    return null;
                }

                return _fileLst[index];
            }
            set
            {
                // Such indexes are ignored without notice. Unlike PushBack, the setter does no
                // null or duplicate check.
                if (_fileLst == null || index < 0 || index >= _fileLst.Count)
                {

                    return;

                }

                _fileLst[index] = value;
            }

        }

        private int CompareFunc(OneFileInfo lfile, OneFileInfo rfile)
        {
            // Null entries sort after every other entry. Equal strings in the chosen field return
            // 0.
            if (lfile == null)
            {
                return 1;
            }

            if (rfile == null)
            {
                return -1;
            }

            switch (SortType)
            {
                case FileSortType.SORTBYNAME:
                    // String.Compare only detects that the names differ. The direction comes from
                    // CompareString, where true means the left name goes first.
                    if (String.Compare(lfile.FileName, rfile.FileName) != 0)
                    {
                        return CompareString(lfile.FileName, rfile.FileName) ? -1 : 1;
                    }
                    break;
                case FileSortType.SORTBYDATE:
                    // Differing date strings are parsed by ShareElement.StrToDateTime, and the
                    // earlier value sorts first. The time case below works the same way on
                    // ExpTime.
                    if (String.Compare(lfile.ExpDate, rfile.ExpDate) != 0)
                    {
                        DateTime ldate = ShareElement.StrToDateTime(lfile.ExpDate);
                        DateTime rdate = ShareElement.StrToDateTime(rfile.ExpDate);
                        if (ldate > rdate)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    break;

                case FileSortType.SORTBYTIME:
                    if (String.Compare(lfile.ExpTime, rfile.ExpTime) != 0)
                    {
                        DateTime ltime = ShareElement.StrToDateTime(lfile.ExpTime);
                        DateTime rtime = ShareElement.StrToDateTime(rfile.ExpTime);
                        if (ltime > rtime)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    break;
            }

            return 0;
        }

        //字符串比较
        private Boolean CompareString(string lstring, string rstring)
        {
            // Returns true when the left name should sort first. A null or empty left name goes
            // first, and a null or empty right name goes after.
            if (string.IsNullOrEmpty(lstring))
            {
                return true;
            }

            if (string.IsNullOrEmpty(rstring))
            {
                return false;
            }

            //首先获取第一个字符是数字还是文字
            int lType = TypeOfChar(lstring[0]);
            // When the first characters differ in kind, a digit (type 0) beats any other character
            // (type 1). For example, "3a" sorts before "a3".
            int rType = TypeOfChar(rstring[0]);
            if (lType != rType)
            {
                return lType < rType;
            }

            // index and indexR advance through their strings independently. Each stops at the
            // first character of a different kind from curType, so runs of unequal length still
            // line up run by run.
            int index = 0;//索引值
            int indexR = 0; ;//右侧索引值
            int curType = lType;//记录当前字符串中数字和文本循环
            Boolean isCFollow = false;//是否后续比较

            string lNum = "";//左数字
            string lChar = "";//左字符
            string rNum = "";//右数字
            string rChar = "";//右字符

            while (true)
            {
                // Each pass takes one run of the current kind from both names and compares the two
                // runs. Example: "a10" against "a9" ties on the text run "a", and then 10 > 9
                // returns false, so "a9" sorts before "a10", unlike plain string order.
                for (; index < lstring.Length; index++)
                {
                    lType = TypeOfChar(lstring[index]);
                    if (lType != curType)
                    {
                        break;
                    }

                    if (lType == 0)
                    {
                        lNum += lstring[index].ToString();
                    }
                    else
                    {
                        lChar += lstring[index].ToString();
                    }
                }

                for (; indexR < rstring.Length; indexR++)
                {
                    rType = TypeOfChar(rstring[indexR]);
                    if (rType != curType)
                    {
                        break;
                    }

                    if (rType == 0)
                    {
                        rNum += rstring[indexR].ToString();
                    }
                    else
                    {
                        rChar += rstring[indexR].ToString();
                    }
                }

                // ToInteger maps an empty run, or one too long for int, to int.MinValue, so such a
                // run compares below every parsed run.
                if (curType == 0)
                {
                    int lData = ToInteger(lNum);
                    int rData = ToInteger(rNum);
                    if (lData != rData)
                    {
                        return lData < rData;
                    }

                    // Runs with the same value but different lengths, such as "07" against "7",
                    // are settled at the end by the flag set here: the shorter run comes first.
                    if (lNum.Length != rNum.Length)
                    {
                        // Example: for "a07" against "a7", both runs read as 7, so the flag is set
                        // and both names end; 305 then returns false and "a7" sorts first.
                        isCFollow = lNum.Length > rNum.Length;
                    }
                }
                else
                {
                    if (String.Compare(lChar, rChar) != 0)
                    {
                        return lChar.CompareTo(rChar) < 0;
                    }
                }

                // The left name has no more runs at this point. When the right name has none either,
                // the flag settles the order.
                if (lType == curType)
                {
                    if (lChar == rChar && isCFollow && rType == curType)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                // Here only the right name has ended, so the right name sorts first. For example,
                // "a" sorts before "a1".
                if (rType == curType)
                {
                    return false;
                }

                // Both names broke on a new run. Because runs alternate between just two kinds,
                // lType and rType are equal here, so either one can become curType.
                curType = lType;
                lNum = "";
                rNum = "";
                lChar = "";
                rChar = "";
            }

        }

        private int TypeOfChar(char c)
        {
            // Only ASCII '0' to '9' count as digits. Every other character is type 1, including
            // full-width digits and letters of any script.
            if (c >= 48 && c <= 57)
            {
                return 0;
            }
            return 1;
        }

        //字符转数值
        private int ToInteger(string _str)
        {
            int _val;

            // Any run that int.TryParse rejects, such as "99999999999", becomes int.MinValue. Two
            // such runs tie, and the length check then decides between them.
            if (int.TryParse(_str, out _val))
            {
                return _val;
            }
            return int.MinValue;
        }




    }

    /// <summary>
    /// One file's entry in the list. The constructor defaults stay until GetFileInfo assigns each
    /// field, and an exception partway through can leave some fields replaced and others not.
    /// </summary>
    public class OneFileInfo
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string ExpDate { get; set; }
        public string ExpTime { get; set; }
        public string HoleNum { get; set; }

        public Boolean IsAnalysized //是否曾经经过分析
        {
            get;
            set;
        }

        public Boolean IsSelected //是否经过选择
        {
            get;
            set;
        }


        public OneFileInfo()
        {
            FileName = "";
            FilePath = "";
            ExpDate = "1970-01-01";
            ExpTime = "00:00:00";
            HoleNum = "-";
            IsAnalysized = false;
            IsSelected = false;
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="_filepath"></param>
        /// <returns></returns>
        public bool GetFileInfo(string _filepath)
        {
            try
            {
                // Only all-upper or all-lower extensions are accepted, so a name such as "x.Czo"
                // returns false. Other extensions, a different header tag and any exception, which
                // the catch handles, also return false.
                if (_filepath.EndsWith(".CZO") || _filepath.EndsWith(".czo") || _filepath.EndsWith(".CZD") || _filepath.EndsWith(".czd"))
                    {
                    byte[] bytes = new byte[512];
                    FileStream fs = new FileStream(_filepath, FileMode.Open, FileAccess.Read);
                    if (fs == null)
                    {
                        return false;
                    }

                    // The header read goes into a 512-byte buffer, so DataFileIndex.HeaderLength
                    // must not exceed 512. Only the first ten bytes of the header are checked
                    // afterwards.
                    Boolean bIsSuccess = false;
                    //读取头信息
                    fs.Read(bytes, 0, DataFileIndex.HeaderLength);   //文件头
                    // The first 10 bytes of the header name the company and machine.
                    string _head = Encoding.ASCII.GetString(bytes, 0, 10);

                    int[] _fileIndex = new int[9];
                    // Compared with a fixed ten-character tag. Any other file is closed and
                    // reported as not read.
                    if (_head.CompareTo("IXREMEX-CZ") == 0)
                    {
                        // Nine 32-bit section offsets follow the header. BlockCopy keeps their raw
                        // bytes, so they are read in the machine's byte order.
                        fs.Read(bytes, 0, 36);
                        System.Buffer.BlockCopy(bytes, 0, _fileIndex, 0, 36);

                        //检查小于0的值
                        for (int i = 0; i < 9; i++)
                        {
                            // Negative offsets become 0. That way, a 0 at index 2 later means
                            // there is no analysis byte to read.
                            if (_fileIndex[i] < 0)
                            {
                                _fileIndex[i] = 0;
                            }
                        }

                        // A missing first offset falls back to DataFileIndex.Length as the start
                        // of the parameter section.
                        if (_fileIndex[0] <= 0)
                        {
                            _fileIndex[0] = DataFileIndex.Length;
                        }


                        fs.Seek(_fileIndex[0], SeekOrigin.Begin);   //实验参数头
                        fs.Read(bytes, 0, 80);

                        fs.Read(bytes, 80, 80);
                        // The hole number is the second 80-byte slot of the section, in GB2312 and
                        // padded with spaces.
                        HoleNum = Encoding.GetEncoding("gb2312").GetString(bytes, 80, 80).TrimEnd(' ');

                        //设计日期
                        fs.Seek(240, SeekOrigin.Current);
                        // After skipping 240 more bytes, the date (10 bytes) and the time (8
                        // bytes) sit 400 bytes past the section start. Both are padded with '\0',
                        // the same layout ProInfoParamter uses.
                        fs.Read(bytes, 0, 18);
                        ExpDate = Encoding.UTF8.GetString(bytes, 0, 10).TrimEnd('\0');
                        ExpTime = Encoding.UTF8.GetString(bytes, 10, 8).TrimEnd('\0');

                        fs.Read(bytes, 0, 18);


                        if (_fileIndex[2] == 0)
                        {
                            IsAnalysized = false;
                        }
                        else
                        {
                            // Any nonzero byte at the third offset counts as analysed.
                            fs.Seek(_fileIndex[2], SeekOrigin.Begin);
                            fs.Read(bytes, 0, 1);
                            IsAnalysized = bytes[0] != 0;
                        }


                        FilePath = _filepath;
                        // A path without a backslash leaves FileName at its previous value, which
                        // is empty by default.
                        int _index = _filepath.LastIndexOf('\\');
                        if (_index != -1)
                        {
                            FileName = _filepath.Substring(_index + 1);
                        }
                        bIsSuccess = true;
                    }

                    fs.Close();
                    _fileIndex = null;

                    return bIsSuccess;
                }
                return false;
            }
            catch (Exception)
            {
                return false;

            }
        }

    }
}
