/*
 * Loads and saves the binary data file. The file holds a 76-byte header with a version text and an
 * offset table, then a project segment, an experiment segment, an optional analysis segment and
 * fixed-length sample records. OpenFile has DataFileIndex check the offsets, cuts each segment out
 * with GetBlock, builds the sample list, and only then replaces the current state, so a failed
 * open keeps the previous file. SaveAs packs the segments back to back after the header and writes
 * the whole buffer at once. SaveFile marks the data as analyzed and saves beside the source with a
 * .CZD extension.
 */
using System;
using System.IO;
using System.Text;
using DRANEVIO.PSTDRGTestLib;

namespace DRANEVIO
{
    /// <summary>
    /// 当前打开的数据文件(.CZO 原始文件, .CZD 结果文件)
    /// </summary>
    public class CAppFile
    {
        static CAppFile()
        {
            // 参数段与工程文件用 GB2312, .NET 需先注册代码页编码
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// These defaults are empty objects, so the properties are not null before a file is
        /// opened.
        /// </summary>
        private ProInfoParamter _proPara = new ProInfoParamter();
        private ExperimentBaseParameter _expParameter = new ExperimentBaseParameter();
        private AnalyzedParameter _analyzedPara = new AnalyzedParameter();
        private DataCollection _datas = new DataCollection();
        private string _currentFilePath = "";

        public bool IsOpen { get; private set; }

        public string CurrentFilePath
        {
            get { return _currentFilePath; }
        }

        /// <summary>
        /// 文件名, 不含目录和扩展名
        /// </summary>
        public string CurrentFileName
        {
            get { return Path.GetFileNameWithoutExtension(_currentFilePath); }
        }

        public ProInfoParamter ProPara
        {
            get { return _proPara; }
        }

        public ExperimentBaseParameter ExpParameter
        {
            get { return _expParameter; }
        }

        public AnalyzedParameter AnalyzedPara
        {
            get { return _analyzedPara; }
        }

        public DataCollection Datas
        {
            get { return _datas; }
        }

        /// <summary>
        /// Datas 中选中的索引
        /// </summary>
        public int SelectedIndex { get; set; }

        public SampleData SelectedItem
        {
            // Null when no file is open or SelectedIndex lies outside the collection, so callers
            // must check before use.
            get { return (IsOpen && _datas.IsValidIndex(SelectedIndex)) ? _datas[SelectedIndex] : null; }
        }

        /// <summary>
        /// 打开文件; 失败时返回 false, 已打开的文件保持不变
        /// </summary>
        public bool OpenFile(string path)
        {
            try
            {
                // The whole file is read into memory; an I/O error, or a segment that throws while
                // parsing, is caught below and reported as false.
                byte[] bytes = File.ReadAllBytes(path);
                DataFileIndex index = new DataFileIndex();
                if (!index.Read(bytes))
                {
                    return false;
                }

                // Everything is parsed into locals first; the fields are assigned only after the
                // last step succeeds.
                ProInfoParamter proPara = new ProInfoParamter();
                ExperimentBaseParameter expParameter = new ExperimentBaseParameter();
                AnalyzedParameter analyzedPara = new AnalyzedParameter();
                DataCollection datas = new DataCollection();

                proPara.Initialized(index.GetBlock(bytes, DataFileIndex.ProInfo, ProInfoParamter.Segmentlength));
                expParameter.Initialized(index.GetBlock(bytes, DataFileIndex.Experiment, ExperimentBaseParameter.Segmentlength));
                // 偏移为 0 表示没有分析段
                if (index.Offsets[DataFileIndex.Analyzed] != 0)
                {
                    // When the offset is 0 this is skipped, and analyzedPara keeps its constructed
                    // defaults.
                    analyzedPara.Initialized(index.GetBlock(bytes, DataFileIndex.Analyzed, AnalyzedParameter.Segmentlength));
                }

                int nStart = index.Offsets[DataFileIndex.Samples];
                // The SampleCount slot holds a record count, not an offset. Read has already
                // checked that count times the record length fits after the Samples offset, so
                // these copies stay inside the buffer.
                for (int i = 0; i < index.Offsets[DataFileIndex.SampleCount]; i++)
                {
                    byte[] record = new byte[SampleData.Sementlength];
                    Buffer.BlockCopy(bytes, nStart + i * SampleData.Sementlength, record, 0, SampleData.Sementlength);
                    SampleData sample = new SampleData(record);
                    // Each record's position comes from the experiment's starting depth and
                    // spacing, so the experiment segment must be parsed before the samples.
                    sample.CalucatePosition(expParameter.InitDepth, expParameter.Distance);
                    datas.Add(sample);
                }

                // 向上测试(深度递减)的数据按深度从浅到深排序, 原点在尾部
                if (datas.Count > 1 && datas[0].Depth > datas[datas.Count - 1].Depth)
                {
                    // Runs only when the first record is deeper than the last. Depths 5000, 4000,
                    // 3000 trigger it; a single record or ascending depths keep file order.
                    datas.Sort();
                }
                // Called after the optional sort, so it sees the final order.
                datas.ResetRangeIndex();

                // Commit point: none of the assignments below can throw, so the object never holds
                // a mix of old and new file data.
                _proPara = proPara;
                _expParameter = expParameter;
                _analyzedPara = analyzedPara;
                _datas = datas;
                _currentFilePath = path;
                // The selection returns to the first record; for a file with no records,
                // SelectedItem yields null.
                SelectedIndex = 0;
                IsOpen = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 保存为结果文件(.CZD), 并标记为已分析; 成功后 CurrentFilePath 为结果文件
        /// </summary>
        public bool SaveFile()
        {
            // IsAnalyzed is set before writing so the saved analysis segment carries the flag. It
            // is restored if the write fails, so memory matches what is on disk.
            bool bAnalyzed = _analyzedPara.IsAnalyzed;
            _analyzedPara.IsAnalyzed = true;
            // When no file was opened, GetResultFilePath returns an empty path, and SaveAs then
            // reports false.
            if (SaveAs(GetResultFilePath()))
            {
                return true;
            }
            _analyzedPara.IsAnalyzed = bAnalyzed;
            return false;
        }

        /// <summary>
        /// 另存为; 成功后 CurrentFilePath 为新路径
        /// </summary>
        public bool SaveAs(string path)
        {
            try
            {
                int nCount = _datas.Count;
                DataFileIndex index = new DataFileIndex();
                // Layout written: header in bytes 0..75, project segment at 76, then experiment,
                // analysis and samples with no gaps. The analysis segment is always written, so
                // its offset is never 0 in a saved file.
                index.Offsets[DataFileIndex.ProInfo] = DataFileIndex.Length;
                index.Offsets[DataFileIndex.Experiment] = DataFileIndex.Length + ProInfoParamter.Segmentlength;
                index.Offsets[DataFileIndex.Analyzed] = index.Offsets[DataFileIndex.Experiment] + ExperimentBaseParameter.Segmentlength;
                index.Offsets[DataFileIndex.Samples] = index.Offsets[DataFileIndex.Analyzed] + AnalyzedParameter.Segmentlength;
                // Slot SampleCount stores the number of records; slots 5 to 8 stay 0.
                index.Offsets[DataFileIndex.SampleCount] = nCount;

                // Size is the samples offset plus one fixed-length record per sample; an empty
                // collection gives a file that ends after the analysis segment.
                byte[] bytes = new byte[index.Offsets[DataFileIndex.Samples] + nCount * SampleData.Sementlength];
                index.GetBytes(bytes);

                byte[] block = new byte[ProInfoParamter.Segmentlength];
                _proPara.GetBytes(ref block);
                block.CopyTo(bytes, index.Offsets[DataFileIndex.ProInfo]);

                block = new byte[ExperimentBaseParameter.Segmentlength];
                _expParameter.GetBytes(ref block);
                block.CopyTo(bytes, index.Offsets[DataFileIndex.Experiment]);

                block = new byte[AnalyzedParameter.Segmentlength];
                _analyzedPara.GetBytes(ref block);
                block.CopyTo(bytes, index.Offsets[DataFileIndex.Analyzed]);

                for (int i = 0; i < nCount; i++)
                {
                    // Each sample writes itself into the shared buffer at its own slot offset.
                    _datas[i].GetBytes(ref bytes, index.Offsets[DataFileIndex.Samples] + i * SampleData.Sementlength);
                }

                File.WriteAllBytes(path, bytes);
                // The current path changes only after a successful write.
                _currentFilePath = path;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 结果文件路径: .CZO 旁的同名 .CZD; 已是 .CZD 时为其本身
        /// </summary>
        public string GetResultFilePath()
        {
            // An empty path is returned unchanged, and a .CZD path in any letter case is returned
            // as is. Anything else gets its extension replaced, so K1.CZO becomes K1.CZD in the
            // same folder, and a name without an extension gains .CZD.
            if (string.IsNullOrEmpty(_currentFilePath)
                || string.Compare(Path.GetExtension(_currentFilePath), ".CZD", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return _currentFilePath;
            }
            return Path.ChangeExtension(_currentFilePath, ".CZD");
        }

        /// <summary>
        /// 调整孔深: 原点深度与各数据深度平移相同的变化量
        /// </summary>
        public void AdjustHoleDeep(int oldHoleDepth, int newHoleDepth)
        {
            // InitDepth is updated first because the new value is passed on below. Example: old
            // 10000 and new 12000 add 2000 to InitDepth, and the samples are then repositioned
            // from that value and the spacing.
            _expParameter.InitDepth += newHoleDepth - oldHoleDepth;
            _datas.AdjustHoleDeep(oldHoleDepth, newHoleDepth, _expParameter.InitDepth, _expParameter.Distance);
        }
    }
}

namespace DRANEVIO.PSTDRGTestLib
{
    /// <summary>
    /// 数据文件头: 40 字节版本文字(FileVersion), 后接 9 个 int32 段偏移(小端).
    /// [0] 工程参数段(0 视为 76), [1] 实验参数段, [2] 分析段(0 为无), [3] 采样数据, [4] 采样个数
    /// </summary>
    public class DataFileIndex
    {
        /// <summary>
        /// HeaderLength is the size of the version text and where the offset table starts; Length =
        /// 40 + 9 × 4 = 76 is where the project segment begins in saved files.
        /// </summary>
        public const int HeaderLength = 40;
        public const int Length = 76;
        public const int ProInfo = 0, Experiment = 1, Analyzed = 2, Samples = 3, SampleCount = 4;

        /// <summary>
        /// Nine slots match the table on disk. Only the five named by the constants carry meaning
        /// here, and SaveAs leaves the rest at 0.
        /// </summary>
        public int[] Offsets = new int[9];

        /// <summary>
        /// 读取文件头与偏移表; 头不符或某段超出文件长度时返回 false
        /// </summary>
        public bool Read(byte[] bytes)
        {
            // Data shorter than the 76-byte header, or with an unrecognized version text, is
            // rejected before any offset is read.
            if (bytes.Length < Length || !new FileVersion().ParseFileVersion(bytes, HeaderLength))
            {
                return false;
            }
            for (int i = 0; i < Offsets.Length; i++)
            {
                // Negative values are clamped to 0. The checks below treat 0 as missing and reject
                // it, except for the optional analysis segment.
                Offsets[i] = Math.Max(0, BitConverter.ToInt32(bytes, HeaderLength + i * 4));
            }
            // A project offset of 0 means the segment sits right after the header.
            if (Offsets[ProInfo] == 0)
            {
                Offsets[ProInfo] = Length;
            }
            // The sample length is computed as a long so a huge record count cannot overflow.
            // Example: offset 1000 and 3 records of length L pass only if 1000 + 3L ≤ the file
            // size.
            return Fits(bytes, Offsets[ProInfo], ProInfoParamter.Segmentlength)
                && Fits(bytes, Offsets[Experiment], ExperimentBaseParameter.Segmentlength)
                && (Offsets[Analyzed] == 0 || Fits(bytes, Offsets[Analyzed], AnalyzedParameter.Segmentlength))
                && Fits(bytes, Offsets[Samples], (long)Offsets[SampleCount] * SampleData.Sementlength);
        }

        /// <summary>
        /// Writes the version text and the offset table into the first 76 bytes of a buffer the
        /// caller has already sized.
        /// </summary>
        public void GetBytes(byte[] bytes)
        {
            new FileVersion().GetVersionBytes(ref bytes, HeaderLength);
            for (int i = 0; i < Offsets.Length; i++)
            {
                MyBitConvert.Int32InBytes(Offsets[i], bytes, HeaderLength + i * 4);
            }
        }

        /// <summary>
        /// No bounds check here; callers rely on Read having validated this offset for the same
        /// length.
        /// </summary>
        public byte[] GetBlock(byte[] bytes, int block, int length)
        {
            byte[] result = new byte[length];
            Buffer.BlockCopy(bytes, Offsets[block], result, 0, length);
            return result;
        }

        private static bool Fits(byte[] bytes, int offset, long length)
        {
            // The offset must be positive, so a missing segment (0) fails.
            return offset > 0 && offset + length <= bytes.Length;
        }
    }
}
