/*
 * Writes survey files through CAppFile.SaveAs, reads them back the way the program does, and
 * checks the file reader, the analysed-result save, the depth adjustment, the folder project and
 * the file list sorting. SurveyFileTestBase owns a temporary folder. xUnit builds a new test class
 * instance for each test and disposes it afterwards, so every test gets a folder of its own,
 * created in the constructor and removed by Dispose. MakeFile asserts that the write succeeded, so
 * each later read starts from a file known to be complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using DRANEVIO;
using Xunit;

namespace DRANEVIO.Tests
{
    /// <summary>
    /// A temporary folder for the tests' survey files, made through CAppFile.SaveAs.
    /// </summary>
    public abstract class SurveyFileTestBase : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form (32 hex digits, no dashes) gives every instance a distinct folder,
        /// so tests running side by side never share files.
        /// </summary>
        protected readonly string _root = Path.Combine(Path.GetTempPath(), "dranevio-" + Guid.NewGuid().ToString("N"));

        protected SurveyFileTestBase()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            // The delete is recursive, so the survey files, the project folders and anything else
            // written under the root go with it.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Writes a file logged upward from 10 m to 1 m in 0.5 m steps, the deepest first, with a
        /// sediment band 8.5-10 m.
        /// </summary>
        protected static CAppFile MakeFile(string path, string holeNum = "ZK-3号孔")
        {
            CAppFile file = new CAppFile();
            file.ProPara.ProName = "桥梁桩基工程";
            file.ProPara.Holenum = holeNum;
            file.ProPara.DetectUnit = "武汉检测中心";
            file.ProPara.ConstructUnit = "中建三局";
            file.ProPara.DetectPerson = "张三";
            file.ProPara.DetectDate = "2024-05-06";
            file.ProPara.DetectTime = "10:20:30";
            // Depths are in millimetres, as the summary's metres show: 12000 is the hole depth,
            // 10000 the starting depth where logging begins, and 500 the step.
            file.ExpParameter.Holedeep = 12000;
            file.ExpParameter.HoleDiameter = 1300;
            file.ExpParameter.InitDepth = 10000;
            file.ExpParameter.Distance = 500;
            file.ExpParameter.CZPly = 15;
            file.AnalyzedPara.CZBegDepth = 8500;
            file.AnalyzedPara.CZEndDepth = 10000;
            // The loop runs 10000, 9500, … 1000, giving (10000 - 1000) / 500 + 1 = 19 samples,
            // appended deepest first.
            for (int depth = 10000; depth >= 1000; depth -= 500)
            {
                // Resistivity is the depth in metres, except at 5000, which gets 99.5. The maximum
                // therefore sits mid-hole rather than at either end, and the first test reads it
                // back through GetMaxResistivity.
                file.Datas.Add(new SampleData { Depth = depth, Resistivity = depth == 5000 ? 99.5f : depth / 1000f, IsValid = true });
            }
            Assert.True(file.SaveAs(path));
            return file;
        }

        /// <summary>
        /// Writes that file under the given name and opens it as MainWindow does.
        /// </summary>
        protected CAppFile OpenSurvey(string name)
        {
            string path = Path.Combine(_root, name);
            MakeFile(path);
            // A separate CAppFile does the reading, so nothing held by the writing object can leak
            // into the checks.
            CAppFile opened = new CAppFile();
            Assert.True(opened.OpenFile(path));
            return opened;
        }
    }

    /// <summary>
    /// Open, save and save as a survey file; the folder's project and file list.
    /// </summary>
    public class FileTests : SurveyFileTestBase
    {
        /// <summary>
        /// A folder whose name holds a backslash: the program splits paths at '\' only, so on
        /// Linux this gives each listed file a name of its own ("P1/x.CZO").
        /// </summary>
        private string MakeFolder(string name, params string[] files)
        {
            // On Windows the backslash makes proj a parent folder. Either way, the last
            // '\'-separated part of the path is the given name, which the ProFileName check relies
            // on.
            string dir = Path.Combine(_root, "proj\\" + name);
            Directory.CreateDirectory(dir);
            foreach (string f in files)
            {
                MakeFile(Path.Combine(dir, f));
            }
            return dir;
        }

        [Fact]
        public void SaveAsThenOpenFile_ReadsBackEveryBlock()
        {
            string path = Path.Combine(_root, "孔1.CZO");
            MakeFile(path);

            CAppFile file = new CAppFile();
            // Before anything is opened the path is empty.
            Assert.Equal("", file.CurrentFilePath);
            Assert.True(file.OpenFile(path));

            Assert.True(file.IsOpen);
            Assert.Equal(path, file.CurrentFilePath);
            // The file name is reported without its .CZO extension.
            Assert.Equal("孔1", file.CurrentFileName);
            Assert.Equal("桥梁桩基工程", file.ProPara.ProName);
            Assert.Equal("ZK-3号孔", file.ProPara.Holenum);
            Assert.Equal("武汉检测中心", file.ProPara.DetectUnit);
            Assert.Equal("中建三局", file.ProPara.ConstructUnit);
            Assert.Equal("张三", file.ProPara.DetectPerson);
            Assert.Equal("2024-05-06", file.ProPara.DetectDate);
            Assert.Equal("10:20:30", file.ProPara.DetectTime);
            Assert.Equal(12000, file.ExpParameter.Holedeep);
            Assert.Equal(10000, file.ExpParameter.InitDepth);
            Assert.Equal(500, file.ExpParameter.Distance);
            Assert.Equal(15, file.ExpParameter.CZPly);
            // SaveAs leaves the file unanalysed; SaveFile in a later test is what sets IsAnalyzed.
            Assert.False(file.AnalyzedPara.IsAnalyzed);
            Assert.Equal(8500, file.AnalyzedPara.CZBegDepth);
            Assert.Equal(10000, file.AnalyzedPara.CZEndDepth);

            // Logged upward, so the samples are sorted shallow to deep with the origin last.
            Assert.True(file.Datas.IsValid);
            // All 19 written samples come back.
            Assert.Equal(19, file.Datas.Count);
            Assert.Equal(1000, file.Datas[0].Depth);
            // The starting depth 10000 ends up last, at index 18, with position 0; positions count
            // away from it.
            Assert.Equal(0, file.Datas[18].Position);
            Assert.Equal(10000, file.Datas.MaxDepth);
            Assert.Equal(1000, file.Datas.MinDetph);
            Assert.Equal(99.5f, file.Datas.GetMaxResistivity());
            // Opening selects the first, shallowest sample.
            Assert.Same(file.Datas[0], file.SelectedItem);
        }

        [Fact]
        public void SaveAs_CutsTooLongTextToItsOwnField()
        {
            string path = Path.Combine(_root, "long.CZO");
            CAppFile file = MakeFile(path);
            // Each of these characters is two GB2312 bytes.
            file.ProPara.ProName = new string('桥', 60);   // 120 GB2312 bytes in an 80-byte field
            Assert.True(file.SaveAs(path));

            CAppFile opened = new CAppFile();
            Assert.True(opened.OpenFile(path));
            // 40 characters are exactly the 80 bytes of the field. The next field, Holenum, is
            // still intact, which shows the text was cut at the field's end rather than spilling
            // into its neighbour.
            Assert.Equal(new string('桥', 40), opened.ProPara.ProName);
            Assert.Equal("ZK-3号孔", opened.ProPara.Holenum);
        }

        [Fact]
        public void SaveFile_WritesAnalysedResultFileThatOneFileInfoReads()
        {
            string path = Path.Combine(_root, "孔1.CZO");
            CAppFile file = OpenSurvey("孔1.CZO");

            // Saving an opened .CZO file writes a sibling with the same name and a .CZD extension,
            // then makes that file the current one.
            Assert.True(file.SaveFile());

            string result = Path.Combine(_root, "孔1.CZD");
            Assert.Equal(result, file.CurrentFilePath);
            Assert.True(file.AnalyzedPara.IsAnalyzed);
            OneFileInfo info = new OneFileInfo();
            Assert.True(info.GetFileInfo(result));
            Assert.True(info.IsAnalysized);
            Assert.Equal("ZK-3号孔", info.HoleNum);
            Assert.Equal("2024-05-06", info.ExpDate);
            Assert.Equal("10:20:30", info.ExpTime);
            // The original file stays unanalysed, and a result file is saved onto itself.
            Assert.True(info.GetFileInfo(path));
            Assert.False(info.IsAnalysized);
            // For a file that is already a .CZD, the result path is its own path.
            Assert.Equal(result, file.GetResultFilePath());
        }

        [Fact]
        public void AdjustHoleDeep_ShiftsOriginAndDepthsAndDropsSamplesAboveSurface()
        {
            CAppFile file = OpenSurvey("a.CZO");
            List<string> changed = new List<string>();
            // The property names are recorded to check that the new starting depth is announced to
            // bindings.
            file.ExpParameter.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The starting depth moves up by 2000, from 10000 to 8000, and every sample depth
            // shifts by the same amount. Two samples are lost, leaving 19 - 2 = 17, whose
            // positions run from 16 at the shallowest down to 0 at the new origin.
            file.AdjustHoleDeep(12000, 10000);

            // 1000 and 1500 would lie above the surface; 2000 becomes 0.
            Assert.Equal(8000, file.ExpParameter.InitDepth);
            Assert.Contains("InitDepth", changed);
            Assert.Equal(17, file.Datas.Count);
            Assert.True(file.Datas.IsValid);
            Assert.Equal(0, file.Datas.MinDetph);
            Assert.Equal(8000, file.Datas.MaxDepth);
            Assert.Equal(16, file.Datas[0].Position);
        }

        [Fact]
        public void OpenFile_FailsOnMissingForeignOrTruncatedFileAndKeepsOpenFile()
        {
            string good = Path.Combine(_root, "good.CZO");
            MakeFile(good);
            byte[] bytes = File.ReadAllBytes(good);
            string foreign = Path.Combine(_root, "foreign.CZO");
            byte[] other = (byte[])bytes.Clone();
            // Only the first byte changes, so the file keeps its length but no longer starts like
            // a survey file.
            other[0] = (byte)'X';
            File.WriteAllBytes(foreign, other);
            string truncated = Path.Combine(_root, "short.CZO");
            // Dropping the last 6 bytes leaves the file too short for the data its header
            // announces.
            File.WriteAllBytes(truncated, bytes[..(bytes.Length - 6)]);

            CAppFile file = new CAppFile();
            Assert.True(file.OpenFile(good));
            DataCollection datas = file.Datas;

            // After each failed open, the previously opened file must still be in place: the same
            // path and the very same DataCollection instance, not a half-filled replacement.
            foreach (string bad in new[] { Path.Combine(_root, "missing.CZO"), foreign, truncated })
            {
                Assert.False(file.OpenFile(bad));
                Assert.Equal(good, file.CurrentFilePath);
                Assert.Same(datas, file.Datas);
                Assert.True(file.Datas.IsValid);
            }
        }

        [Fact]
        public void CreateProject_ListsFolderSurveyFilesByNameAndWritesProjectFile()
        {
            string dir = MakeFolder("P1", "A10.CZO", "A2.CZO", "A2.CZD");
            // A .CZO that is not a survey file and a file with another extension are both left
            // out, so only the three real survey files are listed.
            File.WriteAllText(Path.Combine(dir, "bad.CZO"), "not a survey file");
            File.WriteAllText(Path.Combine(dir, "note.txt"), "");

            CFileProject project = new CFileProject();
            project.CreateProject(dir);

            // Digit runs compare by value (2 before 10), text runs by character (CZD before CZO).
            Assert.Equal(3, project.FileLst.Size());
            Assert.Equal(Path.Combine(dir, "A2.CZD"), project.FileLst[0].FilePath);
            Assert.Equal(Path.Combine(dir, "A2.CZO"), project.FileLst[1].FilePath);
            Assert.Equal(Path.Combine(dir, "A10.CZO"), project.FileLst[2].FilePath);
            Assert.Equal("P1", project.ProFileName);
            // CreateProject also writes a project file at the path generaterProjectFilePath
            // derives from the folder.
            Assert.True(project.IsProjectFile(CFileProject.generaterProjectFilePath(dir)));
        }

        [Fact]
        public void CreateProject_SecondFolderListsOnlyItsOwnFiles()
        {
            string dir1 = MakeFolder("P1", "A1.CZO", "A2.CZO");
            string dir2 = MakeFolder("P2", "B1.CZO");

            CFileProject project = new CFileProject();
            project.CreateProject(dir1);
            // The second call replaces the list rather than adding to it.
            project.CreateProject(dir2);

            Assert.Equal(1, project.FileLst.Size());
            Assert.Equal(Path.Combine(dir2, "B1.CZO"), project.FileLst[0].FilePath);
        }

        [Fact]
        public void OpenProjectFile_ReadsProjectWrittenByCreateProject()
        {
            string dir = MakeFolder("P1", "A1.CZO", "A2.CZO");
            CAppFile file = new CAppFile();
            Assert.True(file.OpenFile(Path.Combine(dir, "A1.CZO")));
            CFileProject project = new CFileProject();
            // UpdateData copies the opened file's project fields into the project before
            // CreateProject writes it. That is where ProName, BoltNumber (from Holenum) and
            // TestTime in the reopened project come from.
            project.UpdateData(file.ProPara, true);
            project.CreateProject(dir);
            string proPath = CFileProject.generaterProjectFilePath(dir);

            CFileProject reopened = new CFileProject();
            // A missing path and a file that is not XML are both rejected as project files,
            // returning false.
            Assert.False(reopened.IsProjectFile(Path.Combine(_root, "none.xml")));
            File.WriteAllText(Path.Combine(_root, "text.xml"), "not a project");
            Assert.False(reopened.IsProjectFile(Path.Combine(_root, "text.xml")));
            Assert.True(reopened.IsProjectFile(proPath));
            reopened.OpenProjectFile(proPath);

            Assert.False(reopened.IsNewProject());
            Assert.Equal(dir, reopened.ProDir);
            Assert.Equal("桥梁桩基工程", reopened.ProName);
            Assert.Equal("ZK-3号孔", reopened.BoltNumber);
            Assert.Equal("10:20:30", reopened.TestTime);
            Assert.Equal(2, reopened.FileLst.Size());
            Assert.True(reopened.InTheProject(Path.Combine(dir, "A2.CZO")));
        }

        /// <summary>
        /// Builds a list entry with no file on disk behind it, so sorting can be tested on names,
        /// dates and times alone.
        /// </summary>
        private static OneFileInfo Info(string name, string date = "2024-01-01", string time = "00:00:00")
        {
            return new OneFileInfo { FileName = name, FilePath = name, ExpDate = date, ExpTime = time };
        }

        [Fact]
        public void DRGFileList_SortsNamesByDigitRunsAndDatesTimesByValue()
        {
            DRGFileList list = new DRGFileList();
            foreach (string name in new[] { "b10", "b9", "a2b", "a", "12", "3x" })
            {
                list.PushBack(Info(name));
            }
            // Expected order: entries starting with digits come before letters, and 3 comes before
            // 12 by value. "a" precedes "a2b" as its shorter prefix, and b9 precedes b10 by value.
            list.Sort(FileSortType.SORTBYNAME);
            Assert.Equal(new[] { "3x", "12", "a", "a2b", "b9", "b10" }, list.FileLst.ConvertAll(f => f.FileName));
            // runs of one value but other lengths: the shorter first, whichever way round they come
            foreach (string[] names in new[] { new[] { "a7b", "a07", "a7" }, new[] { "a7", "a07", "a7b" } })
            {
                list = new DRGFileList();
                Array.ForEach(names, name => list.PushBack(Info(name)));
                list.Sort(FileSortType.SORTBYNAME);
                Assert.Equal(new[] { "a7", "a07", "a7b" }, list.FileLst.ConvertAll(f => f.FileName));
            }

            list = new DRGFileList();
            list.PushBack(Info("x", "2016-10-08", "10:00:00"));
            // "2016-9-8" sorts before "2016-10-08" even though "9" is greater than "1" as text.
            // This shows dates compare by value, and likewise 9:05 before 10:00 for times.
            list.PushBack(Info("y", "2016-9-8", "9:05:00"));
            // An entry whose date and time cannot be read sorts first in both orders.
            list.PushBack(Info("z", "bad date", "bad time"));
            list.Sort(FileSortType.SORTBYDATE);
            Assert.Equal(new[] { "z", "y", "x" }, list.FileLst.ConvertAll(f => f.FileName));
            list.Sort(FileSortType.SORTBYTIME);
            Assert.Equal(new[] { "z", "y", "x" }, list.FileLst.ConvertAll(f => f.FileName));
        }

        /// <summary>
        /// Without inlining, the only reference to the node dies with this method's frame, so
        /// nothing roots it when GC.Collect runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DropTreeNodeWithoutChildren()
        {
            // A node with null Children is the case its finalizer must get through.
            new FileTreeNode().Children = null;
        }

        [Fact]
        public void FileTreeNode_WithoutChildrenIsFinalizedQuietly()
        {
            // a finalizer that throws ends the whole process
            DropTreeNodeWithoutChildren();
            // Collecting and then waiting makes the finalizer run before the test ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
