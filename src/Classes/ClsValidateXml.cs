/*
 * Validates a generated XML report against an XSD and, when validation fails, turns each schema
 * error into an HTML table that points back at the client's input workbook. ValidateXml reads the
 * whole document through a validating reader whose handler fills the shared static ErrorList.
 * write() then renders that list to <xml name>_Schema_Errors.html, optionally backs it up, and
 * hands off to one of three resolvers chosen by report id. Each resolver opens a copy of that HTML
 * in Excel, maps every error line to an XML element, finds the matching client-sheet row, and
 * rewrites the HTML through ErrorFileGen or ErrorFileGenEft. At the end it kills the Excel
 * processes it started and deletes its temporary copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FIUReporting.Classes;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Data;
using System.Reflection;
using System.IO;
using System.ComponentModel;

namespace FIUReporting.Classes
{
    /// <summary>
    /// Per-run state lives in fields that write() and the resolvers read back, so ValidateXml must
    /// run first on an instance. The static fields are shared by every instance, and each
    /// ValidateXml call resets isValid and ErrorList for all of them, so only one validation should
    /// be in progress at a time.
    /// </summary>
    class ClsValidateXml
    {
        /// <summary>
        /// Win32 call that returns, through lpdwProcessId, the id of the process that owns a
        /// window. ExcelKiller uses it to turn each Excel application's window handle into a
        /// process id it can match and kill.
        /// </summary>
        [DllImport("User32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// Short name used only to build the backup file name
        /// shortname_Schema_Errors_&lt;timestamp&gt;.html. ValidateXml sets it from its outcpy
        /// argument, and the resolvers' finally blocks read it again to rebuild the same backup
        /// name.
        /// </summary>
        public string shortname = "";       
        /// <summary>
        /// Path of the client's input workbook, set by ValidateXml. Each resolver copies this file
        /// and opens the copy, so Excel works on the copy rather than on this path.
        /// </summary>
        string ClientExcels = "";
        /// <summary>
        /// Report id kept as a string. "1005" switches the schema path in ValidateXml, and write()
        /// dispatches on "1001" and "1005" to pick a resolver, with any other value going to the
        /// ARF-sheet resolver.
        /// </summary>
        string ReportId = "";
        /// <summary>
        /// ValidateXml sets this to true at the start of each call, and every validation event sets
        /// it to false. It therefore ends false if even one warning or error was raised, and
        /// ValidateXml returns it unchanged.
        /// </summary>
        static bool isValid = true;
        /// <summary>
        /// Output folder, held statically. Every generated path is built as OutFilePath + "\\" +
        /// name: the error HTML, the backup folder and the temporary workbooks.
        /// </summary>
        static string OutFilePath = "";
        /// <summary>
        /// File name of the XML being validated. Its name without extension prefixes
        /// _Schema_Errors.html, so report.xml in the output folder yields report_Schema_Errors.html
        /// beside it.
        /// </summary>
        static string XmlFileName = "";
        /// <summary>
        /// Errors collected by the validation handler, in the order the reader raised them. It is
        /// static, so it must be cleared for each run, which ValidateXml does before validating.
        /// </summary>
        static List<ClsError> ErrorList = new List<ClsError>();
        /// <summary>
        /// write() sets this to the time the error file was written, in the form dd-MM-yyyy
        /// HH.mm.ss. The resolvers' finally blocks reuse it to rebuild the same backup file name,
        /// so write() must run before them.
        /// </summary>
        string timestamp = "";

        /// <summary>
        /// Validates OutPath\XmlFile against the schema and returns true only when no validation
        /// event fired. On failure it writes the error HTML and runs the matching resolver before
        /// returning, so the call can take long and starts Excel. Progress goes to BGWorker as 80
        /// after a pass and 100 after a failure, each with a resource status text.
        /// </summary>
        public bool ValidateXml(string OutPath, string XmlFile, string XsdPath, string NameSpace, BackgroundWorker BGWorker, string outcpy, string InputFilePath, string Rpt)
        {
            ReportId = Rpt;
            isValid = true;
            if (ErrorList.Count > 0)
            {
                ErrorList.Clear();
            }

            ClientExcels = InputFilePath;
            OutFilePath = OutPath;
            XmlFileName = XmlFile;
            shortname = outcpy;
            // A fresh schema set is built on each call, so no schema from an earlier run is
            // carried over into this validation.
            XmlSchemaSet sc = new XmlSchemaSet();
            // For report 1005 the XsdPath argument is ignored. It is replaced by base directory +
            // "\\" + the Path setting + "1005" + "\\TransactionBasedReport - Copy.xsd". The Path
            // setting is joined directly to the id, so it needs its own trailing separator for the
            // id to become a folder name.
            if (ReportId == "1005")
            {
                XsdPath = AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + ReportId + "\\TransactionBasedReport - Copy.xsd";
            }
            // Loads and registers the schema for the given target namespace. A missing file or an
            // invalid XSD throws here, before any document is read, and nothing in this method
            // catches it.
            sc.Add(NameSpace, XsdPath);
            XmlSchema compiled = null;
            // Keeps only the last schema that the set enumerates and passes that one to the reader
            // settings below.
            foreach (XmlSchema schema in sc.Schemas())
            {
                compiled = schema;
            }
            // Validation happens while reading. The reader checks each node against the schema
            // and, because a handler is attached, calls settings_ValidationEventHandler for each
            // problem instead of throwing.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(compiled);
            settings.ValidationEventHandler += new ValidationEventHandler(settings_ValidationEventHandler);
            settings.ValidationType = ValidationType.Schema;
            // The empty loop reads every node to drive validation to the end of the document. A
            // document that is not well-formed throws XmlException from Read, and that exception
            // is not caught here.
            using (XmlReader xml = XmlReader.Create((OutPath + "\\" + XmlFile), settings))
            {
                while (xml.Read()) ;
            }

            // Any error file from a previous run is deleted first. When this run is valid, that
            // leaves no stale error report beside the XML.
            if (File.Exists(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html"))
            {
                File.Delete(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html");
            }
            // write() also runs the resolver, so the Excel work happens only when at least one
            // event was collected.
            if (ErrorList.Count > 0)
            {
                write();
            }

            if (isValid)
            {
                BGWorker.ReportProgress(80, FIUReporting.Resources.ResFrmCreateXml.SchemaValSuccessStatus);
            }
            else
            {
                BGWorker.ReportProgress(100, FIUReporting.Resources.ResFrmCreateXml.SchemaValFailStatus);
            }
            return isValid;
        }

        /// <summary>
        /// Handler for each validation event. sender is the validating reader, and its LineNumber
        /// and LinePosition are read by reflection over its public properties, then parsed from
        /// their text into the error's line fields. The message has its schema namespace text
        /// removed before it is stored.
        /// </summary>
        void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            isValid = false;
            IList<PropertyInfo> props = new List<PropertyInfo>(sender.GetType().GetProperties());
            // Two message shapes are handled. When the message contains the phrase " in namespace
            // '<ns>'", that phrase is removed whole. Otherwise the namespace appears as a "<ns>:"
            // prefix on names, and it is removed together with the quoted XML Schema date and time
            // type names.
            if (e.Message.Contains(" in namespace 'http://www.tempuri.com/test_xsd.xsd'"))
            {
                // First throws InvalidOperationException if the sender type has no LineNumber or
                // LinePosition property, so this handler assumes a line-aware reader as sender.
                // int.Parse then needs their text to be a plain integer.
                ErrorList.Add(new ClsError
                {
                    PropPubBoolIsWarning = (e.Severity == XmlSeverityType.Warning),
                    PropPubStrDescription = e.Message.Replace(" in namespace 'http://www.tempuri.com/test_xsd.xsd'", ""),
                    PropPubIntLineNumber = int.Parse(props.First(p => p.Name == "LineNumber").GetValue(sender, null).ToString()),
                    PropPubIntLinePosition = int.Parse(props.First(p => p.Name == "LinePosition").GetValue(sender, null).ToString())

                });

            }
            else
            {
                ErrorList.Add(new ClsError
                {
                    PropPubBoolIsWarning = (e.Severity == XmlSeverityType.Warning),
                    PropPubStrDescription = e.Message.Replace("http://www.tempuri.com/test_xsd.xsd:", "").Replace("'http://www.w3.org/2001/XMLSchema:date'", "").Replace("'http://www.w3.org/2001/XMLSchema:time'", ""),
                    PropPubIntLineNumber = int.Parse(props.First(p => p.Name == "LineNumber").GetValue(sender, null).ToString()),
                    PropPubIntLinePosition = int.Parse(props.First(p => p.Name == "LinePosition").GetValue(sender, null).ToString())

                });
            }
        }



        /// <summary>
        /// Renders ErrorList as an HTML table in OutFilePath, copies it to the backup folder when
        /// backups are enabled, and then calls the resolver for ReportId. That resolver reopens a
        /// copy of this file in Excel and overwrites the file with a mapped version. The columns
        /// are severity, description, line number and line position. The resolvers depend on this
        /// order because they read line numbers from column C of the resulting worksheet.
        /// </summary>
        public void write()
        {
            // StreamWriter overwrites an existing file of this name, although ValidateXml has
            // already deleted the previous one.
            System.IO.StreamWriter outputFile = new StreamWriter(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html");
            // Row 1 holds the header, which is why the resolvers and ErrorDataTable start reading
            // worksheet rows at 2. The first header cell is empty and its column holds "Warning"
            // or "Error".
            outputFile.WriteLine("<html><table border=\"1\"><tr><th></th><th>Description</th><th>Line number</th><th>Line position</th></tr>");
            foreach (ClsError err in ErrorList)
            {
                // Descriptions are HTML-encoded so that characters such as < or & in schema
                // messages stay as text. Line number and position are plain integers.
                outputFile.WriteLine("<tr><td>" +
                (err.PropPubBoolIsWarning ? "Warning" : "Error") + "</td><td>" +
                                            System.Net.WebUtility.HtmlEncode(err.PropPubStrDescription) + "</td><td>" + err.PropPubIntLineNumber + "</td><td>" + err.PropPubIntLinePosition + "</td></tr>");
            }
            outputFile.WriteLine("</table></html>");
            outputFile.Close();
            // Stored in the field so the resolvers' finally blocks can rebuild the same backup
            // name. HH gives a 24-hour clock, and dots separate the time parts because colons are
            // not allowed in file names.
            timestamp = System.DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss");
            // The setting has the form "<bool>~<folder>", for example "true~Backup". The part
            // before '~' must be true or false or Boolean.Parse throws. A missing setting makes
            // Split throw on null, and a value without '~' makes [1] throw once backups are on.
            string IsErrorBackUp = System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"];

            if (Boolean.Parse(IsErrorBackUp.Split('~')[0]))
            {
                // The folder named after '~' in the setting is created here for the copy below.
                string IsErrorBackUpPath = OutFilePath + "\\" + IsErrorBackUp.Split('~')[1];

                //Check if directory exist
                if (!System.IO.Directory.Exists(IsErrorBackUpPath))
                    System.IO.Directory.CreateDirectory(IsErrorBackUpPath);

                // Origin is the file just written. The copy is named from shortname and timestamp:
                // for shortname "B1" it becomes B1_Schema_Errors_<timestamp>.html in the backup
                // folder.
                string Origin = OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html";
                // File.Copy does not overwrite, so an existing backup with the same name makes
                // this throw out of write() and ValidateXml.
                string Destination = OutFilePath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html";
                System.IO.File.Copy(Origin, Destination);
            }

            // Dispatch by report id. 1001 uses the CRF-sheet resolver, 1005 the TRF-sheet
            // resolver, and any other id the ARF-sheet resolver. Each receives the XML path, the
            // error HTML path and the client workbook path.
            if (ReportId == "1001")
            {
                SchemaErrorResolverCcr(OutFilePath + "\\" + XmlFileName, OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html", ClientExcels);
            }
            else if (ReportId == "1005")
            {
                SchemaErrorResolverEft(OutFilePath + "\\" + XmlFileName, OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html", ClientExcels);
            }
            else
            {
                SchemaErrorResolver(OutFilePath + "\\" + XmlFileName, OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html", ClientExcels);
            }

        }

        /// <summary>
        /// Returns the extension with its leading dot, for example ".xlsm" for "input.xlsm", or an
        /// empty string when the name has none.
        /// </summary>
        private string getExt(string ClientExcel)
        {
            string str = Path.GetExtension(ClientExcel);
            return str;
        }

        /// <summary>
        /// Returns the start of an OLE DB connection string for the workbook type: the ACE 12.0
        /// provider for .xlsm and the Jet 4.0 provider for .xls, compared case-insensitively. The
        /// .xls variant opens a single quote before the data source. Any other extension gives an
        /// empty string, and getConnStr2 supplies the matching tail.
        /// </summary>
        private string getConnStr1(string Ext)
        {
            string str1 = "";
            if (Ext.ToUpper() == ".XLSM")
            {
                str1 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=";
            }
            else if (Ext.ToUpper() == ".XLS")
            {
                str1 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source='";
            }
            return str1;
        }

        /// <summary>
        /// Returns the matching tail: Excel 12.0 or Excel 8.0 extended properties with HDR=Yes, so
        /// the first row is read as headers, and IMEX=1, so mixed columns are read as text. Other
        /// extensions give an empty string.
        /// </summary>
        private string getConnStr2(string Ext)
        {
            string str2 = "";
            if (Ext.ToUpper() == ".XLSM")
            {
                str2 = ";Extended Properties= 'Excel 12.0;HDR=Yes;IMEX=1'";
            }
            else if (Ext.ToUpper() == ".XLS")
            {
                str2 = ";Extended Properties= 'Excel 8.0;HDR=Yes;IMEX=1'";
            }
            return str2;
        }

        /// <summary>
        /// Resolver for ARF sheets, used for report ids other than 1001 and 1005. It opens the
        /// error HTML as a worksheet in one Excel instance and a copy of the client workbook in
        /// another. For each error row whose line points at exactly one XML element, it overwrites
        /// columns C, D and E with the client sheet name, the tag with its mapped column, and the
        /// client row, or a fixed value for batch fields. ErrorFileGen then rewrites the HTML, and
        /// the finally block kills both Excel processes and deletes the temporary files.
        /// </summary>
        private void SchemaErrorResolver(string xmlFilePath, string OriginalFileNm, string ClientExcel)
        {
            //To open input excel file and providing the Col name and value
            //Assign distinct range varibale

            string Ext = getExt(ClientExcel);
            string newExt = "";
            string str1 = getConnStr1(Ext);
            string str2 = getConnStr2(Ext);

            if (Ext == ".xlsm")
            {
                newExt = ".xlsx";
            }
            else
            {
                newExt = ".xls";
            }
            // One timestamp names both pathArr and the _files folder deleted at the end. The two
            // copies below take fresh timestamps, and the client copy uses a pattern with
            // underscores throughout. hh is a 12-hour clock.
            string timeStampErr = System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");
            // pathArr receives the edited worksheet after each mapped row and is deleted in the
            // finally block, so it never outlives the call.
            string pathArr = OutFilePath + "\\SchemaErrorExcel" + timeStampErr + ".xls";
            // The error HTML is copied to a .xls name so Excel opens it as a workbook. Its sheet
            // carries the first 31 characters of this file name, which the lookup of "New
            // Microsoft Office Excel 97-2" relies on.
            string workingExcel = OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss") + ".xls";
            string inpClientExcel = OutFilePath + "\\InputClientExcelCpy" + System.DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";
            // Both copies run before the try, and File.Copy does not overwrite. A copy that fails
            // therefore propagates out of write() and ValidateXml without the cleanup in finally.
            File.Copy(OriginalFileNm, workingExcel);
            // The copy is made from the ClientExcels field, not the ClientExcel parameter. write()
            // passes the field's value, so both name the same file.
            File.Copy(ClientExcels, inpClientExcel);
            string xmlParent = "";
            XElement xmlElement1 = null;
            // Two separate Excel instances are held so that ExcelKiller can find each one's
            // process through its window handle and kill both.
            Excel.ApplicationClass xAppOut = null;
            Excel.ApplicationClass xAppClient = null;
            Excel.Workbook xWorkBook = null;
            Excel.Workbook xClientBook = null;
            // Worksheet handles on the client copy, one per ARF sheet. Each is released in the
            // finally block if it was obtained.
            Excel._Worksheet xClientARFTRN = null;
            Excel._Worksheet xClientARFINP = null;
            Excel._Worksheet xClientARFACC = null;
            Excel._Worksheet xClientARFBRC = null;
            Excel._Worksheet xClientARFLPE = null;
            Excel._Worksheet xClientARFRPT = null;
            Excel._Worksheet xSheet = null;
            // cell1, cell2 and cell3 hold columns C, D and E of the current error row, and the
            // cln* ranges hold the client cell being compared. Only the last object each variable
            // points to is released in finally.
            Excel.Range cell1 = null;
            Excel.Range cell2 = null;
            Excel.Range cell3 = null;
            Excel.Range clnRPT1 = null;
            Excel.Range clnACC1 = null;
            Excel.Range clnARFTRN1 = null;
            try
            {
                // The inner try turns any failure into a message box showing the exception. The
                // outer try's finally always kills Excel and deletes the temporary files, whether
                // or not that happened.
                try
                {
                    xAppOut = new Excel.ApplicationClass();
                    // Arguments follow Workbooks.Open's positional order, with UpdateLinks 0 and
                    // ReadOnly false so that edits can be saved back out.
                    xWorkBook = xAppOut.Workbooks.Open(workingExcel, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);
                    xAppClient = new Excel.ApplicationClass();
                    xClientBook = xAppClient.Workbooks.Open(inpClientExcel, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);

                    // Sheets[name] throws when the client copy lacks one of these sheets, and the
                    // inner catch reports it. No row is mapped in that case.
                    xClientARFTRN = xClientBook.Sheets["ARFTRN"] as Excel.Worksheet;
                    xClientARFINP = xClientBook.Sheets["ARFINP"] as Excel.Worksheet;
                    xClientARFACC = xClientBook.Sheets["ARFACC"] as Excel.Worksheet;
                    xClientARFBRC = xClientBook.Sheets["ARFBRC"] as Excel.Worksheet;
                    xClientARFLPE = xClientBook.Sheets["ARFLPE"] as Excel.Worksheet;
                    xClientARFRPT = xClientBook.Sheets["ARFRPT"] as Excel.Worksheet;
                    // This is the worksheet Excel made from the error HTML. Row 1 is the header,
                    // and each later row is one error: A severity, B description, C line number, D
                    // line position, E empty.
                    xSheet = xWorkBook.Sheets["New Microsoft Office Excel 97-2"] as Excel._Worksheet;
                    int xlineNm = 0;
                    // Any exception inside the row loop is swallowed. The loop stops at that row,
                    // and ErrorFileGen still runs on the rows edited so far.
                    try
                    {
                        // Rows 2 to 1000 are scanned, and the loop stops at the first row with an
                        // empty column C, so at most 999 errors are mapped.
                        for (int i = 2; i <= 1000; i++)
                        {
                            // Column C holds the line number from write() until a mapped branch
                            // overwrites it with a client sheet name.
                            cell1 = xSheet.Cells[i, "C"] as Excel.Range;

                            //Check xslt output excel LineNumber not null
                            if (cell1.Value2 != null)
                            {
                                // int.Parse expects column C to still hold the line number. A
                                // non-numeric value throws and, through the swallowing catch, ends
                                // the loop.
                                int LineNm = int.Parse(cell1.Value2.ToString());
                                // Column D holds the line position and column E is empty until a
                                // branch below fills them.
                                cell2 = xSheet.Cells[i, "D"] as Excel.Range;
                                cell3 = xSheet.Cells[i, "E"] as Excel.Range;
                                // The XML is reloaded with line information for every error row.
                                // The query then keeps the elements whose start tag begins on the
                                // error line.
                                XDocument xml = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                                // When no element or more than one element starts on this line,
                                // the check below skips the row. Its line number and position then
                                // stay as write() produced them, and nothing is saved for it.
                                var elements = xml.Descendants().Select(x => new { x, lineInfo = (IXmlLineInfo)x }).Where(x => x.lineInfo.LineNumber == LineNm).Select(a => a.x);

                                //Check the LineNumber belongs to only 1 XML tag
                                if (elements.Count() == 1)
                                {
                                    // BranchRef is the BranchRefNum of a Branch element that is a
                                    // sibling of the error element, that is, another child of its
                                    // parent. Only the Account branch uses it, to match ARFACC
                                    // column C. It stays empty when no sibling Branch has one.
                                    string BranchRef = "";
                                    xmlElement1 = elements.First();
                                    var prt = xmlElement1.Parent;

                                    foreach (var item in prt.Elements())
                                    {
                                        // The flag is declared per sibling, so a Branch without
                                        // BranchRefNum does not stop the search. The outer loop
                                        // stops at the first Branch that has one.
                                        bool BranchExistFlg = false;
                                        if (item.Name.LocalName == "Branch")
                                        {
                                            foreach (var item1 in item.Elements())
                                            {
                                                if (item1.Name.LocalName == "BranchRefNum")
                                                {
                                                    BranchRef = item1.Value.ToString();
                                                    BranchExistFlg = true;
                                                    break;
                                                }
                                            }
                                            if (BranchExistFlg)
                                                break;
                                        }
                                    }
                                    if (xmlElement1.Name.LocalName == "ReportType")
                                    {
                                        // Element names are tested before any parent, so a
                                        // batch-header name such as BatchDate maps to ARFBAT
                                        // wherever it appears. Example: ReportType gives C
                                        // "ARFBAT", D "ReportType(F)" and E "2", which
                                        // ErrorFileGen prints as ARFBAT(2) and ReportType(F).
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "ReportType(F)";
                                        cell3.Value2 = "2";

                                    }
                                    else if (xmlElement1.Name.LocalName == "ReportFormatType")
                                    {
                                    }
                                    else if (xmlElement1.Name.LocalName == "DataStructureVersion")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "DataStructureVersion(F)";
                                        cell3.Value2 = "3";

                                    }
                                    else if (xmlElement1.Name.LocalName == "GenerationUtilityVersion")
                                    {
                                    }
                                    else if (xmlElement1.Name.LocalName == "DataSource")
                                    {
                                    }
                                    else if (xmlElement1.Name.LocalName == "ReportingEntityName")
                                    {
                                        // Reached only after the empty ReportFormatType,
                                        // GenerationUtilityVersion and DataSource branches. Those
                                        // three keep the row's original line number and position,
                                        // and because they match, no parent-based branch is tried
                                        // for them.
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "ReportingEntityName(F)";
                                        cell3.Value2 = "4";
                                    }
                                    else if (xmlElement1.Name.LocalName == "ReportingEntityCategory")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "ReportingEntityCategory(F)";
                                        cell3.Value2 = "5";
                                    }
                                    else if (xmlElement1.Name.LocalName == "RERegistrationNumber")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "RERegistrationNumber(F)";
                                        cell3.Value2 = "6";
                                    }
                                    else if (xmlElement1.Name.LocalName == "FIUREID")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "FIUREID(F)";
                                        cell3.Value2 = "7";
                                    }
                                    else if (xmlElement1.Name.LocalName == "POName")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "POName(F)";
                                        cell3.Value2 = "8";
                                    }
                                    else if (xmlElement1.Name.LocalName == "PODesignation")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "PODesignation(F)";
                                        cell3.Value2 = "9";
                                    }
                                    else if (xmlElement1.Name.LocalName == "BatchNumber")
                                    {
                                        // The fixed column E values do not follow the branch
                                        // order: BatchNumber to ReasonOfRevision take 19 to 26,
                                        // POEmail tested after them takes 18, and the POPhone and
                                        // POAddress parts take 15 to 17 and 10 to 14.
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "BatchNumber(F)";
                                        cell3.Value2 = "19";
                                    }
                                    else if (xmlElement1.Name.LocalName == "BatchDate")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "BatchDate(F)";
                                        cell3.Value2 = "20";
                                    }
                                    else if (xmlElement1.Name.LocalName == "MonthOfReport")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "MonthOfReport(F)";
                                        cell3.Value2 = "21";
                                    }
                                    else if (xmlElement1.Name.LocalName == "YearOfReport")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "YearOfReport(F)";
                                        cell3.Value2 = "22";
                                    }
                                    else if (xmlElement1.Name.LocalName == "OperationalMode")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "OperationalMode(F)";
                                        cell3.Value2 = "23";
                                    }
                                    else if (xmlElement1.Name.LocalName == "BatchType")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "BatchType(F)";
                                        cell3.Value2 = "24";
                                    }
                                    else if (xmlElement1.Name.LocalName == "OriginalBatchID")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "OriginalBatchID(F)";
                                        cell3.Value2 = "25";
                                    }
                                    else if (xmlElement1.Name.LocalName == "ReasonOfRevision")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "ReasonOfRevision(F)";
                                        cell3.Value2 = "26";
                                    }
                                    else if (xmlElement1.Name.LocalName == "POEmail")
                                    {
                                        cell1.Value2 = "ARFBAT";
                                        cell2.Value2 = "POEmail(F)";
                                        cell3.Value2 = "18";
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "POPhone")
                                    {
                                        if (xmlElement1.Name.LocalName == "Telephone")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "Telephone(F)";
                                            cell3.Value2 = "15";
                                        }
                                        else if (xmlElement1.Name.LocalName == "Mobile")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "Mobile(F)";
                                            cell3.Value2 = "16";

                                        }
                                        else if (xmlElement1.Name.LocalName == "Fax")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "Fax(F)";
                                            cell3.Value2 = "17";
                                        }
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "POAddress")
                                    {
                                        // Address-part names are matched only when the parent is
                                        // POAddress. The same names under other parents fall
                                        // through to the later branches.
                                        if (xmlElement1.Name.LocalName == "Address")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "Address(F)";
                                            cell3.Value2 = "10";
                                        }
                                        else if (xmlElement1.Name.LocalName == "City")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "City(F)";
                                            cell3.Value2 = "11";
                                        }
                                        else if (xmlElement1.Name.LocalName == "StateCode")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "StateCode(F)";
                                            cell3.Value2 = "12";
                                        }
                                        else if (xmlElement1.Name.LocalName == "PinCode")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "PinCode(F)";
                                            cell3.Value2 = "13";
                                        }
                                        else if (xmlElement1.Name.LocalName == "CountryCode")
                                        {
                                            cell1.Value2 = "ARFBAT";
                                            cell2.Value2 = "CountryCode(F)";
                                            cell3.Value2 = "14";
                                        }
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "Report")
                                    {
                                        // For an element directly under Report, the key is the
                                        // ReportSerialNum sibling. xmlParent is declared outside
                                        // the row loop and never reset, so a Report without
                                        // ReportSerialNum reuses the key found for an earlier row.
                                        foreach (var item in xmlElement1.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "ReportSerialNum")
                                            {
                                                xmlParent = item.Value.ToString();
                                                break;
                                            }
                                        }

                                        string xmlRow = "";
                                        // Client-sheet data rows are searched from row 6 to row
                                        // 1000, and the first match wins. When nothing matches,
                                        // xmlRow stays empty and column E is written empty, which
                                        // ErrorDataTable reads as an empty string.
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            // Only the cell text is trimmed before comparing. The
                                            // XML value is compared as read, so surrounding spaces
                                            // in the XML prevent a match.
                                            clnRPT1 = xClientARFRPT.Cells[er, "B"] as Excel.Range;
                                            if (clnRPT1.Value2 != null)
                                            {
                                                if (xmlParent == clnRPT1.Value2.ToString().Trim())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        // Column C becomes the client sheet name and column D the
                                        // tag with its client column. An error on Amount whose
                                        // mapping entry reads X becomes "Amount(X)", and a tag
                                        // missing from the mapping file gives "Amount()".
                                        cell1.Value2 = "ARFRPT";
                                        // The mapping path is base directory + "\\" + the Path
                                        // setting + "\\Column Mapping\\<sheet>.xml". GetcolumnName
                                        // loads it from disk on every call, so a missing file
                                        // throws into the swallowing catch.
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFRPT.xml"), xmlElement1.Name.LocalName.ToString());
                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "Account")
                                    {
                                        // For an element directly under Account, the key pair is
                                        // the AccountNumber inside its AccountDetails sibling plus
                                        // BranchRef from the earlier sibling search. A row matches
                                        // only when ARFACC column D, trimmed, equals the account
                                        // number and column C equals BranchRef.
                                        string xmlAccNo = "";
                                        bool AccNumExistsFlg = false;
                                        string acctNoTag = null;
                                        foreach (var item in xmlElement1.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "AccountDetails")
                                            {
                                                foreach (var item1 in item.Elements())
                                                {
                                                    if (item1.Name.LocalName == "AccountNumber")
                                                    {
                                                        xmlAccNo = item1.Value.ToString();
                                                        AccNumExistsFlg = true;
                                                        acctNoTag = item1.Name.LocalName.ToString();
                                                        break;
                                                    }

                                                }
                                                if (AccNumExistsFlg)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnACC1 = xClientARFACC.Cells[er, "D"] as Excel.Range;
                                            // Both D and C must hold a value, and a row with
                                            // either cell empty is skipped.
                                            var clnACC2 = xClientARFACC.Cells[er, "C"] as Excel.Range;
                                            if ((clnACC1.Value2 != null) && (clnACC2.Value2 != null))
                                            {
                                                // BranchRef is compared untrimmed. When no Branch
                                                // sibling supplied one, BranchRef is empty and no
                                                // row with text in column C can match.
                                                if (((xmlAccNo == clnACC1.Value2.ToString().Trim()) && (BranchRef == clnACC2.Value2.ToString())))
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        // Column D names AccountNumber and its mapped column
                                        // rather than the element that failed, because acctNoTag
                                        // holds the AccountNumber tag. When no AccountNumber was
                                        // found, acctNoTag is null, the lookup returns an empty
                                        // string, and D becomes "()".
                                        cell1.Value2 = "ARFACC";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFACC.xml"), acctNoTag);

                                        cell2.Value2 = acctNoTag + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;

                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "SuspicionDetails")
                                    {
                                        // SuspicionDetails sits one level below the report, so
                                        // ReportSerialNum is read from the grandparent's children
                                        // and matched against ARFRPT column B as in the Report
                                        // branch. xmlParent again carries over from earlier rows
                                        // when no serial number is found.
                                        foreach (var item in xmlElement1.Parent.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "ReportSerialNum")
                                            {
                                                xmlParent = item.Value.ToString();
                                                break;
                                            }
                                        }

                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnRPT1 = xClientARFRPT.Cells[er, "B"] as Excel.Range;
                                            if (clnRPT1.Value2 != null)
                                            {
                                                if (xmlParent == clnRPT1.Value2.ToString().Trim())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        cell1.Value2 = "ARFRPT";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFRPT.xml"), xmlElement1.Name.LocalName.ToString());
                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "AccountDetails")
                                    {
                                        // Under AccountDetails the key is only the sibling
                                        // AccountNumber, matched against trimmed ARFACC column D.
                                        // Unlike the Account branch, the branch reference is not
                                        // compared, so the first row with that account number
                                        // wins.
                                        string xmlAccNo = "";
                                        foreach (var item in xmlElement1.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "AccountNumber")
                                            {
                                                xmlAccNo = item.Value.ToString();
                                                break;
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnACC1 = xClientARFACC.Cells[er, "D"] as Excel.Range;
                                            if (clnACC1.Value2 != null)
                                            {
                                                if (xmlAccNo == clnACC1.Value2.ToString().Trim())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        cell1.Value2 = "ARFACC";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFACC.xml"), xmlElement1.Name.LocalName.ToString());
                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "Branch")
                                    {
                                        // Branch children are keyed by their BranchRefNum sibling
                                        // and matched against ARFBRC column C without trimming.
                                        // The BranchDetails, BranchAddress and BranchPhone
                                        // branches below find the same value one or two levels
                                        // higher.
                                        string xmlInstRefVal = "";
                                        foreach (var item in xmlElement1.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "BranchRefNum")
                                            {
                                                xmlInstRefVal = item.Value.ToString();
                                                break;
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            // clnRPT1 is reused as a holder for ARFBRC cells. It
                                            // matters only so that the last cell can be released
                                            // in finally.
                                            clnRPT1 = xClientARFBRC.Cells[er, "C"] as Excel.Range;
                                            if (clnRPT1.Value2 != null)
                                            {
                                                if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }

                                            }
                                        }
                                        cell1.Value2 = "ARFBRC";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "BranchDetails")
                                    {
                                        // BranchDetails is a child of Branch, so BranchRefNum is
                                        // read from the grandparent's children.
                                        string xmlInstRefVal = "";
                                        foreach (var item in xmlElement1.Parent.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "BranchRefNum")
                                            {
                                                xmlInstRefVal = item.Value.ToString();
                                                break;
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnRPT1 = xClientARFBRC.Cells[er, "C"] as Excel.Range;
                                            if (clnRPT1.Value2 != null)
                                            {
                                                if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }

                                            }
                                        }
                                        cell1.Value2 = "ARFBRC";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "BranchAddress")
                                    {
                                        // BranchAddress is two levels below Branch, so
                                        // BranchRefNum is read from the great-grandparent's
                                        // children. If it is not there, the key stays empty and,
                                        // because empty cells are skipped, no row matches.
                                        string xmlInstRefVal = "";
                                        foreach (var item in xmlElement1.Parent.Parent.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "BranchRefNum")
                                            {
                                                xmlInstRefVal = item.Value.ToString();
                                                break;
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnRPT1 = xClientARFBRC.Cells[er, "C"] as Excel.Range;
                                            if (clnRPT1.Value2 != null)
                                            {
                                                if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }

                                            }
                                        }
                                        cell1.Value2 = "ARFBRC";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "BranchPhone")
                                    {
                                        // BranchPhone uses the same two-level climb as
                                        // BranchAddress to reach the Branch and its BranchRefNum.
                                        string xmlInstRefVal = "";
                                        foreach (var item in xmlElement1.Parent.Parent.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "BranchRefNum")
                                            {
                                                xmlInstRefVal = item.Value.ToString();
                                                break;
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnRPT1 = xClientARFBRC.Cells[er, "C"] as Excel.Range;
                                            if (clnRPT1.Value2 != null)
                                            {
                                                if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }

                                            }
                                        }
                                        cell1.Value2 = "ARFBRC";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "Transaction")
                                    {

                                        // For Transaction children the key is the sibling
                                        // TransactionID, matched against ARFTRN column F. count
                                        // records whether TransactionID was found. When it was
                                        // not, column E gets six spaces instead of a row number,
                                        // so the cell is not empty.
                                        string xmlTransactionNo = "";
                                        int count = 0;
                                        foreach (var item in xmlElement1.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "TransactionID")
                                            {
                                                xmlTransactionNo = item.Value.ToString();
                                                count = count + 1;
                                                break;
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            // ARFTRN column F is compared to the XML value without
                                            // trimming on either side.
                                            clnARFTRN1 = xClientARFTRN.Cells[er, "F"] as Excel.Range;
                                            if (clnARFTRN1.Value2 != null)
                                            {
                                                if (xmlTransactionNo == clnARFTRN1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        cell1.Value2 = "ARFTRN";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFTRN.xml"), xmlElement1.Name.LocalName.ToString());

                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        if (count == 0)
                                        {
                                            cell3.Value2 = "      ";
                                        }
                                        else
                                        {
                                            cell3.Value2 = xmlRow;
                                        }
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "ProductTransaction")
                                    {

                                        // ProductTransaction sits under Transaction, so
                                        // TransactionID comes from the grandparent's children.
                                        // Otherwise this branch matches the Transaction branch,
                                        // including the six-space case.
                                        string xmlTransactionNo1 = "";
                                        int count = 0;
                                        foreach (var item in xmlElement1.Parent.Parent.Elements())
                                        {
                                            if (item.Name.LocalName == "TransactionID")
                                            {
                                                xmlTransactionNo1 = item.Value.ToString();
                                                count = count + 1;
                                                break;
                                            }
                                        }
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnARFTRN1 = xClientARFTRN.Cells[er, "F"] as Excel.Range;
                                            if (clnARFTRN1.Value2 != null)
                                            {
                                                if (xmlTransactionNo1 == clnARFTRN1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        cell1.Value2 = "ARFTRN";
                                        string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFTRN.xml"), xmlElement1.Name.LocalName.ToString());

                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        if (count == 0)
                                        {
                                            cell3.Value2 = "      ";
                                        }
                                        else
                                        {
                                            cell3.Value2 = xmlRow;
                                        }
                                    }
                                    else if (xmlElement1.Parent.Name.LocalName == "PersonDetails")
                                    {
                                        string xmlPersonName = "";
                                        int LegalCount = 0;
                                        int IndividualCount = 0;
                                        // PersonName, held in xmlPersonName, is the lookup key.
                                        // There is no break, so the last PersonName child wins. An
                                        // Individual child sends the lookup to ARFINP, and
                                        // otherwise a LegalPerson child sends it to ARFLPE. With
                                        // neither, the row is left unchanged.
                                        foreach (var item in xmlElement1.Parent.Elements())
                                        {

                                            if (item.Name.LocalName == "PersonName")
                                            {
                                                xmlPersonName = item.Value.ToString();
                                            }
                                            else if (item.Name.LocalName == "LegalPerson")
                                            {
                                                LegalCount = LegalCount + 1;
                                            }
                                            else if (item.Name.LocalName == "Individual")
                                            {
                                                IndividualCount = IndividualCount + 1;
                                            }
                                        }
                                        // ARFINP and ARFLPE are both searched on column E,
                                        // compared exactly and without trimming. The first
                                        // matching row from row 6 wins.
                                        if (IndividualCount > 0)
                                        {
                                            string xmlRow = "";
                                            for (int er = 6; er <= 1000; er++)
                                            {
                                                clnACC1 = xClientARFINP.Cells[er, "E"] as Excel.Range;
                                                if (clnACC1.Value2 != null)
                                                {
                                                    if (xmlPersonName == clnACC1.Value2.ToString())
                                                    {
                                                        xmlRow = er.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                            cell1.Value2 = "ARFINP";
                                            string columnName = "";
                                            // getAddressInpLpe is used when the element's parent
                                            // is CommunicationAddress or SecondAddress. It looks
                                            // the tag up beneath that address node in the mapping
                                            // file, and other tags use the flat lookup.
                                            if ((xmlElement1.Parent.Name.LocalName == "CommunicationAddress") || (xmlElement1.Parent.Name.LocalName == "SecondAddress"))
                                            {
                                                columnName = (getAddressInpLpe((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml"), xmlElement1.Name.LocalName.ToString(), xmlElement1.Parent.Name.LocalName.ToString()).ToString());
                                            }
                                            else
                                            {
                                                columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml"), xmlElement1.Name.LocalName.ToString());

                                            }
                                            cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                            cell3.Value2 = xmlRow;
                                        }
                                        else if (LegalCount > 0)
                                        {
                                            string xmlRow = "";
                                            for (int er = 6; er <= 1000; er++)
                                            {
                                                clnACC1 = xClientARFLPE.Cells[er, "E"] as Excel.Range;
                                                if (clnACC1.Value2 != null)
                                                {
                                                    if (xmlPersonName == clnACC1.Value2.ToString())
                                                    {
                                                        xmlRow = er.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                            cell1.Value2 = "ARFLPE";
                                            string columnName = "";
                                            if ((xmlElement1.Parent.Name.LocalName == "CommunicationAddress") || (xmlElement1.Parent.Name.LocalName == "SecondAddress"))
                                            {
                                                columnName = (getAddressInpLpe((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml"), xmlElement1.Name.LocalName.ToString(), xmlElement1.Parent.Name.LocalName.ToString())).ToString();
                                            }
                                            else
                                            {
                                                columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml"), xmlElement1.Name.LocalName.ToString());

                                            }
                                            cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                            cell3.Value2 = xmlRow;
                                        }
                                    }
                                    else if (xmlElement1.Parent.Parent.Name.LocalName == "PersonDetails")
                                    {
                                        // This branch handles elements one level deeper, inside a
                                        // child of PersonDetails such as an address node.
                                        // PersonName and the Individual or LegalPerson flags are
                                        // read from the grandparent's children, and the rest
                                        // mirrors the branch above. It is reached only when no
                                        // earlier parent-based branch matched.
                                        string xmlPersonName = "";
                                        int LegalCount = 0;
                                        int IndividualCount = 0;
                                        foreach (var item in xmlElement1.Parent.Parent.Elements())
                                        {

                                            if (item.Name.LocalName == "PersonName")
                                            {
                                                xmlPersonName = item.Value.ToString();
                                            }
                                            else if (item.Name.LocalName == "LegalPerson")
                                            {
                                                LegalCount = LegalCount + 1;
                                            }
                                            else if (item.Name.LocalName == "Individual")
                                            {
                                                IndividualCount = IndividualCount + 1;
                                            }
                                        }
                                        if (IndividualCount > 0)
                                        {
                                            string xmlRow = "";
                                            for (int er = 6; er <= 1000; er++)
                                            {
                                                clnACC1 = xClientARFINP.Cells[er, "E"] as Excel.Range;
                                                if (clnACC1.Value2 != null)
                                                {
                                                    if (xmlPersonName == clnACC1.Value2.ToString())
                                                    {
                                                        xmlRow = er.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                            cell1.Value2 = "ARFINP";
                                            string columnName = "";
                                            // Here the parent can be CommunicationAddress or
                                            // SecondAddress. The column name then comes from the
                                            // nested mapping entry <parent>/<tag>, for example
                                            // CommunicationAddress/City, so the same tag can map
                                            // to different columns per address.
                                            if ((xmlElement1.Parent.Name.LocalName == "CommunicationAddress") || (xmlElement1.Parent.Name.LocalName == "SecondAddress"))
                                            {
                                                columnName = (getAddressInpLpe((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml"), xmlElement1.Name.LocalName.ToString(), xmlElement1.Parent.Name.LocalName.ToString()).ToString());
                                            }
                                            else
                                            {
                                                columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml"), xmlElement1.Name.LocalName.ToString());

                                            }
                                            cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                            cell3.Value2 = xmlRow;
                                        }
                                        else if (LegalCount > 0)
                                        {
                                            string xmlRow = "";
                                            for (int er = 6; er <= 1000; er++)
                                            {
                                                clnACC1 = xClientARFLPE.Cells[er, "E"] as Excel.Range;
                                                if (clnACC1.Value2 != null)
                                                {
                                                    if (xmlPersonName == clnACC1.Value2.ToString())
                                                    {
                                                        xmlRow = er.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                            cell1.Value2 = "ARFLPE";
                                            string columnName = "";
                                            if ((xmlElement1.Parent.Name.LocalName == "CommunicationAddress") || (xmlElement1.Parent.Name.LocalName == "SecondAddress"))
                                            {
                                                columnName = (getAddressInpLpe((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml"), xmlElement1.Name.LocalName.ToString(), xmlElement1.Parent.Name.LocalName.ToString())).ToString();
                                            }
                                            else
                                            {
                                                columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml"), xmlElement1.Name.LocalName.ToString());

                                            }
                                            cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                            cell3.Value2 = xmlRow;
                                        }
                                    }
                                    // DisplayAlerts is off so that the repeated SaveAs over
                                    // pathArr replaces the file without a prompt. The workbook is
                                    // saved after every mapped row, and after the first SaveAs the
                                    // open workbook is pathArr.
                                    xAppOut.DisplayAlerts = false;
                                    // Saved with exclusive access. pathArr is only a temporary
                                    // file, and the finally block deletes it together with any
                                    // pathArr-named _files folder.
                                    xWorkBook.SaveAs(pathArr, Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, Excel.XlSaveAsAccessMode.xlExclusive, System.Type.Missing, false, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                                }

                            }
                            else
                                break;
                        }
                    }
                    catch
                    {
                    }
                    // ErrorFileGen reads the edited sheet from the open workbook, not from
                    // pathArr, and overwrites the error HTML with the mapped version.
                    ErrorFileGen(pathArr, xWorkBook);
                }
                catch (Exception ex)
                {
                    // Exceptions from starting Excel, opening workbooks, missing sheets or
                    // ErrorFileGen are shown to the user and not rethrown. write() and ValidateXml
                    // therefore continue and return normally.
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }
            }
            finally
            {
                // AutoRecover is switched off on each workbook that opened before the processes
                // are killed. When the second instance did not start, the first is killed alone.
                if (xAppOut != null & xAppClient != null)
                {
                    if (xWorkBook != null)
                        xWorkBook.EnableAutoRecover = false;
                    
                    if (xClientBook != null)
                        xClientBook.EnableAutoRecover = false;
                    // ExcelKiller reads Hwnd from both applications, so it runs while the
                    // application objects are still usable. The COM references below are released
                    // only afterwards.
                    ExcelKiller(xAppOut, xAppClient);
                }
                else if (xAppOut != null)
                {
                    // Passing the same application twice makes both process ids equal, so only
                    // that one process is killed.
                    ExcelKiller(xAppOut, xAppOut);
                }
                // Marshal.ReleaseComObject drops the runtime wrapper's reference on each COM
                // object still held. Only the last range each variable pointed to is released
                // here, and earlier ones are left to the collections below.
                if (cell1 != null)
                {
                    Marshal.ReleaseComObject(cell1);
                }
                if (cell2 != null)
                {
                    Marshal.ReleaseComObject(cell2);
                }
                if (cell3 != null)
                {
                    Marshal.ReleaseComObject(cell3);
                }
                if (xSheet != null)
                {
                    Marshal.ReleaseComObject(xSheet);
                }
                if (clnRPT1 != null)
                {
                    Marshal.ReleaseComObject(clnRPT1);
                }
                if (clnACC1 != null)
                {
                    Marshal.ReleaseComObject(clnACC1);
                }
                if (clnARFTRN1 != null)
                {
                    Marshal.ReleaseComObject(clnARFTRN1);
                }
                if (xClientARFTRN != null)
                {
                    Marshal.ReleaseComObject(xClientARFTRN);
                }
                if (xClientARFINP != null)
                {
                    Marshal.ReleaseComObject(xClientARFINP);
                }
                if (xClientARFACC != null)
                {
                    Marshal.ReleaseComObject(xClientARFACC);
                }
                if (xClientARFBRC != null)
                {
                    Marshal.ReleaseComObject(xClientARFBRC);
                }
                if (xClientARFLPE != null)
                {
                    Marshal.ReleaseComObject(xClientARFLPE);
                }
                if (xClientARFRPT != null)
                {
                    Marshal.ReleaseComObject(xClientARFRPT);
                }

                // Repeated collections let the remaining runtime wrappers be finalized, including
                // the per-cell ranges that the loops reassigned without releasing.
                GC.Collect();
                GC.Collect();
                GC.Collect();
                GC.Collect();
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }


                // The temporary files are deleted after the Excel processes are gone, so no
                // running instance still has them open.
                if (System.IO.File.Exists(pathArr))
                {
                    System.IO.File.Delete(pathArr);
                }
                if (System.IO.File.Exists(workingExcel))
                {
                    System.IO.File.Delete(workingExcel);
                }
                if (System.IO.File.Exists(inpClientExcel))
                {
                    System.IO.File.Delete(inpClientExcel);
                }
                // With backups enabled, the backup made in write() is replaced by the rewritten
                // HTML: it is deleted, then copied again under the same name built from timestamp.
                if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    // File.Delete does not throw for a missing file, so a backup removed in the
                    // meantime does not stop the copy that follows.
                    System.IO.File.Delete(OutFilePath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                    var OriginFile = OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html";
                    System.IO.File.Copy(OriginFile, OutFilePath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                }
                // Removes the companion folder named after pathArr when one exists, deleting its
                // contents recursively.
                if (System.IO.Directory.Exists(OutFilePath + "\\SchemaErrorExcel" + timeStampErr + "_files"))
                {
                    System.IO.Directory.Delete(OutFilePath + "\\SchemaErrorExcel" + timeStampErr + "_files", true);
                }
            }
        }

        /// <summary>
        /// Resolver for report 1005, working on TRF sheets. It follows SchemaErrorResolver's steps
        /// with different keys: branches use InstitutionRefNum against TRFBRC column D,
        /// transactions use a composite key, and persons under RelatedPersons are looked up in
        /// TRFINP or TRFLPE column C. The row loop has no catch of its own, so an exception goes to
        /// the message box and skips ErrorFileGenEft, leaving the HTML as write() produced it.
        /// </summary>
        private void SchemaErrorResolverEft(string xmlFilePath, string OriginalFileNm, string ClientExcel)
        {
            //To open input excel file and providing the Col name and value
            //Assign distinct range varibale

            string Ext = getExt(ClientExcel);
            string newExt = "";
            string str1 = getConnStr1(Ext);
            string str2 = getConnStr2(Ext);

            if (Ext == ".xlsm")
            {
                newExt = ".xlsx";
            }
            else
            {
                newExt = ".xls";
            }
            // Same naming scheme as SchemaErrorResolver: one timestamp for pathArr and its _files
            // folder, and fresh ones for the two copies.
            string timeStampErr = System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");
            string pathArr = OutFilePath + "\\SchemaErrorExcel" + timeStampErr + ".xls";
            string workingExcel = OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss") + ".xls";
            string inpClientExcel = OutFilePath + "\\InputClientExcelCpy" + System.DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";
            // As in the other resolvers, the copies are made before the try, and File.Copy throws
            // if a target of the same name exists.
            File.Copy(OriginalFileNm, workingExcel);
            File.Copy(ClientExcels, inpClientExcel);
            string xmlParent = "";
            XElement xmlElement1 = null;
            Excel.ApplicationClass xAppOut = null;
            Excel.ApplicationClass xAppClient = null;
            Excel.Workbook xWorkBook = null;
            Excel.Workbook xClientBook = null;
            // Worksheet handles on the client copy, one per TRF sheet. Each is released in finally
            // if it was obtained.
            Excel._Worksheet xClientTRFTRN1 = null;
            Excel._Worksheet xClientTRFINP1 = null;
            Excel._Worksheet xClientTRFPIN1 = null;
            Excel._Worksheet xClientTRFBRC1 = null;
            Excel._Worksheet xClientTRFLPE1 = null;
            Excel._Worksheet xClientTRFRPT1 = null;
            Excel._Worksheet xSheet = null;
            Excel.Range cell1 = null;
            Excel.Range cell2 = null;
            Excel.Range cell3 = null;
            Excel.Range clnRPT1 = null;
            Excel.Range clnACC1 = null;
            Excel.Range clnTRFTRN1 = null;
            try
            {
                try
                {
                    xAppOut = new Excel.ApplicationClass();
                    xWorkBook = xAppOut.Workbooks.Open(workingExcel, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);
                    xAppClient = new Excel.ApplicationClass();
                    xClientBook = xAppClient.Workbooks.Open(inpClientExcel, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);

                    // A missing sheet name throws here, and the inner catch reports it, ending the
                    // run before any row is mapped.
                    xClientTRFTRN1 = xClientBook.Sheets["TRFTRN"] as Excel.Worksheet;
                    xClientTRFINP1 = xClientBook.Sheets["TRFINP"] as Excel.Worksheet;
                    xClientTRFPIN1 = xClientBook.Sheets["TRFPIN"] as Excel.Worksheet;
                    xClientTRFBRC1 = xClientBook.Sheets["TRFBRC"] as Excel.Worksheet;
                    xClientTRFLPE1 = xClientBook.Sheets["TRFLPE"] as Excel.Worksheet;
                    xClientTRFRPT1 = xClientBook.Sheets["TRFRPT"] as Excel.Worksheet;
                    xSheet = xWorkBook.Sheets["New Microsoft Office Excel 97-2"] as Excel._Worksheet;
                    int xlineNm = 0;
                    // Rows 2 to 1000 until column C is empty, as in SchemaErrorResolver, but
                    // without a catch around the loop.
                    for (int i = 2; i <= 1000; i++)
                    {
                        cell1 = xSheet.Cells[i, "C"] as Excel.Range;

                        //Check xslt output excel LineNumber not null
                        if (cell1.Value2 != null)
                        {
                            // A non-numeric column C throws here. With no catch around the loop,
                            // that ends the run before ErrorFileGenEft.
                            int LineNm = int.Parse(cell1.Value2.ToString());
                            cell2 = xSheet.Cells[i, "D"] as Excel.Range;
                            cell3 = xSheet.Cells[i, "E"] as Excel.Range;
                            XDocument xml = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                            var elements = xml.Descendants().Select(x => new { x, lineInfo = (IXmlLineInfo)x }).Where(x => x.lineInfo.LineNumber == LineNm).Select(a => a.x);

                            //Check the LineNumber belongs to only 1 XML tag
                            if (elements.Count() == 1)
                            {
                                // There is no sibling search for a branch reference here. Each TRF
                                // branch below reads its key from the element's own ancestors.
                                xmlElement1 = elements.First();
                                // The TRFBAT branches mirror the ARFBAT ones, with the same
                                // element names and the same fixed column E values. They are
                                // tested before any parent-based branch.
                                if (xmlElement1.Name.LocalName == "ReportType")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "ReportType(F)";
                                    cell3.Value2 = "2";

                                }
                                else if (xmlElement1.Name.LocalName == "ReportFormatType")
                                {

                                }
                                else if (xmlElement1.Name.LocalName == "DataStructureVersion")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "DataStructureVersion(F)";
                                    cell3.Value2 = "3";

                                }
                                else if (xmlElement1.Name.LocalName == "GenerationUtilityVersion")
                                {
                                }
                                else if (xmlElement1.Name.LocalName == "DataSource")
                                {
                                }
                                else if (xmlElement1.Name.LocalName == "ReportingEntityName")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "ReportingEntityName(F)";
                                    cell3.Value2 = "4";
                                }
                                else if (xmlElement1.Name.LocalName == "ReportingEntityCategory")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "ReportingEntityCategory(F)";
                                    cell3.Value2 = "5";
                                }
                                else if (xmlElement1.Name.LocalName == "RERegistrationNumber")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "RERegistrationNumber(F)";
                                    cell3.Value2 = "6";
                                }
                                else if (xmlElement1.Name.LocalName == "FIUREID")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "FIUREID(F)";
                                    cell3.Value2 = "7";
                                }
                                else if (xmlElement1.Name.LocalName == "POName")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "POName(F)";
                                    cell3.Value2 = "8";
                                }
                                else if (xmlElement1.Name.LocalName == "PODesignation")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "PODesignation(F)";
                                    cell3.Value2 = "9";
                                }
                                else if (xmlElement1.Name.LocalName == "BatchNumber")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "BatchNumber(F)";
                                    cell3.Value2 = "19";
                                }
                                else if (xmlElement1.Name.LocalName == "BatchDate")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "BatchDate(F)";
                                    cell3.Value2 = "20";
                                }
                                else if (xmlElement1.Name.LocalName == "MonthOfReport")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "MonthOfReport(F)";
                                    cell3.Value2 = "21";
                                }
                                else if (xmlElement1.Name.LocalName == "YearOfReport")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "YearOfReport(F)";
                                    cell3.Value2 = "22";
                                }
                                else if (xmlElement1.Name.LocalName == "OperationalMode")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "OperationalMode(F)";
                                    cell3.Value2 = "23";
                                }
                                else if (xmlElement1.Name.LocalName == "BatchType")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "BatchType(F)";
                                    cell3.Value2 = "24";
                                }
                                else if (xmlElement1.Name.LocalName == "OriginalBatchID")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "OriginalBatchID(F)";
                                    cell3.Value2 = "25";
                                }
                                else if (xmlElement1.Name.LocalName == "ReasonOfRevision")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "ReasonOfRevision(F)";
                                    cell3.Value2 = "26";
                                }
                                else if (xmlElement1.Name.LocalName == "POEmail")
                                {
                                    cell1.Value2 = "TRFBAT";
                                    cell2.Value2 = "POEmail(F)";
                                    cell3.Value2 = "18";
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "POPhone")
                                {
                                    if (xmlElement1.Name.LocalName == "Telephone")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "Telephone(F)";
                                        cell3.Value2 = "15";
                                    }
                                    else if (xmlElement1.Name.LocalName == "Mobile")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "Mobile(F)";
                                        cell3.Value2 = "16";

                                    }
                                    else if (xmlElement1.Name.LocalName == "Fax")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "Fax(F)";
                                        cell3.Value2 = "17";
                                    }
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "POAddress")
                                {
                                    if (xmlElement1.Name.LocalName == "Address")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "Address(F)";
                                        cell3.Value2 = "10";
                                    }
                                    else if (xmlElement1.Name.LocalName == "City")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "City(F)";
                                        cell3.Value2 = "11";
                                    }
                                    else if (xmlElement1.Name.LocalName == "StateCode")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "StateCode(F)";
                                        cell3.Value2 = "12";
                                    }
                                    else if (xmlElement1.Name.LocalName == "PinCode")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "PinCode(F)";
                                        cell3.Value2 = "13";
                                    }
                                    else if (xmlElement1.Name.LocalName == "CountryCode")
                                    {
                                        cell1.Value2 = "TRFBAT";
                                        cell2.Value2 = "CountryCode(F)";
                                        cell3.Value2 = "14";
                                    }
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "Report")
                                {
                                    // For Report children the key is the ReportSerialNum sibling,
                                    // matched against trimmed TRFRPT column B. xmlParent is not
                                    // reset between rows, so an earlier row's value is reused when
                                    // none is found.
                                    foreach (var item in xmlElement1.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "ReportSerialNum")
                                        {
                                            xmlParent = item.Value.ToString();
                                            break;
                                        }
                                    }

                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientTRFRPT1.Cells[er, "B"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlParent == clnRPT1.Value2.ToString().Trim())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    // Column C becomes TRFRPT and column D the tag with its TRFRPT
                                    // column from the mapping file.
                                    cell1.Value2 = "TRFRPT";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFRPT.xml"), xmlElement1.Name.LocalName.ToString());
                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }

                                else if (xmlElement1.Parent.Name.LocalName == "Branch")
                                {
                                    // For Branch children the key is InstitutionRefNum rather than
                                    // BranchRefNum, matched against TRFBRC column D without
                                    // trimming.
                                    string xmlInstRefVal = "";
                                    foreach (var item in xmlElement1.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "InstitutionRefNum")
                                        {
                                            xmlInstRefVal = item.Value.ToString();
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientTRFBRC1.Cells[er, "D"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    cell1.Value2 = "TRFBRC";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
     
                                else if (xmlElement1.Parent.Name.LocalName == "BranchAddress")
                                {
                                    // BranchAddress elements read InstitutionRefNum from three
                                    // levels up, among the great-grandparent's children. If it is
                                    // not there, the key is empty and no filled cell matches.
                                    string xmlInstRefVal = "";
                                    foreach (var item in xmlElement1.Parent.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "InstitutionRefNum")
                                        {
                                            xmlInstRefVal = item.Value.ToString();
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientTRFBRC1.Cells[er, "D"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    cell1.Value2 = "TRFBRC";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "Phone")
                                {
                                    // Phone shares the three-level climb with BranchAddress. An
                                    // element under a Phone node at another depth finds no key and
                                    // so no row.
                                    string xmlInstRefVal = "";
                                    foreach (var item in xmlElement1.Parent.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "InstitutionRefNum")
                                        {
                                            xmlInstRefVal = item.Value.ToString();
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientTRFBRC1.Cells[er, "D"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    cell1.Value2 = "TRFBRC";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "Transaction")
                                {
                                    // Transaction children build a composite key. It starts with
                                    // ReportSerialNum from the grandparent, then appends
                                    // TransactionDate and TransactionRefNum from the parent's
                                    // children in document order, stopping at TransactionRefNum.
                                    // For R1, D1 and T1 the key is "R1D1T1", and a TransactionDate
                                    // placed after TransactionRefNum is left out. count stays 0
                                    // only if none of the three was found.
                                    string xmlReportSerialNum = "";
                                    string xmlTransactionKey = "";
                                    int count = 0;
                                    foreach (var item in xmlElement1.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "ReportSerialNum")
                                        {
                                            xmlReportSerialNum = item.Value.ToString();
                                            count = count + 1;
                                            break;
                                        }
                                    }
                                    // The serial number leads the key, so the two transaction
                                    // fields are appended after it in the order they appear.
                                    xmlTransactionKey = xmlReportSerialNum;
                                    foreach (var item1 in xmlElement1.Parent.Elements())
                                    {
                                        if (item1.Name.LocalName == "TransactionDate")
                                        {
                                            xmlTransactionKey = xmlTransactionKey + item1.Value.ToString();
                                            count = count + 1;
                                        }
                                        if (item1.Name.LocalName == "TransactionRefNum")
                                        {
                                            xmlTransactionKey = xmlTransactionKey + item1.Value.ToString();
                                            count = count + 1;
                                            break;

                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        // TRFTRN columns B, C and E are joined with
                                        // Convert.ToString, which turns empty cells into empty
                                        // strings. For the key above, a row must read R1, D1 and
                                        // T1 in those columns, and the text Excel returns for each
                                        // cell must equal the XML text exactly.
                                        var clnTRFTRN11 = xClientTRFTRN1.Cells[er, "B"] as Excel.Range;
                                        var clnTRFTRN12 = xClientTRFTRN1.Cells[er, "C"] as Excel.Range;
                                        var clnTRFTRN13 = xClientTRFTRN1.Cells[er, "E"] as Excel.Range;
                                        string trftrnCat = Convert.ToString(clnTRFTRN11.Value2) + Convert.ToString(clnTRFTRN12.Value2) + Convert.ToString(clnTRFTRN13.Value2); //match all three cols
                                        if (trftrnCat != null)
                                        {
                                            if (xmlTransactionKey == trftrnCat)
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell1.Value2 = "TRFTRN";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFTRN.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    // Six spaces appear only when no part of the key was found.
                                    // Otherwise an empty xmlRow means no row matched.
                                    if (count == 0)
                                    {
                                        cell3.Value2 = "      ";
                                    }
                                    else
                                    {
                                        cell3.Value2 = xmlRow;
                                    }
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "CustomerDetails")
                                {
                                    // CustomerDetails children are keyed by the grandparent's
                                    // ReportSerialNum alone, matched against TRFTRN column B. The
                                    // first transaction row carrying that serial number is
                                    // reported.
                                    string xmlReportSerialNum = "";
                                    int count = 0;
                                    foreach (var item in xmlElement1.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "ReportSerialNum")
                                        {
                                            xmlReportSerialNum = item.Value.ToString();
                                            count = count + 1;
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnTRFTRN1 = xClientTRFTRN1.Cells[er, "B"] as Excel.Range;
                                        if (clnTRFTRN1.Value2 != null)
                                        {
                                            if (xmlReportSerialNum == clnTRFTRN1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell1.Value2 = "TRFTRN";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFTRN.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    if (count == 0)
                                    {
                                        cell3.Value2 = "      ";
                                    }
                                    else
                                    {
                                        cell3.Value2 = xmlRow;
                                    }
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "RelatedPersons")
                                {
                                    // For RelatedPersons children, PersonName from the siblings
                                    // selects the row, and an Individual or LegalPerson sibling
                                    // decides between TRFINP and TRFLPE. With neither, the row is
                                    // left as is. PersonName has no break, so the last one wins.
                                    string xmlPersonName = "";
                                    int LegalCount = 0;
                                    int IndividualCount = 0;
                                    foreach (var item in xmlElement1.Parent.Elements())
                                    {

                                        if (item.Name.LocalName == "PersonName")
                                        {
                                            xmlPersonName = item.Value.ToString();
                                        }
                                        else if (item.Name.LocalName == "LegalPerson")
                                        {
                                            LegalCount = LegalCount + 1;
                                        }
                                        else if (item.Name.LocalName == "Individual")
                                        {
                                            IndividualCount = IndividualCount + 1;
                                        }
                                    }
                                    if (IndividualCount > 0)
                                    {
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            // TRFINP and TRFLPE are searched on column C, whereas
                                            // the ARF person sheets use column E. The comparison
                                            // is exact and untrimmed.
                                            clnACC1 = xClientTRFINP1.Cells[er, "C"] as Excel.Range;
                                            if (clnACC1.Value2 != null)
                                            {
                                                if (xmlPersonName == clnACC1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        cell1.Value2 = "TRFINP";
                                        string columnName = "";
                                        if ((xmlElement1.Parent.Name.LocalName == "CommunicationAddress") || (xmlElement1.Parent.Name.LocalName == "SecondAddress"))
                                        {
                                            columnName = (getAddressInpLpe((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFINP.xml"), xmlElement1.Name.LocalName.ToString(), xmlElement1.Parent.Name.LocalName.ToString()).ToString());
                                        }
                                        else
                                        {
                                            columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFINP.xml"), xmlElement1.Name.LocalName.ToString());

                                        }
                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                    else if (LegalCount > 0)
                                    {
                                        string xmlRow = "";
                                        for (int er = 6; er <= 1000; er++)
                                        {
                                            clnACC1 = xClientTRFLPE1.Cells[er, "C"] as Excel.Range;
                                            if (clnACC1.Value2 != null)
                                            {
                                                if (xmlPersonName == clnACC1.Value2.ToString())
                                                {
                                                    xmlRow = er.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        cell1.Value2 = "TRFLPE";
                                        string columnName = "";
                                        if ((xmlElement1.Parent.Name.LocalName == "CommunicationAddress") || (xmlElement1.Parent.Name.LocalName == "SecondAddress"))
                                        {
                                            columnName = (getAddressInpLpe((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFLPE.xml"), xmlElement1.Name.LocalName.ToString(), xmlElement1.Parent.Name.LocalName.ToString())).ToString();
                                        }
                                        else
                                        {
                                            columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFLPE.xml"), xmlElement1.Name.LocalName.ToString());

                                        }
                                        cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                        cell3.Value2 = xmlRow;
                                    }
                                }
                                // Saved after every mapped row, with alerts off so that the
                                // repeated SaveAs over pathArr does not prompt.
                                xAppOut.DisplayAlerts = false;
                                xWorkBook.SaveAs(pathArr, Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, Excel.XlSaveAsAccessMode.xlExclusive, System.Type.Missing, false, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                            }

                        }
                        else
                            break;
                    }
                    // Runs only when the loop finished without an exception, and rewrites the HTML
                    // from the in-memory workbook.
                    ErrorFileGenEft(pathArr, xWorkBook);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }
            }
            finally
            {
                // Cleanup matches SchemaErrorResolver: kill Excel, release the held COM objects,
                // collect, delete the temporary files, refresh the backup and remove the _files
                // folder.
                if (xAppOut != null & xAppClient != null)
                {
                    if (xWorkBook != null)
                        xWorkBook.EnableAutoRecover = false;
                    
                    if (xClientBook != null)
                        xClientBook.EnableAutoRecover = false;
                    ExcelKiller(xAppOut, xAppClient);
                }
                else if (xAppOut != null)
                {
                    ExcelKiller(xAppOut, xAppOut);
                }
                if (cell1 != null)
                {
                    Marshal.ReleaseComObject(cell1);
                }
                if (cell2 != null)
                {
                    Marshal.ReleaseComObject(cell2);
                }
                if (cell3 != null)
                {
                    Marshal.ReleaseComObject(cell3);
                }
                if (xSheet != null)
                {
                    Marshal.ReleaseComObject(xSheet);
                }
                if (clnRPT1 != null)
                {
                    Marshal.ReleaseComObject(clnRPT1);
                }
                if (clnACC1 != null)
                {
                    Marshal.ReleaseComObject(clnACC1);
                }
                if (clnTRFTRN1 != null)
                {
                    Marshal.ReleaseComObject(clnTRFTRN1);
                }
                if (xClientTRFTRN1 != null)
                {
                    Marshal.ReleaseComObject(xClientTRFTRN1);
                }
                if (xClientTRFINP1 != null)
                {
                    Marshal.ReleaseComObject(xClientTRFINP1);
                }
                if (xClientTRFPIN1 != null)
                {
                    Marshal.ReleaseComObject(xClientTRFPIN1);
                }
                if (xClientTRFBRC1 != null)
                {
                    Marshal.ReleaseComObject(xClientTRFBRC1);
                }
                if (xClientTRFLPE1 != null)
                {
                    Marshal.ReleaseComObject(xClientTRFLPE1);
                }
                if (xClientTRFRPT1 != null)
                {
                    Marshal.ReleaseComObject(xClientTRFRPT1);
                }

                GC.Collect();
                GC.Collect();
                GC.Collect();
                GC.Collect();
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }


                if (System.IO.File.Exists(pathArr))
                {
                    System.IO.File.Delete(pathArr);
                }
                if (System.IO.File.Exists(workingExcel))
                {
                    System.IO.File.Delete(workingExcel);
                }
                if (System.IO.File.Exists(inpClientExcel))
                {
                    System.IO.File.Delete(inpClientExcel);
                }

                // The backup refresh runs even when mapping failed, in which case it copies the
                // HTML as write() left it. It deletes the backup by the name rebuilt from
                // timestamp and copies the current file there.
                if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    System.IO.File.Delete(OutFilePath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                    var OriginFile = OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html";
                    System.IO.File.Copy(OriginFile, OutFilePath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                }
                if (System.IO.Directory.Exists(OutFilePath + "\\SchemaErrorExcel" + timeStampErr + "_files"))
                {
                    System.IO.Directory.Delete(OutFilePath + "\\SchemaErrorExcel" + timeStampErr + "_files", true);
                }
            }
        }

        /// <summary>
        /// Resolver for report 1001, working on CRF sheets. Batch, report, report-summary and
        /// branch elements are handled as in the other resolvers, with branches keyed by
        /// BranchRefNum against CRFBRC column C. TransactionDetails children are keyed by
        /// CurrencySerialNum against CRFTRN column D. Here the workbook is saved for every row with
        /// a line number, mapped or not, and finally also removes a _files folder named after the
        /// working copy.
        /// </summary>
        private void SchemaErrorResolverCcr(string xmlFilePath, string OriginalFileNm, string ClientExcel)
        {
            //To open input excel file and providing the Col name and value
            //Assign distinct range varibale

            string Ext = getExt(ClientExcel);
            string newExt = "";
            string str1 = getConnStr1(Ext);
            string str2 = getConnStr2(Ext);

            // timeStampErr names pathArr and both _files folders deleted in finally, while the two
            // copies take fresh timestamps.
            string timeStampErr = System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");
            string pathArr = OutFilePath + "\\SchemaErrorExcel" + timeStampErr + ".xls";
            string workingExcel = OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss") + ".xls";
            string inpClientExcel = OutFilePath + "\\InputClientExcelCpy" + System.DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";
            File.Copy(OriginalFileNm, workingExcel);
            File.Copy(ClientExcels, inpClientExcel);

            string xmlParent = "";
            XElement xmlElement1 = null;
            Excel.ApplicationClass xAppOut = null;
            Excel.ApplicationClass xAppClient = null;
            Excel.Workbook xWorkBook = null;
            Excel.Workbook xClientBook = null;
            Excel._Worksheet xClientCRFTRN = null;
            Excel._Worksheet xClientCRFBRC = null;
            Excel._Worksheet xClientCRFRPT = null;
            Excel._Worksheet xSheet = null;
            Excel.Range cell1 = null;
            Excel.Range cell2 = null;
            Excel.Range cell3 = null;
            Excel.Range clnRPT1 = null;
            Excel.Range clnCRFTRN1 = null;
            try
            {
                try
                {
                    xAppOut = new Excel.ApplicationClass();
                    xWorkBook = xAppOut.Workbooks.Open(workingExcel, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);
                    xAppClient = new Excel.ApplicationClass();
                    xClientBook = xAppClient.Workbooks.Open(inpClientExcel, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);

                    // Only three client sheets are opened, because the branches below search just
                    // CRFRPT, CRFBRC and CRFTRN.
                    xClientCRFTRN = xClientBook.Sheets["CRFTRN"] as Excel.Worksheet;
                    xClientCRFBRC = xClientBook.Sheets["CRFBRC"] as Excel.Worksheet;
                    xClientCRFRPT = xClientBook.Sheets["CRFRPT"] as Excel.Worksheet;
                    xSheet = xWorkBook.Sheets["New Microsoft Office Excel 97-2"] as Excel._Worksheet;
                    // Rows 2 to 1000 until column C is empty. There is no catch around the loop,
                    // so a failure ends at the inner catch without ErrorFileGen.
                    for (int i = 2; i <= 1000; i++)
                    {
                        cell1 = xSheet.Cells[i, "C"] as Excel.Range;

                        //Check xslt output excel LineNumber not null
                        if (cell1.Value2 != null)
                        {
                            int LineNm = int.Parse(cell1.Value2.ToString());
                            cell2 = xSheet.Cells[i, "D"] as Excel.Range;
                            cell3 = xSheet.Cells[i, "E"] as Excel.Range;
                            // The XML is reloaded with line information on every row, as in the
                            // other resolvers.
                            XDocument xml = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                            var elements = xml.Descendants().Select(x => new { x, lineInfo = (IXmlLineInfo)x }).Where(x => x.lineInfo.LineNumber == LineNm).Select(a => a.x);

                            //Check the LineNumber belongs to only 1 XML tag
                            if (elements.Count() == 1)
                            {
                                xmlElement1 = elements.First();
                                // The CRFBAT branches mirror ARFBAT and TRFBAT, with the same
                                // names and the same fixed column E values.
                                if (xmlElement1.Name.LocalName == "ReportType")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "ReportType(F)";
                                    cell3.Value2 = "2";

                                }
                                else if (xmlElement1.Name.LocalName == "ReportFormatType")
                                {

                                }
                                else if (xmlElement1.Name.LocalName == "DataStructureVersion")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "DataStructureVersion(F)";
                                    cell3.Value2 = "3";

                                }
                                else if (xmlElement1.Name.LocalName == "GenerationUtilityVersion")
                                {
                                }
                                else if (xmlElement1.Name.LocalName == "DataSource")
                                {
                                }
                                else if (xmlElement1.Name.LocalName == "ReportingEntityName")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "ReportingEntityName(F)";
                                    cell3.Value2 = "4";
                                }
                                else if (xmlElement1.Name.LocalName == "ReportingEntityCategory")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "ReportingEntityCategory(F)";
                                    cell3.Value2 = "5";
                                }
                                else if (xmlElement1.Name.LocalName == "RERegistrationNumber")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "RERegistrationNumber(F)";
                                    cell3.Value2 = "6";
                                }
                                else if (xmlElement1.Name.LocalName == "FIUREID")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "FIUREID(F)";
                                    cell3.Value2 = "7";
                                }
                                else if (xmlElement1.Name.LocalName == "POName")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "POName(F)";
                                    cell3.Value2 = "8";
                                }
                                else if (xmlElement1.Name.LocalName == "PODesignation")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "PODesignation(F)";
                                    cell3.Value2 = "9";
                                }
                                else if (xmlElement1.Name.LocalName == "BatchNumber")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "BatchNumber(F)";
                                    cell3.Value2 = "19";
                                }
                                else if (xmlElement1.Name.LocalName == "BatchDate")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "BatchDate(F)";
                                    cell3.Value2 = "20";
                                }
                                else if (xmlElement1.Name.LocalName == "MonthOfReport")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "MonthOfReport(F)";
                                    cell3.Value2 = "21";
                                }
                                else if (xmlElement1.Name.LocalName == "YearOfReport")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "YearOfReport(F)";
                                    cell3.Value2 = "22";
                                }
                                else if (xmlElement1.Name.LocalName == "OperationalMode")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "OperationalMode(F)";
                                    cell3.Value2 = "23";
                                }
                                else if (xmlElement1.Name.LocalName == "BatchType")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "BatchType(F)";
                                    cell3.Value2 = "24";
                                }
                                else if (xmlElement1.Name.LocalName == "OriginalBatchID")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "OriginalBatchID(F)";
                                    cell3.Value2 = "25";
                                }
                                else if (xmlElement1.Name.LocalName == "ReasonOfRevision")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "ReasonOfRevision(F)";
                                    cell3.Value2 = "26";
                                }
                                else if (xmlElement1.Name.LocalName == "POEmail")
                                {
                                    cell1.Value2 = "CRFBAT";
                                    cell2.Value2 = "POEmail(F)";
                                    cell3.Value2 = "18";
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "POPhone")
                                {
                                    if (xmlElement1.Name.LocalName == "Telephone")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "Telephone(F)";
                                        cell3.Value2 = "15";
                                    }
                                    else if (xmlElement1.Name.LocalName == "Mobile")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "Mobile(F)";
                                        cell3.Value2 = "16";

                                    }
                                    else if (xmlElement1.Name.LocalName == "Fax")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "Fax(F)";
                                        cell3.Value2 = "17";
                                    }
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "POAddress")
                                {
                                    if (xmlElement1.Name.LocalName == "Address")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "Address(F)";
                                        cell3.Value2 = "10";
                                    }
                                    else if (xmlElement1.Name.LocalName == "City")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "City(F)";
                                        cell3.Value2 = "11";
                                    }
                                    else if (xmlElement1.Name.LocalName == "StateCode")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "StateCode(F)";
                                        cell3.Value2 = "12";
                                    }
                                    else if (xmlElement1.Name.LocalName == "PinCode")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "PinCode(F)";
                                        cell3.Value2 = "13";
                                    }
                                    else if (xmlElement1.Name.LocalName == "CountryCode")
                                    {
                                        cell1.Value2 = "CRFBAT";
                                        cell2.Value2 = "CountryCode(F)";
                                        cell3.Value2 = "14";
                                    }
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "Report")
                                {
                                    // For Report children the key is the ReportSerialNum sibling,
                                    // matched against trimmed CRFRPT column B. xmlParent carries
                                    // over between rows when none is found.
                                    foreach (var item in xmlElement1.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "ReportSerialNum")
                                        {
                                            xmlParent = item.Value.ToString();
                                            break;
                                        }
                                    }

                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientCRFRPT.Cells[er, "B"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlParent == clnRPT1.Value2.ToString().Trim())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell1.Value2 = "CRFRPT";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFRPT.xml"), xmlElement1.Name.LocalName.ToString());
                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "ReportSummary")
                                {
                                    // ReportSummary sits under the report, so ReportSerialNum
                                    // comes from the grandparent's children. Otherwise this branch
                                    // matches the Report branch.
                                    foreach (var item in xmlElement1.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "ReportSerialNum")
                                        {
                                            xmlParent = item.Value.ToString();
                                            break;
                                        }
                                    }

                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientCRFRPT.Cells[er, "B"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlParent == clnRPT1.Value2.ToString().Trim())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell1.Value2 = "CRFRPT";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFRPT.xml"), xmlElement1.Name.LocalName.ToString());
                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "Branch")
                                {
                                    // For Branch children the key is the BranchRefNum sibling,
                                    // matched against CRFBRC column C untrimmed. BranchDetails
                                    // climbs one level and BranchAddress and BranchPhone climb two
                                    // to find the same value.
                                    string xmlInstRefVal = "";
                                    foreach (var item in xmlElement1.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "BranchRefNum")
                                        {
                                            xmlInstRefVal = item.Value.ToString();
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientCRFBRC.Cells[er, "C"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    cell1.Value2 = "CRFBRC";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "BranchDetails")
                                {
                                    string xmlInstRefVal = "";
                                    foreach (var item in xmlElement1.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "BranchRefNum")
                                        {
                                            xmlInstRefVal = item.Value.ToString();
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientCRFBRC.Cells[er, "C"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    cell1.Value2 = "CRFBRC";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "BranchAddress")
                                {
                                    string xmlInstRefVal = "";
                                    foreach (var item in xmlElement1.Parent.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "BranchRefNum")
                                        {
                                            xmlInstRefVal = item.Value.ToString();
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientCRFBRC.Cells[er, "C"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    cell1.Value2 = "CRFBRC";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "BranchPhone")
                                {
                                    string xmlInstRefVal = "";
                                    foreach (var item in xmlElement1.Parent.Parent.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "BranchRefNum")
                                        {
                                            xmlInstRefVal = item.Value.ToString();
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        clnRPT1 = xClientCRFBRC.Cells[er, "C"] as Excel.Range;
                                        if (clnRPT1.Value2 != null)
                                        {
                                            if (xmlInstRefVal == clnRPT1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    cell1.Value2 = "CRFBRC";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                                else if (xmlElement1.Parent.Name.LocalName == "TransactionDetails")
                                {

                                    // For TransactionDetails children the key is the
                                    // CurrencySerialNum sibling. Column E always receives xmlRow
                                    // here, which stays empty when no row matched, so there is no
                                    // six-space case.
                                    string xmlCurrencySerialNum = "";
                                    int count = 0;
                                    foreach (var item in xmlElement1.Parent.Elements())
                                    {
                                        if (item.Name.LocalName == "CurrencySerialNum")
                                        {
                                            xmlCurrencySerialNum = item.Value.ToString();
                                            count = count + 1;
                                            break;
                                        }
                                    }
                                    string xmlRow = "";
                                    for (int er = 6; er <= 1000; er++)
                                    {
                                        // CRFTRN column D is compared to the XML value untrimmed.
                                        clnCRFTRN1 = xClientCRFTRN.Cells[er, "D"] as Excel.Range;
                                        if (clnCRFTRN1.Value2 != null)
                                        {
                                            if (xmlCurrencySerialNum == clnCRFTRN1.Value2.ToString())
                                            {
                                                xmlRow = er.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    cell1.Value2 = "CRFTRN";
                                    string columnName = GetcolumnName((AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFTRN.xml"), xmlElement1.Name.LocalName.ToString());

                                    cell2.Value2 = xmlElement1.Name.LocalName + "(" + columnName + ")";
                                    cell3.Value2 = xmlRow;
                                }
                            }
                            // Runs for every row with a line number, including rows not mapped
                            // above. The first Save writes the working copy. After SaveAs the open
                            // workbook is pathArr, so later Saves and SaveAs calls write there.
                            xAppOut.DisplayAlerts = false;
                            xWorkBook.Save();
                            xWorkBook.SaveAs(pathArr, Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, Excel.XlSaveAsAccessMode.xlExclusive, System.Type.Missing, false, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                        }
                        else
                            break;
                    }
                    // Reached only when the loop ends without an exception. This resolver uses
                    // ErrorFileGen, not the Eft variant.
                    ErrorFileGen(pathArr, xWorkBook);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                }
            }
            finally
            {
                if (xAppOut != null & xAppClient != null)
                {
                    if (xWorkBook != null)
                        xWorkBook.EnableAutoRecover = false;
                    
                    if (xClientBook != null)
                        xClientBook.EnableAutoRecover = false;
                    ExcelKiller(xAppOut, xAppClient);
                }
                else if (xAppOut != null)
                {
                    ExcelKiller(xAppOut, xAppOut);
                }
                if (cell1 != null)
                {
                    Marshal.ReleaseComObject(cell1);
                }
                if (cell2 != null)
                {
                    Marshal.ReleaseComObject(cell2);
                }
                if (cell3 != null)
                {
                    Marshal.ReleaseComObject(cell3);
                }
                if (xSheet != null)
                {
                    Marshal.ReleaseComObject(xSheet);
                }
                if (clnRPT1 != null)
                {
                    Marshal.ReleaseComObject(clnRPT1);
                }
                if (clnCRFTRN1 != null)
                {
                    Marshal.ReleaseComObject(clnCRFTRN1);
                }
                if (xClientCRFTRN != null)
                {
                    Marshal.ReleaseComObject(xClientCRFTRN);
                }
                if (xClientCRFBRC != null)
                {
                    Marshal.ReleaseComObject(xClientCRFBRC);
                }
                if (xClientCRFRPT != null)
                {
                    Marshal.ReleaseComObject(xClientCRFRPT);
                }
                // The collections run after ReleaseComObject, so wrappers for the reassigned range
                // variables can be finalized before the files are deleted.
                GC.Collect();
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }
                

                if (System.IO.File.Exists(pathArr))
                {
                    System.IO.File.Delete(pathArr);
                }
                if (System.IO.File.Exists(workingExcel))
                {
                    System.IO.File.Delete(workingExcel);
                }
                if (System.IO.File.Exists(inpClientExcel))
                {
                    System.IO.File.Delete(inpClientExcel);
                }
                if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    System.IO.File.Delete(OutFilePath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                    var OriginFile = OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html";
                    System.IO.File.Copy(OriginFile, OutFilePath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] + "\\" + shortname + "_Schema_Errors_" + timestamp + ".html");
                }
                if (System.IO.Directory.Exists(OutFilePath + "\\SchemaErrorExcel" + timeStampErr + "_files"))
                {
                    System.IO.Directory.Delete(OutFilePath + "\\SchemaErrorExcel" + timeStampErr + "_files", true);
                }
                // Also removes a _files folder named after the working copy, built with
                // timeStampErr, when one exists.
                if (System.IO.Directory.Exists(OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + timeStampErr + "_files"))
                {
                    System.IO.Directory.Delete(OutFilePath + "\\New Microsoft Office Excel 97-2003 Worksheet" + timeStampErr + "_files", true);
                }
            }
        }

        /// <summary>
        /// Rewrites the error HTML from the edited worksheet. Rows come from ErrorDataTable,
        /// duplicates are dropped, and each kept row is numbered from 1. The columns are number,
        /// description (B), C + "(" + E + ")" under the Line number header, and D under the Line
        /// position header. A mapped error shows, for example, "ARFACC(7)" and "AccountNumber(X)",
        /// while an unmapped one shows "12()" and its original position.
        /// </summary>
        private void ErrorFileGen(string TempExcelPath, Excel.Workbook book)
        {
            // The sheet is read into the table before the HTML file is reopened for writing.
            DataTable ErrTable = ErrorDataTable(book);
            List<string> ErrList = new List<string>();

            // Excel opened only copies, so this HTML file is free to be overwritten while Excel
            // still runs. The backup copy is refreshed afterwards by the resolver's finally block.
            System.IO.StreamWriter outputFile = new StreamWriter(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html");
            // The first header reads "No" instead of write()'s empty header, because severity is
            // not printed in this version of the table.
            outputFile.WriteLine("<html><table border=\"1\"><tr><th>No</th><th>Description</th><th>Line number</th><th>Line position</th></tr>");

            int sno = 1;
            foreach (DataRow Eachrow in ErrTable.Rows)
            {
                string ErrStr = null;
                // The duplicate key is every column's text joined in order A to E. Two errors
                // mapping to the same sheet, row and column with the same description and severity
                // become one line.
                for (int j = 0; j < ErrTable.Columns.Count; j++)
                {
                    if (ErrTable.Columns[j].ColumnName == "C")
                    {
                        string getStr = Eachrow[ErrTable.Columns[j]].ToString();
                        // For column C only the part after the last '#' is kept, trimmed.
                        // "x#ARFACC" and "ARFACC" therefore give the same key part.
                        if (getStr.Contains("#"))
                        {
                            getStr = getStr.Split('#').Last<string>().Trim();
                        }
                        ErrStr = ErrStr + getStr;
                    }
                    else
                    {
                        ErrStr = ErrStr + Eachrow[ErrTable.Columns[j]].ToString();
                    }
                }
                
                // ErrList holds the keys already written, so a repeated key is skipped.
                if ((ErrStr != null) && (!(ErrList.Contains(ErrStr))) && ((Eachrow[ErrTable.Columns[4]].ToString() != null) || (Eachrow[ErrTable.Columns[4]].ToString() != string.Empty)))
                {
                    outputFile.WriteLine("<tr><td>" + sno + "</td><td>" +
                    Convert.ToString(Eachrow[ErrTable.Columns[1]]) + "</td><td>" + Convert.ToString(Eachrow[ErrTable.Columns[2]] + "(" + Convert.ToString(Eachrow[ErrTable.Columns[4]]) + ")") + "</td><td>" + Convert.ToString(Eachrow[ErrTable.Columns[3]]) + "</td></tr>");
                    // sno counts written rows only, so the numbering has no gaps after skipped
                    // duplicates.
                    sno = sno + 1;
                    ErrList.Add(ErrStr);
                }
            }
            outputFile.WriteLine("</table></html>");
            outputFile.Close();

        }

        /// <summary>
        /// Produces the same table as ErrorFileGen, using ToString where ErrorFileGen uses
        /// Convert.ToString. Every cell ErrorDataTable stores is a string, so the lines come out
        /// the same.
        /// </summary>
        private void ErrorFileGenEft(string TempExcelPath, Excel.Workbook book)
        {
            DataTable ErrTable = ErrorDataTable(book);
            List<string> ErrList = new List<string>();

            System.IO.StreamWriter outputFile = new StreamWriter(OutFilePath + "\\" + Path.GetFileNameWithoutExtension(OutFilePath + "\\" + XmlFileName) + "_Schema_Errors.html");
            outputFile.WriteLine("<html><table border=\"1\"><tr><th>No</th><th>Description</th><th>Line number</th><th>Line position</th></tr>");

            int sno = 1;
            foreach (DataRow Eachrow in ErrTable.Rows)
            {
                string ErrStr = null;
                for (int j = 0; j < ErrTable.Columns.Count; j++)
                {
                    if (ErrTable.Columns[j].ColumnName == "C")
                    {
                        string getStr = Eachrow[ErrTable.Columns[j]].ToString();
                        if (getStr.Contains("#"))
                        {
                            getStr = getStr.Split('#').Last<string>().Trim();
                        }
                        ErrStr = ErrStr + getStr;
                    }
                    else
                    {
                        ErrStr = ErrStr + Eachrow[ErrTable.Columns[j]].ToString();
                    }
                }
                
                if ((ErrStr != null) && (!(ErrList.Contains(ErrStr))) && ((Eachrow[ErrTable.Columns[4]].ToString() != null) || (Eachrow[ErrTable.Columns[4]].ToString() != string.Empty)))
                {
                    outputFile.WriteLine("<tr><td>" + sno + "</td><td>" + Eachrow[ErrTable.Columns[1]].ToString() + "</td><td>" + Eachrow[ErrTable.Columns[2]].ToString() + "(" + Eachrow[ErrTable.Columns[4]].ToString() + ")</td><td>" + Eachrow[ErrTable.Columns[3]].ToString() + "</td></tr>");
                    sno = sno + 1;
                    ErrList.Add(ErrStr);
                }
            }
            outputFile.WriteLine("</table></html>");
            outputFile.Close();

        }

        /// <summary>
        /// Kills the processes behind two Excel application objects. Each application's Hwnd is its
        /// main window handle, and GetWindowThreadProcessId turns it into a process id. Every
        /// process named Excel with either id is asked to close its main window and then killed.
        /// Callers set EnableAutoRecover false first.
        /// </summary>
        private void ExcelKiller(Excel.ApplicationClass eobj, Excel.ApplicationClass eClient)
        {
            //Get excel ID from Excel 
            int xhwnd = eobj.Application.Hwnd;
            // When both arguments are the same application, both ids come out equal and one
            // process is targeted.
            int chwnd = eClient.Application.Hwnd;
            uint xProcessId;
            GetWindowThreadProcessId((IntPtr)xhwnd, out xProcessId);
            uint cProcessId;
            GetWindowThreadProcessId((IntPtr)chwnd, out cProcessId);
            // Only processes found under the name Excel are compared, so a process id of any other
            // program is never killed here.
            Process[] processes = Process.GetProcessesByName("Excel");
            foreach (Process p in processes)
            {
                if ((p.Id == xProcessId) || (p.Id == cProcessId))
                {
                    // CloseMainWindow only posts a close request. Kill follows at once and ends
                    // the process whether or not it closed, discarding unsaved work.
                    p.CloseMainWindow();
                    p.Kill();
                }
            }
        }

        /// <summary>
        /// Kills every process whose ProcessName equals "EXCEL" exactly and whose main window title
        /// contains "ErrorExcel". It covers all processes visible to this one, not only instances
        /// this class started, and ends them without saving.
        /// </summary>
        public void KillErrorExcelProcesses()
        {
            int processRunning = Process.GetProcesses().Count();

            Process[] ps = Process.GetProcesses();
            foreach (Process p in ps)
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
        /// Loads the mapping file and returns the text of the first direct child of its root whose
        /// local name equals tagName. A root child &lt;Amount&gt;X&lt;/Amount&gt; gives "X" for
        /// "Amount". It returns an empty string when none matches, including when tagName is null,
        /// and a missing file throws.
        /// </summary>
        private string GetcolumnName(string mappingFile, string tagName)
        {
            string result = "";
            var xdoc = XDocument.Load(mappingFile);
            // Only direct children of the root are searched, so entries nested under address nodes
            // need getAddressInpLpe.
            foreach (XElement items in xdoc.Root.Elements())
            {
                if (items.Name.LocalName == tagName)
                {
                    result = items.Value.ToString();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Two-level lookup in the mapping file. For a root child named parentAddress, it returns
        /// the text of that node's child named tagName, so
        /// &lt;CommunicationAddress&gt;&lt;City&gt;X&lt;/City&gt;&lt;/CommunicationAddress&gt;
        /// gives "X". The outer loop does not stop, so if several root children share that name,
        /// the last one containing tagName wins. With no match the result is an empty string.
        /// </summary>
        private string getAddressInpLpe(string mappingFile, string tagName, string parentAddress)
        {
            string result = "";
            var xdoc = XDocument.Load(mappingFile);
            foreach (XElement items in xdoc.Root.Elements())
            {

                if (items.Name.LocalName == parentAddress)
                {

                    foreach (XElement items1 in items.Elements())
                    {
                        if (items1.Name.LocalName == tagName)
                        {
                            result = items1.Value.ToString();
                            break;
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Copies the error worksheet into a DataTable with string columns A to E. It adds one row
        /// per sheet row from 2 until the first empty column A, at most 999 rows. Columns B, C and
        /// D are read without a null check, so a filled column A expects them filled too, and an
        /// empty column E becomes an empty string.
        /// </summary>
        private DataTable ErrorDataTable(Excel.Workbook book)
        {
            DataTable Dt1 = new DataTable();

            //add cols
            Dt1.Columns.Add("A");
            Dt1.Columns.Add("B");
            Dt1.Columns.Add("C");
            Dt1.Columns.Add("D");
            Dt1.Columns.Add("E");
            DataRow dr;

            // Same sheet name as in the resolvers. The workbook passed in is the one they edited
            // in memory, so the table reflects their overwritten columns.
            Excel._Worksheet errorSheet = book.Sheets["New Microsoft Office Excel 97-2"] as Excel.Worksheet;
            Excel.Range cellRng;
            // Stops at the first empty column A, so rows after a gap are not read.
            for (int iRow = 2; iRow <= 1000; iRow++)
            {
                cellRng = errorSheet.Cells[iRow, "A"] as Excel.Range;
                if (cellRng.Value2 != null)
                {
                    dr = Dt1.NewRow();//new row creation
                    cellRng = errorSheet.Cells[iRow, "A"] as Excel.Range;
                    dr["A"] = cellRng.Value2.ToString();
                    cellRng = errorSheet.Cells[iRow, "B"] as Excel.Range;
                    dr["B"] = cellRng.Value2.ToString();
                    cellRng = errorSheet.Cells[iRow, "C"] as Excel.Range;
                    dr["C"] = cellRng.Value2.ToString();
                    cellRng = errorSheet.Cells[iRow, "D"] as Excel.Range;
                    dr["D"] = cellRng.Value2.ToString();
                    cellRng = errorSheet.Cells[iRow, "E"] as Excel.Range;
                    // Column E is empty for rows no branch filled, and the empty string keeps them
                    // printable as "<C>()" in the rewritten HTML.
                    dr["E"] = (cellRng.Value2 == null) ? string.Empty : cellRng.Value2.ToString();
                    Dt1.Rows.Add(dr);
                }
                else
                {
                    break;
                }

            }
            return Dt1;
        }


        /// <summary>
        /// Static validation handler with the same effect as the second branch of
        /// settings_ValidationEventHandler. It marks the run invalid and records the error with its
        /// line and position, removing the namespace prefix and the XML Schema date type name but
        /// not the time type name. The sender must expose LineNumber and LinePosition, or First
        /// throws.
        /// </summary>
        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            isValid = false;
            IList<PropertyInfo> props = new List<PropertyInfo>(sender.GetType().GetProperties());
            ErrorList.Add(new ClsError
            {
                PropPubBoolIsWarning = (args.Severity == XmlSeverityType.Warning),
                PropPubStrDescription = args.Message.Replace("http://www.tempuri.com/test_xsd.xsd:", "").Replace("'http://www.w3.org/2001/XMLSchema:date'", ""),
                PropPubIntLineNumber = int.Parse(props.First(p => p.Name == "LineNumber").GetValue(sender, null).ToString()),
                PropPubIntLinePosition = int.Parse(props.First(p => p.Name == "LinePosition").GetValue(sender, null).ToString())

            });
        }
    }
}
