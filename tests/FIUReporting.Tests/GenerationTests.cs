/*
 * Covers two generation steps shared by the report families. The first test writes a minimal batch
 * sheet that declares CCR, runs report 1002 through the form and expects a refusal with no new
 * files. The second test loads the 1001 schema into a DataSet and hands a shuffled Batch element
 * to ReorderXDocByDSOrdinal. It checks that top-level and nested children come back in schema
 * order and that empty elements are kept.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FIUReporting.Classes;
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
            // The layout follows the batch sheets: headers in row 0, field names in column B,
            // values in column F.
            batch.CreateRow(0).CreateCell(1).SetCellValue("Field");
            batch.GetRow(0).CreateCell(5).SetCellValue("Value");
            batch.CreateRow(1).CreateCell(1).SetCellValue("ReportType");
            batch.GetRow(1).CreateCell(5).SetCellValue("CCR");
            using (FileStream file = File.Create(workbook))
                book.Write(file);

            // Here the workbook and the output share one folder.
            string log = TestSupport.GenerateThroughForm(1002, workbook, dir);

            Assert.Contains("Please Select Non Excel ReportType", log);
            // Only the workbook itself may remain, so the refusal writes nothing.
            Assert.Equal(new[] { workbook }, Directory.GetFiles(dir));
        }
    
        [Fact]
        public void ReorderPutsNestedElementsBackAtTheirSchemaPosition()
        {
            DataSet schema = new DataSet();
            schema.ReadXmlSchema(AppDomain.CurrentDomain.BaseDirectory + "\\Data\\1001\\CounterfeitCurrencyReport.xsd");
            // POAddress comes after POEmail and its children are swapped, so both levels need
            // reordering.
            XElement written = XElement.Parse("<Batch><ReportType>CCR</ReportType><PODesignation/><POEmail>a@b.c</POEmail>"
                + "<POAddress><City>Pune</City><Address>1 Road</Address></POAddress></Batch>");

            XElement root = new ClsDataSetExt().InitXDoc("1001").ReorderXDocByDSOrdinal(schema, written);

            Assert.Equal(new[] { "ReportType", "PODesignation", "POAddress", "POEmail" }, root.Elements().Select(e => e.Name.LocalName));
            Assert.Equal(new[] { "Address", "City" }, root.Element("POAddress").Elements().Select(e => e.Name.LocalName));
            // The empty PODesignation stays as an empty element and is not dropped.
            Assert.Equal("", root.Element("PODesignation").Value);
        }
    }
}
