/*
 * Checks a generated XML file against an XSD, collects each validation event with its line and
 * position, and writes them as an HTML table beside the XML. When there are errors, write()
 * reopens that HTML in Excel and finds the XML element that starts on each error's line. It then
 * replaces the row's line data with the client workbook sheet, the field with its mapped column,
 * and the sheet row that holds the record. ErrorFileGen rebuilds the HTML from those rows without
 * duplicates. ValidateXml must run first, because it fills the static error list and path fields
 * that every later step reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Configuration;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data;
using FIUReporting.Resources;
using System.Runtime.InteropServices;
using System.Diagnostics;
namespace FIUReporting.Classes
{
    /// <summary>
    /// Validation state lives in static fields, so every instance shares one error list and one
    /// result. A second validation started before the first ends would clear and refill the same
    /// list, so runs must go one at a time for each report to hold only its own errors.
    /// </summary>
    class ClsValidateXml
    {
        /// <summary>
        /// Prefix of the timestamped backup copy of the error report. ValidateXml sets it from its
        /// outcpy argument, and the resolvers' finally blocks rebuild the same backup name from it.
        /// </summary>
        public string shortname = "";
        /// <summary>
        /// Path of the client workbook. The resolvers copy it and read record rows only from that
        /// copy, so the client's own file is never opened in Excel.
        /// </summary>
        string ClientExcels = "";
        /// <summary>
        /// ExcelKiller passes the main window handle of an Excel instance and gets back the id of
        /// the process that owns that window, which it then uses to pick the process to kill.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);
        /// <summary>
        /// Report type id set by ValidateXml. The value "1001" makes write() trace errors against
        /// the CRF sheets, and any other value against the ARF sheets.
        /// </summary>
        string ReportId = "";
        /// <summary>
        /// Set by write() just before the optional backup, in the form dd-MM-yyyy HH.mm.ss. The
        /// resolvers' finally blocks read it again to find and replace that same backup file.
        /// </summary>
        string timestamp =
   "";

        /// <summary>
        /// Set to true at the start of each validation and set to false by any validation event,
        /// warnings included. The result is therefore true only when the reader reported nothing at
        /// all.
        /// </summary>
        static bool isValid = true;
        /// <summary>
        /// Folder that holds the XML. The error HTML, the temporary Excel copies, the companion
        /// folders and the backup folder are all built under it by joining with a backslash.
        /// </summary>
        static string OutFilePath = "";
        static string XmlFileName = "";
        /// <summary>
        /// Filled by the validation handler during ValidateXml's read loop and read by write() to
        /// build the first report. It is cleared at the start of each validation.
        /// </summary>
        static List<ClsError> ErrorList = new List<ClsError>();

        /// <summary>
        /// Validates OutPath\XmlFile against the XSD at XsdPath for namespace NameSpace, reports
        /// progress on BGWorker, and returns false if any validation event was raised. Errors go
        /// into ErrorList instead of being thrown. When there are any, write() produces the error
        /// HTML and traces each entry back to the client workbook at InputFilePath. Rpt picks the
        /// tracing layout and outcpy names the backup copy. BGWorker must allow progress reports,
        /// or ReportProgress throws.
        /// </summary>
        public bool ValidateXml(string OutPath, string XmlFile, string XsdPath, string NameSpace, BackgroundWorker BGWorker, string outcpy, string InputFilePath, string Rpt)
        {

            // These fields are set before reading because the handler, write() and both resolvers
            // take their paths, names and report id from fields, not from parameters.
            ReportId = Rpt;

            isValid = true;
            // The list is static and would otherwise still hold the previous validation's entries,
            // which would then show up again in this report.
            if (ErrorList.Count > 0)
            {
                ErrorList.Clear();
            }
            ClientExcels = InputFilePath;
            OutFilePath = OutPath;
            XmlFileName = XmlFile;
            shortname = outcpy;

            // Loading the XSD into the set reads and parses it here, so an unreadable or malformed
            // schema throws before the XML file is opened.
            XmlSchemaSet schemaset = new XmlSchemaSet();        // Finally validating with xmlschemaset ..
            schemaset.Add(NameSpace, XsdPath);
            XmlSchema schema = null;
            // The loop keeps the last schema the set enumerates. With the single XSD added above,
            // that is the schema just loaded.
            foreach (XmlSchema whichschema in schemaset.Schemas())
            {
                schema = whichschema;
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(schema);
            // With a handler attached, the reader passes each error to it and reading carries on.
            // Without a handler, the first schema error would throw and end validation before the
            // rest could be collected.
            settings.ValidationEventHandler += new ValidationEventHandler(settings_ValidationEventHandler);
            settings.ValidationType = ValidationType.Schema;
            // The using block disposes the reader, which releases the XML file before write() and
            // the resolvers load it again.
            using (XmlReader xsdvalidator = XmlReader.Create(OutPath + "\\" + XmlFile, settings))
            {
                // Reading every node to the end is what drives validation. Events fire during the
                // Read calls, so the loop body stays empty.
                while (xsdvalidator.Read()) { }
            }

            // A report from an earlier run is removed first, so a file that is now valid leaves no
            // stale report behind. For folder out and file batch.xml, the report is
            // out\batch_Schema_Errors.html.
            if (File.Exists(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html") == true)
            {
                File.Delete(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html");
            }

            // write() runs only when entries exist. It also starts the Excel tracing, so a valid
            // file never starts Excel.
            if (ErrorList.Count > 0)
            {
                write();
            }
            // Success reports 80 percent with the success text, and failure reports 100 percent
            // with the failure text. A run with only warnings also takes the failure branch,
            // because the handler clears isValid for warnings too.
            if (isValid == true)
            {
                BGWorker.ReportProgress(80, ResFrmCreateXml.SchemaValSuccessStatus);

            }
            else if (isValid == false)
            {
                BGWorker.ReportProgress(100, ResFrmCreateXml.SchemaValFailStatus);
            }
            return isValid;
        }

        /// <summary>
        /// Runs once for each validation event while ValidateXml's reader reads. It marks the run
        /// invalid and stores the severity, a shortened message, and the position. The position is
        /// read by reflection from the sender's public LineNumber and LinePosition properties, so a
        /// sender without either property makes First throw.
        /// </summary>
        void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            isValid = false;

            IList<PropertyInfo> props = sender.GetType().GetProperties();
            if (e.Message.Contains(" in namespace 'http://www.tempuri.com/test_xsd.xsd'"))
            {
                ErrorList.Add(new ClsError
                {
                    PropPubBoolIsWarning = e.Severity == XmlSeverityType.Warning,
                    PropPubStrDescription = e.Message.Replace(" in namespace 'http://www.tempuri.com/test_xsd.xsd'", ""),
                    PropPubIntLineNumber = int.Parse(props.First(p => p.Name == "LineNumber").GetValue(sender, null).ToString()),
                    PropPubIntLinePosition = int.Parse(props.First(p => p.Name == "LinePosition").GetValue(sender, null).ToString())
                });
            }
            else
            {
                // Besides the namespace prefix, the quoted XSD date and time type names are
                // removed, so a message about a bad date keeps its wording but no longer names the
                // type.
                ErrorList.Add(new ClsError
                {
                    PropPubBoolIsWarning = e.Severity == XmlSeverityType.Warning,
                    PropPubStrDescription = e.Message.Replace("http://www.tempuri.com/test_xsd.xsd:", "").Replace("'http://www.w3.org/2001/XMLSchema:date'", "").Replace("'http://www.w3.org/2001/XMLSchema:time'", ""),
                    PropPubIntLineNumber = int.Parse(props.First(p => p.Name == "LineNumber").GetValue(sender, null).ToString()),
                    PropPubIntLinePosition = int.Parse(props.First(p => p.Name == "LinePosition").GetValue(sender, null).ToString())
                });
            }

        }

        /// <summary>
        /// Writes the first error report, optionally backs it up, then hands it to a resolver that
        /// traces each row back to the client workbook. The column order matters. When Excel opens
        /// the file, the type, description, XML line and XML position land in sheet columns A to D
        /// with the headers on row 1. The resolvers read the XML line from column C starting at row
        /// 2.
        /// </summary>
        public void write()
        {
            StreamWriter sw = new StreamWriter(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html");

            // The empty first header sits over the Warning/Error column, which ErrorDataTable
            // later reads as column A.
            sw.WriteLine("<html><table border=\"1\"><tr><th></th><th>Description</th><th>Line number</th><th>Line position</th></tr>");

            // One row for each list entry, in the order the reader raised them. Duplicates are
            // kept here and are dropped only later, by ErrorFileGen.
            foreach (ClsError Error in ErrorList)
            {
                // Descriptions are HTML-encoded, so values echoed in them stay text.
                sw.WriteLine("<tr><td>" + ((Error.PropPubBoolIsWarning == true) ? "Warning" : "Error") + "</td><td>" + System.Net.WebUtility.HtmlEncode(Error.PropPubStrDescription) + "</td><td>" + Error.PropPubIntLineNumber + "</td><td>" + Error.PropPubIntLinePosition + "</td></tr>");
            }
            sw.WriteLine("</table></html>");
            // The writer is closed before the file is copied and opened in Excel, since its
            // contents may still be buffered until then.
            sw.Close();

            // This stamp names the backup copy. It is kept in a field so the resolvers' finally
            // blocks can find the same file again after tracing.
            timestamp = DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss");

            // The setting has the form flag~folder, for example true~Backup. The part before the
            // tilde must parse as a boolean, or bool.Parse throws. The part after it names a
            // folder under OutFilePath.
            if (bool.Parse((ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
            {
                string targetR = OutFilePath + "\\" + ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1];

                // The folder named in the setting is created here, before the copy below.
                if (!Directory.Exists(targetR))
                    Directory.CreateDirectory(targetR);
                string sourcefile = OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html";

                // The backup name is shortname, then _Schema_Errors_, then the stamp. File.Copy
                // does not overwrite, so a second backup of the same name within the same second
                // would throw.
                File.Copy(sourcefile, OutFilePath + "\\" + ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
            }


            // Report id 1001 uses the CRF sheet layout; every other id uses the ARF layout. Both
            // get the XML path, the report path and the client workbook path.
            if (ReportId == "1001")
            {
                SchemaErrorResolverCcr(OutFilePath + "\\" + XmlFileName, OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html", ClientExcels);

            }
            else
            {
                SchemaErrorResolver(OutFilePath + "\\" + XmlFileName, OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html", ClientExcels);

            }
        }

        /// <summary>
        /// Returns the extension with its leading dot, such as .xlsm, or an empty string when the
        /// path has none.
        /// </summary>
        string getExt(string ClientExcel)
        {
            string Ext = Path.GetExtension(ClientExcel);
            return Ext;
        }
        /// <summary>
        /// Returns the provider part of an OLE DB connection string: the ACE 12 provider for .xlsm,
        /// the Jet 4 provider for .xls, and an empty string for any other extension. The extension
        /// is upper-cased first, so .XLS and .xls both match. The Jet prefix ends with an opening
        /// quote, which a caller must close after the path.
        /// </summary>
        string getConnStr1(string Ext)
        {
            string ConnStr1 = "";
            if (Ext.ToUpper() == ".XLSM")
            {
                ConnStr1 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";
            }
            else if (Ext.ToUpper() == ".XLS")
            {
                ConnStr1 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source='";
            }

            return ConnStr1;
        }

        /// <summary>
        /// Returns the closing part of the connection string: Excel 12.0 for .xlsm, Excel 8.0 for
        /// .xls, and empty otherwise. HDR=Yes treats the first row as headers, and IMEX=1 reads
        /// mixed-type columns as text.
        /// </summary>
        string getConnStr2(string Ext)
        {
            string ConnStr2 = "";
            if (Ext.ToUpper() == ".XLSM")
            {
                ConnStr2 = ";Extended Properties= 'Excel 12.0;HDR=Yes;IMEX=1'";
            }
            else if (Ext.ToUpper() == ".XLS")
            {
                ConnStr2 = ";Extended Properties= 'Excel 8.0;HDR=Yes;IMEX=1'";
            }

            return ConnStr2;
        }
        /// <summary>
        /// Traces each error row of the HTML report to the ARF client workbook. It opens a copy of
        /// the report and a copy of the workbook in two Excel instances, and for each row finds the
        /// single XML element that starts on the reported line. It rewrites columns C to E as the
        /// sheet name, field(mapped column), and the sheet row of that record. ErrorFileGen then
        /// rebuilds the HTML from the traced sheet. Temporary files and both Excel processes are
        /// removed in finally.
        /// </summary>
        void SchemaErrorResolver(string xmlFilePath, string OriginalFileNm, string ClientExcel)
        {
            string Ext = getExt(ClientExcel);
            string newExt = "";
            string ConnStr1 = getConnStr1(Ext);
            string ConnStr2 = getConnStr2(Ext);



            // This test is case-sensitive, unlike getConnStr1, so an upper-case .XLSM extension
            // gives .xls.
            if (Ext == ".xlsm")
            {
                newExt = ".xlsx";
            }
            else
            {
                newExt = ".xls";
            }

            // The stamp uses a 12-hour hour (hh) with no AM/PM marker, so a run at 2 AM and a run
            // at 2 PM both give an hh of 02.
            string Date1 = DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");


            // The resolved workbook is saved under this name after each row. The name contains
            // "ErrorExcel", which KillErrorExcelProcesses uses to find stray Excel windows.
            string tmpeName = OutFilePath + "\\SchemaErrorExcel" + Date1 + ".xls";

            // This name must keep its fixed prefix. Excel names the single sheet of an opened HTML
            // file after the file name, cut to 31 characters (the sheet name limit), which gives
            // the sheet name looked up further down and in ErrorDataTable.
            string destinationErrorExcelPath = OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + DateTime.Now.ToString("dd_MM-yy_hh_mm_ss") + ".xls";


            // The copy always gets an .xls name, whatever the extension of the client's own file.
            string destinationClientExcelPath = OutFilePath + "\\InputClientExcelCpy" + DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";

            // Both copies are opened and edited instead of the originals. File.Copy does not
            // overwrite, so a leftover copy with the same stamp makes it throw, and that happens
            // before the try below.
            File.Copy(OriginalFileNm, destinationErrorExcelPath);//making a copy of the new microsoft excel 97-2003 worksheet temp


            File.Copy(ClientExcels, destinationClientExcelPath);//making a copy of the input client excel


            string rowChk = "", elementNm;

            XElement element = null;

            // These are declared before the try so the finally block can kill the Excel processes
            // and release whatever was created before a failure.
            Excel.ApplicationClass eobj = null;
            Excel.ApplicationClass eClient = null;
            Excel.Workbook book1 = null;
            Excel.Workbook book = null;
            Excel.Worksheet sheet = null, sheettrn = null, sheetinp = null, sheetacc = null, sheetbrc = null, sheetlpe = null, sheetrpt = null;

            Excel.Range cell = null;
            Excel.Range cell1 = null;
            Excel.Range cell2 = null;
            Excel.Range cell3 = null;
            int x;

            try
            {
                // Two separate Excel instances are started, one for the report copy and one for
                // the client copy. ExcelKiller later ends both by process id.
                eobj = new Excel.ApplicationClass();
                book1 = eobj.Workbooks.Open(destinationErrorExcelPath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);//opening the copy of the new microsoft excel

                eClient = new Excel.ApplicationClass();
                book = eClient.Workbooks.Open(destinationClientExcelPath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);//opening the copy of the client excel

                // All six ARF sheets must exist in the client copy. A missing one throws, the
                // catch shows the error, and the HTML report keeps its untraced rows.
                sheettrn = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFTRN"];
                sheetinp = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFINP"];
                sheetacc = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFACC"];
                sheetbrc = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFBRC"];
                sheetlpe = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFLPE"];
                sheetrpt = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFRPT"];


                sheet = (Microsoft.Office.Interop.Excel.Worksheet)book1.Sheets["New Microsoft Office Excel 97-2"];


                // Rows start at 2 because row 1 holds the headers written by write(). The loop
                // ends at the first row with an empty column C, or at row 1000.
                for (int i1 = 2; i1 <= 1000; i1++)
                {
                    cell = (Excel.Range)sheet.Cells[i1, "C"];
                    if (cell.Value2 != null)
                    {
                        // Column C still holds the XML line from write(). Excel returns it as a
                        // number whose text int.Parse reads back, for example 37.
                        x = (int.Parse(cell.Value2.ToString()));

                        // Column D holds the XML position and column E is empty. Tracing
                        // overwrites D with field(column) and fills E with the record's sheet row.
                        cell1 = (Excel.Range)sheet.Cells[i1, "D"];
                        cell2 = (Excel.Range)sheet.Cells[i1, "E"];

                        // The XML is reloaded for each error row with line info kept, so each
                        // element reports the line of its own start tag.
                        XDocument doc = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                        var elements = from item in doc.Descendants()
                                     let info = (IXmlLineInfo)item//An XElement in essence is also an IXmlLineInfo
                                     where info.LineNumber == x//where is the linnumber equal to x
                                     select item;

                        // Only a line that starts exactly one element is traced. With no element
                        // or several elements on that line, the row keeps its XML line in C and
                        // position in D, column E stays empty, and the workbook is not saved for
                        // that row.
                        if (elements.Count() == 1)
                        {
                            element = elements.First();
                            // Batch header fields map to fixed rows of column F on the ARFBAT
                            // sheet. That sheet is never opened, and its row numbers are
                            // constants. For example, a BatchNumber error becomes ARFBAT,
                            // BatchNumber(F), 19, which ErrorFileGen prints as ARFBAT(19). The
                            // three empty branches leave the row untraced.
                            if (element.Name.LocalName == "ReportType")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "ReportType(F)";
                                cell2.Value2 = "2";

                            }
                            else if (element.Name.LocalName == "ReportFormatType")
                            {
                            }
                            else if (element.Name.LocalName == "DataStructureVersion")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "DataStructureVersion(F)";
                                cell2.Value2 = "3";
                            }
                            else if (element.Name.LocalName == "GenerationUtilityVersion")
                            {
                            }
                            else if (element.Name.LocalName == "DataSource")
                            {
                            }
                            else if (element.Name.LocalName == "ReportingEntityName")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "ReportingEntityName(F)";
                                cell2.Value2 = "4";
                            }
                            else if (element.Name.LocalName == "ReportingEntityCategory")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "ReportingEntityCategory(F)";
                                cell2.Value2 = "5";
                            }
                            else if (element.Name.LocalName == "RERegistrationNumber")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "RERegistrationNumber(F)";
                                cell2.Value2 = "6";
                            }
                            else if (element.Name.LocalName == "FIUREID")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "FIUREID(F)";
                                cell2.Value2 = "7";
                            }
                            else if (element.Name.LocalName == "POName")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "POName(F)";
                                cell2.Value2 = "8";
                            }
                            else if (element.Name.LocalName == "PODesignation")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "PODesignation(F)";
                                cell2.Value2 = "9";
                            }
                            else if (element.Name.LocalName == "BatchNumber")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "BatchNumber(F)";
                                cell2.Value2 = "19";
                            }
                            else if (element.Name.LocalName == "BatchDate")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "BatchDate(F)";
                                cell2.Value2 = "20";
                            }
                            else if (element.Name.LocalName == "MonthOfReport")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "MonthOfReport(F)";
                                cell2.Value2 = "21";
                            }
                            else if (element.Name.LocalName == "YearOfReport")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "YearOfReport(F)";
                                cell2.Value2 = "22";
                            }
                            else if (element.Name.LocalName == "OperationalMode")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "OperationalMode(F)";
                                cell2.Value2 = "23";
                            }
                            else if (element.Name.LocalName == "BatchType")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "BatchType(F)";
                                cell2.Value2 = "24";
                            }
                            else if (element.Name.LocalName == "OriginalBatchID")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "OriginalBatchID(F)";
                                cell2.Value2 = "25";
                            }
                            else if (element.Name.LocalName == "ReasonOfRevision")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "ReasonOfRevision(F)";
                                cell2.Value2 = "26";
                            }
                            else if (element.Name.LocalName == "POEmail")
                            {
                                cell.Value2 = "ARFBAT";
                                cell1.Value2 = "POEmail(F)";
                                cell2.Value2 = "18";
                            }
                            else if (element.Parent.Name.LocalName == "POPhone")
                            {
                                // POPhone children map to ARFBAT rows 15 to 17. Any other child of
                                // POPhone leaves the row untraced.
                                if (element.Name.LocalName == "Telephone")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "Telephone(F)";
                                    cell2.Value2 = "15";
                                }
                                else if (element.Name.LocalName == "Mobile")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "Mobile(F)";
                                    cell2.Value2 = "16";
                                }
                                else if (element.Name.LocalName == "Fax")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "Fax(F)";
                                    cell2.Value2 = "17";
                                }
                            }
                            else if (element.Parent.Name.LocalName == "POAddress")
                            {
                                // POAddress children map to ARFBAT rows 10 to 14. Any other child
                                // leaves the row untraced.
                                if (element.Name.LocalName == "Address")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "Address(F)";
                                    cell2.Value2 = "10";
                                }
                                else if (element.Name.LocalName == "City")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "City(F)";
                                    cell2.Value2 = "11";
                                }
                                else if (element.Name.LocalName == "StateCode")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "StateCode(F)";
                                    cell2.Value2 = "12";
                                }
                                else if (element.Name.LocalName == "PinCode")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "PinCode(F)";
                                    cell2.Value2 = "13";
                                }
                                else if (element.Name.LocalName == "CountryCode")
                                {
                                    cell.Value2 = "ARFBAT";
                                    cell1.Value2 = "CountryCode(F)";
                                    cell2.Value2 = "14";
                                }

                            }
                            else if (element.Parent.Name.LocalName == "Report")
                            {
                                // For a Report field, the record key is the sibling
                                // ReportSerialNum. It is looked up in column B of ARFRPT from row
                                // 6, with the cell text trimmed. If no row matches, elementNm
                                // stays empty and column E is left blank.
                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "ReportSerialNum")
                                    {
                                        rowChk = ele.Value.ToString();
                                        break;
                                    }
                                }

                                elementNm = "";

                                // Record rows start at 6 in each client sheet, and every search
                                // stops at row 1000. The first matching row wins, so a repeated
                                // key always points to its first row.
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetrpt.Cells[j, "B"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (rowChk == cell3.Value2.ToString().Trim())
                                        {
                                            elementNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFRPT";
                                // The column letter comes from the ARFRPT mapping file under the
                                // folder named by the Path setting. An element missing from that
                                // file gets empty brackets after its name, as in Name().
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFRPT.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elementNm;

                            }
                            else if (element.Parent.Name.LocalName == "Account")
                            {
                                // A direct child of Account reports the account number field
                                // instead of the failing element. The first AccountNumber inside
                                // AccountDetails supplies both the key and the name actnm. Without
                                // one, actnm stays null and column D receives just "()".
                                string accnum = "";
                                string actnm = null;

                                foreach (XElement ele1 in element.Parent.Elements())
                                {
                                    bool accNumFound = false;
                                    if (ele1.Name.LocalName == "AccountDetails")
                                    {
                                        foreach (XElement ele2 in ele1.Elements())
                                        {
                                            if (ele2.Name.LocalName == "AccountNumber")
                                            {
                                                accnum = ele2.Value.ToString();
                                                accNumFound = true;
                                                actnm = ele2.Name.LocalName.ToString();
                                                break;
                                            }

                                        }
                                        // The search stops at the first AccountDetails that holds
                                        // an AccountNumber. One without it lets the search move on
                                        // to the next AccountDetails.
                                        if (accNumFound == true) { break; }

                                    }
                                }
                                elementNm = "";
                                // Accounts are keyed by column D of ARFACC from row 6, compared
                                // after trimming the cell text.
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetacc.Cells[j, "D"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (accnum == cell3.Value2.ToString().Trim())
                                        {
                                            elementNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFACC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFACC.xml", actnm);
                                cell1.Value2 = actnm + "(" + colNm + ")";
                                cell2.Value2 = elementNm;
                            }
                            else if (element.Parent.Name.LocalName == "SuspicionDetails")
                            {
                                // SuspicionDetails sits inside a Report, so its ReportSerialNum is
                                // on the grandparent. The row lookup and the mapping then follow
                                // the Report case.
                                foreach (XElement ele in element.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "ReportSerialNum")
                                    {
                                        rowChk = ele.Value.ToString();
                                        break;
                                    }
                                }
                                elementNm = "";

                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetrpt.Cells[j, "B"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (rowChk == cell3.Value2.ToString().Trim())
                                        {
                                            elementNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFRPT";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFRPT.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elementNm;

                            }
                            else if (element.Parent.Name.LocalName == "AccountDetails")
                            {
                                // A field inside AccountDetails uses its sibling AccountNumber as
                                // the key and reports its own name, unlike the Account case above.
                                string accnum = "";
                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "AccountNumber")
                                    {
                                        accnum = ele.Value.ToString();
                                        break;
                                    }
                                }
                                elementNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetacc.Cells[j, "D"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (accnum == cell3.Value2.ToString().Trim())
                                        {
                                            elementNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFACC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFACC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elementNm;
                            }
                            else if (element.Parent.Name.LocalName == "Branch")
                            {
                                // Branches are keyed by BranchRefNum in column C of ARFBRC. The
                                // match is untrimmed, so a cell with extra spaces does not match.
                                string branchRef = "";
                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }

                                string elemNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;

                            }
                            else if (element.Parent.Name.LocalName == "BranchDetails")
                            {
                                string branchRef = "";
                                // BranchDetails lies one level below Branch, so its BranchRefNum
                                // is found on the grandparent.
                                foreach (XElement ele in element.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }

                                string elemNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;
                            }
                            else if (element.Parent.Name.LocalName == "BranchAddress")
                            {
                                string branchRef = "";
                                // BranchAddress lies two levels below Branch, so the key is found
                                // on the great-grandparent. BranchPhone below does the same.
                                foreach (XElement ele in element.Parent.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }
                                string elemNm = "";

                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;

                            }
                            else if (element.Parent.Name.LocalName == "BranchPhone")
                            {
                                string branchRef = "";
                                foreach (XElement ele in element.Parent.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }
                                string elemNm = "";

                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;

                            }
                            else if (element.Parent.Name.LocalName == "Transaction")
                            {
                                // Transaction fields are keyed by the sibling TransactionID,
                                // matched untrimmed in column F of ARFTRN. count2 records whether
                                // a TransactionID was found at all.
                                string transref = "";
                                int count2 = 0;

                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "TransactionID")
                                    {
                                        transref = ele.Value.ToString();
                                        count2++;
                                        break;

                                    }
                                }

                                string elemNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheettrn.Cells[j, "F"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (transref == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFTRN";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFTRN.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                // With no TransactionID, column E gets six spaces instead of
                                // staying empty. This keeps E non-null for ErrorDataTable, which
                                // reads every column as text.
                                if (count2 == 0)
                                {
                                    cell2.Value2 = "      ";
                                }
                                else
                                {
                                    cell2.Value2 = elemNm;
                                }
                            }
                            else if (element.Parent.Name.LocalName == "ProductTransaction")
                            {
                                string transref = "";
                                int count2 = 0;

                                // ProductTransaction lies one level below Transaction, so the
                                // TransactionID is taken from the grandparent. The spaces
                                // placeholder applies here as well.
                                foreach (XElement ele in element.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "TransactionID")
                                    {
                                        transref = ele.Value.ToString();
                                        count2++;
                                        break;

                                    }
                                }

                                string elemNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheettrn.Cells[j, "F"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (transref == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "ARFTRN";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFTRN.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                if (count2 == 0)
                                {
                                    cell2.Value2 = "      ";
                                }
                                else
                                {
                                    cell2.Value2 = elemNm;
                                }


                            }
                            else if (element.Parent.Name.LocalName == "PersonDetails")
                            {
                                // For a PersonDetails child, PersonName is the key. An Individual
                                // child picks ARFINP and a LegalPerson child picks ARFLPE.
                                // Individual wins when both appear, and with neither the row is
                                // left untraced. Names are matched untrimmed in column E from row
                                // 6.
                                string personName = "";
                                int individualCount = 0;
                                int legalPersonCount = 0;
                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "PersonName")
                                    {
                                        personName = ele.Value.ToString();
                                    }
                                    else if (ele.Name.LocalName == "LegalPerson")
                                    {
                                        legalPersonCount++;
                                    }
                                    else if (ele.Name.LocalName == "Individual")
                                    {
                                        individualCount++;
                                    }
                                }

                                // The two counts only test presence; a count above one behaves the
                                // same as one.
                                if (individualCount > 0)
                                {
                                    elementNm = "";

                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        cell3 = (Excel.Range)sheetinp.Cells[j, "E"];
                                        if (cell3.Value2 != null)
                                        {
                                            if (personName == cell3.Value2.ToString())
                                            {
                                                elementNm = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell.Value2 = "ARFINP";
                                    string colNm = "";
                                    if (element.Parent.Name.LocalName == "CommunicationAddress" || element.Parent.Name.LocalName == "SecondAddress")
                                    {
                                        colNm = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", element.Name.LocalName.ToString(), element.Parent.Name.LocalName.ToString());
                                    }
                                    else
                                    {
                                        colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", element.Name.LocalName.ToString());
                                    }
                                    cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                    cell2.Value2 = elementNm;
                                }
                                else if (legalPersonCount > 0)
                                {
                                    elementNm = "";

                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        cell3 = (Excel.Range)sheetlpe.Cells[j, "E"];
                                        if (cell3.Value2 != null)
                                        {
                                            if (personName == cell3.Value2.ToString())
                                            {
                                                elementNm = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell.Value2 = "ARFLPE";
                                    string colNm = "";
                                    if (element.Parent.Name.LocalName == "CommunicationAddress" || element.Parent.Name.LocalName == "SecondAddress")
                                    {
                                        colNm = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", element.Name.LocalName.ToString(), element.Parent.Name.LocalName.ToString());
                                    }
                                    else
                                    {
                                        colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", element.Name.LocalName.ToString());
                                    }
                                    cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                    cell2.Value2 = elementNm;
                                }

                            }
                            else if (element.Parent.Parent.Name.LocalName == "PersonDetails")
                            {
                                string personName = "";
                                int individualCount = 0;
                                int legalPersonCount = 0;
                                foreach (XElement ele in element.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "PersonName")
                                    {
                                        personName = ele.Value.ToString();
                                    }
                                    else if (ele.Name.LocalName == "LegalPerson")
                                    {
                                        legalPersonCount++;
                                    }
                                    else if (ele.Name.LocalName == "Individual")
                                    {
                                        individualCount++;
                                    }
                                }

                                if (individualCount > 0)
                                {
                                    elementNm = "";

                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        cell3 = (Excel.Range)sheetinp.Cells[j, "E"];
                                        if (cell3.Value2 != null)
                                        {
                                            if (personName == cell3.Value2.ToString())
                                            {
                                                elementNm = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell.Value2 = "ARFINP";
                                    string colNm = "";
                                    // An address field is looked up under its group, so City in
                                    // CommunicationAddress and City in SecondAddress can map to
                                    // different columns.
                                    if (element.Parent.Name.LocalName == "CommunicationAddress" || element.Parent.Name.LocalName == "SecondAddress")
                                    {
                                        colNm = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", element.Name.LocalName.ToString(), element.Parent.Name.LocalName.ToString());
                                    }
                                    else
                                    {
                                        colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", element.Name.LocalName.ToString());
                                    }
                                    cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                    cell2.Value2 = elementNm;
                                }
                                else if (legalPersonCount > 0)
                                {
                                    elementNm = "";

                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        cell3 = (Excel.Range)sheetlpe.Cells[j, "E"];
                                        if (cell3.Value2 != null)
                                        {
                                            if (personName == cell3.Value2.ToString())
                                            {
                                                elementNm = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell.Value2 = "ARFLPE";
                                    string colNm = "";
                                    if (element.Parent.Name.LocalName == "CommunicationAddress" || element.Parent.Name.LocalName == "SecondAddress")
                                    {
                                        colNm = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", element.Name.LocalName.ToString(), element.Parent.Name.LocalName.ToString());
                                    }
                                    else
                                    {
                                        colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", element.Name.LocalName.ToString());
                                    }
                                    cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                    cell2.Value2 = elementNm;
                                }

                            }

                            // Alerts are off so that overwriting tmpeName after each traced row
                            // does not stop on a prompt. After the first SaveAs, book1 is bound to
                            // tmpeName, so later saves replace that file. A
                            // SchemaErrorExcel…_files folder left by saving is removed in finally.
                            eobj.DisplayAlerts = false;
                            book1.SaveAs(tmpeName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                        }
                    }
                    else { break; }
                }
                // ErrorFileGen reads the traced rows from the still-open book1, so it must run
                // before the finally block kills Excel.
                ErrorFileGen(tmpeName, book1);

            }
            catch (Exception ex)
            {
                // Any failure is shown and swallowed. ValidateXml still returns false, and the
                // HTML keeps whatever was last written to it.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // Both Excel processes are killed when both instances were created. If the second
                // instance failed to start, the first one is killed alone.
                if (eobj != null && eClient != null)
                {

                    if (book1 != null)
                        book1.EnableAutoRecover = false;
                    if (book != null)
                        book.EnableAutoRecover = false;
                    // The processes are killed before the temporary files are deleted below, since
                    // an open workbook keeps its file in use.
                    ExcelKiller(eobj, eClient);
                }
                else if (eobj != null)
                {
                    // Passing the same instance twice makes ExcelKiller look up and kill one
                    // process only.
                    ExcelKiller(eobj, eobj);
                }
                // Only the last range held in each variable is released here. Earlier ranges, the
                // workbooks and the applications are left to the collections below.
                if (cell != null)
                {
                    Marshal.ReleaseComObject(cell);
                }

                if (cell1 != null)
                {
                    Marshal.ReleaseComObject(cell1);
                }

                if (cell2 != null)
                {
                    Marshal.ReleaseComObject(cell2);
                }
                if (sheet != null)
                {
                    Marshal.ReleaseComObject(sheet);
                }

                if (cell3 != null)
                {
                    Marshal.ReleaseComObject(cell3);
                }

                if (sheettrn != null)
                {
                    Marshal.ReleaseComObject(sheettrn);
                }
                if (sheetinp != null)
                {
                    Marshal.ReleaseComObject(sheetinp);
                }

                if (sheetacc != null)
                {
                    Marshal.ReleaseComObject(sheetacc);
                }
                if (sheetbrc != null)
                {
                    Marshal.ReleaseComObject(sheetbrc);
                }
                if (sheetlpe != null)
                {
                    Marshal.ReleaseComObject(sheetlpe);
                }

                if (sheetrpt != null)
                {
                    Marshal.ReleaseComObject(sheetrpt);
                }


                // Repeated collections give the runtime the chance to release COM wrappers that
                // were not released explicitly above.
                GC.Collect();
                GC.Collect();
                GC.Collect();
                GC.Collect();
                for (int i2 = 0; i2 <= 30; i2++) //And run several consecutive collections
                {
                    GC.Collect();
                }
                // All three temporary files are removed whether or not tracing succeeded. The
                // client original and the error HTML stay.
                if (File.Exists(tmpeName))
                {
                    File.Delete(tmpeName);
                }

                if (File.Exists(destinationErrorExcelPath))
                {
                    File.Delete(destinationErrorExcelPath);
                }

                if (File.Exists(destinationClientExcelPath))
                {
                    File.Delete(destinationClientExcelPath);
                }
                // With backups enabled, the backup copy is replaced so that it holds the traced
                // version.
                if (bool.Parse((ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    // File.Copy does not overwrite, so the backup made in write() is deleted
                    // first. The current HTML, rewritten by ErrorFileGen if tracing finished, is
                    // then copied under the same name.
                    File.Delete(OutFilePath + "\\" + ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                    string sourcefile = OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html";
                    File.Copy(sourcefile, OutFilePath + "\\" + ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                }



                // Removes the companion folder that saving tmpeName may have left beside it.
                if (Directory.Exists(OutFilePath + "\\SchemaErrorExcel" + Date1 + "_files"))
                {
                    Directory.Delete(OutFilePath + "\\SchemaErrorExcel" + Date1 + "_files", true);
                }
            }
        }
        /// <summary>
        /// Does the same tracing as SchemaErrorResolver, for report id 1001, against the CRFTRN,
        /// CRFBRC and CRFRPT sheets. It adds ReportSummary under Report, keys TransactionDetails by
        /// CurrencySerialNum, and has no account or person cases. Unlike the ARF method, it saves
        /// after every non-empty row, traced or not, and at the end it also removes the report
        /// copy's companion folder.
        /// </summary>
        void SchemaErrorResolverCcr(string xmlFilePath, string OriginalFileNm, string ClientExcel)
        {
            string Ext = getExt(ClientExcel);
            string newExt = "";
            string ConnStr1 = getConnStr1(Ext);
            string ConnStr2 = getConnStr2(Ext);







            string Date1 = DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");


            string tmpeName = OutFilePath + "\\SchemaErrorExcel" + Date1 + ".xls";

            string destinationErrorExcelPath = OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + DateTime.Now.ToString(
                "dd_MM-yy_hh_mm_ss") + ".xls";


            string destinationClientExcelPath = OutFilePath + "\\InputClientExcelCpy" + DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";

            File.Copy(OriginalFileNm, destinationErrorExcelPath);//making a copy of the new microsoft excel 97-2003 worksheet temp


            File.Copy(ClientExcels, destinationClientExcelPath);//making a copy of the input client excel


            string rowChk = "", elementNm;

            XElement element = null;

            Excel.ApplicationClass eobj = null;
            Excel.ApplicationClass eClient = null;
            Excel.Workbook book1 = null;
            Excel.Workbook book = null;
            Excel.Worksheet sheet = null, sheettrn = null, sheetbrc = null, sheetrpt = null;

            Excel.Range cell = null;
            Excel.Range cell1 = null;
            Excel.Range cell2 = null;
            Excel.Range cell3 = null;
            int x;

            try
            {
                eobj = new Excel.ApplicationClass();
                book1 = eobj.Workbooks.Open(destinationErrorExcelPath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);//opening the copy of the new microsoft excel

                eClient = new Excel.ApplicationClass();
                book = eClient.Workbooks.Open(destinationClientExcelPath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);//opening the copy of the client excel

                // These three CRF sheets must exist in the client copy. A missing one throws into
                // the catch and leaves the report untraced.
                sheettrn = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["CRFTRN"];
                sheetbrc = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["CRFBRC"];

                sheetrpt = (Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["CRFRPT"];


                sheet = (Microsoft.Office.Interop.Excel.Worksheet)book1.Sheets["New Microsoft Office Excel 97-2"];

                // Same row walk as the ARF method: from row 2 up to the first empty column C, or
                // row 1000.
                for (int i1 = 2; i1 <= 1000; i1++)
                {
                    cell = (Excel.Range)sheet.Cells[i1, "C"];
                    if (cell.Value2 != null)
                    {
                        x = (int.Parse(cell.Value2.ToString()));

                        cell1 = (Excel.Range)sheet.Cells[i1, "D"];
                        cell2 = (Excel.Range)sheet.Cells[i1, "E"];

                        XDocument doc = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                        var elements = from item in doc.Descendants()
                                     let info = (IXmlLineInfo)item//An XElement in essence is also an IXmlLineInfo
                                     where info.LineNumber == x//where is the linnumber equal to x
                                     select item;

                        // A line with no element or several elements keeps its XML line and
                        // position as in the ARF method. The save below still runs for it.
                        if (elements.Count() == 1)
                        {
                            element = elements.First();
                            // Batch header fields use the same fixed column-F rows as in the ARF
                            // method, now on CRFBAT. For example, BatchDate goes to row 20.
                            if (element.Name.LocalName == "ReportType")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "ReportType(F)";
                                cell2.Value2 = "2";

                            }
                            else if (element.Name.LocalName == "ReportFormatType")
                            {
                            }
                            else if (element.Name.LocalName == "DataStructureVersion")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "DataStructureVersion(F)";
                                cell2.Value2 = "3";
                            }
                            else if (element.Name.LocalName == "GenerationUtilityVersion")
                            {
                            }
                            else if (element.Name.LocalName == "DataSource")
                            {
                            }
                            else if (element.Name.LocalName == "ReportingEntityName")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "ReportingEntityName(F)";
                                cell2.Value2 = "4";
                            }
                            else if (element.Name.LocalName == "ReportingEntityCategory")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "ReportingEntityCategory(F)";
                                cell2.Value2 = "5";
                            }
                            else if (element.Name.LocalName == "RERegistrationNumber")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "RERegistrationNumber(F)";
                                cell2.Value2 = "6";
                            }
                            else if (element.Name.LocalName == "FIUREID")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "FIUREID(F)";
                                cell2.Value2 = "7";
                            }
                            else if (element.Name.LocalName == "POName")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "POName(F)";
                                cell2.Value2 = "8";
                            }
                            else if (element.Name.LocalName == "PODesignation")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "PODesignation(F)";
                                cell2.Value2 = "9";
                            }
                            else if (element.Name.LocalName == "BatchNumber")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "BatchNumber(F)";
                                cell2.Value2 = "19";
                            }
                            else if (element.Name.LocalName == "BatchDate")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "BatchDate(F)";
                                cell2.Value2 = "20";
                            }
                            else if (element.Name.LocalName == "MonthOfReport")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "MonthOfReport(F)";
                                cell2.Value2 = "21";
                            }
                            else if (element.Name.LocalName == "YearOfReport")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "YearOfReport(F)";
                                cell2.Value2 = "22";
                            }
                            else if (element.Name.LocalName == "OperationalMode")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "OperationalMode(F)";
                                cell2.Value2 = "23";
                            }
                            else if (element.Name.LocalName == "BatchType")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "BatchType(F)";
                                cell2.Value2 = "24";
                            }
                            else if (element.Name.LocalName == "OriginalBatchID")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "OriginalBatchID(F)";
                                cell2.Value2 = "25";
                            }
                            else if (element.Name.LocalName == "ReasonOfRevision")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "ReasonOfRevision(F)";
                                cell2.Value2 = "26";
                            }
                            else if (element.Name.LocalName == "POEmail")
                            {
                                cell.Value2 = "CRFBAT";
                                cell1.Value2 = "POEmail(F)";
                                cell2.Value2 = "18";
                            }
                            else if (element.Parent.Name.LocalName == "POPhone")
                            {
                                if (element.Name.LocalName == "Telephone")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "Telephone(F)";
                                    cell2.Value2 = "15";
                                }
                                else if (element.Name.LocalName == "Mobile")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "Mobile(F)";
                                    cell2.Value2 = "16";
                                }
                                else if (element.Name.LocalName == "Fax")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "Fax(F)";
                                    cell2.Value2 = "17";
                                }
                            }
                            else if (element.Parent.Name.LocalName == "POAddress")
                            {
                                if (element.Name.LocalName == "Address")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "Address(F)";
                                    cell2.Value2 = "10";
                                }
                                else if (element.Name.LocalName == "City")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "City(F)";
                                    cell2.Value2 = "11";
                                }
                                else if (element.Name.LocalName == "StateCode")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "StateCode(F)";
                                    cell2.Value2 = "12";
                                }
                                else if (element.Name.LocalName == "PinCode")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "PinCode(F)";
                                    cell2.Value2 = "13";
                                }
                                else if (element.Name.LocalName == "CountryCode")
                                {
                                    cell.Value2 = "CRFBAT";
                                    cell1.Value2 = "CountryCode(F)";
                                    cell2.Value2 = "14";
                                }

                            }
                            else if (element.Parent.Name.LocalName == "Report")
                            {
                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "ReportSerialNum")
                                    {
                                        rowChk = ele.Value.ToString();
                                        break;
                                    }
                                }

                                elementNm = "";

                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetrpt.Cells[j, "B"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (rowChk == cell3.Value2.ToString().Trim())
                                        {
                                            elementNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "CRFRPT";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFRPT.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elementNm;

                            }
                            else if (element.Parent.Name.LocalName == "ReportSummary")
                            {
                                // ReportSummary sits inside a Report, so its ReportSerialNum is on
                                // the grandparent. It is looked up trimmed in column B of CRFRPT.
                                foreach (XElement ele in element.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "ReportSerialNum")
                                    {
                                        rowChk = ele.Value.ToString();
                                        break;
                                    }
                                }

                                elementNm = "";

                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetrpt.Cells[j, "B"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (rowChk == cell3.Value2.ToString().Trim())
                                        {
                                            elementNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "CRFRPT";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFRPT.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elementNm;

                            }
                            else if (element.Parent.Name.LocalName == "Branch")
                            {
                                // Branch fields and their BranchDetails, BranchAddress and
                                // BranchPhone descendants are keyed as in the ARF method, in
                                // column C of CRFBRC.
                                string branchRef = "";
                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }

                                string elemNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "CRFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;

                            }
                            else if (element.Parent.Name.LocalName == "BranchDetails")
                            {
                                string branchRef = "";
                                foreach (XElement ele in element.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }

                                string elemNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "CRFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;
                            }
                            else if (element.Parent.Name.LocalName == "BranchAddress")
                            {
                                string branchRef = "";
                                foreach (XElement ele in element.Parent.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }
                                string elemNm = "";

                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "CRFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;

                            }
                            else if (element.Parent.Name.LocalName == "BranchPhone")
                            {
                                string branchRef = "";
                                foreach (XElement ele in element.Parent.Parent.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "BranchRefNum")
                                    {
                                        branchRef = ele.Value.ToString();
                                        break;
                                    }
                                }
                                string elemNm = "";

                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheetbrc.Cells[j, "C"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (branchRef == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "CRFBRC";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;

                            }
                            else if (element.Parent.Name.LocalName == "TransactionDetails")
                            {
                                // Transaction details are keyed by the sibling CurrencySerialNum,
                                // matched untrimmed in column D of CRFTRN. Without it, transref
                                // stays empty and column E stays empty. There is no spaces
                                // placeholder here.
                                string transref = "";
                                int count2 = 0;
                                foreach (XElement ele in element.Parent.Elements())
                                {
                                    if (ele.Name.LocalName == "CurrencySerialNum")
                                    {
                                        transref = ele.Value.ToString();
                                        count2++;
                                        break;

                                    }
                                }

                                string elemNm = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    cell3 = (Excel.Range)sheettrn.Cells[j, "D"];
                                    if (cell3.Value2 != null)
                                    {
                                        if (transref == cell3.Value2.ToString())
                                        {
                                            elemNm = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                cell.Value2 = "CRFTRN";
                                string colNm = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFTRN.xml", element.Name.LocalName.ToString());
                                cell1.Value2 = element.Name.LocalName + "(" + colNm + ")";
                                cell2.Value2 = elemNm;
                            }
                        }

                        // Save first writes the report copy itself. SaveAs then writes tmpeName,
                        // and book1 stays bound to that file from then on.
                        eobj.DisplayAlerts = false;
                        book1.Save();
                        book1.SaveAs(tmpeName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                    }
                    else { break; }
                }
                // As in the ARF method, the rows are read from the still-open book1 before Excel
                // is killed.
                ErrorFileGen(tmpeName, book1);

            }
            catch (Exception ex)
            {
                // As in the ARF method, the exception is shown and swallowed, and the report keeps
                // its untraced rows.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                // As in the ARF variant, both processes are killed, or the first alone when the
                // second did not start.
                if (eobj != null && eClient != null)
                {
                    if (book1 != null)
                        book1.EnableAutoRecover = false;
                    if (book != null)
                        book.EnableAutoRecover = false;
                    ExcelKiller(eobj, eClient);
                }
                else if (eobj != null)
                {
                    ExcelKiller(eobj, eobj);
                }

                if (cell != null)
                {
                    Marshal.ReleaseComObject(cell);
                }

                if (cell1 != null)
                {
                    Marshal.ReleaseComObject(cell1);
                }

                if (cell2 != null)
                {
                    Marshal.ReleaseComObject(cell2);
                }
                if (sheet != null)
                {
                    Marshal.ReleaseComObject(sheet);
                }

                if (cell3 != null)
                {
                    Marshal.ReleaseComObject(cell3);
                }

                if (sheettrn != null)
                {
                    Marshal.ReleaseComObject(sheettrn);
                }

                if (sheetbrc != null)
                {
                    Marshal.ReleaseComObject(sheetbrc);
                }

                if (sheetrpt != null)
                {
                    Marshal.ReleaseComObject(sheetrpt);
                }


                // The collections give the runtime the chance to free the COM wrappers that were
                // not released explicitly.
                GC.Collect();
                for (int i2 = 0; i2 <= 30; i2++) //And run several consecutive collections
                {
                    GC.Collect();
                }
                if (File.Exists(tmpeName))
                {
                    File.Delete(tmpeName);
                }

                if (File.Exists(destinationErrorExcelPath))
                {
                    File.Delete(destinationErrorExcelPath);
                }

                if (File.Exists(destinationClientExcelPath))
                {
                    File.Delete(destinationClientExcelPath);
                }
                // With backups enabled, the backup is replaced by the traced version.
                if (bool.Parse((ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    File.Delete(OutFilePath + "\\" + ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                    string sourcefile = OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html";
                    File.Copy(sourcefile, OutFilePath + "\\" + ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                }



                // Removes companion folders that saving may have left beside tmpeName and the
                // report copy.
                if (Directory.Exists(OutFilePath + "\\SchemaErrorExcel" + Date1 + "_files"))
                {
                    Directory.Delete(OutFilePath + "\\SchemaErrorExcel" + Date1 + "_files", true);
                }
                if (Directory.Exists(OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + Date1 + "_files"))
                {
                    Directory.Delete(OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + Date1 + "_files", true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the error HTML from the traced sheet as one numbered row for each distinct
        /// error. Each row shows the description, where the record sits as sheet(row), and the
        /// field with its column. A traced row reads, for example, ARFACC(8) under Line number and
        /// AccountNumber(D) under Line position. An untraced row shows its XML line with empty
        /// brackets, such as 37(), and its XML position.
        /// </summary>
        void ErrorFileGen(string TempExcelPath, Excel.Workbook book)
        {

            // The rows are read from the open workbook passed in, so the workbook must still be
            // open when this runs.
            DataTable errorDataTable = ErrorDataTable(book);

            // To eliminate duplicate error rows
            List<string> valid = new List<string>();

            // Overwrites the report write() produced, at the same path, so the traced result
            // replaces the raw list.
            StreamWriter sw = new StreamWriter(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html");

            sw.WriteLine("<html><table border=\"1\"><tr><th>No</th><th>Description</th><th>Line number</th><th>Line position</th></tr>");

            int s = 1;

            // The duplicate key is all five columns run together, with column C cut to the text
            // after its last '#' and trimmed. For example, C values "X#ARFTRN" and "ARFTRN" give
            // the same key. Column A, the Warning/Error word, is part of the key even though it is
            // not printed.
            foreach (DataRow row in errorDataTable.Rows)
            {
                string rowChk = null;
                for (int col = 0; col < errorDataTable.Columns.Count; col++)
                {
                    if (errorDataTable.Columns[col].ColumnName == "C")
                    {
                        string chkStr = row[errorDataTable.Columns[col]].ToString();
                        if (chkStr.Contains("#"))
                            chkStr = chkStr.Split('#').Last().Trim();
                        rowChk += chkStr;
                    }
                    else
                        rowChk += row[errorDataTable.Columns[col]].ToString();
                }

                if (rowChk != null && (!(valid.Contains(rowChk))) && (!(row[errorDataTable.Columns[4]].ToString() == null && row[errorDataTable.Columns[4]].ToString() == string.Empty)))
                {
                    // Only the first row with a given key is written, numbered by s from 1 upward.
                    // Later rows with the same key are skipped and do not take a number.
                    sw.WriteLine("<tr><td>" + s + "</td><td>" + Convert.ToString(row[errorDataTable.Columns[1]]) + "</td><td>" + Convert.ToString(row[errorDataTable.Columns[2]] + "(" + Convert.ToString(row[errorDataTable.Columns[4]]) + ")") + "</td><td>" + Convert.ToString(row[errorDataTable.Columns[3]]) + "</td></tr>");
                    s++;
                    valid.Add(rowChk);
                }
            }

            sw.WriteLine("</table></html>");
            sw.Close();

        }
        /// <summary>
        /// Maps each instance's main window handle to its process id, then kills each process named
        /// Excel that has one of those ids. CloseMainWindow only asks the window to close, and Kill
        /// follows at once without waiting.
        /// </summary>
        void ExcelKiller(Excel.ApplicationClass eobj, Excel.ApplicationClass eClient)
        {
            int hwnd = eobj.Application.Hwnd;
            int hwndClient = eClient.Application.Hwnd;
            uint processID ;
            GetWindowThreadProcessId((IntPtr)hwnd, out processID);
            uint processID2;
            GetWindowThreadProcessId((IntPtr)hwndClient, out processID2);
            Process[] procs = Process.GetProcessesByName("Excel");

            foreach (Process pid in procs)
            {
                if (pid.Id == processID || pid.Id == processID2)
                {
                    pid.CloseMainWindow();
                    pid.Kill();
                }
            }
        }

        /// <summary>
        /// Kills each process named EXCEL whose main window title contains ErrorExcel, which
        /// matches the SchemaErrorExcel workbooks the resolvers save. The name comparison is
        /// case-sensitive. A process without a main window has an empty title and is left alone.
        /// </summary>
        public void KillErrorExcelProcesses()
        {
            int count = Process.GetProcesses().Count();
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName == "EXCEL")
                {
                    if (p.MainWindowTitle.Contains("ErrorExcel"))
                    {
                        p.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// mappingFile is the path of a mapping file and tagName is an XML element name. The
        /// method returns the text of the first direct child of the root with that local name, or
        /// "" if none matches. For example, a child
        /// &lt;AccountNumber&gt;D&lt;/AccountNumber&gt; yields "D", shown as "AccountNumber(D)".
        /// </summary>
        string GetcolumnName(string mappingFile, string tagName)
        {
            // The mapping file is loaded from disk on every call, so each traced row reads it
            // again. A missing file throws into the resolver's catch.
            string colNm = "";
            XDocument xDoc = XDocument.Load(mappingFile);

            // Elements are compared by local name only, so a namespace on the mapping elements
            // does not affect the match.
            foreach (XElement ele in xDoc.Root.Elements())
            {
                if (ele.Name.LocalName == tagName)
                {
                    colNm = ele.Value.ToString();
                    break;
                }

            }
            return colNm;
        }

        /// <summary>
        /// This is a two-level lookup. It finds the root child named after the address group
        /// (parentAddress), then the child named after the field (tagName) inside it. It returns
        /// "" when either level is missing, and when the group appears more than once, the last
        /// match wins.
        /// </summary>
        string getAddressInpLpe(string mappingFile, string tagName, string parentAddress)
        {
            string colNm = "";
            // Like GetcolumnName, this reloads the mapping file on every call and compares names
            // by local name only.
            XDocument xDoc = XDocument.Load(mappingFile);

            foreach (XElement ele in xDoc.Root.Elements())
            {
                if (ele.Name.LocalName == parentAddress)
                {
                    foreach (XElement ele2 in ele.Elements())
                    {
                        if (ele2.Name.LocalName == tagName)
                        {
                            colNm = ele2.Value.ToString();
                            break;
                        }

                    }
                }
            }
            return colNm;
        }

        /// <summary>
        /// Copies the traced sheet into a DataTable whose columns A to E mirror sheet columns A to
        /// E. It reads from row 2 until the first row with an empty column A, or row 1000. A holds
        /// the Warning or Error word, B the description, C the sheet name or XML line, D the field
        /// or XML position, and E the record row.
        /// </summary>
        DataTable ErrorDataTable(Excel.Workbook book)
        {
            DataTable errorTable = new DataTable();
            errorTable.Columns.Add("A");
            errorTable.Columns.Add("B");
            errorTable.Columns.Add("C");
            errorTable.Columns.Add("D");
            errorTable.Columns.Add("E");
            DataRow dr;

            // The sheet is found by its 31-character name. The as cast gives null for a sheet that
            // is not a worksheet, and the Cells call below then throws.
            Excel.Worksheet newsheetA = book.Sheets["New Microsoft Office Excel 97-2"] as Excel.Worksheet;
            Excel.Range cellA, cell1A, cell2A, cell3A, cell4A;
            for (int i = 2; i <= 1000; i++)
            {
                cellA = (Excel.Range)newsheetA.Cells[i, "A"];

                if (cellA.Value2 != null)
                {

                    dr = errorTable.NewRow();

                    cellA = (Excel.Range)newsheetA.Cells[i, "A"];
                    dr["A"] = cellA.Value2.ToString();

                    cell1A = (Excel.Range)newsheetA.Cells[i, "B"];
                    // Every row up to the first blank column A must have values in columns B to D.
                    // A null Value2 in any of them throws when ToString is called. Column E is
                    // empty on rows that were not traced.
                    dr["B"] = cell1A.Value2.ToString();

                    cell2A = (Excel.Range)newsheetA.Cells[i, "C"];
                    dr["C"] = cell2A.Value2.ToString();

                    cell3A = (Excel.Range)newsheetA.Cells[i, "D"];
                    dr["D"] = cell3A.Value2.ToString();

                    cell4A = (Excel.Range)newsheetA.Cells[i, "E"];
                    // An empty E becomes an empty string, which ErrorFileGen prints as empty
                    // brackets after the value from C.
                    dr["E"] = (cell4A.Value2 == null) ? string.Empty : cell4A.Value2.ToString();

                    errorTable.Rows.Add(dr);
                }
                else { break; }
            }
            return errorTable;
        }

        /// <summary>
        /// A static handler with the same signature as settings_ValidationEventHandler. It marks
        /// the run invalid and stores the event with the namespace prefix and the quoted XSD date
        /// type name removed. It leaves the time type name and the trailing namespace phrase in
        /// place.
        /// </summary>
        static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            isValid = false;

            IList<PropertyInfo> props = sender.GetType().GetProperties();
            ErrorList.Add(new ClsError
            {
                PropPubBoolIsWarning = args.Severity == XmlSeverityType.Warning,
                PropPubStrDescription = args.Message.Replace("http://www.tempuri.com/test_xsd.xsd:", "").Replace("'http://www.w3.org/2001/XMLSchema:date'", ""),
                PropPubIntLineNumber = int.Parse(props.First(p => p.Name == "LineNumber").GetValue(sender, null).ToString()),
                PropPubIntLinePosition = int.Parse(props.First(p => p.Name == "LinePosition").GetValue(sender, null).ToString())
            });
        }
    }
}
