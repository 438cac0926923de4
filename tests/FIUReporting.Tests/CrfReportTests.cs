/*
 * Builds a CRF workbook from scratch, with batch, report, branch and note sheets plus a KEY0 sheet
 * of key-rule formulas. Each test changes some cells, then runs report 1001 and checks the files
 * and the last progress entry. Run passes the change to CrfWorkbook, which applies it after the
 * key formulas are written and before the save evaluates them. The key, schema and data-quality
 * cases each produce their own HTML error page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;
using static FIUReporting.Tests.TestSupport;

namespace FIUReporting.Tests
{
    /// <summary>
    /// Report CCR (1001) on small CRF workbooks: clean, key, schema and data-quality outcomes.
    /// </summary>
    public class CrfReportTests
    {
        /// <summary>
        /// Its parts match the CCR, FIU0001 and 03 batch values in CrfWorkbook.
        /// </summary>
        private const string XmlName = "CCR_CRF_FIU0001_03";

        public CrfReportTests()
        {
            AnswerMessageBoxes();
            // Clears messages left by earlier tests.
            TakeMessages();
        }

        [Fact]
        public void CleanWorkbookGivesTheXmlOnly()
        {
            // A null change leaves the default workbook as it is.
            string dir = Run(null);
            // This run has no batch-size argument, so only the single XML is written.
            Assert.Equal(new[] { XmlName + ".xml" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            // The two TransactionDetails elements match the two CRFTRN rows.
            Assert.Equal(2, File.ReadAllText(Path.Combine(dir, XmlName + ".xml")).Split(new[] { "<TransactionDetails>" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("100:DataQuality Validation Succeeded", progress);
        }

        [Fact]
        public void BrokenKeyGivesKeyErrors()
        {
            // Trace through K3: COUNTIF of 9 over CRFRPT!B6:B1000 is 0, which is not greater than
            // 0. The formula therefore returns "Row 7: ReportSerialNum 9 not in CRFRPT".
            string dir = Run(b => Set(b, "CRFTRN", 7, "B", "9"));
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_Key_Errors.html"));
            Assert.Contains("<td>CRFTRN</td><td>ReportSerialNum of CRFTRN not in CRFRPT</td><td>Row 7: ReportSerialNum 9 not in CRFRPT</td>", html);
            Assert.False(File.Exists(Path.Combine(dir, XmlName + ".xml")));
            Assert.Equal("100:Key Validation Failed", progress.Last());
        }

        [Fact]
        public void RefusedValuesAreTracedToSheetColumnAndRow()
        {
            string dir = Run(b =>
            {
                // "6O0" uses the letter O, "40A" is not all digits, and "abc" is not a number, so
                // each field fails the schema.
                Set(b, "CRFRPT", 6, "D", "6O0");
                Set(b, "CRFBRC", 6, "H", "40A");
                Set(b, "CRFTRN", 7, "E", "abc");
            });
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_Schema_Errors.html"));
            Assert.Contains("<td>CRFRPT(6)</td><td>TotalValue(D)</td>", html);
            Assert.Contains("<td>CRFBRC(6)</td><td>PinCode(H)</td>", html);
            Assert.Contains("<td>CRFTRN(7)</td><td>Denomination(E)</td>", html);
            Assert.Equal("100:Schema Validation Failed", progress.Last());
        }

        [Fact]
        public void DataQualityErrorsAreTracedToSheetColumnAndRow()
        {
            string dir = Run(b =>
            {
                // TotalPieces 3 disagrees with the two notes in CRFTRN.
                Set(b, "CRFRPT", 6, "C", "3");
                // A 2099 date lies in the future for note 3CD654321 in row 7.
                Set(b, "CRFTRN", 7, "C", "2099-01-01");
            });
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_DQR_Errors.html"));
            // Each message starts with the row's identifying value: the report serial for CRFRPT
            // and the currency serial for CRFTRN.
            Assert.Contains("<td>1 # TotalPieces should match the number of TransactionDetails</td><td>CRFRPT</td><td>TotalPieces(C)</td><td>6</td>", html);
            Assert.Contains("<td>3CD654321 # DetectionDate should not be a future date</td><td>CRFTRN</td><td>DetectionDate(C)</td><td>7</td>", html);
            // The XML is written even though data quality failed.
            Assert.True(File.Exists(Path.Combine(dir, XmlName + ".xml")));
            Assert.Equal("100:DataQuality Validation Failed", progress.Last());
        }

        /// <summary>
        /// Collects the progress entries of this test's run.
        /// </summary>
        private List<string> progress = new List<string>();

        /// <summary>
        /// Builds the workbook (changed by change) and runs report 1001 on it into a new folder.
        /// </summary>
        private string Run(Action<IWorkbook> change)
        {
            string book = Path.Combine(NewFolder(), "CRF.xlsm");
            CrfWorkbook(book, change);
            return Generate("1001", book, progress);
        }

        /// <summary>
        /// A CRF workbook: CRFBAT (fields in B2:B26, values in F), CRFRPT, CRFBRC and CRFTRN
        /// (column names in row 5, data from row 6: one report, one branch, two notes) and KEY0
        /// (three key rules), saved with the formula results evaluated.
        /// </summary>
        public static void CrfWorkbook(string path, Action<IWorkbook> change)
        {
            // In order, these fill F2 to F26. Index 5 is the FIU value and index 19 is 03, and
            // both appear in XmlName.
            string[] values = { "CCR", "1.0", "Sample Bank", "BAPUB", "REG001", "FIU0001", "P Officer", "Manager", "1 Main Road", "Mumbai", "MH", "400001", "IN", "0221234567", "", "", "po@example.com", "B1", "2024-04-05", "03", "2024", "P", "N", "", "" };
            IWorkbook book = new XSSFWorkbook();
            BatchSheet(book, "CRFBAT", values);
            // TotalPieces 2 and TotalValue 600 agree with the notes below: two notes, 500 + 100.
            Sheet(book, "CRFRPT", new[] { "No", "ReportSerialNum", "TotalPieces", "TotalValue", "Remarks" },
                new[] { "1", "1", "2", "600", "" });
            Sheet(book, "CRFBRC", new[] { "No", "ReportSerialNum", "BranchRefNum", "BranchName", "Address", "City", "StateCode", "PinCode", "CountryCode", "Telephone" },
                new[] { "1", "1", "BR01", "Fort", "2 Fort Road", "Mumbai", "MH", "400002", "IN", "0227654321" });
            Sheet(book, "CRFTRN", new[] { "No", "ReportSerialNum", "DetectionDate", "CurrencySerialNum", "Denomination" },
                new[] { "1", "1", "2024-03-10", "2AB123456", "500" }, new[] { "2", "1", "2024-03-11", "3CD654321", "100" });
            // Each rule is its id, name, sheet, description and formula. In the formula, {0}
            // stands for the data row, as the "Row {0}" text shows. A blank serial gives "" and a
            // passing row gives TRUE; otherwise the formula gives a message. For example, with the
            // default data, K1 on row 6 counts 1 once in CRFRPT!B6:B1000 and gives TRUE. The $ on
            // the row numbers keeps the range fixed for every row.
            string[][] rules =
            {
                new[] { "K1", "Unique report", "CRFRPT", "ReportSerialNum repeated in CRFRPT", "IF(CRFRPT!B{0}=\"\",\"\",IF(COUNTIF(CRFRPT!B$6:B$1000,CRFRPT!B{0})=1,TRUE,\"Row {0}: ReportSerialNum \"&CRFRPT!B{0}&\" repeated\"))" },
                new[] { "K2", "Branch report", "CRFBRC", "ReportSerialNum of CRFBRC not in CRFRPT", "IF(CRFBRC!B{0}=\"\",\"\",IF(COUNTIF(CRFRPT!B$6:B$1000,CRFBRC!B{0})>0,TRUE,\"Row {0}: ReportSerialNum \"&CRFBRC!B{0}&\" not in CRFRPT\"))" },
                new[] { "K3", "Note report", "CRFTRN", "ReportSerialNum of CRFTRN not in CRFRPT", "IF(CRFTRN!B{0}=\"\",\"\",IF(COUNTIF(CRFRPT!B$6:B$1000,CRFTRN!B{0})>0,TRUE,\"Row {0}: ReportSerialNum \"&CRFTRN!B{0}&\" not in CRFRPT\"))" }
            };
            KeySheet(book, rules);
            // The change is applied after the key formulas exist, so the formulas see the changed
            // cells when the save evaluates them.
            if (change != null)
                change(book);
            Save(book, path);
        }
    }
}
