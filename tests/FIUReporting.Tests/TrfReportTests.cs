/*
 * Builds a small TRF workbook in code, optionally edits single cells, runs report 1005 on it and
 * checks what lands in the returned folder. Each test passes an edit to Run, which builds the book
 * with TrfWorkbook, applies the edit before saving and hands the file to Generate together with
 * the shared progress list. A clean book must yield only the XML, a broken key must yield a
 * key-error page and no XML, and bad values must yield schema or data-quality pages that name the
 * sheet, column and row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;
using static FIUReporting.Tests.TestSupport;

namespace FIUReporting.Tests
{
    /// <summary>
    /// Report EFT (1005) on small TRF workbooks: clean, key, schema and data-quality outcomes.
    /// </summary>
    public class TrfReportTests
    {
        /// <summary>
        /// Every output name starts with this stem; error pages add suffixes such as
        /// _Key_Errors.html, _Schema_Errors.html and _DQR_Errors.html.
        /// </summary>
        private const string XmlName = "EFT_TRF_FIU123_01";

        public TrfReportTests()
        {
            // xUnit builds a new instance for every test, so this setup runs before each one.
            AnswerMessageBoxes();
            TakeMessages();
        }

        [Fact]
        public void CleanWorkbookGivesTheXmlWithPhoneElements()
        {
            string dir = Run(null);
            Assert.Equal(new[] { XmlName + ".xml" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            string xml = File.ReadAllText(Path.Combine(dir, XmlName + ".xml"));
            // Splitting on the tag gives one more piece than there are matches, so this counts
            // five Phone elements: one Telephone in TRFBRC, two in TRFTRN, one in TRFINP and one
            // in TRFLPE.
            Assert.Equal(5, xml.Split(new[] { "<Phone>" }, StringSplitOptions.None).Length - 1);
            Assert.DoesNotContain("_Phone", xml);
            Assert.Contains("100:DataQuality Validation Succeeded", progress);
        }

        [Fact]
        public void BrokenKeyGivesKeyErrors()
        {
            // Row 7 is the second transaction, since data starts in row 6; serial 9 has no match
            // among TRFRPT's serials, which hold only 1, so rule K3 returns its "not in TRFRPT"
            // message.
            string dir = Run(b => Set(b, "TRFTRN", 7, "B", "9"));
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_Key_Errors.html"));
            Assert.Contains("<td>Transaction</td><td>TRFTRN</td><td>ReportSerialNum+TransactionDate+TransactionRefNum (B,C,E) once only, its report in TRFRPT</td><td>Row 7: ReportSerialNum 9 not in TRFRPT</td>", html);
            // A key failure stops the run before any XML is written.
            Assert.False(File.Exists(Path.Combine(dir, XmlName + ".xml")));
            Assert.Equal("100:Key Validation Failed", progress.Last());
        }

        [Fact]
        public void RefusedValuesAreTracedToSheetColumnAndRow()
        {
            string dir = Run(b =>
            {
                // Row 20 of TRFBAT holds the 19th batch value, 2024-01-10, which is rewritten
                // day-first here.
                Set(b, "TRFBAT", 20, "F", "10-01-2024");
                // The thousands separator makes the amount text something the schema refuses.
                Set(b, "TRFTRN", 7, "D", "5,000");
            });
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_Schema_Errors.html"));
            Assert.Contains("<td>TRFBAT(20)</td><td>BatchDate(F)</td>", html);
            Assert.Contains("<td>TRFTRN(7)</td><td>AmountRupees(D)</td>", html);
            Assert.Equal("100:Schema Validation Failed", progress.Last());
        }

        [Fact]
        public void DataQualityErrorsAreTracedToSheetColumnAndRow()
        {
            string dir = Run(b =>
            {
                // Dates in 2099 pass the schema but break the rule that dates must not be later
                // than the system date.
                Set(b, "TRFTRN", 7, "C", "2099-01-06");
                Set(b, "TRFINP", 6, "D", "2099-02-03");
            });
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_DQR_Errors.html"));
            Assert.Contains("<td>TransactionDate # TransactionDate value should not be greater than system date</td><td>TRFTRN</td><td>TransactionDate(C)</td><td>7</td>", html);
            Assert.Contains("<td>DateOfBirth # Date of Birth value should not be greater than system date</td><td>TRFINP</td><td>DateOfBirth(D)</td><td>6</td>", html);
            // Unlike key and schema failures, data-quality failures still leave the XML in place.
            Assert.True(File.Exists(Path.Combine(dir, XmlName + ".xml")));
            Assert.Equal("100:DataQuality Validation Failed", progress.Last());
        }

        [Fact]
        public void DataQualityErrorsWithBackupsOffAreTracedWithoutBackup()
        {
            string dir = WithSetting("IsErrorBackUpEnabled", "false~ErrorFiles", () => Run(b => Set(b, "TRFTRN", 7, "C", "2099-01-06")));
            Assert.Contains("<td>TRFTRN</td><td>TransactionDate(C)</td><td>7</td>", File.ReadAllText(Path.Combine(dir, XmlName + "_DQR_Errors.html")));
            // With the setting switched off, no ErrorFiles folder is made beside the error page.
            Assert.False(Directory.Exists(Path.Combine(dir, "ErrorFiles")));
        }

        /// <summary>
        /// Generate adds entries to this list; the tests then check entries such as "100:Key
        /// Validation Failed", mostly the last one.
        /// </summary>
        private List<string> progress = new List<string>();

        /// <summary>
        /// Builds the workbook (changed by change) and runs report 1005 on it into a new folder.
        /// </summary>
        private string Run(Action<IWorkbook> change)
        {
            // Each run gets its own new folder, so files from earlier tests never show up here.
            string book = Path.Combine(NewFolder(), "TRF.xlsm");
            TrfWorkbook(book, change);
            // Returns the folder the tests search for the XML and the HTML error pages.
            return Generate("1005", book, progress);
        }

        /// <summary>
        /// A TRF workbook: TRFBAT (fields in B2:B26, values in F), TRFRPT, TRFBRC, TRFTRN, TRFINP,
        /// TRFPIN (never read) and TRFLPE (column names in row 5, data from row 6: one report, one
        /// branch, two transactions, one individual, one legal person) and KEY0 (five key rules),
        /// every value as text, saved with the formula results evaluated.
        /// </summary>
        internal static void TrfWorkbook(string path, Action<IWorkbook> change)
        {
            // Twenty-five values fill column F for fields in rows 2 to 26; empty strings leave
            // those fields blank.
            string[] values = { "EFT", "1.0", "Sample Bank", "BAPUB", "REG001", "FIU123", "P Officer", "Manager", "1 Main Road", "Mumbai", "MH", "400001", "IN", "0221234567", "", "", "po@example.com", "B1", "2024-01-10", "01", "2024", "P", "N", "", "" };
            IWorkbook book = new XSSFWorkbook(XSSFWorkbookType.XLSM);
            BatchSheet(book, "TRFBAT", values);
            Sheet(book, "TRFRPT", new[] { "SrNo", "ReportSerialNum", "MainPersonName" },
                new[] { "1", "1", "Asha Rao" });
            Sheet(book, "TRFBRC", new[] { "SrNo", "ReportSerialNum", "InstitutionName", "InstitutionRefNum", "Address", "City", "PinCode", "Telephone" },
                new[] { "1", "1", "Fort Branch", "BR01", "2 Fort Road", "Mumbai", "400002", "0227654321" });
            Sheet(book, "TRFTRN", new[] { "SrNo", "ReportSerialNum", "TransactionDate", "AmountRupees", "TransactionRefNum", "CustomerName", "Telephone" },
                new[] { "1", "1", "2024-01-05", "5000", "T001", "Asha Rao", "9800000001" }, new[] { "2", "1", "2024-01-06", "700", "T002", "Ravi Iyer", "9800000002" });
            Sheet(book, "TRFINP", new[] { "SrNo", "ReportSerialNum", "PersonName", "DateOfBirth", "Address", "City", "Telephone" },
                new[] { "1", "1", "Asha Rao", "1980-02-03", "3 Hill Road", "Pune", "9800000001" });
            Sheet(book, "TRFPIN", new[] { "SrNo" });
            Sheet(book, "TRFLPE", new[] { "SrNo", "ReportSerialNum", "PersonName", "DateOfIncorporation", "Address", "City", "Telephone" },
                new[] { "1", "1", "Rao Traders", "2001-04-05", "4 Market Lane", "Pune", "0201112223" });
            // Each rule holds an id, a name, its sheet, a description and a formula in which {0}
            // stands for the row. The formula gives "" when the key cell is empty, TRUE when the
            // key is unique and its serial exists in TRFRPT, and otherwise a message; ranges
            // $6:$1000 cover the data rows.
            string[][] rules =
            {
                new[] { "K1", "ReportSerialNum", "TRFRPT", "ReportSerialNum (B) once only", "IF(TRFRPT!B{0}=\"\",\"\",IF(COUNTIF(TRFRPT!B$6:B$1000,TRFRPT!B{0})=1,TRUE,\"Row {0}: ReportSerialNum \"&TRFRPT!B{0}&\" repeated\"))" },
                new[] { "K2", "InstitutionRefNum", "TRFBRC", "InstitutionRefNum (D) once only, its report in TRFRPT", "IF(TRFBRC!D{0}=\"\",\"\",IF(COUNTIF(TRFRPT!B$6:B$1000,TRFBRC!B{0})=0,\"Row {0}: ReportSerialNum \"&TRFBRC!B{0}&\" not in TRFRPT\",IF(COUNTIF(TRFBRC!D$6:D$1000,TRFBRC!D{0})=1,TRUE,\"Row {0}: InstitutionRefNum \"&TRFBRC!D{0}&\" repeated\")))" },
                new[] { "K3", "Transaction", "TRFTRN", "ReportSerialNum+TransactionDate+TransactionRefNum (B,C,E) once only, its report in TRFRPT", "IF(TRFTRN!E{0}=\"\",\"\",IF(COUNTIF(TRFRPT!B$6:B$1000,TRFTRN!B{0})=0,\"Row {0}: ReportSerialNum \"&TRFTRN!B{0}&\" not in TRFRPT\",IF(COUNTIFS(TRFTRN!B$6:B$1000,TRFTRN!B{0},TRFTRN!C$6:C$1000,TRFTRN!C{0},TRFTRN!E$6:E$1000,TRFTRN!E{0})=1,TRUE,\"Row {0}: transaction \"&TRFTRN!E{0}&\" repeated\")))" },
                new[] { "K4", "PersonName", "TRFINP", "PersonName (C) once only, its report in TRFRPT", "IF(TRFINP!C{0}=\"\",\"\",IF(COUNTIF(TRFRPT!B$6:B$1000,TRFINP!B{0})=0,\"Row {0}: ReportSerialNum \"&TRFINP!B{0}&\" not in TRFRPT\",IF(COUNTIF(TRFINP!C$6:C$1000,TRFINP!C{0})=1,TRUE,\"Row {0}: PersonName \"&TRFINP!C{0}&\" repeated\")))" },
                new[] { "K5", "PersonName", "TRFLPE", "PersonName (C) once only, its report in TRFRPT", "IF(TRFLPE!C{0}=\"\",\"\",IF(COUNTIF(TRFRPT!B$6:B$1000,TRFLPE!B{0})=0,\"Row {0}: ReportSerialNum \"&TRFLPE!B{0}&\" not in TRFRPT\",IF(COUNTIF(TRFLPE!C$6:C$1000,TRFLPE!C{0})=1,TRUE,\"Row {0}: PersonName \"&TRFLPE!C{0}&\" repeated\")))" }
            };
            KeySheet(book, rules);
            // The edit runs after the key sheet is built and before saving, so the saved formula
            // results already reflect the changed cells.
            if (change != null)
                change(book);
            Save(book, path);
        }
    }
}
