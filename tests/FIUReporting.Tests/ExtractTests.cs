/*
 * Writes six fixed-width ARF*.TXT extracts into an input folder and drives the extract panel of
 * FrmCreateXml through reflection. It clicks Extract to Excel and pumps messages until the panel's
 * BackgroundWorker stops. The first test checks the cells of the workbook it produces, the
 * missing-mandatory-fields list and the message boxes. It then fills the batch values and the
 * missing field and runs report 1002 on that workbook. The second test adds a seventh text file
 * and expects nothing to be written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace FIUReporting.Tests
{
    /// <summary>
    /// The extract panel: fixed-width ARF*.TXT extracts into the account-based template.
    /// </summary>
    public class ExtractTests
    {
        public ExtractTests()
        {
            // Message boxes are answered automatically and earlier messages are drained.
            TestSupport.AnswerMessageBoxes();
            TestSupport.TakeMessages();
        }

        [Fact]
        public void ExtractsFillTheTemplateListMissingFieldsAndFeedTheReport()
        {
            string input = TestSupport.NewFolder(), output = TestSupport.NewFolder();
            WriteExtracts(input);
            // True means the panel is expected to hand the new workbook to the report panel's
            // source path.
            string source = Extract(input, output, true);

            string workbook = Directory.GetFiles(output, "AccountBased Excel_Extracted_*.xlsm").Single();
            // Backslashes in the handed-over path are turned into forward slashes so that both
            // paths compare as the same spelling.
            Assert.Equal(workbook, source.Replace('\\', '/'));
            IWorkbook book;
            using (FileStream fs = File.OpenRead(workbook))
                book = new XSSFWorkbook(fs);
            Assert.Equal("Asha Rao", Cell(book, "ARFRPT", "D6"));
            Assert.Equal("2", Cell(book, "ARFRPT", "B7"));
            // The expected value keeps three trailing spaces, so the extracted cell is not
            // trimmed.
            Assert.Equal("2 Fort Road   ", Cell(book, "ARFBRC", "E6"));
            Assert.Equal("ACC2", Cell(book, "ARFACC", "D7"));
            // ACC2's record leaves AccountType blank, so E7 stays empty and appears in the
            // missing-fields list.
            Assert.Equal("", Cell(book, "ARFACC", "E7"));
            // The padded amount "00000000000000100.50" arrives as "100.50", with its leading zeros
            // dropped.
            Assert.Equal("100.50", Cell(book, "ARFTRN", "I6"));
            Assert.Equal("T2", Cell(book, "ARFTRN", "F7"));
            // BR1's e-mail held "N/A" in the extract, and the cell comes out empty. S6 below shows
            // the same for Asha Rao's field at 753.
            Assert.Equal("", Cell(book, "ARFBRC", "M6"));
            Assert.Equal("3 Hill Road   ", Cell(book, "ARFINP", "H6"));
            Assert.Equal("", Cell(book, "ARFINP", "S6"));
            Assert.Equal("IN", Cell(book, "ARFINP", "AD7"));
            Assert.Equal("Company", Cell(book, "ARFLPE", "X7"));
            string missing = File.ReadAllText(Directory.GetFiles(output, "MissingFields_Mandatory_*.txt").Single());
            // The exact layout is two blank lines, the sheet name, the field indented four spaces,
            // and the cell indented seven. E7 is the only gap.
            Assert.Equal("\r\n\r\nARFACC\r\n    AccountType\r\n       E7", missing);
            // The order matters: first the success prompt, then the missing-fields warning.
            Assert.Equal(new[] { "Excel Generated Successfully.Click Yes to continue to Report Generation", "Some mandatory fields are missing" }, TestSupport.TakeMessages());

            // The extracted workbook, with its batch values and the missing field filled in, is the report's source.
            ArfReportTests.FillBatch(book);
            // CA fills the one missing mandatory field, so the report sees no missing value.
            TestSupport.Set(book, "ARFACC", 7, "E", "CA");
            TestSupport.Save(book, workbook);
            List<string> progress = new List<string>();
            string dir = TestSupport.Generate("1002", workbook, progress);
            // The two extracted reports give two Report elements.
            Assert.Equal(2, File.ReadAllText(Path.Combine(dir, "STR_ARF_FIU123_03.xml")).Split(new[] { "<Report>" }, StringSplitOptions.None).Length - 1);
            Assert.Equal("100:DataQuality Validation Succeeded", progress.Last());
        }

        [Fact]
        public void MoreThanSixExtractsStop()
        {
            string input = TestSupport.NewFolder(), output = TestSupport.NewFolder();
            WriteExtracts(input);
            // An empty seventh .TXT file is enough to exceed the limit of six.
            File.WriteAllText(Path.Combine(input, "OTHER.TXT"), "");
            Extract(input, output, false);

            // Extraction stops before any workbook or list is written.
            Assert.Empty(Directory.GetFiles(output));
            Assert.Equal(new[] { "Number Of Text Files Exceeds the actual number of Text Files" }, TestSupport.TakeMessages());
        }

        /// <summary>
        /// Picks the folders on the extract panel, clicks Extract to Excel and waits for the worker.
        /// Returns the report panel's source path, once handed over when handOff is expected.
        /// </summary>
        private static string Extract(string input, string output, bool handOff)
        {
            using (FrmCreateXml frm = new FrmCreateXml())
            {
                // The form is shown so that its controls and worker exist before they are driven.
                frm.Show();
                ((TextBox)TestSupport.Field(frm, "TxtClientExcel")).Text = input;
                ((TextBox)TestSupport.Field(frm, "TxtOutputExcelPath")).Text = output;
                BackgroundWorker worker = (BackgroundWorker)TestSupport.Field(frm, "ExtractBg");
                // The click starts the worker, and PumpUntil keeps processing messages until it
                // stops or the limit passes.
                TestSupport.Call(frm, "button1_Click", null, EventArgs.Empty);
                Assert.True(TestSupport.PumpUntil(() => !worker.IsBusy, 120));
                TextBox source = (TextBox)TestSupport.Field(frm, "TxtSourcePath");
                // When handOff is false the condition already holds, so this returns at once and
                // the source text is read as it stands.
                TestSupport.PumpUntil(() => !handOff || source.Text != "", 10);
                return source.Text;
            }
        }

        /// <summary>
        /// Six extracts of two records each (report 1: account ACC1 at branch BR1; report 2: ACC2
        /// at BR2, whose AccountType is left blank). BR1's e-mail and Asha Rao's field at 753 hold
        /// the not-applicable marker "N/A".
        /// </summary>
        private static void WriteExtracts(string dir)
        {
            // Every record is padded to its file's line length, with each value at the offset
            // shown. These offsets are the ones the workbook cells above are read back from.
            Write(dir, "ARFRPT.TXT",
                Fixed(102, 0, "000001", 6, "00000001", 22, "Asha Rao"),
                Fixed(102, 0, "000002", 6, "00000002", 22, "Rao Traders"));
            Write(dir, "ARFBRC.TXT",
                Fixed(536, 0, "000001", 6, "M", 7, "BR1", 27, "2 Fort Road", 332, "Fort Branch", 382, "MH", 384, "400002", 394, "IN", 486, "N/A"),
                Fixed(536, 0, "000002", 6, "M", 7, "BR2", 27, "5 Market Road", 382, "MH", 394, "IN", 396, "0227654321"));
            Write(dir, "ARFACC.TXT",
                Fixed(231, 0, "000001", 6, "00000001", 14, "BR1", 34, "ACC1", 54, "SB", 56, "Asha Rao", 136, "I", 137, "A", 138, "2020-01-01", 148, "T1", 230, "N"),
                Fixed(231, 0, "000002", 6, "00000002", 14, "BR2", 34, "ACC2", 56, "Rao Traders", 136, "L", 137, "A", 148, "T2", 230, "N"));
            Write(dir, "ARFTRN.TXT",
                Fixed(164, 0, "000001", 6, "00000001", 14, "BR1", 34, "ACC1", 54, "2024-03-01", 64, "T1", 84, "C", 85, "C", 86, "00000000000000100.50", 106, "INR"),
                Fixed(164, 0, "000002", 6, "00000002", 14, "BR2", 34, "ACC2", 54, "2024-03-02", 64, "T2", 84, "C", 85, "D", 86, "70", 106, "INR"));
            Write(dir, "ARFINP.TXT",
                Fixed(1187, 0, "000001", 6, "00000001", 14, "BR1", 34, "ACC1", 54, "Asha Rao", 144, "A", 145, "3 Hill Road", 370, "Pune", 420, "MH", 432, "IN", 903, "F", 904, "1980-02-03", 914, "A", 753, "N/A", 783, "X", 975, "IN"),
                Fixed(1187, 0, "000002", 6, "00000002", 14, "BR2", 34, "ACC2", 54, "Ravi Iyer", 144, "Z", 145, "6 Beach Road", 420, "MH", 432, "IN", 903, "M", 914, "B", 975, "IN"));
            Write(dir, "ARFLPE.TXT",
                Fixed(1006, 0, "000001", 6, "00000001", 14, "BR1", 34, "ACC1", 54, "Asha Stores", 144, "A", 145, "4 Market Lane", 420, "MH", 432, "IN", 903, "Company", 954, "IN"),
                Fixed(1006, 0, "000002", 6, "00000002", 14, "BR2", 34, "ACC2", 54, "Rao Traders", 144, "A", 145, "7 Mill Road", 420, "MH", 432, "IN", 903, "Company", 954, "IN"));
        }

        private static void Write(string dir, string name, params string[] lines)
        {
            // WriteAllLines ends every line with a newline, including the last.
            File.WriteAllLines(Path.Combine(dir, name), lines);
        }

        /// <summary>
        /// A line of the given length with each value at its 0-based position (pairs position, value).
        /// </summary>
        private static string Fixed(int length, params object[] fields)
        {
            // Values are copied over a line of spaces. Arguments come in pairs of an int offset
            // and a string; a value that runs past length makes CopyTo throw. For example,
            // Fixed(8, 0, "AB", 5, "C") gives "AB   C  ".
            char[] line = new string(' ', length).ToCharArray();
            for (int i = 0; i < fields.Length; i += 2)
                ((string)fields[i + 1]).CopyTo(0, line, (int)fields[i], ((string)fields[i + 1]).Length);
            return new string(line);
        }

        private static string Cell(IWorkbook book, string sheet, string address)
        {
            // CellReference turns an address such as "D6" into the zero-based row 5 and column 3.
            NPOI.SS.Util.CellReference at = new NPOI.SS.Util.CellReference(address);
            ICell cell = book.GetSheet(sheet).GetRow(at.Row)?.GetCell(at.Col);
            // A missing row or cell reads as "", the same as an empty value.
            return cell == null ? "" : cell.ToString();
        }
    }
}
