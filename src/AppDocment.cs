/*
 * Keeps the state of a test project and its analysis settings. AnalyzedParameter packs an analyzed
 * flag and three depths into a fixed 105-byte segment and reads them back. sScreenShotInfo carries
 * view ratios beside them, in memory only. CFileProject holds the project header strings and a
 * DRGFileList of data files found in the project folder. CreateProject and OpenProjectFile set the
 * folder and XML path, scan the folder, sort the list by name and save. After that, each Save
 * rewrites that XML file from the current fields. UpdateData copies the header between the project
 * and a ProInfoParamter, and the notifying setters let bound views follow changes.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using DRANEVIO.PSTDRGTestLib;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace DRANEVIO {
    /// <summary>
    /// 分析参数
    /// </summary>
    public class AnalyzedParameter : INotifyPropertyChanged {
        /// <summary>
        /// 分析参数字节长度
        /// </summary>
        public const int Segmentlength = 105;

        /// <summary>
        /// Only the IsAnalyzed and TestDepth setters raise this event. The CZBegDepth and
        /// CZEndDepth setters, Initialized and setDefault change their fields without it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private bool _bAnalyzed;
        /// <summary>
        /// 是否分析过数据
        /// </summary>
        public bool IsAnalyzed {
            get { return _bAnalyzed; }
            set {
                // Assigning the value already held is ignored, so no event fires for it; each
                // notifying setter in this document uses the same guard.
                if (_bAnalyzed != value) {
                    _bAnalyzed = value;
                    OnPropertyChanged("IsAnalyzed");
                }
            }
        }


        private int _nTestDepth;
        /// <summary>
        /// 测试深度
        /// </summary>
        public int TestDepth {
            get { return _nTestDepth; }
            set {
                if (_nTestDepth != value) {
                    _nTestDepth = value;
                    OnPropertyChanged("TestDepth");
                }
            }
        }

        /// <summary>
        /// Both fitting-band depths start at -1, and setDefault sets them back to -1, while
        /// TestDepth starts and resets at 0.
        /// </summary>
        private int _nczBegDepth = -1;
        /// <summary>
        /// 拟合带开始深度
        /// </summary>
        public int CZBegDepth {
            get { return _nczBegDepth; }
            set {
                if (_nczBegDepth != value) {
                    _nczBegDepth = value;
                }
            }
        }

        private int _nczEndDepth = -1;
        /// <summary>
        /// 拟合带结束深度
        /// </summary>
        public int CZEndDepth {
            get { return _nczEndDepth; }
            set {
                if (_nczEndDepth != value) {
                    _nczEndDepth = value;
                }
            }
        }

        /// <summary>
        /// This value is not part of the byte segment: GetBytes does not write it, Initialized does
        /// not read it, and setDefault leaves it as it is. CurveStaff.CalcScreenShotInfo replaces
        /// it as a whole value.
        /// </summary>
        public sScreenShotInfo ScreenShotInfo { get; set; }

        /// <summary>
        /// setDefault repeats the field initializers here, so a new object and a reset one hold the
        /// same values.
        /// </summary>
        public AnalyzedParameter() {
            setDefault();
        }

        /// <summary>
        /// Fills the fields from a segment laid out as one flag byte at offset 0 and Int32 values
        /// at offsets 1, 5 and 9; bytes 13 to 104 are not read. A buffer shorter than 105 bytes
        /// returns false and leaves every field unchanged. Fields are set directly, so no
        /// PropertyChanged is raised.
        /// </summary>
        public bool Initialized(byte[] bytes) {
            if (Buffer.ByteLength(bytes) < AnalyzedParameter.Segmentlength) {
                return false;
            }

            // Any non-zero byte counts as analyzed, so 0x01 and 0xFF both give true; GetBytes only
            // ever writes 1 or 0.
            _bAnalyzed = bytes[0] != 0;

            // BitConverter reads in machine byte order. On a little-endian machine, bytes 1 to 4
            // holding 10 27 00 00 give a TestDepth of 10000.
            _nTestDepth = BitConverter.ToInt32(bytes, 1);
            _nczBegDepth = BitConverter.ToInt32(bytes, 5);
            _nczEndDepth = BitConverter.ToInt32(bytes, 9);

            return true;
        }

        /// <summary>
        /// Writes the same layout that Initialized reads and returns the 105 bytes used. When the
        /// buffer is too short it writes nothing and returns 0, so the result can serve as the
        /// count to advance past in a larger buffer.
        /// </summary>
        public int GetBytes(ref byte[] bytes) {
            if (Buffer.ByteLength(bytes) < AnalyzedParameter.Segmentlength) {
                return 0;
            }

            // Zeroing the whole segment first leaves bytes 13 to 104 at zero instead of whatever a
            // reused buffer held before.
            Array.Clear(bytes, 0, AnalyzedParameter.Segmentlength);

            bytes[0] = (byte)(_bAnalyzed ? 1 : 0);

            // These offsets must match those in Initialized, or a round trip through the bytes
            // would scramble TestDepth and the two band depths.
            MyBitConvert.Int32InBytes(_nTestDepth, bytes, 1);
            MyBitConvert.Int32InBytes(_nczBegDepth, bytes, 5);
            MyBitConvert.Int32InBytes(_nczEndDepth, bytes, 9);

            return AnalyzedParameter.Segmentlength;
        }

        /// <summary>
        /// Sets the fields without raising PropertyChanged and leaves ScreenShotInfo untouched.
        /// </summary>
        public void setDefault() {
            _bAnalyzed = false;
            _nTestDepth = 0;
            _nczBegDepth = -1;
            _nczEndDepth = -1;
        }
    }

    /// <summary>
    /// Holds ratios of the curve view worked out by CurveStaff.CalcScreenShotInfo: scroll offsets,
    /// viewport sizes and blank sizes divided by the scroll extent, plus the zoom factor. Being a
    /// struct, it is copied on every read of the ScreenShotInfo property. To change one field,
    /// build a new value and assign it back.
    /// </summary>
    public struct sScreenShotInfo {
        public double AmplificationFactor { get; set; }
        public double XFactor { get; set; }
        public double YFactor { get; set; }
        public double ViewPortWidthFactor { get; set; }
        public double ViewPortHeightFactor { get; set; }
        public double HorBlankWidthFactor { get; set; }
        public double VerBlankHeightFacor { get; set; }
    }

    /// <summary>
    /// 工程文件
    /// </summary>
    public class CFileProject : INotifyPropertyChanged {
        #region Fileds

        /// <summary>
        /// Created once in the constructor and never replaced, so FileLst always hands out the same
        /// list and callers see each later change made to it.
        /// </summary>
        DRGFileList _filelist;
        public DRGFileList FileLst {
            get { return _filelist; }
        }

        /// <summary>
        /// Header strings start as empty strings; Clear sets them to null and SetDefault sets them
        /// back to empty.
        /// </summary>
        private string _proName = "";
        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProName {
            get { return _proName; }
            set {
                if (_proName != value) {
                    _proName = value;
                    OnPropertyChanged("ProName");
                }
            }
        }

        private string _boltNumber = "";
        /// <summary>
        /// 孔号(测点编号)
        /// </summary>
        public string BoltNumber {
            get { return _boltNumber; }
            set {
                if (_boltNumber != value) {
                    _boltNumber = value;
                    OnPropertyChanged("BoltNumber");
                }
            }
        }

        private string _testUnits = "";
        /// <summary>
        /// 测试单位
        /// </summary>
        public string TestUnits {
            get { return _testUnits; }
            set {
                if (_testUnits != value) {
                    _testUnits = value;
                    OnPropertyChanged("TestUnits");
                }
            }
        }

        private string _constructUnits = "";
        /// <summary>
        /// 施工单位
        /// </summary>
        public string ConstructUnits {
            get { return _constructUnits; }
            set {
                if (_constructUnits != value) {
                    _constructUnits = value;
                    OnPropertyChanged("ConstructUnits");
                }
            }
        }

        private string _testPerson = "";
        /// <summary>
        /// 测试人员
        /// </summary>
        public string TestPerson {
            get { return _testPerson; }
            set {
                if (_testPerson != value) {
                    _testPerson = value;
                    OnPropertyChanged("TestPerson");
                }
            }
        }

        private string _remark = "";
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark {
            get { return _remark; }
            set {
                if (_remark != value) {
                    _remark = value;
                    OnPropertyChanged("Remark");
                }
            }
        }

        /// <summary>
        /// These literal date and time values are overwritten in the constructor, where SetDefault
        /// puts in the current date and time.
        /// </summary>
        private string _testDate = "2016-10-08";
        /// <summary>
        /// 测试日期
        /// </summary>
        public string TestDate {
            get { return _testDate; }
            set {
                if (_testDate != value) {
                    _testDate = value;
                    OnPropertyChanged("TestDate");
                }
            }
        }

        private string _testTime = "16:15:30";
        /// <summary>
        /// 测试时间
        /// </summary>
        public string TestTime {
            get { return _testTime; }
            set {
                if (_testTime != value) {
                    _testTime = value;
                    OnPropertyChanged("TestTime");
                }
            }
        }

        /// <summary>
        /// ConstructDate changes only through its property; SetDefault, Clear, UpdateData, SaveAs
        /// and OpenProjectFile do not touch it.
        /// </summary>
        private string _constructDate = "2016-9-8";
        /// <summary>
        /// 施工日期
        /// </summary>
        public string ConstructDate {
            get { return _constructDate; }
            set {
                if (_constructDate != value) {
                    _constructDate = value;
                    OnPropertyChanged("ConstructDate");
                }
            }
        }

        /// <summary>
        /// Folder, XML path and name are set only by CreateProject and OpenProjectFile. For a
        /// folder C:\Work\Site1 they become C:\Work\Site1, C:\Work\Site1\Site1.xml and Site1.
        /// </summary>
        private string _proDir = "";
        /// <summary>
        /// 工程文件目录
        /// </summary>
        public string ProDir {
            get { return _proDir; }
        }

        private string _profilePath = "";
        /// <summary>
        /// 工程文件路径
        /// </summary>
        public string ProFilePath {
            get { return _profilePath; }
        }

        private string _profileName = "";
        /// <summary>
        /// 工程文件名称
        /// </summary>
        public string ProFileName {
            get { return _profileName; }
        }
        #endregion //Fileds

        /// <summary>
        ///	 构造函数
        /// </summary>
        public CFileProject() {
            // The list has to exist before SetDefault runs, because SetDefault empties it.
            _filelist = new DRGFileList();
            SetDefault();
        }

        /// <summary>
        /// 初始化工程
        /// </summary>
        public void Clear() {
            // Writes fields directly, so no PropertyChanged fires, and the header strings become
            // null rather than empty. The folder, XML path and name stay, so a later Save still
            // targets the same file; ConstructDate is not reset.
            _filelist.Clear(true);
            _proName = null;
            _boltNumber = null;
            _testUnits = null;
            _constructUnits = null;
            _testPerson = null;
            _remark = null;
            _testDate = null;
            _testTime = null;
        }

        /// <summary>
        ///设置工程参数为缺省值
        /// </summary>
        public void SetDefault() {
            _proName = "";
            _boltNumber = "";
            _testUnits = "";
            _constructUnits = "";
            _testPerson = "";
            _remark = "";
            // Date and time come from the clock through ShareElement.DateTimeToStr; format code 2
            // is the same one SaveAs uses for the root Date attribute.
            _testDate = ShareElement.DateTimeToStr(DateTime.Now, 2);
            _testTime = ShareElement.DateTimeToStr(DateTime.Now, 1);

            _filelist.Clear(false);
        }

        /// <summary>
        /// 建立一个新的工程文件
        /// </summary>
        public void NewProject() { }
        /// <summary>
        /// //创建工程
        /// </summary>
        /// <param name="_Dir">工程文件对应的目录</param>
        public void CreateProject(string _Dir) {
            // A folder that does not exist leaves the project unchanged.
            if (!Directory.Exists(_Dir)) {
                return;
            }

            // The last path segment names the project. With no backslash, LastIndexOf gives -1 and
            // the whole string is taken, so Site1 becomes Site1\Site1.xml.
            int nPos = _Dir.LastIndexOf('\\');
            _profileName = _Dir.Substring(nPos + 1);
            _profilePath = _Dir + "\\" + _profileName + ".xml";
            _proDir = _Dir;

            //扫描自动添加文件
            // The list is rebuilt from this folder alone, so a previous folder's files are dropped.
            _filelist.Clear(false);
            // Scanning runs before Save writes the XML into the same folder. The scan only takes
            // .czo and .czd files, so the project file never appears in its own list.
            AddFileToDir(_Dir);
            Sort(FileSortType.SORTBYNAME);
            Save();
        }

        /// <summary>
        /// Does nothing until CreateProject or OpenProjectFile has set the folder. Otherwise the
        /// list is rebuilt from the folder's current files, sorted by name and saved, which
        /// rewrites the XML file from the header fields held now.
        /// </summary>
        public void ReScanDir()
        {
            if (string.IsNullOrEmpty(_proDir))
            {
                return;
            }

            _filelist.Clear(false);

            AddFileToDir(_proDir);
            Sort(FileSortType.SORTBYNAME);
            Save();
        }

        /// <summary>
        /// 打开工程
        /// </summary>
        /// <param name="_proPath">工程文件的路径</param>
        public void OpenProjectFile(string _proPath) {

            // An empty path or a missing file returns before any field is changed.
            if (string.IsNullOrEmpty(_proPath)) {
                return;
            }

            if (!File.Exists(_proPath)) {
                return;
            }

            // The XML path is stored before the remaining checks. A path with no backslash, or a
            // file name with no dot, returns with the new path but the previous folder and name,
            // and the XML is not read.
            _profilePath = _proPath;

            int nPos = _proPath.LastIndexOf('\\');
            if (-1 == nPos) {
                return;
            }

            if (nPos != -1) {
                _proDir = _proPath.Substring(0, nPos);

                // For C:\Work\Site1\Site1.xml, the folder becomes C:\Work\Site1 and the name
                // becomes Site1 once the extension is cut at the last dot.
                _profileName = _proPath.Substring(nPos + 1);

                nPos = _proDir.LastIndexOf('\\');

                nPos = _profileName.LastIndexOf('.');
                if (-1 == nPos) {
                    return;
                }
                _profileName = _profileName.Substring(0, nPos);
            }

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            // With no resolver, DTDs and external entities named in the file are not fetched while
            // loading.
            xdoc.XmlResolver = null;
            // A file that is not well-formed XML makes Load throw out of this method after the
            // path fields have already changed.
            xdoc.Load(_proPath);

            if (xdoc.HasChildNodes) {
                // Only the first element named after the application's short name is read. Remark
                // and ConstructDate are not read here and keep their current values.
                System.Xml.XmlNodeList nodelist = xdoc.GetElementsByTagName(myAppVersionInfo.AppShortName);
                if (nodelist.Count > 0) {
                    System.Xml.XmlElement xmlnode = nodelist[0] as System.Xml.XmlElement;

                    xmlHelper.GetElementValue(xmlnode, "ProjectName", out _proName);
                    xmlHelper.GetElementValue(xmlnode, "BoltNumber", out _boltNumber);
                    xmlHelper.GetElementValue(xmlnode, "TestUnits", out _testUnits);
                    xmlHelper.GetElementValue(xmlnode, "ConstructUnits", out _constructUnits);
                    xmlHelper.GetElementValue(xmlnode, "TestPerson", out _testPerson);
                    xmlHelper.GetElementValue(xmlnode, "TestDate", out _testDate);
                    xmlHelper.GetElementValue(xmlnode, "TestTime", out _testTime);
                }
            }

            //扫描工程中的文件更新工程文件列表
            ReScanDir();
        }

        /// <summary>
        /// 更新工程表信息
        /// </summary>
        /// <param name="_proPara">工程表信息</param>
        /// <param name="inPST">true 为由PST信息转往工程数据,false为由工程信息到PST信息</param>
        public void UpdateData(ProInfoParamter _proPara, bool inPST = true) {
            // Going in, the property setters are used so bound views get PropertyChanged, and
            // Remark is emptied. Going out, Remark and ConstructDate are not copied.
            if (inPST) {
                ProName = _proPara.ProName;
                BoltNumber = _proPara.Holenum;
                TestUnits = _proPara.DetectUnit;
                ConstructUnits = _proPara.ConstructUnit;
                TestPerson = _proPara.DetectPerson;
                Remark = "";
                TestDate = _proPara.DetectDate;
                TestTime = _proPara.DetectTime;
            }
            else {
                _proPara.ProName = _proName;
                _proPara.Holenum = _boltNumber;
                _proPara.DetectUnit = _testUnits;
                _proPara.ConstructUnit = _constructUnits;
                _proPara.DetectPerson = _testPerson;
                _proPara.DetectDate = _testDate;
                _proPara.DetectTime = _testTime;
            }
        }


        /// <summary>
        /// Handles three cases. An existing file is added unless its info cannot be read or it is
        /// already listed, and nothing is saved. A folder is scanned as in CreateProject and saved
        /// when the list is non-empty, returning true even if nothing new was found. Any other path
        /// returns false. A single file is taken whatever its extension or hidden attribute, unlike
        /// files found by a folder scan.
        /// </summary>
        public bool AddOneFile(string _filepath) {
            if (string.IsNullOrEmpty(_filepath)) {
                return false;
            }

            if (File.Exists(_filepath) && !Directory.Exists(_filepath)) {
                OneFileInfo _Fileinfo = new OneFileInfo();
                if (_Fileinfo.GetFileInfo(_filepath) && !_filelist.InList(_filepath)) {
                    _filelist.PushBack(_Fileinfo);
                    return true;
                }

                _Fileinfo = null;
                return false;
            }
            else if (Directory.Exists(_filepath)) {
                AddFileToDir(_filepath);

                if (_filelist.Size() > 0) {
                    Save();
                }
            }
            else {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 按给定的文件排序方式排序
        /// </summary>
        /// <param name="_sort">排序方式</param>
        public void Sort(FileSortType _sort = FileSortType.SORTBYNAME) {
            _filelist.Sort(_sort);
        }

        /// <summary>
        /// 按默认的工程文件路径保存工程
        /// </summary>
        public void Save() {
            // A new project with no XML path yet is not saved; SaveAs can still write it to a
            // given path.
            if (string.IsNullOrEmpty(_profilePath)) {
                return;
            }
            SaveAs(_profilePath);
        }

        /// <summary>
        /// 另存为新的工程文件
        /// </summary>
        /// <param name="_path">新的工程文件路径</param>
        public void SaveAs(string _path) {
            // Builds a fresh document each time and overwrites the file at _path. The root
            // element's tag and ID are the application's short name and Version is set, which is
            // what OpenProjectFile and IsProjectFile look for. _profilePath is not changed, so a
            // later Save still writes to the old path.
            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();

            //cerate xml declaration attribute
            System.Xml.XmlDeclaration xmldecl = xdoc.CreateXmlDeclaration("1.0", "utf-8", null);

            //append the decl node to xmldocument
            xdoc.AppendChild(xmldecl);

            //create the root element
            System.Xml.XmlElement rootelem = xdoc.CreateElement(DRANEVIO.myAppVersionInfo.AppShortName);
            rootelem.SetAttribute("ID", DRANEVIO.myAppVersionInfo.AppShortName);
            rootelem.SetAttribute("Version", DRANEVIO.myAppVersionInfo.AppVersion);
            rootelem.SetAttribute("Date", ShareElement.DateTimeToStr(DateTime.Now, 2));

            xdoc.AppendChild(rootelem);

            xmlHelper.CreateElement(xdoc, rootelem, "ProjectName", _proName);
            xmlHelper.CreateElement(xdoc, rootelem, "BoltNumber", _boltNumber);
            xmlHelper.CreateElement(xdoc, rootelem, "TestUnits", _testUnits);
            xmlHelper.CreateElement(xdoc, rootelem, "ConstructUnits", _constructUnits);
            xmlHelper.CreateElement(xdoc, rootelem, "TestPerson", _testPerson);
            xmlHelper.CreateElement(xdoc, rootelem, "TestDate", _testDate);
            xmlHelper.CreateElement(xdoc, rootelem, "TestTime", _testTime);

            // FileNodes is written only when there are files, and OpenProjectFile never reads it
            // back; the list is always rebuilt by scanning the folder.
            if (_filelist.Size() > 0) {
                System.Xml.XmlElement nodeListElem = xdoc.CreateElement("FileNodes");

                //add the file information to file node as many
                for (int i = 0; i < _filelist.Size(); i++) {
                    System.Xml.XmlElement iElem = xmlHelper.CreateElement(xdoc, nodeListElem, "", _filelist[i].FileName);
                    // Path and the five per-file values are written only when xmlHelper returns an
                    // element for the file.
                    if (null != iElem) {
                        iElem.SetAttribute("Path", _filelist[i].FilePath);

                        xmlHelper.CreateElement(xdoc, nodeListElem, "HoleNo", _filelist[i].HoleNum);
                        xmlHelper.CreateElement(xdoc, nodeListElem, "IsAnalysized", _filelist[i].IsAnalysized);
                        xmlHelper.CreateElement(xdoc, nodeListElem, "IsSelected", _filelist[i].IsSelected);
                        xmlHelper.CreateElement(xdoc, nodeListElem, "ExpDate", _filelist[i].ExpDate);
                        xmlHelper.CreateElement(xdoc, nodeListElem, "ExpTime", _filelist[i].ExpTime);
                    }
                }

                rootelem.AppendChild(nodeListElem);
            }

            //save file
            xdoc.Save(_path);
        }


        /// <summary>
        /// Returns true until CreateProject or OpenProjectFile sets the XML path; Clear and
        /// SetDefault do not reset it.
        /// </summary>
        public bool IsNewProject() {
            if (string.IsNullOrEmpty(_profilePath)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断输入的文件是否已存在工程中
        /// </summary>
        /// <param name="_filepath">文件路径</param>
        /// <returns></returns>
        public bool InTheProject(string _filepath) {
            if (0 == _filelist.Size()) {
                return false;
            }

            return _filelist.InList(_filepath);
        }


        public void UpdateFileInfo(string szfile) {
            for (int i = 0; i < _filelist.Size(); i++) {
                // The file is matched by path or name and selected; every other file is deselected.
                if (szfile == _filelist[i].FilePath || szfile == _filelist[i].FileName) {
                    // The matched file's info is read again from its stored path. If several
                    // entries match, they are all selected; with no match, every file ends up
                    // deselected.
                    _filelist[i].GetFileInfo(_filelist[i].FilePath);
                    _filelist[i].IsSelected = true;
                }
                else {
                    _filelist[i].IsSelected = false;
                }
            }
        }

        /// <summary>
        /// A file counts as a project file only if it exists, parses as XML, and has an element
        /// named after the application's short name with a non-empty Version attribute, as SaveAs
        /// writes. Malformed XML, including an empty file, gives false. Other load errors, such as
        /// a locked file, are not caught.
        /// </summary>
        public bool IsProjectFile(string _propath) {
            if (!File.Exists(_propath)) {
                return false;
            }

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.XmlResolver = null;
            try {
                xdoc.Load(_propath);
            }
            catch (System.Xml.XmlException) {
                return false;
            }
            if (xdoc.HasChildNodes) {
                bool chkVal = false;

                System.Xml.XmlNodeList nodelist = xdoc.GetElementsByTagName(myAppVersionInfo.AppShortName);

                if (nodelist.Count > 0) {
                    string ver = (nodelist[0] as System.Xml.XmlElement).GetAttribute("Version");
                    if (!string.IsNullOrEmpty(ver)) {
                        chkVal = true;
                    }
                }

                xdoc.RemoveAll();
                return chkVal;
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first analyzed file and false for an empty list.
        /// </summary>
        public bool IsExistAnalysisedFile() {
            if (null == _filelist || 0 == _filelist.Size()) {
                return false;
            }

            int _toalSize = _filelist.Size();
            for (int i = 0; i < _toalSize; i++) {
                if (_filelist[i].IsAnalysized) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 通过文件夹的路径生成一个合理的工程文件存储路径
        /// </summary>
        /// <param name="strDir">文件夹的路径</param>
        /// <returns></returns>
        public static string generaterProjectFilePath(string strDir) {
            // Uses the same rule as CreateProject: C:\Work\Site1 gives C:\Work\Site1\Site1.xml.
            int nPos = strDir.LastIndexOf('\\');
            string szFileName = strDir.Substring(nPos + 1);

            return strDir + "\\" + szFileName + ".xml";
        }

        #region 内联方法

        /// <summary>
        /// Looks only at the folder's top level and takes files ending in .czo or .czd, written
        /// either all-lowercase or all-uppercase. So a.czo and B.CZD are added but c.Czo is not.
        /// Hidden files, files whose info cannot be read and files already listed are skipped.
        /// </summary>
        private void AddFileToDir(string _Dir) {
            string[] _Files = Directory.GetFiles(_Dir, "*.*", SearchOption.TopDirectoryOnly);
            if (null == _Files) {
                return;
            }

            foreach (string filepath in _Files) {
                if (Directory.Exists(filepath)) {
                    continue;
                }

                if (filepath.EndsWith(".czo") || filepath.EndsWith(".CZO") ||
                    filepath.EndsWith(".czd") || filepath.EndsWith(".CZD")
                    ) {
                    if ((File.GetAttributes(filepath) & FileAttributes.Hidden) == FileAttributes.Hidden) {
                        continue;
                    }

                    {
                        OneFileInfo _Fileinfo = new OneFileInfo();
                        if (_Fileinfo.GetFileInfo(filepath) && !_filelist.InList(filepath)) {
                            _filelist.PushBack(_Fileinfo);
                        }
                        else {
                            _Fileinfo = null;
                        }
                    }
                }
            }

            _Files = null;
        }
        #endregion //内联方法
        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
