using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml;
using System.Configuration;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using FIUReporting.Resources;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace FIUReporting.Classes
{
    /// <summary>
    /// Besides the interop declaration, an instance holds two pieces of state: the split size
    /// behind ProPubIntNoofReport, and liPathToRemove, which deleteEmptyRows rebuilds on every
    /// call. Both are read in the middle of FunPubGenerateXml, so two runs on one instance at the
    /// same time would share them.
    /// </summary>
    class ClsGenerateXml
    {
        /// <summary>
        /// Number of Report elements per split file, read by SplitOutputXml through
        /// ProPubIntNoofReport; it is 0 until a caller sets it.
        /// </summary>
        private int _noofReports;
        /// <summary>
        /// Win32 call that writes the id of the process owning a window handle to lpdw. ExcelKiller
        /// and FunKillExcelObj pass an Excel application's Hwnd to it so they can kill exactly the
        /// Excel process this class started.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdw);
       
        /// <summary>
        /// Must be set above zero before FunPubGenerateXml whenever the generated file can hold any
        /// Report element, because SplitOutputXml compares the Report count with it and divides by
        /// it when the count is larger. With a value of 10, a file with 10 or fewer reports is not
        /// split.
        /// </summary>
        public int ProPubIntNoofReport
        {
            get { return _noofReports; }
            set { _noofReports = value; }
        }
        //generates the xml file from input excel file
        public void FunPubGenerateXml(string InputFilePath, string OutputFolderPath, string ReportId, string XSDFile, string XSLTFile, BackgroundWorker BGWorker)
        {
            //notifies the status message to background work to form
            BGWorker.ReportProgress(5, ResFrmCreateXml.XMLGenStarted);
            // class that contains the report details
            ClsReport clsReport = new ClsReports().FunPubSelectByReportId(int.Parse(ReportId));
            // One ClsCommon instance serves the report-type, month and FIUREID lookups; each
            // lookup runs its query against the input workbook and reads only the first cell of
            // the first returned row, so a query that returns no rows throws instead of giving a
            // value.
            ClsCommon clsCommon = new ClsCommon();
            //notifies the status message to background work to form
            if (clsReport.PropPubStrReportName != clsCommon.FunPubDTQueryOnExcel(InputFilePath, clsReport.PropPubStrRptTypeQuery).Rows[0][0].ToString())
            {
                // The first cell returned by the report-type query must equal the configured
                // report name exactly, case and spaces included; otherwise the run ends at 100%
                // with the type-mismatch status, before any file is written or removed.
                BGWorker.ReportProgress(100, ResFrmCreateXml.ValExcelReportType);
                return;
            }
            
            // Last part of the output file name; it stays "XX" when the report has no month query,
            // that is when the query is null or only whitespace.
            string RptMonth = "XX";
            //execute the report period month query from the sheet kye/batch to obtain the report period month value
            if (clsReport.PropPubStrRptMonthQuery != null && clsReport.PropPubStrRptMonthQuery.Trim() != string.Empty)
                RptMonth = clsCommon.FunPubDTQueryOnExcel(InputFilePath, clsReport.PropPubStrRptMonthQuery).Rows[0][0].ToString();

            // Same rule as RptMonth: "XX" unless a non-blank FIUREID query is configured, in which
            // case the first cell of its result is used.
            string FIUREIDValue = "XX";
            //execute the FIUREID query from the sheet kye/batch to obtain the FIUREID  value
            if (clsReport.PropPubStrFIUREIDQuery != null && clsReport.PropPubStrFIUREIDQuery.Trim() != string.Empty)
                FIUREIDValue = clsCommon.FunPubDTQueryOnExcel(InputFilePath, clsReport.PropPubStrFIUREIDQuery).Rows[0][0].ToString();

            // Full base name, with report name, format, FIUREID and month joined by underscores: a
            // report RPT with format F1, FIUREID 123 and month 04 gives RPT_F1_123_04. The XML,
            // key error and DQR error files of one run all share this prefix.
            string XMLFileName = clsReport.PropPubStrReportName + "_" + clsReport.PropPubStrReportFormat + "_" + FIUREIDValue + "_" + RptMonth;
            // Shorter name without FIUREID and month, used for timestamped backup copies of error
            // files and passed to ValidateXml; with the values above it is RPT_F1.
            string XMLFileNameCopy = clsReport.PropPubStrReportName + "_" + clsReport.PropPubStrReportFormat;
            //path of xsd file
            string xsdPath = System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + ReportId + "\\" + XSDFile;

            //add schema to dataset
            DataSet oDataSet = new DataSet();
            // Builds the tables, columns and relations of the report's XSD, found under the
            // application base directory, the Path setting and the ReportId folder. The DataSet
            // has no rows yet, and its tables are later addressed by the parent tags of the
            // mappings.
            oDataSet.ReadXmlSchema(xsdPath);
            // The whole KEY0 sheet is read as a grid in which each column is one key rule: row
            // index 0 holds the rule name, 1 the sheet, 2 the description, and 3 onward the
            // results of that rule's checks.
            DataTable dtKeyErrors = new ClsCommon().FunPubDTQueryOnExcel(InputFilePath, "select * from [KEY0$]");
            List<ClsErrorHandling> lstError = new List<ClsErrorHandling>();
            
            
            //loop for key validation error for generated sheet, column wise 
            for (int i = 0; i < dtKeyErrors.Columns.Count; i++)
            {
                // A blank rule name ends the column scan, so rules must sit in adjacent columns
                // from the first one; columns after the first blank name are ignored even if
                // filled.
                if (dtKeyErrors.Rows[0][i].ToString() == "")
                    break;
                // Result cells start at row index 3, after the rule, sheet and description rows.
                for (int j = 3; j < dtKeyErrors.Rows.Count; j++)
                {
                    // The first blank result ends this rule's column, so results below a gap are
                    // not read.
                    if (dtKeyErrors.Rows[j][i].ToString() == "")
                        break;

                    // Any non-blank result other than TRUE, in any letter case, is a failure, and
                    // its cell text becomes the details. For a column holding TRUE, true, "Row 9
                    // blank" and then an empty cell, exactly one error is recorded.
                    if (dtKeyErrors.Rows[j][i].ToString().ToUpper() != "TRUE")
                    {
                        ClsErrorHandling clsError = new ClsErrorHandling();
                        // Rule, sheet and description come from the first three rows of the same
                        // column, so every failure in one column carries the same three values.
                        clsError.PropPubStrRule = dtKeyErrors.Rows[0][i].ToString();
                        clsError.PropPubStrSheet = dtKeyErrors.Rows[1][i].ToString();
                        clsError.PropPubStrErrorDescr = dtKeyErrors.Rows[2][i].ToString();
                        clsError.PropPubStrErrorDetails = dtKeyErrors.Rows[j][i].ToString();
                        lstError.Add(clsError);
                    }

                }
            }
            // A key error file left by an earlier run with the same base name is removed first, so
            // after this run the file exists only if this run found key failures.
            if (File.Exists(OutputFolderPath + "\\" + XMLFileName + "_Key_Errors.html"))
                File.Delete(OutputFolderPath + "\\" + XMLFileName + "_Key_Errors.html");

            //if the key validation throws any error, then error file is saved at output path and dqr problem is notified to form
            if (lstError.Count > 0)
            {

                // The failures are written as a four-column HTML table named after the full base
                // name; the writer creates the file or overwrites it.
                StreamWriter writer = new StreamWriter(OutputFolderPath + "\\" + XMLFileName + "_Key_Errors.html");
                //define with of the column's element

                writer.WriteLine("<html><table border=\"1\"><tr><th>Rule</th><th>Sheet</th><th>Error Description</th><th>Details</th></tr>");
                foreach (ClsErrorHandling clsError in lstError)
                {
                    // Each value is HTML-encoded, so cell text containing < or & shows as text
                    // instead of being read as markup.
                    writer.WriteLine("<tr><td>" + System.Net.WebUtility.HtmlEncode(clsError.PropPubStrRule) + "</td><td>" + System.Net.WebUtility.HtmlEncode(clsError.PropPubStrSheet) + "</td><td>" + System.Net.WebUtility.HtmlEncode(clsError.PropPubStrErrorDescr) + "</td><td>" + System.Net.WebUtility.HtmlEncode(clsError.PropPubStrErrorDetails) + "</td></tr>");
                }
                writer.WriteLine("</table></html>");
                // The writer is closed before the backup copy below, so the copy holds the whole
                // table and not just the part flushed so far.
                writer.Close();
                string ErrorTimestamp = DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss");
                // IsErrorBackUpEnabled is split on '~': the first part must parse as a Boolean
                // ("true" or "false", any case), and the second part names a folder under
                // OutputFolderPath. The key must be present, and when its first part is true it
                // must also have the second part.
                if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    // The backup folder is created on first use.
                    string FileBackupLocation = OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1];
                    if (!Directory.Exists(FileBackupLocation))
                        Directory.CreateDirectory(FileBackupLocation);
                    // The backup is named from the short base name plus the current time to the
                    // second, such as RPT_F1_Key_Errors_<time>.html. File.Copy is called without
                    // overwrite, so a file of that name must not already exist.
                    File.Copy(OutputFolderPath + "\\" + XMLFileName + "_Key_Errors.html", OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + XMLFileNameCopy + "_Key_Errors_" + System.DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss") + ".html");
                }
                // Key failures end the run here: no XML is written, and the caller sees 100% with
                // the key-failure status.
                BGWorker.ReportProgress(100, ResFrmCreateXml.KeyValFailStatus);

                return;
            }
            else
            {
                //notifies the status message to background work to form
                BGWorker.ReportProgress(35, ResFrmCreateXml.KeyValSuccessStatus);


                //storing and deleting the relationship between the tables temporarily
                List<DataRelation> lstDataRelation = new List<DataRelation>();
                // The same DataRelation objects are kept so they can be added back later with
                // their columns and nesting unchanged, while rows are added to every table with
                // the relations absent.
                foreach (DataRelation relation in (oDataSet.Relations))
                {
                    lstDataRelation.Add(relation);
                }
                // Removal runs from the last index down, so removing one relation does not shift
                // the indexes still to be visited.
                for (int i = oDataSet.Relations.Count - 1; i >= 0; i--)
                {
                    DataRelation relation = oDataSet.Relations[i];
                    oDataSet.Relations.RemoveAt(i);
                }

                //changes the datatype of the datacolumns fom the schema into string
                foreach (DataTable dataTable in oDataSet.Tables)
                {
                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        try
                        {
                            // Every column becomes an unlimited-length string, so workbook text of
                            // any length or format can be stored and the trim step below can write
                            // text into it. A column whose type change throws keeps its schema
                            // type.
                            dataColumn.DataType = typeof(string);
                            dataColumn.MaxLength = -1;
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
                //for reports other than 1001, the below columns need to be added to the SuspicionDetails table
                if (ReportId != "1001")
                {
                    // Reports other than 1001 get two extra columns in SuspicionDetails, so their
                    // schema must define that table. Column names within a DataTable must be
                    // unique, so AlertIndicator2 and AlertIndicator3 carry two more alert values
                    // under distinct names until the text replacement after the namespace step
                    // renames both to AlertIndicator.
                    oDataSet.Tables["SuspicionDetails"].Columns.Add(new DataColumn("AlertIndicator2"));
                    oDataSet.Tables["SuspicionDetails"].Columns.Add(new DataColumn("AlertIndicator3"));
                }
                //class query to select the mapping details in the parent map sheet
                IEnumerable<ClsParentMapping> clsParentMappings = new ClsParentMappings().FunPubGetParentMappings(ReportId);
                //class query to select the details in the query sheet
                IEnumerable<ClsQuery> clsQuries = new ClsQuerries(ReportId).FunPubSelectAll();



                // Query results are keyed by query id. When several parent mappings use the same
                // query, it runs against the workbook only once and later mappings reuse the same
                // DataTable.
                Dictionary<int, DataTable> dicExcelResults = new Dictionary<int, DataTable>();

                //iteration for each parent mapping
                foreach (ClsParentMapping objParentMapping in clsParentMappings)
                {
                    DataTable Dt;

                    //checks where the qiery is not executed twice and is been copied directly
                    if (!dicExcelResults.ContainsKey(objParentMapping.PropPubIntQueryId))
                    {
                        // The query text comes from the first query whose id matches the mapping;
                        // First throws if the query sheet has no such id.
                        Dt = new ClsCommon().FunPubDTQueryOnExcel(InputFilePath, clsQuries.First(a => a.PropPubIntQueryId == objParentMapping.PropPubIntQueryId).PropPubStrQuery);//execute the query and get the data
                        dicExcelResults.Add(objParentMapping.PropPubIntQueryId, Dt);
                    }
                    else
                        Dt = dicExcelResults[objParentMapping.PropPubIntQueryId];

                    //loop for each executed query result

                    foreach (DataRow Dr in Dt.Rows)
                    {
                        //Set all the null values as nullable. 
                        //This is set so that we can be flexible about allowing certain rows returned by the query to have blank child nodes
                        //when the corresponding xsd constraint is set, the xml will fail validation without this, if any child tags are blank


                        foreach (DataColumn Dc in oDataSet.Tables[objParentMapping.PropPubStrParentTag].Columns)
                        {
                            Dc.AllowDBNull = true;
                        }
                        //new row of the dataset as per the parent mappings
                        DataRow Row = oDataSet.Tables[objParentMapping.PropPubStrParentTag].NewRow();

                        //child mappings for each parent mapping
                        List<ClsChildMapping> lstCMap = objParentMapping.PropPubLstChildMap;
                        //loop for each child mapping
                        //assigns the value as per the excel results to the child nodes based on the datatype of the child node

                        foreach (ClsChildMapping objChildMapping in lstCMap)
                        {
                            // The value assigned depends on the target column's type name. After
                            // the string conversion above, nearly every column reports STRING; a
                            // UInt64 column that kept its type gets 0 for a blank source cell, and
                            // any other type gets an empty string. The child tag must name a
                            // column of the parent table and the mapped column must exist in the
                            // query result, or the lookup throws.
                            switch (oDataSet.Tables[objParentMapping.PropPubStrParentTag].Columns[objChildMapping.PropPubStrChildTag].DataType.Name.ToUpper())
                            {
                                case "STRING":
                                    Row[objChildMapping.PropPubStrChildTag] = Dr[objChildMapping.PropPubStrMapClmn] == DBNull.Value ? string.Empty : Dr[objChildMapping.PropPubStrMapClmn];
                                    break;
                                case "UINT64":
                                    // A blank source cell becomes 0 here rather than an empty
                                    // string, which a UInt64 column could not hold.
                                    Row[objChildMapping.PropPubStrChildTag] = Dr[objChildMapping.PropPubStrMapClmn] == DBNull.Value ? 0 : Dr[objChildMapping.PropPubStrMapClmn];
                                    break;
                                default:
                                    Row[objChildMapping.PropPubStrChildTag] = Dr[objChildMapping.PropPubStrMapClmn] == DBNull.Value ? string.Empty : Dr[objChildMapping.PropPubStrMapClmn];
                                    break;
                            }
                        }
                        //remove the spaces in the starting of the line of the row that has been entered in the excel

                        for (int i = 0; i < Row.ItemArray.Count(); i++)
                        {
                            // Every column of the new row, mapped or not, is replaced by its
                            // trimmed text, so a mapped value " 42 " is stored as "42". Columns
                            // still holding DBNull become empty strings, since DBNull.ToString()
                            // is empty.
                            Row[i] = Row[i].ToString().Trim();
                        }                        
                        //adds new row to the table
                        oDataSet.Tables[objParentMapping.PropPubStrParentTag].Rows.Add(Row);
                    }

                }

                //Restore the relationship between the tables temporarily
                for (int i = 0; i < lstDataRelation.Count; i++)
                {
                    // The relations go back only after every parent mapping has added its rows, so
                    // no relation is in place while a related table is still partly filled.
                    DataRelation relation = lstDataRelation[i];
                    oDataSet.Relations.Add(relation);
                }

                // Every row is marked Unchanged before the null sweep and the write.
                oDataSet.AcceptChanges();


                //replace the null values with empty strings
                foreach (DataTable dataTable in oDataSet.Tables)
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        foreach (DataColumn dataColumn in dataTable.Columns)
                        {
                            // Any DBNull left in any table becomes an empty string.
                            // DataSet.WriteXml leaves out null columns entirely, so this makes
                            // every schema column appear as an element, empty when there is no
                            // data. deleteEmptyRows later removes only the empty ones listed as
                            // non-mandatory, and the rest stay for the XSD check to flag.
                            if (dataRow[dataColumn.ColumnName] == DBNull.Value)
                            {
                                dataRow[dataColumn.ColumnName] = string.Empty;
                            }
                        }
                    }
                }
                // First write of the output file, with the DataSet's own name as the outer
                // element. The steps below rewrite the same path several times.
                oDataSet.WriteXml(OutputFolderPath + "\\" + XMLFileName + ".xml");

                // Reloaded as LINQ to XML so the outer DataSet element can be dropped.
                XDocument xd = (XDocument.Load(OutputFolderPath + "\\" + XMLFileName + ".xml"));
                // The first element under the DataSet element becomes the new document root; any
                // later sibling elements are not carried into xdFinal.
                XElement xe = (from xForm in xd.Root.Elements() select xForm).First();
                XDocument xdFinal = new XDocument();
                xdFinal.Add(xe);//restore the namespace

                XDocument CloneDocument = new XDocument();

                //The dataset reworked xml is just re-ordered based on the xsd file ordering, there are no more identifiation or removal of whitespace tags 

                CloneDocument.Add(new ClsDataSetExt().InitXDoc(ReportId).ReorderXDocByDSOrdinal(oDataSet, xdFinal.Root));
                // Report 1005 needs this renaming because table names within a DataSet are unique,
                // so its phone data lives in separate Branch_Phone, RelatedPersons_Phone and
                // CustomerDetails_Phone tables. The loops walk a fixed depth: root, its children,
                // their children, then firstTag at the fourth level and secondTag at the fifth. A
                // phone element at any other depth keeps its table name.
                if (ReportId == "1005")
                {
                    foreach (var rootTag in CloneDocument.Elements())
                    {
                        foreach (var report in rootTag.Elements())
                        {
                            foreach (var section in report.Elements())
                            {
                                foreach (var firstTag in section.Elements())
                                {
                                    // The renamed elements become plain Phone elements;
                                    // GetEftDqrExcel later recognises their fields by a parent
                                    // named Phone.
                                    if (firstTag.Name.LocalName == "Branch_Phone" ||
                                        firstTag.Name.LocalName == "RelatedPersons_Phone")
                                        firstTag.Name = "Phone";
                                    foreach (var secondTag in firstTag.Elements())
                                    {
                                        // CustomerDetails_Phone sits one level deeper, under a
                                        // fourth-level element, and is renamed there.
                                        if (secondTag.Name.LocalName == "CustomerDetails_Phone") secondTag.Name = "Phone";
                                    }
                                }
                            }
                        }
                    }
                }
                // The reordered tree, renamed for 1005, replaces the file written by the DataSet.
                CloneDocument.Save(OutputFolderPath + "\\" + XMLFileName + ".xml");


                //Call function to split and generate multiple report file with prefix with report ids
                SplitOutputXml(OutputFolderPath, XMLFileName);

                // A DQR file from an earlier run with the same base name is removed here, so the
                // file read after the XSLT step is this run's output.
                if (System.IO.File.Exists(OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html"))
                    System.IO.File.Delete(OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html");


                //remove the no input mandate tags
                string path = OutputFolderPath + "\\" + XMLFileName + ".xml";
                // Blank leaves listed in the report's NonMandate.xml are removed before the
                // namespace is added and before validation, so optional fields without data are
                // absent instead of empty.
                FindRemoveEmptyTags(path, ReportId);


                //namespace reloaded into the document
                var loaded = new XmlDocument();
                // With no resolver, loading the file fetches no external DTD or entity.
                loaded.XmlResolver = null;
                loaded.Load(OutputFolderPath + "\\" + XMLFileName + ".xml");
                // Setting xmlns on the root only changes the saved text. Once ValidateXml loads
                // the saved file, every unprefixed element falls into this namespace, which is the
                // same target namespace passed to ValidateXml below.
                loaded.DocumentElement.SetAttribute("xmlns", "http://www.tempuri.com/test_xsd.xsd");

                loaded.Save(path);

                //Generate the final XML file displaying the "Generated XML file(pre validation) has been generated. XML validation, test completion and final XML generation is currently in progress" as the status
                BGWorker.ReportProgress(70, ResFrmCreateXml.XmlFileCreateSuccess);

                //Workaround for the AlertIndicator tag

                if (ReportId != "1001")
                {
                    // Plain text replacement over the whole file, tags and values alike, turns
                    // every AlertIndicator2 or AlertIndicator3 into AlertIndicator, so
                    // <AlertIndicator2>X</AlertIndicator2> becomes
                    // <AlertIndicator>X</AlertIndicator>. This runs after the namespace step and
                    // before validation, so the XSD only ever sees the single name.
                    string Text = System.IO.File.ReadAllText(OutputFolderPath + "\\" + XMLFileName + ".xml");
                    Text = Text.Replace("AlertIndicator2", "AlertIndicator");
                    System.IO.File.WriteAllText(OutputFolderPath + "\\" + XMLFileName + ".xml", Text);
                    Text = System.IO.File.ReadAllText(OutputFolderPath + "\\" + XMLFileName + ".xml");
                    Text = Text.Replace("AlertIndicator3", "AlertIndicator");
                    System.IO.File.WriteAllText(OutputFolderPath + "\\" + XMLFileName + ".xml", Text);
                }

                
                ClsValidateXml clsValidateXml = new ClsValidateXml();


                // ValidateXml receives the namespaced file, the XSD path and the namespace; the
                // flag it returns decides whether the XSLT stage runs.
                bool IsXsdValid = clsValidateXml.ValidateXml(OutputFolderPath, XMLFileName + ".xml", xsdPath, "http://www.tempuri.com/test_xsd.xsd", BGWorker, XMLFileNameCopy, InputFilePath, ReportId);

                //Remove the namespace generated
                XDocument RemoveNamespace = XDocument.Load(OutputFolderPath + "\\" + XMLFileName + ".xml");
                // The namespace is stripped and the file saved whether or not validation passed,
                // so the file left on disk has no namespace in both cases and the XSLT below sees
                // unqualified names.
                RemoveNamespace = this.RemoveNamespace(RemoveNamespace);
                RemoveNamespace.Save(OutputFolderPath + "\\" + XMLFileName + ".xml");
                // An XSD failure ends the run here; this method reports nothing more, and no DQR
                // file is produced.
                if (!IsXsdValid)
                    return;


                // Helper.xml in the report's folder is loaded, updated and saved back in place
                // before the transform; its root must have a Today element.
                XDocument xHelper = XDocument.Load(System.AppDomain.CurrentDomain.BaseDirectory +"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + ReportId + "\\Helper.xml");
                // Today is written as yyyy-MM-dd from the local clock, so anything the stylesheet
                // reads from Helper.xml sees the run date.
                xHelper.Root.Element("Today").SetValue(System.DateTime.Now.ToString("yyyy-MM-dd"));
                xHelper.Save(System.AppDomain.CurrentDomain.BaseDirectory +"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + ReportId + "\\Helper.xml");
                string xmlFilePath = OutputFolderPath + "\\" + XMLFileName + ".xml";

                //the xslt file is applied to the generated xml file and validated against the helper excel file
                FunPriDQRValidation(xmlFilePath, System.AppDomain.CurrentDomain.BaseDirectory +"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + ReportId + "\\" + XSLTFile, OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html");
                // Captured once, so the backup copied below and the one replaced in the mapper's
                // finally block share one name.
                string DqrTimestamp = DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss");

                string text = System.IO.File.ReadAllText(OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html");
                // The stylesheet result counts as "no errors" only when, after dropping NUL
                // characters and trimming, it is exactly this header-only table. Any change in
                // the stylesheet's XML declaration, spacing or header text sends every run into
                // the error branch.
                if (text.Replace("\0", "").Trim() == "<?xml version=\"1.0\" encoding=\"utf-8\"?><table border=\"1\"><tr><th>Severity</th><th>Type</th><th>Description</th><th>Position</th></tr></table>")
                {
                    // An error-free DQR file is deleted, so a DQR file left in the output folder
                    // means errors were found.
                    File.Delete(OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html");
                    BGWorker.ReportProgress(100, ResFrmCreateXml.DataQualityValSuccessStatus);
                    MessageBox.Show(ResFrmCreateXml.HashXmlFileCreateSuccess);
                }
                else
                {
                    // The raw stylesheet output is backed up before mapping rewrites it; the
                    // mapper later deletes this copy and copies its rewritten list under the same
                    // timestamped name.
                    if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                    {
                        string FileBackupLocation = OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1];
                        if (!Directory.Exists(FileBackupLocation))
                            Directory.CreateDirectory(FileBackupLocation);
                        File.Copy(OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html", OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + XMLFileNameCopy + "_DQR_Errors_" + DqrTimestamp + ".html");

                    }

                    // The mapper is chosen by report id: 1001 and 1005 have their own sheet
                    // layouts, and every other id goes to GetDqrExcel. All three take the same
                    // arguments.
                    if (ReportId == "1001")
                    {
                        GetCcrDqrExcel(OutputFolderPath + "\\" + XMLFileName + ".xml", OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html", InputFilePath, OutputFolderPath, XMLFileNameCopy, DqrTimestamp);
                    }
                    else if (ReportId == "1005")
                    {
                        GetEftDqrExcel(OutputFolderPath + "\\" + XMLFileName + ".xml", OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html", InputFilePath, OutputFolderPath, XMLFileNameCopy, DqrTimestamp);
                    }
                    else
                    {
                        //Function to generate DQR errors excel sheet
                        GetDqrExcel(OutputFolderPath + "\\" + XMLFileName + ".xml", OutputFolderPath + "\\" + XMLFileName + "_DQR_Errors.html", InputFilePath, OutputFolderPath, XMLFileNameCopy, DqrTimestamp);
                    }

                    //notify that the issues have been found in the xml file
                    BGWorker.ReportProgress(100, ResFrmCreateXml.DataQualityValFailStatus);
                    // Both outcomes show the same message; only the progress status reported just
                    // before tells success from failure.
                    MessageBox.Show(ResFrmCreateXml.HashXmlFileCreateSuccess);
                }
            }
        }

        /// <summary>
        /// Reads the error list that Excel opened from the copied HTML file: columns A to F of the
        /// named worksheet, from row 2 (row 1 is the header) up to row 1000. Reading stops at the
        /// first row whose column A is empty, so at most 999 rows are returned, each cell as text.
        /// </summary>
        private DataTable ErrorDataTable(Microsoft.Office.Interop.Excel.Workbook book)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("A");
            dt.Columns.Add("B");
            dt.Columns.Add("C");
            dt.Columns.Add("D");
            dt.Columns.Add("E");
            dt.Columns.Add("F");

            DataRow drow;

            Microsoft.Office.Interop.Excel.Worksheet _excelSheet2 = book.Sheets["New Microsoft Office Excel 97-2"] as Microsoft.Office.Interop.Excel.Worksheet;
            Microsoft.Office.Interop.Excel.Range range;
            // Column A (Severity) alone decides whether a row exists, so rows whose mapping left
            // D, E or F blank are still read.
            for (int i = 2; i <= 1000; i++)
            {
                range = _excelSheet2.Cells[i, "A"] as Microsoft.Office.Interop.Excel.Range;
                if (range.Value2 != null)
                {
                    drow = dt.NewRow();
                    range = _excelSheet2.Cells[i, "A"] as Microsoft.Office.Interop.Excel.Range;
                    // Convert.ToString turns an empty cell into an empty string and a number into
                    // its text, so A to D are never null.
                    drow["A"] = Convert.ToString(range.Value2);

                    range = _excelSheet2.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                    drow["B"] = Convert.ToString(range.Value2);

                    range = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                    drow["C"] = Convert.ToString(range.Value2);

                    range = _excelSheet2.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                    drow["D"] = Convert.ToString(range.Value2);

                    range = _excelSheet2.Cells[i, "E"] as Microsoft.Office.Interop.Excel.Range;
                    // E and F get the same result written out explicitly: null becomes an empty
                    // string, anything else its ToString text.
                    drow["E"] = range.Value2 == null ? string.Empty : range.Value2.ToString();

                    range = _excelSheet2.Cells[i, "F"] as Microsoft.Office.Interop.Excel.Range;
                    drow["F"] = range.Value2 == null ? string.Empty : range.Value2.ToString();

                    dt.Rows.Add(drow);
                }
                else
                {
                    break;
                }

            }
            return dt;
        }

        /// <summary>
        /// Writes numbered part files next to the main output when it holds more Report elements
        /// than ProPubIntNoofReport, and leaves the main file whole. It runs before the empty-tag
        /// removal, namespace and AlertIndicator steps, which touch only the main file, so the
        /// parts keep the form the file had at this point.
        /// </summary>
        private void SplitOutputXml(string outputXmlPath, string outputXmlFileName)
        {
            XDocument xdSource = XDocument.Load(outputXmlPath + "\\" + outputXmlFileName + ".xml");
            // Matches unqualified Report elements at any depth.
            var TransReport = xdSource.Descendants("Report");

            // With a split size of 10, exactly 10 reports write nothing; 11 reports cause a split.
            if (TransReport.Count() > ProPubIntNoofReport)
            {

                // Ceiling division: 25 reports with a size of 10 give 2 with remainder 5, so 3
                // parts.
                int iterationCount = TransReport.Count() / ProPubIntNoofReport;
                int remainder = TransReport.Count() % ProPubIntNoofReport;
                if (remainder > 0)
                    iterationCount++;

                for (int i = 1; i <= iterationCount; i++)
                {
                    // Each part starts from a fresh load of the full file, so removals for one
                    // part never affect the next.
                    XDocument xdest = XDocument.Load(outputXmlPath + "\\" + outputXmlFileName + ".xml");
                    int sIndex = 1;
                    if (i > 1)
                        sIndex = (ProPubIntNoofReport * (i - 1)) + 1;
                    // Part i keeps serial numbers from size*(i-1)+1 to size*i; with size 10, part
                    // 3 keeps 21 to 30.
                    int eIndex = (ProPubIntNoofReport * i);

                    // The first BatchNumber under a BatchDetails element gets _i appended, so part
                    // 2 of batch B7 carries B7_2; First throws if there is no such element.
                    var BatchNumber= xdest.Descendants("BatchDetails").Elements("BatchNumber").First();
                    BatchNumber.Value = BatchNumber.Value+"_"+i;
                    // Reports are kept by the value of their ReportSerialNum, not by position, so
                    // serial numbers must be integers counting up from 1 for every report to land
                    // in exactly one part. Every Report needs that child, and a non-numeric value
                    // throws.
                    xdest.Descendants("Report").Where(Rep => Convert.ToInt32(Rep.Element("ReportSerialNum").Value) < sIndex || Convert.ToInt32(Rep.Element("ReportSerialNum").Value) > eIndex).Remove();
                    // Parts are saved as <base>_1.xml, <base>_2.xml and so on, replacing files of
                    // the same name.
                    xdest.Save(outputXmlPath + "\\" + outputXmlFileName + "_" + i + ".xml");
                }
            }
        }



        /// <summary>
        /// Kills only the Excel process behind this Application object, found through its main
        /// window handle, rather than every running Excel.
        /// </summary>
        private void ExcelKiller(Microsoft.Office.Interop.Excel.Application eobj)
        {
            // Hwnd comes back as an int and is cast to a window handle for the Win32 lookup.
            int id = eobj.Application.Hwnd;
            uint processID;
            GetWindowThreadProcessId((IntPtr)id, out processID);

            foreach (Process p in Process.GetProcessesByName("Excel"))
            {
                // Only the process whose id matches the window's owner is killed; other Excel
                // instances keep running.
                if (p.Id == processID) p.Kill();
            }

        }
        private string ReplicateExcelWithValuesOnly(string ExlPath)
        {
            Microsoft.Office.Interop.Excel.ApplicationClass xApp = null;
            Microsoft.Office.Interop.Excel.Workbook xBook = null;
            string FileName = "EFT_SampleDate_Contoso_Copy.xls";
            string filePath = @"D:\" + FileName;
            try
            {
                xApp = new Microsoft.Office.Interop.Excel.ApplicationClass();

                if (File.Exists(@"D:\" + FileName))
                    File.Delete(@"D:\" + FileName);

                xBook = xApp.Workbooks.Open(ExlPath, 0, false, 5, Type.Missing, Type.Missing,
                    true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);
                xBook.SaveAs(filePath, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing, false, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlExclusive, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (xBook != null)
                {
                    xBook.Close(false, Type.Missing, Type.Missing);
                    Marshal.ReleaseComObject(xBook);
                    xBook = null;
                }
                if (xApp != null)
                {
                    ExcelKiller(xApp);
                }
                if (xApp != null)
                {
                    Marshal.ReleaseComObject(xApp);
                    xApp = null;
                }

                GC.Collect();
            }

            return filePath;
        }

        /// <summary>
        /// Rewrites OriginalFileNm as the final seven-column DQR list from the open workbook,
        /// numbering rows from 1 and writing each distinct error once.
        /// </summary>
        private void ErrorFileGenDQR(string TempExcelPath,string OriginalFileNm, Microsoft.Office.Interop.Excel.Workbook book)
        {
            // The rows come from the open workbook, so the values the mapper wrote into cells are
            // read whether or not they were saved.
            DataTable dt = ErrorDataTable(book);
            List<string> hs = new List<string>();
            // Overwrites the DQR file itself; Excel has only the copy open.
            StreamWriter writer = new StreamWriter(OriginalFileNm);
            //define the width of the columns(tags) in the html
            writer.WriteLine("<html><table border=\"1\"><tr><th>Sr.No.</th><th>Severity</th><th>Type</th><th>Description</th><th>Sheet Name</th><th>ColumnName</th><th>RowIndex</th></tr>");


            // Serial number for the first column; it counts written rows, so skipped duplicates
            // leave no gaps.
            int iRow = 1;
            foreach (DataRow drow in dt.Rows)
            {
                string sCol = null;
                for (int iCol = 0; iCol < dt.Columns.Count; iCol++)
                {
                    // The duplicate key is all six cells joined, except that column C
                    // (Description) contributes only its text after the last '#'. Two rows
                    // "R1#Address too short" and "R2#Address too short" with equal Severity, Type,
                    // sheet, column and row therefore produce one line.
                    if (dt.Columns[iCol].ColumnName == "C")
                    {
                        string temp = drow[dt.Columns[iCol]].ToString();
                        if (temp.Contains('#'))
                        {
                            temp = temp.Split('#').Last().Trim();
                        }
                        sCol += temp;
                    }
                    else
                    {
                        sCol += drow[dt.Columns[iCol]].ToString();
                    }

                }
                if (sCol != null)
                {
                    // A row is written only the first time its key is seen, in worksheet order.
                    if (!hs.Contains(sCol) && (drow[dt.Columns[5]].ToString() != null || drow[dt.Columns[5]].ToString() != string.Empty))
                    {
                        // Cell text goes into the HTML as it stands; Sheet Name, ColumnName and
                        // RowIndex are columns D, E and F as the mapper left them.
                        writer.WriteLine("<tr><td>" + iRow + "</td><td>" + drow[dt.Columns[0]].ToString() + "</td><td>" + drow[dt.Columns[1]].ToString() + "</td><td>" + drow[dt.Columns[2]].ToString() + "</td><td>" + drow[dt.Columns[3]].ToString() + "</td><td>" + drow[dt.Columns[4]].ToString() + "</td><td>" + drow[dt.Columns[5]].ToString() + "</td></tr>");
                        iRow = iRow + 1;
                        hs.Add(sCol);
                    }
                }

            }

            writer.WriteLine("</table></html>");
            writer.Close();

        }

        /// <summary>
        /// Maps each DQR error of report 1005 to a cell of the input workbook. The error list is
        /// copied to an .xls name and opened in one Excel instance, and a copy of the input in a
        /// second. For each list row, the Position text gives an XML line number, the element on
        /// that line picks a sheet and a way to find the row, and the result is written over
        /// columns D (sheet), E (tag and column letter) and F (row). ErrorFileGenDQR then rewrites
        /// the list, and the finally block kills both Excel processes, deletes temporary files and
        /// refreshes the backup.
        /// </summary>
        private void GetEftDqrExcel(string xmlFilePath, string OriginalFileNm, string ClientExcel, string OutputFolderPath, string outcpy, string timestmp)
        {
            // Temporary workbook the list is saved as after each mapped row; its name carries the
            // time to the second on a 12-hour clock, and it is deleted in the finally block.
            string endTemp = OutputFolderPath + "\\DQRErrorExcel" + DateTime.Now.ToString("dd_MM-yy_hh_mm_ss")+".xls";
            string newStartTemp = DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");
            // Copy of the error list under an .xls name so that Excel opens it as a workbook.
            string startTemp = OutputFolderPath + "\\New Microsoft Office Excel 97-2003 Worksheet" + newStartTemp + ".xls";
            string xmlString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            string fileStartTemp = File.ReadAllText(OriginalFileNm);
            // The XML declaration is removed from the DQR file itself before it is copied, so the
            // copy Excel opens starts with the table markup; Replace removes it wherever it
            // appears.
            string TempFileStart = fileStartTemp.Replace(xmlString, "");
            File.WriteAllText(OriginalFileNm, TempFileStart);
            // The input is copied under an .xls name, so Excel works on the copy and the user's
            // workbook is never opened or saved here; the copy is deleted in the finally block.
            string ClientExcelCpy = OutputFolderPath + "\\InputClientExcelCpy" + DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";



            // This copy overwrites an existing file of the same name; the input copy below is made
            // without overwrite.
            File.Copy(OriginalFileNm, startTemp, true);
            File.Copy(ClientExcel, ClientExcelCpy);

            string Arow = "";
            XElement Destination = null;

            Microsoft.Office.Interop.Excel.ApplicationClass eObj = null;
            Microsoft.Office.Interop.Excel.ApplicationClass eClient = null;
            Microsoft.Office.Interop.Excel.Workbook Book = null;
            Microsoft.Office.Interop.Excel.Workbook BookClient = null;

            Microsoft.Office.Interop.Excel.Worksheet _excelSheet1 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet2 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet3 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet4 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet5 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet6 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet7 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet8 = null;

            Microsoft.Office.Interop.Excel.Range range1 = null;
            Microsoft.Office.Interop.Excel.Range range2 = null;
            Microsoft.Office.Interop.Excel.Range range3 = null;
            Microsoft.Office.Interop.Excel.Range range4 = null;
            Microsoft.Office.Interop.Excel.Range range5 = null;
            Microsoft.Office.Interop.Excel.Range range6 = null;
            Microsoft.Office.Interop.Excel.Range range7 = null;
            Microsoft.Office.Interop.Excel.Range range8 = null;
            Microsoft.Office.Interop.Excel.Range range9 = null;
            Microsoft.Office.Interop.Excel.Range range10 = null;

            try
            {
                // Instance holding the error list; its window handle later identifies the process
                // to kill.
                eObj = new Microsoft.Office.Interop.Excel.ApplicationClass();
                Book = eObj.Workbooks.Open(startTemp, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);
                // AutoRecover is turned off for the list workbook.
                Book.EnableAutoRecover = false;

                #region Opening client excel
                // A second Excel instance holds the input copy, so the two workbooks live in
                // separate processes, and both are killed at the end.
                eClient = new Microsoft.Office.Interop.Excel.ApplicationClass();
                BookClient = eClient.Workbooks.Open(ClientExcelCpy, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);


                // Input sheets read by this mapper; each must exist in the input workbook under
                // this exact name.
                _excelSheet1 = BookClient.Sheets["TRFBAT"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet2 = BookClient.Sheets["TRFTRN"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet3 = BookClient.Sheets["TRFINP"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet4 = BookClient.Sheets["TRFPIN"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet5 = BookClient.Sheets["TRFBRC"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet6 = BookClient.Sheets["TRFLPE"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet7 = BookClient.Sheets["TRFRPT"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet8 = Book.Sheets["New Microsoft Office Excel 97-2"] as Microsoft.Office.Interop.Excel.Worksheet;



                #endregion





                // Rows 2 to 1000 of the list are visited, row 1 being the header; the first row
                // with an empty Position cell ends the loop.
                for (int iRow = 2; iRow <= 1000; iRow++)
                {
                    // D holds the Position text on entry and the sheet name once mapped; F
                    // receives the row number, and E (fetched once a Position is found) the tag
                    // and column letter.
                    range1 = _excelSheet8.Cells[iRow, "D"] as Microsoft.Office.Interop.Excel.Range; //p
                    range4 = _excelSheet8.Cells[iRow, "F"] as Microsoft.Office.Interop.Excel.Range; //p

                    if (range1.Value2 != null)
                    {
                        string aRow, Col, col = "";
                        string[] splitA;
                        string[] splitBC;
                        string ErrorKey = "";
                        // The line number is the text between the first ':' and the next space:
                        // "Line:57 Column:12" splits into "57 Column", which gives "57". A
                        // Position without ':' throws and ends the mapping through the catch.
                        aRow = range1.Value2.ToString();
                        splitA = aRow.Split(':');
                        ErrorKey = splitA[1];
                        splitBC = ErrorKey.Split(' ');
                        string ActualLineNumber = splitBC[0];
                        range2 = _excelSheet8.Cells[iRow, "E"] as Microsoft.Office.Interop.Excel.Range;

                        // The XML is reloaded with line information for each error row, and lines
                        // are matched against the main output file as it now is on disk.
                        XDocument xmlDest = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                        // Selects every element whose start tag begins on that line.
                        IEnumerable<XElement> xelementDest = from xel in xmlDest.Descendants() let lineInfo = (IXmlLineInfo)xel where lineInfo.LineNumber == int.Parse(ActualLineNumber) select xel;
                        // Exactly one element must start on the line; zero or several matches
                        // leave the row's cells as they were.
                        if (xelementDest.Count() == 1)
                        {
                            Destination = xelementDest.First();
                            // A leaf element is located by its own name or its parents' names; an
                            // element with children is treated as a rule error and located from
                            // the description text.
                            if (Destination.Elements().Count() < 1)
                            {

                                #region Batch
                                // Batch fields map to fixed rows of column F on TRFBAT, one row
                                // per tag. ReportFormatType, GenerationUtilityVersion and
                                // DataSource match but write nothing, so their rows keep the
                                // initial Position text in D.
                                if (Destination.Name.LocalName == "ReportType")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "ReportType(F)";
                                    range4.Value2 = "2";
                                }
                                else if (Destination.Name.LocalName == "ReportFormatType")
                                {
                                }
                                else if (Destination.Name.LocalName == "DataStructureVersion")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "DataStructureVersion(F)";
                                    range4.Value2 = "3";
                                }
                                else if (Destination.Name.LocalName == "GenerationUtilityVersion")
                                {
                                }
                                else if (Destination.Name.LocalName == "DataSource")
                                {
                                }
                                else if (Destination.Name.LocalName == "ReportingEntityName")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "ReportingEntityName(F)";
                                    range4.Value2 = "4";
                                }
                                else if (Destination.Name.LocalName == "ReportingEntityCategory")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "ReportingEntityCategory(F)";
                                    range4.Value2 = "5";
                                }
                                else if (Destination.Name.LocalName == "RERegistrationNumber")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "RERegistrationNumber(F)";
                                    range4.Value2 = "6";
                                }
                                else if (Destination.Name.LocalName == "FIUREID")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "FIUREID(F)";
                                    range4.Value2 = "7";
                                }
                                else if (Destination.Name.LocalName == "POName")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "POName(F)";
                                    range4.Value2 = "8";
                                }
                                else if (Destination.Name.LocalName == "PODesignation")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "PODesignation(F)";
                                    range4.Value2 = "9";
                                }
                                else if (Destination.Name.LocalName == "BatchNumber")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "BatchNumber(F)";
                                    range4.Value2 = "19";
                                }
                                else if (Destination.Name.LocalName == "BatchDate")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "BatchDate(F)";
                                    range4.Value2 = "20";
                                }
                                else if (Destination.Name.LocalName == "MonthOfReport")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "MonthOfReport(F)";
                                    range4.Value2 = "21";
                                }
                                else if (Destination.Name.LocalName == "YearOfReport")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "YearOfReport(F)";
                                    range4.Value2 = "22";
                                }
                                else if (Destination.Name.LocalName == "OperationalMode")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "OperationalMode(F)";
                                    range4.Value2 = "23";
                                }
                                else if (Destination.Name.LocalName == "BatchType")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "BatchType(F)";
                                    range4.Value2 = "24";
                                }
                                else if (Destination.Name.LocalName == "OriginalBatchID")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "OriginalBatchID(F)";
                                    range4.Value2 = "25";
                                }
                                else if (Destination.Name.LocalName == "ReasonOfRevision")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "ReasonOfRevision(F)";
                                    range4.Value2 = "26";
                                }

                                else if (Destination.Name.LocalName == "POEmail")
                                {
                                    range1.Value2 = "TRFBAT";
                                    range2.Value2 = "POEmail(F)";
                                    range4.Value2 = "18";
                                }

                                else if (Destination.Parent.Name.LocalName == "POPhone")
                                {
                                    // Telephone, Mobile and Fax count as batch fields only under
                                    // POPhone, and the address fields only under POAddress; the
                                    // same names under other parents reach the later branches.
                                    if (Destination.Name.LocalName == "Telephone")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "Telephone(F)";
                                        range4.Value2 = "15";
                                    }

                                    else if (Destination.Name.LocalName == "Mobile")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "Mobile(F)";
                                        range4.Value2 = "16";
                                    }

                                    else if (Destination.Name.LocalName == "Fax")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "Fax(F)";
                                        range4.Value2 = "17";
                                    }
                                }
                                else if (Destination.Parent.Name.LocalName == "POAddress")
                                {
                                    if (Destination.Name.LocalName == "Address")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "Address(F)";
                                        range4.Value2 = "10";
                                    }

                                    else if (Destination.Name.LocalName == "City")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "City(F)";
                                        range4.Value2 = "11";
                                    }

                                    else if (Destination.Name.LocalName == "StateCode")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "StateCode(F)";
                                        range4.Value2 = "12";
                                    }

                                    else if (Destination.Name.LocalName == "PinCode")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "PinCode(F)";
                                        range4.Value2 = "13";
                                    }

                                    else if (Destination.Name.LocalName == "CountryCode")
                                    {
                                        range1.Value2 = "TRFBAT";
                                        range2.Value2 = "CountryCode(F)";
                                        range4.Value2 = "14";
                                    }
                                }
                                #endregion
                                #region Report
                                else if (Destination.Parent.Name.LocalName == "Report")
                                {
                                    // The report's ReportSerialNum sibling identifies it; the
                                    // first one found is used.
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "ReportSerialNum")
                                        {
                                            Arow = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    // TRFRPT column B is searched from row 6 to 1000 for the
                                    // serial number, with the cell text trimmed; the first match
                                    // gives the row, and no match leaves F empty.
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet7.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (Arow == range3.Value2.ToString().Trim())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "TRFRPT";
                                    // GetcolumnName returns the tag's column letter from the
                                    // sheet's mapping file, or an empty string, giving E values
                                    // such as Amount(P) or Amount().
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFRPT.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PArow;


                                }
                                #endregion
                                #region Branch
                                else if (Destination.Parent.Name.LocalName == "Branch")
                                {
                                    // Branch rows are matched on InstitutionRefNum against column
                                    // D of TRFBRC, compared without trimming.
                                    string PInstitutionID = "";
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "InstitutionRefNum")
                                        {
                                            PInstitutionID = xel.Value;
                                            break;
                                        }
                                    }

                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        // First matching row from 6 wins; rows past the first
                                        // blank are still checked until row 1000.
                                        range3 = _excelSheet5.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PInstitutionID == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "TRFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PArow;

                                }
                                else if (Destination.Parent.Name.LocalName == "BranchAddress")
                                {
                                    string PInstitutionID = "";
                                    // For address fields the identifying InstitutionRefNum sits
                                    // one level higher, beside BranchAddress.
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "InstitutionRefNum")
                                        {
                                            PInstitutionID = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet5.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PInstitutionID == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "TRFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PArow;
                                }
                                else if (Destination.Parent.Name.LocalName == "Phone")
                                {
                                    string PInstitutionID = "";
                                    // Phone fields look among the children of Phone's grandparent.
                                    // Because this test on a parent named Phone comes before the
                                    // RelatedPersons one, leaf fields under any Phone element,
                                    // including those renamed from RelatedPersons_Phone and
                                    // CustomerDetails_Phone, are reported against TRFBRC.
                                    foreach (XElement xel in Destination.Parent.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "InstitutionRefNum")
                                        {
                                            PInstitutionID = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet5.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PInstitutionID == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "TRFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PArow;
                                }
                                #endregion
                                #region Transaction
                                else if (Destination.Parent.Name.LocalName == "Transaction")
                                {
                                    // A transaction row is identified by a text key: the
                                    // ReportSerialNum beside the transaction's parent, then the
                                    // transaction's TransactionDate and TransactionRefNum, joined
                                    // with no separator. count records how many of the three were
                                    // found.
                                    string PTransactionID = "";
                                    int count = 0;
                                    // Only the first ReportSerialNum among the parent's siblings
                                    // is taken.
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "ReportSerialNum")
                                        {
                                            PTransactionID = xel.Value;
                                            count++;
                                            break;
                                        }
                                    }

                                    // The scan stops at TransactionRefNum, so a TransactionDate
                                    // placed after it is not part of the key.
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "TransactionDate")
                                        {
                                            PTransactionID += xel.Value;
                                            count++;
                                        }
                                        if (xel.Name.LocalName == "TransactionRefNum")
                                        {
                                            PTransactionID += xel.Value;
                                            count++;

                                            break;
                                        }
                                    }
                                    string temp = "";
                                    // Each TRFTRN row from 6 to 1000 builds the same kind of key
                                    // from columns B, C and E, with empty cells adding nothing,
                                    // and the first row whose key equals the XML key is used.
                                    // Serial 3, date D1 and reference R9 give "3D1R9" on both
                                    // sides.
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        Microsoft.Office.Interop.Excel.Range rangeSerial = _excelSheet2.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                                        Microsoft.Office.Interop.Excel.Range rangeDate = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        Microsoft.Office.Interop.Excel.Range rangeRef = _excelSheet2.Cells[i, "E"] as Microsoft.Office.Interop.Excel.Range;
                                        string tempsum = Convert.ToString(rangeSerial.Value2) + Convert.ToString(rangeDate.Value2) + Convert.ToString(rangeRef.Value2);
                                        if (tempsum != null)
                                        {
                                            if (PTransactionID == tempsum)
                                            {
                                                temp = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "TRFTRN";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFTRN.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    // When none of the three key parts was found, F gets six
                                    // spaces rather than an empty string.
                                    if (count == 0)
                                        range4.Value2 = "      ";
                                    else
                                        range4.Value2 = temp;

                                }
                                else if (Destination.Parent.Name.LocalName == "CustomerDetails")
                                {
                                    // Customer details are matched on the TransactionRefNum beside
                                    // them against column E of TRFTRN; count is 1 only when that
                                    // element exists.
                                    string PTransactionID = "";
                                    int count = 0;
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "TransactionRefNum")
                                        {
                                            PTransactionID = xel.Value;
                                            count++;
                                            break;
                                        }
                                    }
                                    string temp = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        // Compared untrimmed, first match from row 6.
                                        range3 = _excelSheet2.Cells[i, "E"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PTransactionID == range3.Value2.ToString())
                                            {
                                                temp = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "TRFTRN";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFTRN.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    if (count == 0)
                                        range4.Value2 = "      ";
                                    else
                                        range4.Value2 = temp;
                                }
                                #endregion
                                #region RelatedPersons
                                else if (Destination.Parent.Parent.Name.LocalName == "RelatedPersons")
                                {
                                    // RelatedPersons is the grandparent here: its PersonName gives
                                    // the name to look up, and its Individual and LegalPerson
                                    // children decide between TRFINP and TRFLPE. If several
                                    // PersonName children exist, the last one wins.
                                    string PPersonname = "";
                                    int ind = 0, leg = 0;
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "PersonName")
                                        {
                                            PPersonname = xel.Value;
                                        }
                                        else if (xel.Name.LocalName == "LegalPerson")
                                        {
                                            leg++;
                                        }
                                        else if (xel.Name.LocalName == "Individual")
                                        {
                                            ind++;
                                        }

                                    }


                                    // An Individual child selects TRFINP even when a LegalPerson
                                    // child is also present; with neither, the row's cells are not
                                    // changed.
                                    if (ind > 0)
                                    {
                                        string PArow = "";
                                        for (int i = 6; i <= 1000; i++)
                                        {

                                            // Individuals are matched on exact, untrimmed name
                                            // text in column C of TRFINP.
                                            range3 = _excelSheet3.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null)
                                            {
                                                if (PPersonname == range3.Value2.ToString())
                                                {
                                                    PArow = i.ToString();
                                                    break;
                                                }

                                            }
                                        }

                                        range1.Value2 = "TRFINP";

                                        string colName = "";
                                        // Fields inside CommunicationAddress or SecondAddress
                                        // share names, so their column comes from a nested lookup
                                        // keyed by the address element; other fields use the flat
                                        // lookup.
                                        if (Destination.Parent.Name.LocalName == "CommunicationAddress" || Destination.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            colName = getAddressInpLpe(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFINP.xml", Destination.Name.LocalName, Destination.Parent.Name.LocalName);
                                        }
                                        else
                                        {

                                            colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFINP.xml", Destination.Name.LocalName);
                                        }

                                        range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                        range4.Value2 = PArow;

                                    }
                                    else if (leg > 0)
                                    {
                                        // Legal persons are looked up the same way in column C of
                                        // TRFLPE.
                                        string PArow = "";
                                        for (int i = 6; i <= 1000; i++)
                                        {
                                            range3 = _excelSheet6.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null)
                                            {
                                                if (PPersonname == range3.Value2.ToString())
                                                {
                                                    PArow = i.ToString();
                                                    break;
                                                }

                                            }
                                        }

                                        range1.Value2 = "TRFLPE";

                                        string colName = "";
                                        if (Destination.Parent.Name.LocalName == "CommunicationAddress" || Destination.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            colName = getAddressInpLpe(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFLPE.xml", Destination.Name.LocalName, Destination.Parent.Name.LocalName);
                                        }
                                        else
                                        {

                                            colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\TRFLPE.xml", Destination.Name.LocalName);
                                        }

                                        range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                        range4.Value2 = PArow;
                                    }


                                }
                                #endregion

                                // DisplayAlerts is off, so SaveAs overwrites endTemp without a
                                // prompt; the list is saved after every mapped leaf row.
                                eObj.DisplayAlerts = false;
                                Book.SaveAs(endTemp, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                                eObj.DisplayAlerts = false;
                                Book.SaveAs(endTemp, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                            }

                            #region Key Validation
                            else
                            {
                                //Key Validation
                                range5 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                // The Description cell (column C) drives this branch; only its
                                // trimmed text after the last '#' is matched against rule
                                // messages.
                                string aboveErr = range5.Value2.ToString().Trim();

                                // "R12 # BatchDate value should not be greater than system date"
                                // gives "BatchDate value should not be greater than system date".
                                string actualErr = aboveErr.Split('#').Last().Trim();

                                // In this branch the sheet cell D is not reassigned, so rule rows
                                // keep their initial Position text there and only E and F change.
                                if (Destination.Name.LocalName == "BatchDate")
                                {
                                    string PTransactionID = "";
                                    // The BatchDate checks read a single cell, TRFBAT row 20
                                    // column F, the same cell the leaf mapping gives for
                                    // BatchDate.
                                    range3 = _excelSheet1.Cells[20, "F"] as Microsoft.Office.Interop.Excel.Range;
                                    if (actualErr.Contains("BatchDate") && actualErr.Contains("value should not be greater than system date"))
                                    {
                                        if (range3.Value2 != null || range3.Value2 != (object)string.Empty)
                                        {
                                            // A numeric cell is an OLE Automation date and is
                                            // converted with FromOADate; any other value is parsed
                                            // as date text with Convert.ToDateTime.
                                            DateTime Date = range3.Value2 is double ? DateTime.FromOADate((double)range3.Value2) : Convert.ToDateTime(range3.Value2);

                                            // F becomes 20 only when that date is later than now;
                                            // otherwise F is set to an empty string while E still
                                            // names BatchDate.
                                            if (Date > System.DateTime.Now)
                                            {
                                                PTransactionID = Convert.ToString(20);
                                            }
                                        }

                                        range2.Value2 = "BatchDate(F)";
                                        range4.Value2 = PTransactionID;
                                    }
                                    if (actualErr.Contains("BatchDate") && actualErr.Contains("value should not be earlier than one year from system date"))
                                    {
                                        if (range3.Value2 != null || range3.Value2 != (object)string.Empty)
                                        {
                                            DateTime Date = range3.Value2 is double ? DateTime.FromOADate((double)range3.Value2) : Convert.ToDateTime(range3.Value2);

                                            // The second BatchDate rule reports the cell when its
                                            // date is more than one year before the current local
                                            // time.
                                            if (Date < System.DateTime.Now.AddYears(-1))
                                            {
                                                PTransactionID = Convert.ToString(20);
                                            }
                                        }

                                        range2.Value2 = "BatchDate(F)";
                                        range4.Value2 = PTransactionID;
                                    }
                                    // Inside the BatchDate branch the address-length message is
                                    // traced to column F of TRFTRN, where the first non-empty cell
                                    // under 8 characters gives the row.
                                    if (actualErr == "Address length should be minimum 8")
                                    {
                                        for (int i = 6; i <= 1000; i++)
                                        {
                                            range3 = _excelSheet2.Cells[i, "F"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                            {
                                                if (range3.Value2.ToString().Length < 8)
                                                {
                                                    PTransactionID = i.ToString();
                                                    break;
                                                }
                                            }
                                        }

                                        range2.Value2 = "Address(F)";
                                        range4.Value2 = PTransactionID;
                                    }
                                }

                                //sheet TRFRPT
                                range6 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                // Each rule below re-reads the same Description cell and tests its
                                // own message. The tests are independent ifs, so when several
                                // blocks match one message, the last one to write E and F decides
                                // what remains.
                                string aboveErrs = range6.Value2.ToString().Trim();

                                string actualErrs = aboveErrs.Split('#').Last().Trim();

                                // TRFRPT rules look for the first row from 6 whose cell in the
                                // named column is empty or too short, and write that row with the
                                // rule's tag and column.
                                if (actualErrs == "MainPerson Name element should be present")
                                {
                                    string Trow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        // The first empty cell in column D from row 6 gives the
                                        // row.
                                        range3 = _excelSheet7.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 == null || range3.Value2 == (object)string.Empty)
                                        {
                                            Trow = i.ToString();
                                            break;
                                        }
                                    }

                                    range2.Value2 = "MainPersonName(D)";
                                    range4.Value2 = Trow;

                                }

                                range6 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                aboveErrs = range6.Value2.ToString().Trim();

                                actualErrs = aboveErrs.Split('#').Last().Trim();

                                // Same search for DetailsOfInvestigations, in column O.
                                if (actualErrs == "DetailsOfInvestigations should be present")
                                {
                                    string Trow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet7.Cells[i, "O"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 == null || range3.Value2 == (object)string.Empty)
                                        {
                                            Trow = i.ToString();
                                            break;
                                        }
                                    }

                                    range2.Value2 = "DetailsOfInvestigations(O)";
                                    range4.Value2 = Trow;

                                }

                                range7 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                string aboveErrG = range7.Value2.ToString().Trim();

                                string actualErrG = aboveErrG.Split('#').Last().Trim();
                                string theRow = "";
                                // Address length on column G of TRFRPT: E becomes Address(G), with
                                // the first short row in F, or an empty F when none is found.
                                if (actualErrG == "Address length should be minimum 8")
                                {
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet7.Cells[i, "G"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                        {
                                            if (range3.Value2.ToString().Length < 8)
                                            {
                                                theRow = i.ToString();
                                                break;
                                            }
                                        }
                                    }

                                    range2.Value2 = "Address(G)";
                                    range4.Value2 = theRow;


                                }


                                //sheet TRFINP
                                range9 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                string aboveErrInp = range9.Value2.ToString().Trim();

                                string actualErrInp = aboveErrInp.Split('#').Last().Trim();

                                // Date of birth in TRFINP column W: the first row whose date is
                                // later than now is reported.
                                if (actualErrInp == "Date of Birth value should not be greater than system date")
                                {
                                    string PArow = "";

                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet3.Cells[i, "W"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null || range3.Value2 != (object)string.Empty)
                                        {
                                            // Same conversion as for BatchDate: numeric cells are
                                            // serial dates, others are parsed as text.
                                            DateTime EnteredDate = range3.Value2 is double ? DateTime.FromOADate((double)range3.Value2) : Convert.ToDateTime(range3.Value2);
                                            if (EnteredDate > System.DateTime.Now)
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }

                                    range2.Value2 = "DateOfBirth(W)";
                                    range4.Value2 = PArow;

                                }

                                range9 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                aboveErrInp = range9.Value2.ToString().Trim();

                                actualErrInp = aboveErrInp.Split('#').Last().Trim();

                                // FatherOrSpouse is traced to the first empty cell in column AD of
                                // TRFINP.
                                if (actualErrInp == "FatherOrSpouse should be present")
                                {
                                    string PArow = "";

                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet3.Cells[i, "AD"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 == null || range3.Value2 == (object)string.Empty)
                                        {
                                            PArow = i.ToString();
                                            break;
                                        }
                                    }

                                    range2.Value2 = "FatherOrSpouse(AD)";
                                    range4.Value2 = PArow;
                                }


                                range9 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                aboveErrInp = range9.Value2.ToString().Trim();

                                actualErrInp = aboveErrInp.Split('#').Last().Trim();

                                // Communication address length on TRFINP column F.
                                if (actualErrInp == "Address length should be minimum 8")
                                {
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet3.Cells[i, "F"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                        {
                                            if (range3.Value2.ToString().Length < 8)
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range2.Value2 = "Communication Address(F)";
                                    range4.Value2 = PArow;
                                }

                                //sheet TRFLPE
                                range10 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                string aboveErrLpe = range10.Value2.ToString().Trim();

                                string actualErrLpe = aboveErrLpe.Split('#').Last().Trim();

                                // Incorporation dates in TRFLPE column X; the first future date is
                                // reported.
                                if (actualErrLpe == "Date Of Incorporation value should not be greater than system date")
                                {
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet6.Cells[i, "X"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null || range3.Value2 != (object)string.Empty)
                                        {
                                            DateTime EnteredDate = range3.Value2 is double ? DateTime.FromOADate((double)range3.Value2) : Convert.ToDateTime(range3.Value2);
                                            if (EnteredDate > DateTime.Now)
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }

                                    range2.Value2 = "DateOfIncorporation(X)";
                                    range4.Value2 = PArow;
                                }

                                range10 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                aboveErrLpe = range10.Value2.ToString().Trim();

                                actualErrLpe = aboveErrLpe.Split('#').Last().Trim();
                                // Communication address length on TRFLPE column F; a later TRFTRN
                                // block tests the same message and runs after this one.
                                if (actualErrLpe == "Address length should be minimum 8")
                                {
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet6.Cells[i, "F"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                        {
                                            if (range3.Value2.ToString().Length < 8)
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range2.Value2 = "Communication Address(F)";
                                    range4.Value2 = PArow;
                                }


                                //sheet TRFTRN
                                range8 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                // _PTransactionID is shared by every TRFTRN rule below and starts
                                // empty for each error row.
                                string __aboveErr = range8.Value2.ToString().Trim();

                                string __actualErr = __aboveErr.Split('#').Last().Trim();
                                string _PTransactionID = "";


                                // Future transaction dates in column C of TRFTRN; the message is
                                // matched by containing both phrases rather than by equality.
                                if (__actualErr.Contains("TransactionDate") && __actualErr.Contains("value should not be greater than system date"))
                                {
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null || range3.Value2 != (object)string.Empty)
                                        {
                                            DateTime EnteredDate = range3.Value2 is double ? DateTime.FromOADate((double)range3.Value2) : Convert.ToDateTime(range3.Value2);
                                            if (EnteredDate > System.DateTime.Now)
                                            {
                                                _PTransactionID = i.ToString();
                                                break;
                                            }
                                        }
                                    }

                                    range2.Value2 = "TransactionDate(C)";
                                    range4.Value2 = _PTransactionID;

                                }

                                // Transaction dates more than one year before now, same column and
                                // same matching style.
                                if (__actualErr.Contains("TransactionDate") && __actualErr.Contains("should not be less than one year from system date"))
                                {
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null || range3.Value2 != (object)string.Empty)
                                        {
                                            DateTime EnteredDate = range3.Value2 is double ? DateTime.FromOADate((double)range3.Value2) : Convert.ToDateTime(range3.Value2);
                                            if (EnteredDate < System.DateTime.Now.AddYears(-1))
                                            {
                                                _PTransactionID = i.ToString();
                                                break;
                                            }
                                        }
                                    }

                                    range2.Value2 = "TransactionDate(C)";
                                    range4.Value2 = _PTransactionID;

                                }

                                range8 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                __aboveErr = range8.Value2.ToString().Trim();

                                __actualErr = __aboveErr.Split('#').Last().Trim();

                                // Identification numbers shorter than 5 characters in column AC of
                                // TRFTRN.
                                if (__actualErr == "IdentificationNumber length should be minimum 5")
                                {
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "AC"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                        {
                                            if (range3.Value2.ToString().Length < 5)
                                            {
                                                _PTransactionID = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range2.Value2 = "IdentificationNumber(AC)";
                                    range4.Value2 = _PTransactionID;
                                }

                                range8 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                __aboveErr = range8.Value2.ToString().Trim();

                                __actualErr = __aboveErr.Split('#').Last().Trim();

                                // Address length on TRFTRN column AH. This is the last block to
                                // test the address-length message, so when it matches, E ends as
                                // Address(AH) whatever the earlier blocks wrote.
                                if (__actualErr == "Address length should be minimum 8")
                                {
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "AH"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                        {
                                            if (range3.Value2.ToString().Length < 8)
                                            {
                                                _PTransactionID = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range2.Value2 = "Address(AH)";
                                    range4.Value2 = _PTransactionID;
                                }

                                range8 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                __aboveErr = range8.Value2.ToString().Trim();

                                __actualErr = __aboveErr.Split('#').Last().Trim();

                                // Amounts in column P above 1,000,000,000, parsed as whole numbers
                                // from the cell text.
                                if (__actualErr == "Value of single cash transaction Rupees exceeds 1billion")
                                {
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "P"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                        {
                                            if (Convert.ToInt32(range3.Value2.ToString()) > 1000000000)
                                            {
                                                _PTransactionID = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range2.Value2 = "AmountRupees(P)";
                                    range4.Value2 = _PTransactionID;
                                }

                                range8 = _excelSheet8.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                __aboveErr = range8.Value2.ToString().Trim();

                                __actualErr = __aboveErr.Split('#').Last().Trim();


                                // The same message is tested again for column Q. This block always
                                // writes after the column P one, so E ends as
                                // AmountForeignCurrency(Q), and F holds the Q row when one is
                                // found, or else the P result carried in _PTransactionID.
                                if (__actualErr == "Value of single cash transaction Rupees exceeds 1billion")
                                {
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "Q"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null && range3.Value2 != (object)string.Empty)
                                        {
                                            if (Convert.ToInt32(range3.Value2.ToString()) > 1000000000)
                                            {
                                                _PTransactionID = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range2.Value2 = "AmountForeignCurrency(Q)";
                                    range4.Value2 = _PTransactionID;
                                }

                                eObj.DisplayAlerts = false;
                                // Rule rows are saved the same way as leaf rows, overwriting
                                // endTemp.
                                Book.SaveAs(endTemp, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                            }
                            #endregion
                        }
                    }
                    else
                        break;
                }


                // Reached only when the loop finishes without an exception; the list rewrite reads
                // the cells from Book, not from endTemp.
                ErrorFileGenDQR(endTemp, OriginalFileNm, Book);


            }
            catch (Exception err)
            {
                // Any failure shows the exception text and skips ErrorFileGenDQR, so the DQR file
                // stays as the stylesheet output without its XML declaration; the finally block
                // still runs.
                MessageBox.Show(err.ToString());
            }
            finally
            {
                if (eObj != null && eClient != null)
                {
                    // Both Excel processes started here are killed, found through their window
                    // handles; only the list instance is handled when the second was never
                    // created.
                    FunKillExcelObj(eObj, eClient);
                }
                else if (eObj != null)
                {
                    ExcelKiller(eObj);
                }
                // COM wrappers for the cells and sheets are released after the processes are gone.
                if (range1 != null)
                {
                    Marshal.ReleaseComObject(range1);
                }
                if (range2 != null)
                {
                    Marshal.ReleaseComObject(range2);
                }
                if (range4 != null)
                {
                    Marshal.ReleaseComObject(range4);
                }
                if (range5 != null)
                {
                    Marshal.ReleaseComObject(range5);
                }
                if (range6 != null)
                {
                    Marshal.ReleaseComObject(range6);
                }
                if (range8 != null)
                {
                    Marshal.ReleaseComObject(range8);
                }
                if (range9 != null)
                {
                    Marshal.ReleaseComObject(range9);
                }
                if (range10 != null)
                {
                    Marshal.ReleaseComObject(range10);
                }
                if (range3 != null)
                {
                    Marshal.ReleaseComObject(range3);
                }

                if (_excelSheet2 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet2);
                }
                if (_excelSheet3 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet3);
                }
                if (_excelSheet4 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet4);
                }
                if (_excelSheet5 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet5);
                }
                if (_excelSheet6 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet6);
                }
                if (_excelSheet7 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet7);
                }
                if (_excelSheet8 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet8);
                }
                GC.Collect();
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }
                // Temporary workbooks are removed whether or not mapping succeeded.
                if (File.Exists(endTemp))
                {
                    File.Delete(endTemp);
                }
                if (File.Exists(startTemp))
                {
                    File.Delete(startTemp);
                }
                // The input copy goes too, leaving only the DQR file and its backup from this
                // method.
                if (File.Exists(ClientExcelCpy))
                {
                    File.Delete(ClientExcelCpy);
                }

                // The backup written in FunPubGenerateXml under the same timestmp is replaced with
                // the rewritten seven-column list, only when backups are enabled in
                // IsErrorBackUpEnabled.
                if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    File.Delete(OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                    File.Copy(OriginalFileNm, OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                }


                // A DQRErrorExcel<time>_files folder in the output folder, if present, is removed
                // with its contents; the name uses the start-copy timestamp.
                if (Directory.Exists(OutputFolderPath + "\\" + "DQRErrorExcel" + newStartTemp + "_files"))
                    Directory.Delete(OutputFolderPath + "\\" + "DQRErrorExcel" + newStartTemp + "_files",true);
            }
        }

        /// <summary>
        /// Mapper for every report id except 1001 and 1005, using the ARF sheets. It follows the
        /// same flow as GetEftDqrExcel: copy the list and the input, open both in separate Excel
        /// instances, map each row's Position to a sheet, column and row, then call ErrorFileGenDQR
        /// and clean up. It identifies rows by different keys and maps rule errors to relation-flag
        /// and turnover columns.
        /// </summary>
        private void GetDqrExcel(string xmlFilePath, string OriginalFileNm, string ClientExcel, string OutputFolderPath, string outcpy, string timestmp)
        {
            string endTemp = OutputFolderPath + "\\DQRErrorExcel" + DateTime.Now.ToString("dd_MM-yy_hh_mm_ss")+".xls";
            string newEndTemp = DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");
            string startTemp = OutputFolderPath + "\\New Microsoft Office Excel 97-2003 Worksheet" + newEndTemp + ".xls";
            string xmlString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            string fileStartTemp = File.ReadAllText(OriginalFileNm);
            // The declaration is removed from the DQR file in place, before the copy Excel opens
            // is made.
            string TempFileStart = fileStartTemp.Replace(xmlString, "");
            File.WriteAllText(OriginalFileNm, TempFileStart);
            string ClientExcelCpy = OutputFolderPath + "\\InputClientExcelCpy" + DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";



            File.Copy(OriginalFileNm, startTemp, true);
            // The input copy's name uses a second timestamp format with underscores only;
            // File.Copy here does not overwrite, so that name must be free.
            File.Copy(ClientExcel, ClientExcelCpy);

            string Arow = "";
            XElement Destination = null;
            Microsoft.Office.Interop.Excel.ApplicationClass eObj = null;
            Microsoft.Office.Interop.Excel.ApplicationClass eClient = null;
            Microsoft.Office.Interop.Excel.Workbook Book = null;
            Microsoft.Office.Interop.Excel.Workbook BookClient = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet1 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet2 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet3 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet4 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet5 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet6 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet7 = null;
            Microsoft.Office.Interop.Excel.Range range1 = null;
            Microsoft.Office.Interop.Excel.Range range2 = null;
            Microsoft.Office.Interop.Excel.Range range3 = null;
            Microsoft.Office.Interop.Excel.Range range4 = null;
            Microsoft.Office.Interop.Excel.Range range5 = null;
            try
            {
                eObj = new Microsoft.Office.Interop.Excel.ApplicationClass();
                Book = eObj.Workbooks.Open(startTemp, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);
                Book.EnableAutoRecover = false;

                #region Opening client excel
                eClient = new Microsoft.Office.Interop.Excel.ApplicationClass();
                BookClient = eClient.Workbooks.Open(ClientExcelCpy, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);
                // Input sheets used by the row searches below; ARFBAT is never opened, as batch
                // fields get fixed row numbers.
                _excelSheet1 = BookClient.Sheets["ARFTRN"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet2 = BookClient.Sheets["ARFINP"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet3 = BookClient.Sheets["ARFACC"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet4 = BookClient.Sheets["ARFBRC"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet5 = BookClient.Sheets["ARFLPE"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet6 = BookClient.Sheets["ARFRPT"] as Microsoft.Office.Interop.Excel.Worksheet;
                // The sheet name is the first 31 characters of the startTemp file name, the
                // sheet-name limit. Changing that prefix breaks this lookup and the one in
                // ErrorDataTable.
                _excelSheet7 = Book.Sheets["New Microsoft Office Excel 97-2"] as Microsoft.Office.Interop.Excel.Worksheet;
                #endregion


                // Same scan as the other mappers: rows 2 to 1000, until the first empty Position
                // in column D.
                for (int iRow = 2; iRow <= 1000; iRow++)
                {
                    range1 = _excelSheet7.Cells[iRow, "D"] as Microsoft.Office.Interop.Excel.Range; //p
                    range4 = _excelSheet7.Cells[iRow, "F"] as Microsoft.Office.Interop.Excel.Range; //p
                    if (range1.Value2 != null)
                    {
                        string aRow, col = "";
                        string[] splitA;
                        string[] splitBC;
                        string ErrorKey = "";
                        aRow = range1.Value2.ToString();
                        splitA = aRow.Split(':');
                        // splitA[1] is the text after the first ':' and before any second one; its
                        // first space-separated word is the line number, so "Line:120 Column:4"
                        // gives 120.
                        ErrorKey = splitA[1];
                        splitBC = ErrorKey.Split(' ');
                        string ActualLineNumber = splitBC[0];
                        range2 = _excelSheet7.Cells[iRow, "E"] as Microsoft.Office.Interop.Excel.Range; //p



                        // The file is reloaded with line information for each error row.
                        XDocument xmlDest = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                        IEnumerable<XElement> xelementDest = from xel in xmlDest.Descendants() let lineInfo = (IXmlLineInfo)xel where lineInfo.LineNumber == int.Parse(ActualLineNumber) select xel;
                        // Rows whose line matches no element, or several, keep their cells
                        // untouched.
                        if (xelementDest.Count() == 1)
                        {
                            Destination = xelementDest.First();
                            // Leaf elements are mapped from names; elements with children go to
                            // the rule-message branch further down.
                            if (Destination.Elements().Count() < 1)
                            {

                                #region Batch
                                // Batch fields are labelled ARFBAT with fixed rows in column F,
                                // the same row numbers the other mappers use.
                                if (Destination.Name.LocalName == "ReportType")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "ReportType(F)";
                                    range4.Value2 = "2";
                                }
                                else if (Destination.Name.LocalName == "ReportFormatType")
                                {
                                }
                                else if (Destination.Name.LocalName == "DataStructureVersion")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "DataStructureVersion(F)";
                                    range4.Value2 = "3";
                                }
                                else if (Destination.Name.LocalName == "GenerationUtilityVersion")
                                {
                                }
                                else if (Destination.Name.LocalName == "DataSource")
                                {
                                }
                                else if (Destination.Name.LocalName == "ReportingEntityName")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "ReportingEntityName(F)";
                                    range4.Value2 = "4";
                                }
                                else if (Destination.Name.LocalName == "ReportingEntityCategory")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "ReportingEntityCategory(F)";
                                    range4.Value2 = "5";
                                }
                                else if (Destination.Name.LocalName == "RERegistrationNumber")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "RERegistrationNumber(F)";
                                    range4.Value2 = "6";
                                }
                                else if (Destination.Name.LocalName == "FIUREID")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "FIUREID(F)";
                                    range4.Value2 = "7";
                                }
                                else if (Destination.Name.LocalName == "POName")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "POName(F)";
                                    range4.Value2 = "8";
                                }
                                else if (Destination.Name.LocalName == "PODesignation")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "PODesignation(F)";
                                    range4.Value2 = "9";
                                }
                                else if (Destination.Name.LocalName == "BatchNumber")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "BatchNumber(F)";
                                    range4.Value2 = "19";
                                }
                                else if (Destination.Name.LocalName == "BatchDate")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "BatchDate(F)";
                                    range4.Value2 = "20";
                                }
                                else if (Destination.Name.LocalName == "MonthOfReport")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "MonthOfReport(F)";
                                    range4.Value2 = "21";
                                }
                                else if (Destination.Name.LocalName == "YearOfReport")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "YearOfReport(F)";
                                    range4.Value2 = "22";
                                }
                                else if (Destination.Name.LocalName == "OperationalMode")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "OperationalMode(F)";
                                    range4.Value2 = "23";
                                }
                                else if (Destination.Name.LocalName == "BatchType")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "BatchType(F)";
                                    range4.Value2 = "24";
                                }
                                else if (Destination.Name.LocalName == "OriginalBatchID")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "OriginalBatchID(F)";
                                    range4.Value2 = "25";
                                }
                                else if (Destination.Name.LocalName == "ReasonOfRevision")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "ReasonOfRevision(F)";
                                    range4.Value2 = "26";
                                }

                                else if (Destination.Name.LocalName == "POEmail")
                                {
                                    range1.Value2 = "ARFBAT";
                                    range2.Value2 = "POEmail(F)";
                                    range4.Value2 = "18";
                                }

                                else if (Destination.Parent.Name.LocalName == "POPhone")
                                {
                                    if (Destination.Name.LocalName == "Telephone")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "Telephone(F)";
                                        range4.Value2 = "15";
                                    }

                                    else if (Destination.Name.LocalName == "Mobile")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "Mobile(F)";
                                        range4.Value2 = "16";
                                    }

                                    else if (Destination.Name.LocalName == "Fax")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "Fax(F)";
                                        range4.Value2 = "17";
                                    }
                                }
                                else if (Destination.Parent.Name.LocalName == "POAddress")
                                {
                                    if (Destination.Name.LocalName == "Address")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "Address(F)";
                                        range4.Value2 = "10";
                                    }

                                    else if (Destination.Name.LocalName == "City")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "City(F)";
                                        range4.Value2 = "11";
                                    }

                                    else if (Destination.Name.LocalName == "StateCode")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "StateCode(F)";
                                        range4.Value2 = "12";
                                    }

                                    else if (Destination.Name.LocalName == "PinCode")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "PinCode(F)";
                                        range4.Value2 = "13";
                                    }

                                    else if (Destination.Name.LocalName == "CountryCode")
                                    {
                                        range1.Value2 = "ARFBAT";
                                        range2.Value2 = "CountryCode(F)";
                                        range4.Value2 = "14";
                                    }
                                }
                                #endregion
                                #region Report
                                else if (Destination.Parent.Name.LocalName == "Report")
                                {
                                    // The report row is found by ReportSerialNum in column B of
                                    // ARFRPT, trimmed on the sheet side.
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "ReportSerialNum")
                                        {
                                            Arow = xel.Value;
                                            break;
                                        }
                                    }
                                    string PARow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet6.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (Arow == range3.Value2.ToString().Trim())
                                            {
                                                PARow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "ARFRPT";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFRPT.xml", Destination.Name.LocalName);


                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PARow;
                                }
                                else if (Destination.Parent.Name.LocalName == "SuspicionDetails")
                                {
                                    // SuspicionDetails fields are reported against ARFRPT too;
                                    // their ReportSerialNum is looked for one level up, beside
                                    // SuspicionDetails.
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "ReportSerialNum")
                                        {
                                            Arow = xel.Value;
                                            break;
                                        }
                                    }
                                    string PARow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet6.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (Arow == range3.Value2.ToString().Trim())
                                            {
                                                PARow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "ARFRPT";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFRPT.xml", Destination.Name.LocalName);


                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PARow;
                                }
                                #endregion
                                #region AccountDetails
                                else if (Destination.Parent.Name.LocalName == "AccountDetails")
                                {
                                    // Account fields are matched on the AccountNumber beside them
                                    // against column D of ARFACC, with only the sheet value
                                    // trimmed.
                                    string PAccountNumber = "";
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "AccountNumber")
                                        {
                                            PAccountNumber = xel.Value;
                                            break;
                                        }
                                    }

                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet3.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PAccountNumber == range3.Value2.ToString().Trim())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }

                                    }

                                    // The Description cell is read here so that getTagName can
                                    // move a turnover rule to its own column.
                                    range5 = _excelSheet7.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range;
                                    string AcctErrorStr = range5.Value2.ToString().Trim();
                                    // When the text after the last '#' starts with one of the four
                                    // cumulative-turnover names, that name replaces the element's
                                    // own name both as the reported tag and as the column lookup
                                    // key.
                                    string tag = getTagName(AcctErrorStr, Destination.Name.LocalName);
                                    range1.Value2 = "ARFACC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFACC.xml", tag);
                                    range2.Value2 = tag + "(" + colName + ")";

                                    range4.Value2 = PArow;
                                }
                                #endregion
                                #region Branch
                                else if (Destination.Parent.Name.LocalName == "Branch")
                                {
                                    // Branch rows are matched on BranchRefNum in column C of
                                    // ARFBRC, searched among the children of the field's parent
                                    // here, its grandparent for BranchDetails, and its
                                    // great-grandparent for BranchAddress and BranchPhone.
                                    string PBranch = "";
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet4.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }

                                    range1.Value2 = "ARFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", Destination.Name.LocalName);

                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PArow;

                                }
                                else if (Destination.Parent.Name.LocalName == "BranchDetails")
                                {
                                    string PBranch = "";
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet4.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "ARFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PArow;

                                }
                                else if (Destination.Parent.Name.LocalName == "BranchAddress")
                                {
                                    string PBranch = "";
                                    foreach (XElement xel in Destination.Parent.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet4.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "ARFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PArow;

                                }
                                else if (Destination.Parent.Name.LocalName == "BranchPhone")
                                {
                                    string PBranch = "";
                                    foreach (XElement xel in Destination.Parent.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet4.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "ARFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PArow;

                                }
                                #endregion
                                #region Transaction
                                else if (Destination.Parent.Name.LocalName == "Transaction")
                                {
                                    // Transactions are matched on TransactionID in column F of
                                    // ARFTRN; count stays 0 when the transaction has no
                                    // TransactionID.
                                    string PTransactionID = "";
                                    int count = 0;
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "TransactionID")
                                        {
                                            PTransactionID = xel.Value;
                                            count++;
                                            break;
                                        }
                                    }
                                    string PTRow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet1.Cells[i, "F"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PTransactionID == range3.Value2.ToString())
                                            {
                                                PTRow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "ARFTRN";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFTRN.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    // With no TransactionID, F gets six spaces; otherwise the
                                    // found row, or an empty string when no sheet row matched.
                                    if (count == 0)
                                        range4.Value2 = "      ";
                                    else
                                        range4.Value2 = PTRow;

                                }
                                else if (Destination.Parent.Name.LocalName == "ProductTransaction")
                                {
                                    string PTransactionID = "";
                                    int count = 0;
                                    // ProductTransaction fields take the TransactionID of the
                                    // enclosing transaction, one level up.
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "TransactionID")
                                        {
                                            PTransactionID = xel.Value;
                                            count++;
                                            break;
                                        }
                                    }
                                    string PTRow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet1.Cells[i, "F"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PTransactionID == range3.Value2.ToString())
                                            {
                                                PTRow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "ARFTRN";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFTRN.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    if (count == 0)
                                        range4.Value2 = "      ";
                                    else
                                        range4.Value2 = PTRow;
                                }
                                #endregion
                                #region Personetails
                                else if (Destination.Parent.Name.LocalName == "PersonDetails")
                                {
                                    // PersonDetails picks the sheet from its Individual or
                                    // LegalPerson children and matches PersonName in column E of
                                    // ARFINP or ARFLPE.
                                    string PPersonname = "";
                                    int ind = 0, leg = 0;
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "PersonName")
                                        {
                                            PPersonname = xel.Value;
                                        }
                                        else if (xel.Name.LocalName == "LegalPerson")
                                        {
                                            leg++;
                                        }
                                        else if (xel.Name.LocalName == "Individual")
                                        {
                                            ind++;
                                        }

                                    }

                                    // Individual is checked first; when neither child is present
                                    // nothing is written for this row.
                                    if (ind > 0)
                                    {
                                        string PArow = "";
                                        for (int i = 6; i <= 1000; i++)
                                        {
                                            range3 = _excelSheet2.Cells[i, "E"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null)
                                            {
                                                if (PPersonname == range3.Value2.ToString())
                                                {
                                                    PArow = i.ToString();
                                                    break;
                                                }
                                            }
                                        }

                                        range1.Value2 = "ARFINP";
                                        string colName = "";
                                        if (Destination.Parent.Name.LocalName == "CommunicationAddress" || Destination.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            colName = getAddressInpLpe(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", Destination.Name.LocalName, Destination.Parent.Name.LocalName);
                                        }
                                        else
                                        {

                                            colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", Destination.Name.LocalName);
                                        }
                                        range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                        range4.Value2 = PArow;
                                    }
                                    else if (leg > 0)
                                    {
                                        // Legal persons are searched in column E of ARFLPE with
                                        // the same exact comparison.
                                        string PArow = "";
                                        for (int i = 6; i <= 1000; i++)
                                        {
                                            range3 = _excelSheet5.Cells[i, "E"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null)
                                            {
                                                if (PPersonname == range3.Value2.ToString())
                                                {
                                                    PArow = i.ToString();
                                                    break;
                                                }
                                            }
                                        }

                                        range1.Value2 = "ARFLPE";
                                        string colName = "";
                                        if (Destination.Parent.Name.LocalName == "CommunicationAddress" || Destination.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            colName = getAddressInpLpe(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", Destination.Name.LocalName, Destination.Parent.Name.LocalName);
                                        }
                                        else
                                        {

                                            colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", Destination.Name.LocalName);
                                        }
                                        range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                        range4.Value2 = PArow;


                                    }


                                }
                                #endregion
                                #region PersonDetails child
                                else if (Destination.Parent.Parent.Name.LocalName == "PersonDetails")
                                {
                                    // Fields one level below PersonDetails, such as address parts,
                                    // use the same person lookup from the grandparent, and here
                                    // the address test can select the nested column lookup.
                                    string PPersonname = "";
                                    int ind = 0, leg = 0;
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "PersonName")
                                        {
                                            PPersonname = xel.Value;
                                        }
                                        else if (xel.Name.LocalName == "LegalPerson")
                                        {
                                            leg++;
                                        }
                                        else if (xel.Name.LocalName == "Individual")
                                        {
                                            ind++;
                                        }

                                    }

                                    if (ind > 0)
                                    {
                                        string PArow = "";
                                        for (int i = 6; i <= 1000; i++)
                                        {
                                            range3 = _excelSheet2.Cells[i, "E"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null)
                                            {
                                                if (PPersonname == range3.Value2.ToString())
                                                {
                                                    PArow = i.ToString();
                                                    break;
                                                }
                                            }
                                        }

                                        range1.Value2 = "ARFINP";
                                        string colName = "";
                                        if (Destination.Parent.Name.LocalName == "CommunicationAddress" || Destination.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            colName = getAddressInpLpe(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", Destination.Name.LocalName, Destination.Parent.Name.LocalName);
                                        }
                                        else
                                        {

                                            colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFINP.xml", Destination.Name.LocalName);
                                        }
                                        range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                        range4.Value2 = PArow;
                                    }
                                    else if (leg > 0)
                                    {
                                        string PArow = "";
                                        for (int i = 6; i <= 1000; i++)
                                        {
                                            range3 = _excelSheet5.Cells[i, "E"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null)
                                            {
                                                if (PPersonname == range3.Value2.ToString())
                                                {
                                                    PArow = i.ToString();
                                                    break;
                                                }
                                            }
                                        }

                                        range1.Value2 = "ARFLPE";
                                        string colName = "";
                                        if (Destination.Parent.Name.LocalName == "CommunicationAddress" || Destination.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            colName = getAddressInpLpe(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", Destination.Name.LocalName, Destination.Parent.Name.LocalName);
                                        }
                                        else
                                        {

                                            colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\ARFLPE.xml", Destination.Name.LocalName);
                                        }
                                        range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                        range4.Value2 = PArow;
                                    }


                                }
                                #endregion
                                // Leaf mappings are saved to endTemp after each row.
                                eObj.DisplayAlerts = false;
                                Book.SaveAs(endTemp, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                            }
                            #region KeyValidation

                            else
                            {
                                //Key Validation
                                range5 = _excelSheet7.Cells[iRow, "C"] as Microsoft.Office.Interop.Excel.Range; //p
                                // For rule errors the whole Description is kept in ErrStr, because
                                // some rules take their subject from the part before the first
                                // '#'; the rule itself is the trimmed text after the last '#'.
                                string ErrStr = range5.Value2.ToString().Trim();
                                string actualErr = ErrStr.Split('#').Last().Trim();


                                // Only these rules are recognised, tested as an else-if chain, so
                                // at most one writes. Messages must match exactly, except the two
                                // turnover messages matched by contained phrases.
                                if (actualErr == "For every legal person with Relation flag as 'A' there should be at least one individual person record with Relation flag as 'B'(Authorised signatory)")
                                {
                                    string Trow="";
                                    // The person name is the text before the first '#', trimmed,
                                    // minus its first seven characters: "1234567Name#..." gives
                                    // "Name". Text shorter than seven characters there throws and
                                    // ends the mapping through the catch.
                                    string PPersonname = ErrStr.Split('#').First().Trim().Substring(7);
                                    range1.Value2 = "ARFLPE";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        // The legal person is looked up in column D of ARFLPE; the
                                        // sheet label was already set to ARFLPE.
                                        range3 = _excelSheet5.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PPersonname == range3.Value2.ToString())
                                            {
                                                Trow = i.ToString();
                                                break;
                                            }
                                        }
                                    }

                                    // The relation flag column is G for this rule, whichever row
                                    // is found.
                                    range2.Value2 = "RelationFlag(G)";
                                    range4.Value2 = Trow;
                                }


                                else if (actualErr == "Account should have at least one account holder")
                                {
                                    // Account-holder rule: the same seven-character prefix is
                                    // dropped, and the name is first searched in column D of
                                    // ARFINP.
                                    string PPersonname = ErrStr.Split('#').First().Trim().Substring(7);
                                    string PArow = "";

                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PPersonname == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }


                                    // Only when ARFINP has no match is column D of ARFLPE tried;
                                    // its row, or an empty string, is written with sheet ARFLPE.
                                    if (PArow == "")
                                    {
                                        string Trow = "";
                                        for (int i = 6; i <= 1000; i++)
                                        {
                                            range3 = _excelSheet5.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                            if (range3.Value2 != null)
                                            {
                                                if (PPersonname == range3.Value2.ToString())
                                                {
                                                    Trow = i.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        range1.Value2 = "ARFLPE";


                                        range2.Value2 = "RelationFlag(G)";
                                        range4.Value2 = Trow;

                                    }
                                    else
                                    {
                                        // A match in ARFINP labels the row with that sheet.
                                        range1.Value2 = "ARFINP";


                                        range2.Value2 = "RelationFlag(G)";
                                        range4.Value2 = PArow;
                                    }
                                }

                                else if (actualErr == "Transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCreditTurnover" || actualErr == "Transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeDebitTurnover"
                                    || actualErr == "Cash transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCashDepositTurnover" || actualErr == "Cash transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeCashWithdrawalTurnover"
                                    || actualErr == "CumulativeDebitTurnover should be greater than or equal to debit transaction amount" || actualErr == "CumulativeCreditTurnover should be greater than or equal to credit transaction amount"
                                    || (actualErr.Contains("CumulativeCashDepositTurnover") && actualErr.Contains("Value should not be greater than Cumulative Credit Turnover"))
                                    || (actualErr.Contains("CumulativeCashWithdrawalTurnover") && actualErr.Contains("Value should not be greater than Cumulative Debit Turnover")))
                                {
                                    // Each turnover message maps to a fixed ARFACC column: credit
                                    // K, debit L, cash deposit M, cash withdrawal N. Messages come
                                    // in pairs sharing a column, so both credit messages give
                                    // CumulativeCreditTurnover(K).
                                    string actualErrTag = "";
                                    switch (actualErr)
                                    {
                                        case "Transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCreditTurnover":
                                            actualErrTag = "CumulativeCreditTurnover(K)";
                                            break;
                                        case "Transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeDebitTurnover":
                                            actualErrTag = "CumulativeDebitTurnover(L)";
                                            break;
                                        case "Cash transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCashDepositTurnover":
                                            actualErrTag = "CumulativeCashDepositTurnover(M)";
                                            break;
                                        case "Cash transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeCashWithdrawalTurnover":
                                            actualErrTag = "CumulativeCashWithdrawalTurnover(N)";
                                            break;
                                        case "CumulativeDebitTurnover should be greater than or equal to debit transaction amount":
                                            actualErrTag = "CumulativeDebitTurnover(L)";
                                            break;
                                        case "CumulativeCreditTurnover should be greater than or equal to credit transaction amount":
                                            actualErrTag = "CumulativeCreditTurnover(K)";
                                            break;

                                        default:
                                            // The two contained-phrase messages cannot be switch
                                            // labels, so the default case tests them; any other
                                            // text leaves the tag empty.
                                            if (actualErr.Contains("CumulativeCashDepositTurnover") && actualErr.Contains("Value should not be greater than Cumulative Credit Turnover"))
                                            {
                                                actualErrTag = "CumulativeCashDepositTurnover(M)";
                                                break;
                                            }
                                            if (actualErr.Contains("CumulativeCashWithdrawalTurnover") && actualErr.Contains("Value should not be greater than Cumulative Debit Turnover"))
                                            {
                                                actualErrTag = "CumulativeCashWithdrawalTurnover(N)";
                                                break;
                                            }
                                            break;
                                    }

                                    // Here six characters are dropped from the text before the
                                    // first '#', and the rest is looked up in column B of ARFACC:
                                    // "123456AC01#..." gives "AC01".
                                    string PPersonname = ErrStr.Split('#').First().Trim().Substring(6);

                                    range1.Value2 = "ARFACC";


                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet3.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PPersonname == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }


                                    // E gets the tag label chosen above, which already includes
                                    // its column letter.
                                    range2.Value2 = actualErrTag;

                                    range4.Value2 = PArow;
                                }
                                else
                                {
                                    // No rule matched, so the sheet, column and row cells are
                                    // blanked. ErrorDataTable keys only on column A, so the row stays
                                    // in the list.
                                    range1.Value2 = "";
                                    range2.Value2 = "";
                                    range4.Value2 = "";
                                }

                                eObj.DisplayAlerts = false;
                                // Rule rows are saved like leaf rows.
                                Book.SaveAs(endTemp, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // The first row with an empty Position ends the scan.
                        break;
                    }
                }

                // Runs once all rows are mapped, reading the mapped cells from Book.
                ErrorFileGenDQR(endTemp, OriginalFileNm, Book);


            }
            catch (Exception err)
            {
                // Failures are shown as a message box, and the DQR file keeps the stylesheet
                // output minus its declaration.
                MessageBox.Show(err.ToString());
            }
            finally
            {
                if (eObj != null && eClient != null)
                {
                    FunKillExcelObj(eObj, eClient);
                }
                else if (eObj != null)
                {
                    ExcelKiller(eObj);
                }
                if (range1 != null)
                {
                    Marshal.ReleaseComObject(range1);
                }
                if (range2 != null)
                {
                    Marshal.ReleaseComObject(range2);
                }
                if (range4 != null)
                {
                    Marshal.ReleaseComObject(range4);
                }
                if (range5 != null)
                {
                    Marshal.ReleaseComObject(range5);
                }
                if (range3 != null)
                {
                    Marshal.ReleaseComObject(range3);
                }

                if (_excelSheet1 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet1);
                }
                if (_excelSheet2 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet2);
                }
                if (_excelSheet3 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet3);
                }
                if (_excelSheet4 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet4);
                }
                if (_excelSheet5 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet5);
                }
                if (_excelSheet6 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet6);
                }
                if (_excelSheet7 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet7);
                }
                GC.Collect();
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }
                // Temporary copies are deleted even after a failure.
                if (File.Exists(endTemp))
                {
                    File.Delete(endTemp);
                }
                if (File.Exists(startTemp))
                {
                    File.Delete(startTemp);
                }

                if (File.Exists(ClientExcelCpy))
                {
                    File.Delete(ClientExcelCpy);
                }
                
                // The backup made under the same timestmp is replaced with the rewritten list when
                // backups are enabled.
                if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    File.Delete(OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                    File.Copy(OriginalFileNm, OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                }
                // Removes a leftover DQRErrorExcel<time>_files folder, if present, with its
                // contents.
                if (Directory.Exists(OutputFolderPath + "\\" + "DQRErrorExcel" + newEndTemp + "_files"))
                    Directory.Delete(OutputFolderPath + "\\" + "DQRErrorExcel" + newEndTemp + "_files", true);
            }
        }

        /// <summary>
        /// Kills every running process named EXCEL whose main window title contains ErrorExcel,
        /// whichever program started it.
        /// </summary>
        public void KillErrorExcelProcesses(string Lst)
        {

            int count = System.Diagnostics.Process.GetProcesses().Count();

            foreach (Process p in Process.GetProcesses())
            {
                // The name test is an exact, case-sensitive comparison with EXCEL.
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
        /// Mapper for report 1001 using the CRF sheets. It follows the same flow as the other two,
        /// with report, branch and currency-transaction lookups but no rule-message branch: an
        /// error on an element with children has its sheet, column and row cells cleared.
        /// </summary>
        private void GetCcrDqrExcel(string xmlFilePath, string OriginalFileNm, string ClientExcel, string OutputFolderPath, string outcpy, string timestmp)
        {
            string endTemp = OutputFolderPath + "\\DQRErrorExcel" + DateTime.Now.ToString("dd_MM-yy_hh_mm_ss")+".xls";
            string newEndTemp = DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");
            string startTemp = OutputFolderPath + "\\New Microsoft Office Excel 97-2003 Worksheet" + newEndTemp + ".xls";
            string xmlString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            string fileStartTemp = File.ReadAllText(OriginalFileNm);
            string TempFileStart = fileStartTemp.Replace(xmlString, "");
            File.WriteAllText(OriginalFileNm, TempFileStart);
            string ClientExcelCpy = OutputFolderPath + "\\InputClientExcelCpy" + DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";



            File.Copy(OriginalFileNm, startTemp, true);
            File.Copy(ClientExcel, ClientExcelCpy);

            string Arow = "";
            XElement Destination = null;

            Microsoft.Office.Interop.Excel.ApplicationClass eObj = null;
            Microsoft.Office.Interop.Excel.ApplicationClass eClient = null;
            Microsoft.Office.Interop.Excel.Workbook Book = null;
            Microsoft.Office.Interop.Excel.Workbook BookClient = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet1 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet2 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet3 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet4 = null;
            Microsoft.Office.Interop.Excel.Worksheet _excelSheet5 = null;
            Microsoft.Office.Interop.Excel.Range range1 = null;
            Microsoft.Office.Interop.Excel.Range range2 = null;
            Microsoft.Office.Interop.Excel.Range range3 = null;
            Microsoft.Office.Interop.Excel.Range range4 = null;
            Microsoft.Office.Interop.Excel.Range range5 = null;
            try
            {
                eObj = new Microsoft.Office.Interop.Excel.ApplicationClass();
                // Both instances are kept hidden explicitly in this mapper.
                eObj.Visible = false;
                Book = eObj.Workbooks.Open(startTemp, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);




                #region Opening client excel
                eClient = new Microsoft.Office.Interop.Excel.ApplicationClass();
                eClient.Visible = false;
                BookClient = eClient.Workbooks.Open(ClientExcelCpy, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);


                // CRFTRN, CRFBRC and CRFRPT are the only input sheets read; batch fields get fixed
                // CRFBAT rows.
                _excelSheet1 = BookClient.Sheets["CRFTRN"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet2 = BookClient.Sheets["CRFBRC"] as Microsoft.Office.Interop.Excel.Worksheet;
                _excelSheet3 = BookClient.Sheets["CRFRPT"] as Microsoft.Office.Interop.Excel.Worksheet;
                // The sheet name is the first 31 characters of the startTemp file name, the
                // sheet-name limit. Changing that prefix breaks this lookup and the one in
                // ErrorDataTable.
                _excelSheet4 = Book.Sheets["New Microsoft Office Excel 97-2"] as Microsoft.Office.Interop.Excel.Worksheet;
                #endregion

                int iRow = 0;

                for (iRow = 2; iRow <= 1000; iRow++)
                {
                    // Unlike the other mappers, E and F are fetched only after a Position is
                    // found.
                    range1 = _excelSheet4.Cells[iRow, "D"] as Microsoft.Office.Interop.Excel.Range; //p
                    if (range1.Value2 != null)
                    {
                        string aRow, Col;
                        string[] splitA;
                        string[] splitBC;
                        string ErrorKey;
                        aRow = range1.Value2.ToString();
                        splitA = aRow.Split(':');
                        // splitA[1] holds the line number, a space and more text, so "Line:8
                        // Column:2" gives "8".
                        ErrorKey = splitA[1];
                        splitBC = ErrorKey.Split(' ');
                        string ActualLineNumber = splitBC[0];
                        range4 = _excelSheet4.Cells[iRow, "F"] as Microsoft.Office.Interop.Excel.Range; //p
                        range2 = _excelSheet4.Cells[iRow, "E"] as Microsoft.Office.Interop.Excel.Range; //p



                        XDocument xmlDest = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo);
                        // Elements are matched on the line where their start tag begins.
                        IEnumerable<XElement> xelementDest = from xel in xmlDest.Descendants() let lineInfo = (IXmlLineInfo)xel where lineInfo.LineNumber == int.Parse(ActualLineNumber) select xel;
                        if (xelementDest.Count() == 1)
                        {
                            Destination = xelementDest.First();
                            // Leaves are mapped by name; elements with children fall to the
                            // clearing branch below.
                            if (Destination.Elements().Count() < 1)
                            {

                                #region Batch
                                // Batch fields get fixed rows of column F, labelled CRFBAT.
                                if (Destination.Name.LocalName == "ReportType")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "ReportType(F)";
                                    range4.Value2 = "2";
                                }
                                else if (Destination.Name.LocalName == "ReportFormatType")
                                {
                                }
                                else if (Destination.Name.LocalName == "DataStructureVersion")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "DataStructureVersion(F)";
                                    range4.Value2 = "3";
                                }
                                else if (Destination.Name.LocalName == "GenerationUtilityVersion")
                                {
                                }
                                else if (Destination.Name.LocalName == "DataSource")
                                {
                                }
                                else if (Destination.Name.LocalName == "ReportingEntityName")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "ReportingEntityName(F)";
                                    range4.Value2 = "4";
                                }
                                else if (Destination.Name.LocalName == "ReportingEntityCategory")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "ReportingEntityCategory(F)";
                                    range4.Value2 = "5";
                                }
                                else if (Destination.Name.LocalName == "RERegistrationNumber")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "RERegistrationNumber(F)";
                                    range4.Value2 = "6";
                                }
                                else if (Destination.Name.LocalName == "FIUREID")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "FIUREID(F)";
                                    range4.Value2 = "7";
                                }
                                else if (Destination.Name.LocalName == "POName")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "POName(F)";
                                    range4.Value2 = "8";
                                }
                                else if (Destination.Name.LocalName == "PODesignation")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "PODesignation(F)";
                                    range4.Value2 = "9";
                                }
                                else if (Destination.Name.LocalName == "BatchNumber")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "BatchNumber(F)";
                                    range4.Value2 = "19";
                                }
                                else if (Destination.Name.LocalName == "BatchDate")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "BatchDate(F)";
                                    range4.Value2 = "20";
                                }
                                else if (Destination.Name.LocalName == "MonthOfReport")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "MonthOfReport(F)";
                                    range4.Value2 = "21";
                                }
                                else if (Destination.Name.LocalName == "YearOfReport")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "YearOfReport(F)";
                                    range4.Value2 = "22";
                                }
                                else if (Destination.Name.LocalName == "OperationalMode")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "OperationalMode(F)";
                                    range4.Value2 = "23";
                                }
                                else if (Destination.Name.LocalName == "BatchType")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "BatchType(F)";
                                    range4.Value2 = "24";
                                }
                                else if (Destination.Name.LocalName == "OriginalBatchID")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "OriginalBatchID(F)";
                                    range4.Value2 = "25";
                                }
                                else if (Destination.Name.LocalName == "ReasonOfRevision")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "ReasonOfRevision(F)";
                                    range4.Value2 = "26";
                                }

                                else if (Destination.Name.LocalName == "POEmail")
                                {
                                    range1.Value2 = "CRFBAT";
                                    range2.Value2 = "POEmail(F)";
                                    range4.Value2 = "18";
                                }

                                else if (Destination.Parent.Name.LocalName == "POPhone")
                                {
                                    if (Destination.Name.LocalName == "Telephone")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "Telephone(F)";
                                        range4.Value2 = "15";
                                    }

                                    else if (Destination.Name.LocalName == "Mobile")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "Mobile(F)";
                                        range4.Value2 = "16";
                                    }

                                    else if (Destination.Name.LocalName == "Fax")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "Fax(F)";
                                        range4.Value2 = "17";
                                    }
                                }
                                else if (Destination.Parent.Name.LocalName == "POAddress")
                                {
                                    if (Destination.Name.LocalName == "Address")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "Address(F)";
                                        range4.Value2 = "10";
                                    }

                                    else if (Destination.Name.LocalName == "City")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "City(F)";
                                        range4.Value2 = "11";
                                    }

                                    else if (Destination.Name.LocalName == "StateCode")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "StateCode(F)";
                                        range4.Value2 = "12";
                                    }

                                    else if (Destination.Name.LocalName == "PinCode")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "PinCode(F)";
                                        range4.Value2 = "13";
                                    }

                                    else if (Destination.Name.LocalName == "CountryCode")
                                    {
                                        range1.Value2 = "CRFBAT";
                                        range2.Value2 = "CountryCode(F)";
                                        range4.Value2 = "14";
                                    }
                                }
                                #endregion
                                #region Report
                                else if (Destination.Parent.Name.LocalName == "Report")
                                {
                                    // Report fields use the ReportSerialNum beside the field,
                                    // matched trimmed in column B of CRFRPT.
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "ReportSerialNum")
                                        {
                                            Arow = xel.Value;
                                            break;
                                        }
                                    }
                                    string PARow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet3.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (Arow == range3.Value2.ToString().Trim())
                                            {
                                                PARow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "CRFRPT";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFRPT.xml", Destination.Name.LocalName);


                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PARow;
                                }
                                else if (Destination.Parent.Name.LocalName == "ReportSummary")
                                {
                                    // ReportSummary fields take the ReportSerialNum one level up,
                                    // beside ReportSummary.
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "ReportSerialNum")
                                        {
                                            Arow = xel.Value;
                                            break;
                                        }
                                    }
                                    string PARow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet3.Cells[i, "B"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (Arow == range3.Value2.ToString().Trim())
                                            {
                                                PARow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "CRFRPT";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFRPT.xml", Destination.Name.LocalName);


                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";
                                    range4.Value2 = PARow;
                                }
                                #endregion
                                #region Branch
                                else if (Destination.Parent.Name.LocalName == "Branch")
                                {
                                    // Branch lookups use BranchRefNum in column C of CRFBRC,
                                    // searched among the children of the field's parent,
                                    // grandparent or great-grandparent, depending on the branch
                                    // element.
                                    string PBranch = "";
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "CRFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PArow;

                                }
                                else if (Destination.Parent.Name.LocalName == "BranchDetails")
                                {
                                    string PBranch = "";
                                    foreach (XElement xel in Destination.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "CRFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PArow;

                                }
                                else if (Destination.Parent.Name.LocalName == "BranchAddress")
                                {
                                    string PBranch = "";
                                    // BranchAddress and BranchPhone fields look three levels up
                                    // for BranchRefNum.
                                    foreach (XElement xel in Destination.Parent.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "CRFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PArow;

                                }
                                else if (Destination.Parent.Name.LocalName == "BranchPhone")
                                {
                                    string PBranch = "";
                                    foreach (XElement xel in Destination.Parent.Parent.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "BranchRefNum")
                                        {
                                            PBranch = xel.Value;
                                            break;
                                        }
                                    }
                                    string PArow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet2.Cells[i, "C"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (PBranch == range3.Value2.ToString())
                                            {
                                                PArow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "CRFBRC";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFBRC.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PArow;

                                }
                                #endregion
                                #region Transaction
                                else if (Destination.Parent.Name.LocalName == "TransactionDetails")
                                {
                                    // Transaction details are matched on CurrencySerialNum in
                                    // column D of CRFTRN; unlike the other mappers, a missing key
                                    // leaves F empty rather than six spaces.
                                    string CurrencySerialNum = "";
                                    int count = 0;
                                    foreach (XElement xel in Destination.Parent.Elements())
                                    {
                                        if (xel.Name.LocalName == "CurrencySerialNum")
                                        {
                                            CurrencySerialNum = xel.Value;
                                            count++;
                                            break;
                                        }
                                    }
                                    string PTRow = "";
                                    for (int i = 6; i <= 1000; i++)
                                    {
                                        range3 = _excelSheet1.Cells[i, "D"] as Microsoft.Office.Interop.Excel.Range;
                                        if (range3.Value2 != null)
                                        {
                                            if (CurrencySerialNum == range3.Value2.ToString())
                                            {
                                                PTRow = i.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    range1.Value2 = "CRFTRN";
                                    string colName = GetcolumnName(System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + "\\Column Mapping\\CRFTRN.xml", Destination.Name.LocalName);
                                    range2.Value2 = Destination.Name.LocalName + "(" + colName + ")";

                                    range4.Value2 = PTRow;

                                }

                                #endregion
                                // Mapped leaf rows are saved to endTemp without prompts.
                                eObj.DisplayAlerts = false;
                                Book.SaveAs(endTemp, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                            }
                            else
                            {
                                // Rows for elements with children are blanked in D, E and F and
                                // saved. Column A is untouched, so ErrorDataTable still reads
                                // them, and ErrorFileGenDQR writes them with empty location cells.
                                range1.Value2 = null;
                                range2.Value2 = null;
                                range4.Value2 = null;
                                Book.SaveAs(endTemp, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // Runs once all rows are mapped.
                ErrorFileGenDQR(endTemp, OriginalFileNm, Book);


            }
            catch (Exception err)
            {
                // An exception shows its text, and the finally block still cleans up.
                MessageBox.Show(err.ToString());
            }
            finally
            {
                // Both Excel processes are killed through their window handles before the COM
                // wrappers are released.
                if (eObj != null && eClient != null)
                {
                    FunKillExcelObj(eObj, eClient);
                }
                else if (eObj != null)
                {
                    ExcelKiller(eObj);
                }
                if (range1 != null)
                {
                    Marshal.ReleaseComObject(range1);
                }
                if (range2 != null)
                {
                    Marshal.ReleaseComObject(range2);
                }
                if (range4 != null)
                {
                    Marshal.ReleaseComObject(range4);
                }
                if (range5 != null)
                {
                    Marshal.ReleaseComObject(range5);
                }
                if (range3 != null)
                {
                    Marshal.ReleaseComObject(range3);
                }
                if (_excelSheet4 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet4);
                }
                if (_excelSheet1 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet1);
                }
                if (_excelSheet2 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet2);
                }
                if (_excelSheet3 != null)
                {
                    Marshal.ReleaseComObject(_excelSheet3);
                }
                GC.Collect();
                GC.Collect();
                GC.Collect();
                GC.Collect();
                
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }

         
                // Temporary workbooks and the input copy are deleted whatever the outcome.
                if (File.Exists(endTemp))
                {
                    File.Delete(endTemp);
                }
                if (File.Exists(startTemp))
                {
                    File.Delete(startTemp);
                }

                if (File.Exists(ClientExcelCpy))
                {
                    File.Delete(ClientExcelCpy);
                }
              
                // The backup made under the same timestmp is replaced with the rewritten list when
                // backups are enabled.
                if (Boolean.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    File.Delete(OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                    File.Copy(OriginalFileNm, OutputFolderPath + "\\" + (System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[1] + "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                }

                // Removes a leftover DQRErrorExcel<time>_files folder, if present, with its
                // contents.
                if (Directory.Exists(OutputFolderPath + "\\" + "DQRErrorExcel" + newEndTemp + "_files"))
                    Directory.Delete(OutputFolderPath + "\\" + "DQRErrorExcel" + newEndTemp + "_files", true);
            }
        }


        /// <summary>
        /// Finds the processes owning the windows of the two Excel instances and kills those two,
        /// leaving any other Excel process running.
        /// </summary>
        private void FunKillExcelObj(Microsoft.Office.Interop.Excel.ApplicationClass eobj, Microsoft.Office.Interop.Excel.ApplicationClass eClient)
        {
            int id = eobj.Application.Hwnd;
            int id2 = eClient.Application.Hwnd;
            uint processID,processId2;
            GetWindowThreadProcessId((IntPtr)id, out processID);
            GetWindowThreadProcessId((IntPtr)id2, out processId2);

            foreach (Process p in Process.GetProcessesByName("Excel"))
            {
                // One pass over all Excel processes kills whichever match either id.
                if (p.Id == processID || p.Id==processId2) p.Kill();
            }


        }

        /// <summary>
        /// Returns the text of the first top-level element of the mapping file whose local name
        /// equals the tag, or an empty string when none matches. The file is loaded on every call;
        /// a file containing &lt;Amount&gt;P&lt;/Amount&gt; gives "P" for tag Amount.
        /// </summary>
        private String GetcolumnName(String mappingFile, String tagName)
        {
            String FieldName = "";
            XDocument columns = XDocument.Load(mappingFile);
            foreach (XElement xelement in columns.Root.Elements())
            {
                if (xelement.Name.LocalName == tagName)
                {
                    FieldName = xelement.Value;
                    break;
                }
            }
            return FieldName;
        }

        /// <summary>
        /// Two-level lookup for address fields: among the root's children named after the address
        /// parent, the first child named after the tag gives the column.
        /// &lt;CommunicationAddress&gt;&lt;City&gt;H&lt;/City&gt;&lt;/CommunicationAddress&gt;
        /// gives "H" for City under CommunicationAddress; no match returns an empty string.
        /// </summary>
        private string getAddressInpLpe(string mappingFile, string tagName, string parentAddress)
        {
            string FieldName = "";
            XDocument columns = XDocument.Load(mappingFile);
            foreach (XElement xelement in columns.Root.Elements())
            {
                if (xelement.Name.LocalName == parentAddress)
                {
                    foreach (XElement xelementchild in xelement.Elements())
                    {
                        if (xelementchild.Name.LocalName == tagName)
                        {
                            FieldName = xelementchild.Value;
                            // break leaves only the inner loop, so if the mapping file has several
                            // elements named after the parent, a match in a later one replaces an
                            // earlier one.
                            break;
                        }
                    }
                }
            }
            return FieldName;
        }

        /// <summary>
        /// Chooses the tag reported for an account error: the first space-separated word after the
        /// last '#' of the description when it is one of the four cumulative-turnover names,
        /// otherwise the element's own name.
        /// </summary>
        private String getTagName(String Description, String xeleName)
        {
            // The text after '#' is not trimmed, so the name must follow '#' directly:
            // "A1#CumulativeDebitTurnover is low" yields CumulativeDebitTurnover, while "A1#
            // CumulativeDebitTurnover is low" yields an empty first word and so the element name.
            string lastPart = Description.Split('#').Last();
            string firstWord = lastPart.Split(' ').First();
            if (firstWord == "CumulativeCreditTurnover" ||
                firstWord == "CumulativeDebitTurnover" ||
                firstWord == "CumulativeCashDepositTurnover" ||
                firstWord == "CumulativeCashWithdrawalTurnover")
            {
                return firstWord;
            }
            else
            {
                return xeleName;
            }
        }
        private void RemoveEmptyTags(XmlDocument ClientXML, XmlDocument BaseXML,string ClientXMLPath)
        {
            foreach (XmlNode Node in BaseXML.ChildNodes)
            {
                RemoveEmptyTagsCh(Node, ClientXML, BaseXML, ClientXMLPath);
            }
        }


        /// <summary>
        /// Absolute leaf paths from NonMandate.xml; replaced by a new list on each deleteEmptyRows
        /// call and filled by formPath.
        /// </summary>
        List<string> liPathToRemove = null;


        /// <summary>
        /// Removes blank optional fields from the output file; the report's NonMandate.xml is a
        /// tree whose leaves name the optional paths.
        /// </summary>
        private void FindRemoveEmptyTags(string ClientXMLPath, string ReportId)
        {
            // NonMandate.xml sits in the same report folder as the XSD and Helper.xml.
            string BaseXMLPath = System.AppDomain.CurrentDomain.BaseDirectory+"\\"+System.Configuration.ConfigurationManager.AppSettings["Path"] + ReportId + "\\NonMandate.xml";
            deleteEmptyRows(BaseXMLPath, ClientXMLPath);
        }

        /// <summary>
        /// Recursively records the path of every leaf below xParent as /Root/Child/.../Leaf. A base
        /// tree
        /// &lt;Batch&gt;&lt;Report&gt;&lt;Remarks/&gt;&lt;Note/&gt;&lt;/Report&gt;&lt;/Batch&gt;
        /// yields /Batch/Report/Remarks and /Batch/Report/Note; elements with children are not
        /// recorded themselves.
        /// </summary>
        private void formPath(XElement xParent, string path)
        {
            if (xParent.Elements().Count() > 0)
            {
                foreach (XElement child in xParent.Elements())
                {
                    // XName.ToString is used, so names in NonMandate.xml must carry no namespace
                    // for the path to be usable as XPath.
                    path = path + "/" + child.Name;
                    formPath(child, path);
                    // The last segment is cut off after the recursive call, so the next sibling
                    // starts again from the parent's path.
                    path = path.Remove(path.LastIndexOf("/"));
                }
            }
            else
            {
                // Leaves repeated in the base tree give the same path, which is stored once.
                if (!liPathToRemove.Contains(path))
                    liPathToRemove.Add(path);
            }
        }

        /// <summary>
        /// Loads NonMandate.xml, turns its leaves into paths, then removes from the output file
        /// every element at those paths whose text is blank, saving the output once at the end.
        /// </summary>
        private void deleteEmptyRows(string basePath, string clientPath)
        {
            try
            {
                XDocument baseXDoc = XDocument.Load(basePath);


                // A fresh list per call, so paths from another report's NonMandate.xml never carry
                // over.
                liPathToRemove = new List<string>();

                string path;
                foreach (XElement firstLevel in baseXDoc.Elements())
                {
                    // Paths start at the base document's root, so they are absolute and must match
                    // the output's root name to select anything.
                    path = "/" + firstLevel.Name.ToString();
                    formPath(firstLevel, path);
                }

                XmlDocument xmlClientDoc = new XmlDocument();
                // No resolver, so loading the output fetches no external resources.
                xmlClientDoc.XmlResolver = null;

                xmlClientDoc.Load(clientPath);

                foreach (string str in liPathToRemove)
                {
                    // An unprefixed XPath selects only elements in no namespace; this runs before
                    // the namespace is added to the output.
                    XmlNodeList xNodeList = xmlClientDoc.SelectNodes(str);
                    foreach (XmlNode xNode in xNodeList)
                    {
                        // InnerText covers all descendants, so a listed element counts as blank
                        // only when all text inside it is whitespace.
                        if (xNode.InnerText.Trim() == "")
                        {
                            // A blank element named Address takes its parent with it, so an
                            // address group with an empty Address disappears as a whole; any other
                            // blank element is removed alone.
                            if (xNode.Name == "Address")
                            {
                                xNode.ParentNode.ParentNode.RemoveChild(xNode.ParentNode);
                            }
                            else
                                xNode.ParentNode.RemoveChild(xNode);
                        }
                    }
                }

                // Saved once, after every path has been processed.
                xmlClientDoc.Save(clientPath);
            }
            catch (Exception)
            {


            }
        }

        private void RemoveEmptyTagsCh(XmlNode NodeName, XmlDocument ClientXML, XmlDocument BaseXML, string ClientXmlPath)
        {
            foreach (XmlNode childNode in NodeName.ChildNodes)
            {
                if (childNode.Name == "#text")
                {

                }
                else
                {
                    string path = CreatePath(childNode);

                    if (ClientXML.SelectNodes(path).Count == 0)
                        RemoveEmptyTagsCh(childNode, ClientXML, BaseXML, ClientXmlPath);
                    else
                    {

                        if (childNode.FirstChild == null)
                        {
                            int NodeCount = ClientXML.SelectNodes(path).Count;
                            for (int cnt = 0; NodeCount > cnt; cnt++)
                            {
                                IEnumerable<XmlNode> NodeData = ClientXML.SelectNodes(path).Cast<XmlNode>();

                                foreach (XmlNode NodeDataList in NodeData)
                                {
                                    if (NodeDataList.InnerText.Trim().Equals(""))
                                    {
                                        if (NodeDataList.Name == "Address")
                                        {
                                            NodeDataList.ParentNode.ParentNode.RemoveChild(NodeDataList.ParentNode);
                                        }
                                        else
                                        {
                                            NodeDataList.ParentNode.RemoveChild(NodeDataList);
                                            ClientXML.Save(ClientXmlPath);
                                        }
                                    }
                                }

                            }

                        }
                        else
                        {
                            RemoveEmptyTagsCh(childNode, ClientXML, BaseXML, ClientXmlPath);
                            ClientXML.Save(ClientXmlPath);
                        }
                    }
                }
            }
        }

        private string CreatePath(XmlNode Node)
        {
            string path = "/" + Node.Name;
            while (Node.ParentNode.Name != "#document")
            {
                path = "/" + Node.ParentNode.Name + path;
                Node = Node.ParentNode;
            }
            path = "/" + path;
            return path;
        }
        //runs the xslt validation and generates the error file
        private void FunPriDQRValidation(string ParamStrXmlFile, string ParamStrXSLTFile, string ParamStrOutputFile)
        {
            TextWriter tw;
            // The transform output is collected in memory and written to the error file in one
            // step.
            using (MemoryStream mem = new MemoryStream())
            {
                // The XML is read from the output file on disk, the namespace-free file saved
                // before this call.
                using (FileStream reader = new FileStream(ParamStrXmlFile, FileMode.Open))
                {
                    using (XmlReader xmlReader = XmlReader.Create(reader))
                    {
                        System.Xml.Xsl.XslCompiledTransform xslt = new System.Xml.Xsl.XslCompiledTransform();
                        // These settings enable the document() function and embedded script in the
                        // stylesheet.
                        System.Xml.Xsl.XsltSettings settings = new System.Xml.Xsl.XsltSettings(true, true);
                        // With a null resolver, the stylesheet's own external references such as
                        // imports are not resolved.
                        xslt.Load(ParamStrXSLTFile, settings, null);
                        // No argument list is passed, so the stylesheet runs with its default
                        // parameter values.
                        xslt.Transform(xmlReader, null, mem);

                        //this is the index where the stream is to be placed
                        mem.Seek(0, SeekOrigin.Begin);
                        
                        
                        tw = new StreamWriter(mem);

                        // To access object properties
                        IXmlLineInfo info = (IXmlLineInfo)xmlReader;

                        // To access object properties
                        int t = info.LineNumber;

                        // ToArray gives only the Length bytes that were written, not the spare
                        // capacity of the stream's internal array.
                        File.WriteAllBytes(ParamStrOutputFile, mem.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Strips namespaces in place: every element gets its local name in no namespace, xmlns
        /// declarations are dropped, and namespaced attributes are recreated under their local
        /// names with the same values. The same XDocument is returned.
        /// </summary>
        private XDocument RemoveNamespace(XDocument xdoc)
        {
            foreach (XElement e in xdoc.Root.DescendantsAndSelf())
            {
                if (e.Name.Namespace != XNamespace.None)
                {
                    e.Name = XNamespace.None.GetName(e.Name.LocalName);
                }
                // Attributes are rebuilt only on elements that have a namespace declaration or a
                // namespaced attribute.
                if (e.Attributes().Where(a => a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None).Any())
                {
                    // Declarations map to null, which ReplaceAttributes skips, so they are removed
                    // while the other attributes keep their order.
                    e.ReplaceAttributes(e.Attributes().Select(a => a.IsNamespaceDeclaration ? null :
                        a.Name.Namespace != XNamespace.None
                            ? new XAttribute(XNamespace.None.GetName(a.Name.LocalName), a.Value)
                            : a));
                }
            }
            return xdoc;
        }

        List<string> GetParenttagList(IEnumerable<ClsParentMapping> lstClsDocument)
        {
            return lstClsDocument.Select(p => p.PropPubStrParentTag).Distinct().ToList();

        }
    }
}
