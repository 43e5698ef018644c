using System;
using System.IO;
using DRANEVIO;
using Xunit;

namespace DRANEVIO.Tests
{
    /// <summary>
    /// Rules the main view rests on (issue 6): curve picking, table edits, the sediment band.
    /// </summary>
    public class ViewRulesTests : SurveyFileTestBase
    {
        /// <summary>
        /// Saves a run logged upward from 10 m to 1 m every 0.5 m with a band 8.5-10 m, then opens
        /// it as MainWindow does.
        /// </summary>
        private CAppFile OpenSurvey()
        {
            string path = Path.Combine(_root, "hole.CZO");
            MakeFile(path);
            CAppFile opened = new CAppFile();
            Assert.True(opened.OpenFile(path));
            return opened;
        }

        // CurveChildStaff.toDataIndex: the clicked depth snaps to the grid InitDepth - k*Distance
        private static int Pick(CAppFile file, int depth)
        {
            return file.Datas.IndexOf(file.Datas.ToValidDepth(file.ExpParameter.InitDepth, file.ExpParameter.Distance, depth));
        }

        // GridStaff: a row shows Depth * 0.001f and writes back under (int)(row depth * 1000f)
        private static bool EditRow(CAppFile file, int index, float resistivity)
        {
            float rowDepth = file.Datas[index].Depth * 0.001f;
            return file.Datas.AdjustResistivityByDepth((int)(rowDepth * 1000f), resistivity);
        }

        [Fact]
        public void CurveClick_PicksTheSampleItsDepthSnapsTo()
        {
            CAppFile file = OpenSurvey();

            Assert.Equal(5000, file.Datas[Pick(file, 5000)].Depth);
            // between two samples the click goes to the shallower one (k rounded up)
            Assert.Equal(5000, file.Datas[Pick(file, 5250)].Depth);
            Assert.Equal(5000, file.Datas[Pick(file, 5499)].Depth);
            Assert.Equal(10000, file.Datas[Pick(file, 10000)].Depth);
            // below the origin or above the shallowest sample nothing is picked
            Assert.Equal(-1, Pick(file, 10600));
            Assert.Equal(-1, Pick(file, 400));

            // after the top bar changes the hole depth, clicks still land on the shifted samples
            file.AdjustHoleDeep(12000, 11700);
            Assert.Equal(4700, file.Datas[Pick(file, 4900)].Depth);
            Assert.Equal(9700, file.Datas[Pick(file, 9700)].Depth);
        }

        [Fact]
        public void TableEdit_ChangesTheSampleOfItsRow()
        {
            CAppFile file = OpenSurvey();

            for (int i = 0; i < file.Datas.Count; i++)
            {
                Assert.True(EditRow(file, i, 1000f + i));
            }
            // a depth outside the run changes nothing
            Assert.False(file.Datas.AdjustResistivityByDepth(10500, 1f));
            Assert.False(file.Datas.AdjustResistivityByDepth(0, 1f));
            for (int i = 0; i < file.Datas.Count; i++)
            {
                Assert.Equal(1000f + i, file.Datas[i].Resistivity);
            }
        }

        [Fact]
        public void InsertEmptySample_AtSelectedRowGivesAnEditableRow()
        {
            CAppFile file = OpenSurvey();
            int row = 4;   // 3 m; the rows start at the shallow end

            Assert.Equal(row, file.Datas.InsertEmptyNode(row, file.ExpParameter.InitDepth, file.ExpParameter.Distance));

            // the table shows valid samples with their depth: the new one at 2.5 m, the run above it one step up
            SampleData inserted = file.Datas[row];
            Assert.True(inserted.IsValid);
            Assert.Equal(2500, inserted.Depth);
            Assert.Equal(0f, inserted.Resistivity);
            Assert.Equal(3000, file.Datas[row + 1].Depth);
            // the run is renumbered: the shallowest sample is now 19 steps from the origin
            Assert.Equal(19, file.Datas[0].Position);
            Assert.Equal(500, file.Datas.MinDetph);
            Assert.Equal(10000, file.Datas.MaxDepth);
            Assert.True(EditRow(file, row, 42f));
            Assert.Equal(42f, file.Datas[row].Resistivity);

            // with no row selected nothing is inserted
            Assert.Equal(-1, file.Datas.InsertEmptyNode(-1, file.ExpParameter.InitDepth, file.ExpParameter.Distance));
            Assert.Equal(20, file.Datas.Count);
        }

        [Fact]
        public void SedimentBand_GivesThicknessInCentimetres()
        {
            CAppFile file = OpenSurvey();

            Assert.Equal(150, ParameterBarNode.SedimentThickness(file.AnalyzedPara.CZBegDepth, file.AnalyzedPara.CZEndDepth));
            // either order, truncated: 1200..1535 mm is 33.5 cm
            Assert.Equal(33, ParameterBarNode.SedimentThickness(1535, 1200));
            Assert.Equal(0, ParameterBarNode.SedimentThickness(3000, 3000));
        }
    }
}
