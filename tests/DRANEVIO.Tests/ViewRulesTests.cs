using DRANEVIO;
using Xunit;

namespace DRANEVIO.Tests
{
    /// <summary>
    /// Rules the main view rests on: curve picking, table edits, the inserted sample.
    /// </summary>
    public class ViewRulesTests : SurveyFileTestBase
    {
        [Fact]
        public void CurveClick_FindsTheSampleAtItsDepth()
        {
            CAppFile file = OpenSurvey("hole.CZO");

            Assert.Equal(5000, file.Datas[file.Datas.IndexOf(5000)].Depth);
            // a depth between samples, or outside the run, picks nothing
            Assert.Equal(-1, file.Datas.IndexOf(5250));
            Assert.Equal(-1, file.Datas.IndexOf(10500));

            // after the top bar changes the hole depth, the shifted samples are found, the shallowest too
            file.AdjustHoleDeep(12000, 11700);
            Assert.Equal(700, file.Datas[file.Datas.IndexOf(700)].Depth);
        }

        [Fact]
        public void TableEdit_ChangesTheSampleOfItsRow()
        {
            CAppFile file = OpenSurvey("hole.CZO");

            Assert.True(file.Datas.AdjustResistivityByDepth(file.Datas[3].Depth, 42f));
            Assert.Equal(42f, file.Datas[3].Resistivity);
            // a depth outside the run changes nothing
            Assert.False(file.Datas.AdjustResistivityByDepth(10500, 1f));
        }

        [Fact]
        public void InsertEmptySample_AtSelectedRowGivesAnEditableRow()
        {
            CAppFile file = OpenSurvey("hole.CZO");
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
            Assert.True(file.Datas.AdjustResistivityByDepth(inserted.Depth, 42f));
            Assert.Equal(42f, file.Datas[row].Resistivity);

            // with no row selected nothing is inserted
            Assert.Equal(-1, file.Datas.InsertEmptyNode(-1, file.ExpParameter.InitDepth, file.ExpParameter.Distance));
            Assert.Equal(20, file.Datas.Count);
        }
    }
}
