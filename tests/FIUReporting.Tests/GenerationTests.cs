using System.IO;
using NPOI.XSSF.UserModel;
using Xunit;

namespace FIUReporting.Tests
{
    /// <summary>
    /// Report generation steps shared by every report family.
    /// </summary>
    public class GenerationTests
    {
        [Fact]
        public void WorkbookOfAnotherReportTypeIsRefused()
        {
            string dir = TestSupport.NewFolder();
            string workbook = Path.Combine(dir, "ccr.xlsm");
            XSSFWorkbook book = new XSSFWorkbook();
            NPOI.SS.UserModel.ISheet batch = book.CreateSheet("ARFBAT");
            batch.CreateRow(0).CreateCell(1).SetCellValue("Field");
            batch.GetRow(0).CreateCell(5).SetCellValue("Value");
            batch.CreateRow(1).CreateCell(1).SetCellValue("ReportType");
            batch.GetRow(1).CreateCell(5).SetCellValue("CCR");
            using (FileStream file = File.Create(workbook))
                book.Write(file);

            string log = TestSupport.GenerateThroughForm(1002, workbook, dir);

            Assert.Contains("Please Select Non Excel ReportType", log);
            Assert.Equal(new[] { workbook }, Directory.GetFiles(dir));
        }
    }
}
