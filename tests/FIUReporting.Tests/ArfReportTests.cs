/*
 * Builds a workbook from the account-based template, lets each test change a few cells, runs
 * report 1002 on it, and checks the output folder, the HTML error pages and the last progress
 * entry. Every test builds the workbook with ArfWorkbook, which fills the batch sheet and a fixed
 * set of rows, applies the test's change and saves. xUnit creates a new instance for each test, so
 * the constructor and the progress list start fresh every time. Progress entries take the form
 * "percent:text", so a finished run ends with an entry starting "100:".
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
    /// Report STR (1002) on small workbooks made from the account-based template: clean (with
    /// batch files), key, schema and data-quality outcomes.
    /// </summary>
    public class ArfReportTests
    {
        /// <summary>
        /// Base name of every output file. Its parts match the STR, FIU123 and 03 batch values that
        /// FillBatch writes, so keep the name and those values in step.
        /// </summary>
        private const string XmlName = "STR_ARF_FIU123_03";

        public ArfReportTests()
        {
            AnswerMessageBoxes();
            // The returned messages are thrown away so that boxes left over from an earlier test
            // cannot appear in this test's exact message list.
            TakeMessages();
        }

        [Fact]
        public void CleanWorkbookGivesTheXmlAndItsBatchFiles()
        {
            // Output goes to a folder apart from the workbook's own folder, so listing it shows
            // only generated files.
            string dir = NewFolder();
            string book = Path.Combine(NewFolder(), "ARF.xlsm");
            // Report 1's row already holds AI01. AI02 adds a second indicator, which the count of
            // two AlertIndicator elements below depends on.
            ArfWorkbook(book, b => Set(b, "ARFRPT", 6, "G", "AI02"));
            // With "2" as the last argument, the three reports come out as the full XML plus _1,
            // which holds two reports, and _2, which holds the rest.
            string log = GenerateThroughForm(1002, book, dir, "2");
            // The names are sorted because the order that Directory.GetFiles returns is not fixed.
            Assert.Equal(new[] { XmlName + ".xml", XmlName + "_1.xml", XmlName + "_2.xml" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            string xml = File.ReadAllText(Path.Combine(dir, XmlName + ".xml"));
            // The counts follow the rows ArfWorkbook writes: three ARFRPT rows, four ARFTRN rows,
            // and the two alert indicators of report 1.
            Assert.Equal(3, Count(xml, "<Report>"));
            Assert.Equal(4, Count(xml, "<Transaction>"));
            Assert.Equal(2, Count(xml, "<AlertIndicator>"));
            Assert.Contains("<LegalPerson>", xml);
            Assert.Equal(2, Count(File.ReadAllText(Path.Combine(dir, XmlName + "_1.xml")), "<Report>"));
            // The batch number is the batch value B1 with the part number appended.
            Assert.Contains("<BatchNumber>B1_2</BatchNumber>", File.ReadAllText(Path.Combine(dir, XmlName + "_2.xml")));
            Assert.Contains("DataQuality Validation Succeeded", log);
            // This must be the only message box raised; any other box makes the list differ.
            Assert.Equal(new[] { "{0} Hash File Created Successfully" }, TakeMessages());
        }

        [Fact]
        public void BrokenKeyGivesKeyErrors()
        {
            // Transaction 2 now names ACC9, but ARFACC only holds ACC1 to ACC3, so the account key
            // rule fails for row 7.
            string dir = Run(b => Set(b, "ARFTRN", 7, "D", "ACC9"));
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_Key_Errors.html"));
            // The quotes in the message are HTML-encoded as &#39;.
            Assert.Contains("<td>Account of the transaction exists</td><td>ARFTRN</td><td>ReportSerialNum and AccountNumber (columns B, D) must be an account of ARFACC</td><td>Row 7: account &#39;ACC9&#39; of report &#39;1&#39; is not in ARFACC</td>", html);
            // A key failure stops the run before any XML is written, and the input is still copied
            // once into ErrorFiles.
            Assert.False(File.Exists(Path.Combine(dir, XmlName + ".xml")));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "ErrorFiles")));
            Assert.Equal("100:Key Validation Failed", progress.Last());
        }

        [Fact]
        public void RefusedValuesAreTracedToSheetColumnAndRow()
        {
            string dir = Run(b =>
            {
                // Every reference to ACC2 (its account row, its transaction and its legal person)
                // changes together. The keys between sheets still agree, so only the schema check
                // rejects the '#'.
                Set(b, "ARFACC", 7, "D", "AC#2");
                Set(b, "ARFTRN", 8, "D", "AC#2");
                Set(b, "ARFLPE", 6, "D", "AC#2");
                // A full state name replaces the short code MH that the schema accepts.
                Set(b, "ARFINP", 6, "J", "Maharashtra");
            });
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_Schema_Errors.html"));
            Assert.Contains("<td>ARFACC(7)</td><td>AccountNumber(D)</td>", html);
            Assert.Contains("<td>ARFINP(6)</td><td>StateCode(J)</td>", html);
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "ErrorFiles")));
            Assert.Equal("100:Schema Validation Failed", progress.Last());
        }

        [Fact]
        public void RefusedValuesWithBackupsOffAreTracedWithoutBackup()
        {
            // The setting's value puts the flag before the '~' and the folder name after it.
            // Setting the flag to false still produces the error page but no ErrorFiles folder.
            string dir = WithSetting("IsErrorBackUpEnabled", "false~ErrorFiles", () => Run(b => Set(b, "ARFINP", 6, "J", "Maharashtra")));
            Assert.Contains("<td>ARFINP(6)</td><td>StateCode(J)</td>", File.ReadAllText(Path.Combine(dir, XmlName + "_Schema_Errors.html")));
            Assert.False(Directory.Exists(Path.Combine(dir, "ErrorFiles")));
        }

        [Fact]
        public void DataQualityErrorsAreTracedToSheetColumnAndRow()
        {
            string dir = Run(b =>
            {
                // Dates in 2099 are later than the run date, so the "not later than today" rules
                // fire for transaction T3 and account ACC1.
                Set(b, "ARFTRN", 8, "E", "2099-03-03");
                Set(b, "ARFACC", 6, "I", "2099-01-01");
            });
            string html = File.ReadAllText(Path.Combine(dir, XmlName + "_DQR_Errors.html"));
            Assert.Contains("<td>TransactionID T3 # TransactionDate should not be later than today</td><td>ARFTRN</td><td>TransactionDate(E)</td><td>8</td>", html);
            Assert.Contains("<td>AccountNumber ACC1 # DateOfAccountOpening should not be later than today</td><td>ARFACC</td><td>DateOfAccountOpening(I)</td><td>6</td>", html);
            // Unlike key and schema failures, a data-quality failure still leaves the XML in
            // place.
            Assert.True(File.Exists(Path.Combine(dir, XmlName + ".xml")));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "ErrorFiles")));
            Assert.Equal("100:DataQuality Validation Failed", progress.Last());
        }

        /// <summary>
        /// Collects the progress entries of the run that Run starts.
        /// </summary>
        private List<string> progress = new List<string>();

        /// <summary>
        /// Builds the workbook (changed by change) and runs report 1002 on it into a new folder.
        /// </summary>
        private string Run(Action<IWorkbook> change)
        {
            // Each run gets its own workbook folder, and Generate returns the output folder that
            // the assertions then read.
            string book = Path.Combine(NewFolder(), "ARF.xlsm");
            ArfWorkbook(book, change);
            return Generate("1002", book, progress);
        }

        private static int Count(string text, string part)
        {
            // Splitting on the part gives one more piece than there are non-overlapping
            // occurrences. For example, "<a>x<a>" split on "<a>" gives ["", "x", ""], so the count
            // is 2; text without the part gives 0.
            return text.Split(new[] { part }, StringSplitOptions.None).Length - 1;
        }

        /// <summary>
        /// The template Data\AccountBased Excel.xlsm with the batch values and, from row 6, three
        /// reports, two branches, three accounts, four transactions, two individuals and one legal
        /// person, every value as text, saved with the KEY0 results evaluated.
        /// </summary>
        internal static void ArfWorkbook(string path, Action<IWorkbook> change)
        {
            IWorkbook book;
            // The template is only read. The workbook is saved to path, so the file under Data is
            // left unchanged.
            using (FileStream fs = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "AccountBased Excel.xlsm")))
                book = new XSSFWorkbook(fs);
            FillBatch(book);
            // Three reports with serials 1 to 3. Accounts, transactions and persons refer back to
            // them by serial.
            Row(book, "ARFRPT", 6, "1", "1", "0", "Asha Rao", "XX", "AI01", "", "", "X", "X", "X", "X", "X", "NA", "", "X", "", "XX", "X", "N");
            Row(book, "ARFRPT", 7, "2", "2", "0", "Rao Traders", "XX", "", "", "", "X", "X", "X", "X", "X", "NA", "", "X", "", "XX", "X", "N");
            Row(book, "ARFRPT", 8, "3", "3", "0", "Ravi Iyer", "XX", "", "", "", "X", "X", "X", "X", "X", "NA", "", "X", "", "XX", "X", "N");
            Row(book, "ARFBRC", 6, "1", "M", "BR1", "Fort Branch", "2 Fort Road", "Mumbai", "MH", "400002", "IN");
            Row(book, "ARFBRC", 7, "2", "M", "BR2", "", "5 Market Road", "", "MH", "", "IN", "0227654321");
            // Each account ties a report serial to a branch. ACC1 and ACC3 sit at BR1, and ACC2
            // sits at BR2.
            Row(book, "ARFACC", 6, "1", "1", "BR1", "ACC1", "SB", "Asha Rao", "I", "A", "2020-01-01", "T1", "1000");
            Row(book, "ARFACC", 7, "2", "2", "BR2", "ACC2", "CA", "Rao Traders", "L", "A", "", "T2", "", "", "", "", "N");
            Row(book, "ARFACC", 8, "3", "3", "BR1", "ACC3", "SB", "Ravi Iyer", "I", "A", "", "T1", "", "", "", "", "N");
            // Row 6 stops at its eleventh value, so the N that rows 7 and 8 carry in their last
            // column is set here on its own.
            Set(book, "ARFACC", 6, "O", "N");
            Row(book, "ARFTRN", 6, "1", "1", "BR1", "ACC1", "2024-03-01", "T1", "C", "C", "100.50", "INR");
            // T2 is the only transaction with the extra instrument values. ACC1 carries two of the
            // four transactions.
            Row(book, "ARFTRN", 7, "2", "1", "BR1", "ACC1", "2024-03-02", "T2", "C", "D", "50", "INR", "MF", "ISIN01", "B", "10");
            Row(book, "ARFTRN", 8, "3", "2", "BR2", "ACC2", "2024-03-03", "T3", "C", "C", "70", "INR");
            Row(book, "ARFTRN", 9, "4", "3", "BR1", "ACC3", "2024-03-04", "T4", "C", "C", "80", "INR");
            Row(book, "ARFINP", 6, "1", "1", "BR1", "ACC1", "Asha Rao", "C01", "A", "3 Hill Road", "Pune", "MH", "411001", "IN", "4 Lake Road", "", "MH", "", "IN");
            // These columns lie past the values given to Row, so they are set cell by cell.
            Set(book, "ARFINP", 6, "X", "F"); Set(book, "ARFINP", 6, "Y", "1980-02-03"); Set(book, "ARFINP", 6, "Z", "A"); Set(book, "ARFINP", 6, "AD", "IN");
            Row(book, "ARFINP", 7, "2", "3", "BR1", "ACC3", "Ravi Iyer", "", "A", "6 Beach Road", "", "MH", "", "IN");
            Set(book, "ARFINP", 7, "X", "M"); Set(book, "ARFINP", 7, "Z", "B"); Set(book, "ARFINP", 7, "AD", "IN");
            Row(book, "ARFLPE", 6, "1", "2", "BR2", "ACC2", "Rao Traders", "", "A", "4 Market Lane", "", "MH", "", "IN");
            Set(book, "ARFLPE", 6, "X", "Company"); Set(book, "ARFLPE", 6, "AB", "IN");
            // The change runs after every default row is written, so a test can overwrite any of
            // them.
            if (change != null)
                change(book);
            Save(book, path);
        }

        /// <summary>
        /// Fills the batch values (ARFBAT column F, rows 2 to 26).
        /// </summary>
        internal static void FillBatch(IWorkbook book)
        {
            // The 25 values fill rows 2 to 26 in order. Index 5 is the FIU value, index 17 is
            // batch number B1, and index 19 is the 03 used in the file name.
            string[] values = { "STR", "1.0", "Sample Bank", "BAPUB", "REG001", "FIU123", "P Officer", "Manager", "1 Main Road", "Mumbai", "MH", "400001", "IN", "0221234567", "", "", "po@example.com", "B1", "2024-04-10", "03", "2024", "P", "N", "", "" };
            for (int i = 0; i < values.Length; i++)
                Set(book, "ARFBAT", i + 2, "F", values[i]);
        }
    }
}
