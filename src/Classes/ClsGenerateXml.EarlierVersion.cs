/*
 * Turns a filled-in report workbook into the XML file that the report's schema describes, and
 * checks it in stages. FunPubGenerateXml reads the report settings, runs the KEY0 key checks,
 * fills a DataSet built from the report's XSD through query mappings, and writes the XML. It then
 * reorders the XML, prunes empty optional tags with Compare, validates it against the schema and
 * runs an XSLT data-quality (DQR) check. Key failures write an HTML error table beside the XML,
 * optionally keep a timestamped backup, report through the BackgroundWorker and stop the run. When
 * the DQR output has errors, GetDqrExcel or GetCcrDqrExcel opens a copy of the workbook through
 * Excel interop and maps each error back to a sheet, column and row. The remaining methods read
 * column-mapping files, end Excel processes and strip namespaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Xsl;

namespace FIUReporting.Classes
{
    /// <summary>
    /// Declares no fields: every call builds its own helpers, files and Excel objects, so an
    /// instance carries nothing from one run to the next.
    /// </summary>
    class ClsGenerateXml
    {
        //Generate the XML file

        #region "MethodsReGenerate"

        /// <summary>
        /// To genrate the XML file 
        /// </summary>
        /// <param name="InputFilePath"></param>
        /// <param name="OutputFolderPath"></param>
        /// <param name="ReportId"></param>
        /// <param name="XSDFile"></param>
        /// <param name="BGWorker"></param>
        public void FunPubGenerateXml(string InputFilePath, string OutputFolderPath, string ReportId,
            string XSDFile, string XSLTFile, BackgroundWorker BGWorker)
        {
            // ReportId must parse as an int here. The same string is also compared as text with
            // "1001" to "1004" and used as a folder name under the configured Path, so it must be
            // plain digits with no padding or spaces.
            ClsReport objClsReports = new ClsReports().FunPubSelectByReportId(int.Parse(ReportId));

            // The report-type query must return at least one row, or Rows[0] throws. Its first
            // cell must equal the report name stored for this ReportId. Otherwise the workbook
            // belongs to another report type, and the run ends at progress 100 with the mismatch
            // text before any file is touched.
            if (objClsReports.PropPubStrReportName != new ClsCommon().FunPubDTQueryOnExcel(InputFilePath, objClsReports.PropPubStrRptTypeQuery).Rows[0][0].ToString())
            {
                BGWorker.ReportProgress(100, FIUReporting.Resources.ResFrmCreateXml.ValExcelReportType);
                return;
            }

            // error holds the result of the angle-bracket scan, which only the report ids checked
            // next run.
            bool error;
            // Only report ids 1002, 1003 and 1004 get the '<' and '>' scan of the ARFRPT sheet.
            // Report 1001 and any other id go straight on to the file name.
            if (ReportId == "1002" || ReportId == "1003" || ReportId == "1004")
            {
                // LessGreaterError shows its own message box naming the first bad cell, so the
                // progress text below is only the summary shown at the end.
                error = LessGreaterError(InputFilePath, OutputFolderPath);
                if (error == true)
                {
                    // Progress 100 with this text ends the run before any XML or error file is
                    // written.
                    BGWorker.ReportProgress(100, "Special Characters('<','>') are not valid according to FIU rules.");
                    return;
                }
            }

            // "XX" is kept when the report type has no month or FIUREID query, so the base file
            // name always has four underscore-separated parts.
            string RptMonth = "XX", FIUREIDValue = "XX";

            // A null or blank query means the report type has no such value. Otherwise the first
            // cell of the query's result is used, and an empty result table throws on Rows[0].
            if (objClsReports.PropPubStrRptMonthQuery != null &&
                objClsReports.PropPubStrRptMonthQuery.Trim() != string.Empty)
            {
                RptMonth = new ClsCommon().FunPubDTQueryOnExcel(InputFilePath, objClsReports.PropPubStrRptMonthQuery).Rows[0][0].ToString();
            }

            // Same rule as for the month: the FIUREID query is optional, but when it is set it
            // must return at least one row.
            if (objClsReports.PropPubStrFIUREIDQuery != null &&
                objClsReports.PropPubStrFIUREIDQuery.Trim() != string.Empty)
            {
                FIUREIDValue = new ClsCommon().FunPubDTQueryOnExcel(InputFilePath, objClsReports.PropPubStrFIUREIDQuery).Rows[0][0].ToString();
            }

            // Every output shares this base name, so all files of one workbook land side by side.
            // For example "R_F_123_03" gives R_F_123_03.xml and R_F_123_03_DQR_Errors.html.
            // XMLFileNameCopy leaves out the two variable parts and names the timestamped backups.
            string XMLfile = objClsReports.PropPubStrReportName + "_" +
                             objClsReports.PropPubStrReportFormat + "_" + FIUREIDValue + "_" + RptMonth;
            string XMLFileNameCopy = objClsReports.PropPubStrReportName + "_" + objClsReports.PropPubStrReportFormat;

            // Error reports left by an earlier run with the same base name are deleted first. Any
            // Key, Schema or DQR file found after this run therefore belongs to this run.
            if (System.IO.File.Exists(OutputFolderPath + "\\" + XMLfile + "_Key_Errors.html"))
            {
                System.IO.File.Delete(OutputFolderPath + "\\" + XMLfile + "_Key_Errors.html");
            }

            if (System.IO.File.Exists(OutputFolderPath + "\\" + XMLfile + "_Schema_Errors.html"))
            {
                System.IO.File.Delete(OutputFolderPath + "\\" + XMLfile + "_Schema_Errors.html");
            }

            if (System.IO.File.Exists(OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html"))
            {
                System.IO.File.Delete(OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html");
            }

            // The schema path is <base directory>\<Path setting><ReportId>\<XSDFile>. ReportId is
            // appended to the Path setting with no separator, so the setting must end with one.
            // The same report folder also holds NonMandate.xml, Helper.xml and the XSLT file.
            string XSDFileOfReport = AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] +
                                     ReportId + @"\" + XSDFile;

            DataSet DSXSDFile = new DataSet();
            // ReadXmlSchema builds empty tables, columns and relations from the XSD. They are
            // filled from the workbook below and then written out as XML, so the table and column
            // names must match the tags the mappings refer to.
            DSXSDFile.ReadXmlSchema(XSDFileOfReport);
            #region Validation

            //Add Keys
            DataTable dtexcel = new ClsCommon().FunPubDTQueryOnExcel(InputFilePath, "select * from [KEY0$]");
            // lstError collects one entry per failed key cell. Only a non-empty list stops the
            // run.
            List<ClsErrorHandling> lstError = new List<ClsErrorHandling>();

            // KEY0 is read as a grid. Row 0 holds each rule's name, row 1 its sheet, row 2 its
            // error description, and rows 3 onward hold the per-record results. Rows[0] is read
            // for the first column, so an empty KEY0 result throws.
            int j = 0, rowcount = dtexcel.Rows.Count, colcount = dtexcel.Columns.Count;

            // The scan runs column by column and stops at the first column whose rule name in row
            // 0 is empty, so rule columns must be contiguous from the left.
            while (j < colcount)
            {
                if (dtexcel.Rows[0][j].ToString() == "")
                    break;
                // Within a column, the first empty cell from row 3 down ends that column, so
                // results must be contiguous too.
                for (int i = 3; i < rowcount; i++)
                {
                    if (dtexcel.Rows[i][j].ToString() == "")
                        break;
                    // Any value other than TRUE, ignoring case, is an error. For example, a column
                    // with a rule name in row 0 and the cells TRUE, FALSE, then a blank from row 3
                    // gives one entry, for the FALSE, and stops at the blank.
                    if (dtexcel.Rows[i][j].ToString().ToUpper() != "TRUE")
                    {
                        ClsErrorHandling objClsErrorHandling = new ClsErrorHandling();
                        objClsErrorHandling.PropPubStrRule = dtexcel.Rows[0][j].ToString();
                        objClsErrorHandling.PropPubStrSheet = dtexcel.Rows[1][j].ToString();
                        objClsErrorHandling.PropPubStrErrorDescr = dtexcel.Rows[2][j].ToString();
                        // The failing cell's own text is kept as the details, so whatever KEY0 put
                        // there, for example a formula result naming the record, shows in the
                        // report.
                        objClsErrorHandling.PropPubStrErrorDetails = dtexcel.Rows[i][j].ToString();
                        lstError.Add(objClsErrorHandling);
                    }
                }
                j++;
            }

            if (lstError.Count > 0)
            {
                // The key report is written to the output folder under the shared base name with
                // the _Key_Errors.html suffix. Close below flushes it before the backup copy reads
                // the file.
                var sw1 = new System.IO.StreamWriter(OutputFolderPath + "\\" + XMLfile + "_Key_Errors.html");


                sw1.WriteLine("<html><table border=" + "\"1\"" + "><tr><th>Rule</th><th>Sheet</th><th>Error Description</th><th>Details</th></tr>");



                foreach (ClsErrorHandling dr in lstError)
                {
                    // Every cell is HTML-encoded, so sheet text containing '<' or '&' shows as
                    // text in the table.
                    sw1.WriteLine("<tr><td>" + System.Net.WebUtility.HtmlEncode(dr.PropPubStrRule) + "</td><td>" + System.Net.WebUtility.HtmlEncode(dr.PropPubStrSheet) + "</td><td>" + System.Net.WebUtility.HtmlEncode(dr.PropPubStrErrorDescr) + "</td><td>" + System.Net.WebUtility.HtmlEncode(dr.PropPubStrErrorDetails) + "</td></tr>");
                }
                sw1.WriteLine("</table></html>");
                sw1.Close();

                string FileNameTimestamp = System.DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss");

                // IsErrorBackUpEnabled holds two '~'-separated parts: a true/false flag and a
                // subfolder name under the output folder, for example "true~ErrorBackup".
                // bool.Parse throws when the first part is not a boolean, and index [1] throws
                // when there is no '~'.
                if (bool.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    string ErrorFilesFolder = OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1];

                    // The backup subfolder is created on first use, so the setting only needs to
                    // name it.
                    if (!System.IO.Directory.Exists(ErrorFilesFolder))
                        System.IO.Directory.CreateDirectory(ErrorFilesFolder);

                    // The backup name is XMLFileNameCopy plus the time to the second, so backups
                    // of runs with different months or FIUREIDs sit side by side. File.Copy
                    // without overwrite throws if a backup with the same name already exists.
                    System.IO.File.Copy(OutputFolderPath + "\\" + XMLfile + "_Key_Errors.html",
                        OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] +
                        "\\" + XMLFileNameCopy + "_Key_Errors_" + System.DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss") + ".html");
                }


                // A key failure ends the run before any XML is built. Progress jumps straight to
                // 100 with the failure status.
                BGWorker.ReportProgress(100, FIUReporting.Resources.ResFrmCreateXml.KeyValFailStatus);
                return;
            }

            // 35 marks the key stage as passed. 70 follows once the XML file is written and
            // pruned.
            BGWorker.ReportProgress(35, FIUReporting.Resources.ResFrmCreateXml.KeyValSuccessStatus);



            //Add Parent/Child/Columns to the Dataset
            var lstdr = new List<DataRelation>();
            // The relations are copied out before they are removed, so the same objects can be
            // added back once every table holds its rows.
            foreach (DataRelation relation in DSXSDFile.Relations)
            {
                lstdr.Add(relation);

            }

            // Removing from the last index down keeps the remaining indexes valid during the loop.
            // Rows are then added to the tables with no relations in place.
            for (int i = DSXSDFile.Relations.Count - 1; i >= 0; i--)
            {
                DataRelation relation = DSXSDFile.Relations[i];
                DSXSDFile.Relations.RemoveAt(i);
            }

            // Every column is switched to string with no length limit, so Excel values of any type
            // and length fit.
            foreach (DataTable objDataTable in DSXSDFile.Tables)
            {
                foreach (DataColumn objDataCol in objDataTable.Columns)
                {
                    try
                    {
                        // When the type change throws, the empty catch leaves that column with its
                        // schema type. This is the only way a non-string column survives to the
                        // switch below.
                        objDataCol.DataType = typeof(string);
                        objDataCol.MaxLength = -1;
                    }
                    catch (Exception)
                    {
                    }
                }
            }



            // Every report except 1001 needs a SuspicionDetails table in its schema. That table
            // gets two extra columns whose tag names are later turned into AlertIndicator by text
            // replacement, giving three AlertIndicator elements that one DataTable column name
            // could not hold.
            if (ReportId != "1001")
            {
                //add the fake columns to the xml file for xml creation.Revert back the altandative xml attributes to actual
                DSXSDFile.Tables["SuspicionDetails"].Columns.Add(new DataColumn("AlertIndicator2"));
                DSXSDFile.Tables["SuspicionDetails"].Columns.Add(new DataColumn("AlertIndicator3"));
            }

            // Each parent mapping names a target table (ParentTag), the query that feeds it, and
            // child mappings from a query result column (MapClmn) to a table column (ChildTag).
            var lstParent = new ClsParentMappings().FunPubGetParentMappings(ReportId);

            // The report's query list is loaded once, and mappings pick their query text from it
            // by id.
            var objclsquerries = new ClsQuerries(ReportId).FunPubSelectAll();

            DataTable objDt;

            var objqueryresults = new Dictionary<int, DataTable>();

            foreach (var objParentMapping in lstParent)
            {
                //To avoid executing multiple time the same query when repeated
                if (!objqueryresults.ContainsKey(objParentMapping.PropPubIntQueryId))
                {
                    // First throws when a mapping's query id has no entry in the report's query
                    // list. The query runs against the input workbook like every other
                    // FunPubDTQueryOnExcel call.
                    objDt = new ClsCommon().FunPubDTQueryOnExcel(InputFilePath,
                        objclsquerries.First(a => a.PropPubIntQueryId == objParentMapping.PropPubIntQueryId).PropPubStrQuery);
                    objqueryresults.Add(objParentMapping.PropPubIntQueryId, objDt);
                }
                else
                    objDt = objqueryresults[objParentMapping.PropPubIntQueryId];

                // Each result row becomes one new row in the mapping's parent table. A query that
                // returns no rows adds nothing to that table.
                foreach (DataRow dr in objDt.Rows)
                {
                    foreach (DataColumn objDataCol in DSXSDFile.Tables[objParentMapping.PropPubStrParentTag].Columns)
                    {
                        // Allowing nulls on every column lets a row be added even when the mapping
                        // leaves some of its columns unset. The pass after the relations are
                        // restored turns those nulls into empty strings.
                        objDataCol.AllowDBNull = true;
                    }

                    DataRow NewRow = DSXSDFile.Tables[objParentMapping.PropPubStrParentTag].NewRow();

                    foreach (var childmapping in objParentMapping.PropPubLstChildMap)
                    {
                        // The switch goes by the column's current type name. String columns, and
                        // any type not listed, get an empty string for a DB null; UInt64 columns
                        // get 0.
                        switch (DSXSDFile.Tables[objParentMapping.PropPubStrParentTag].Columns[childmapping.PropPubStrChildTag].DataType.Name.ToUpper())
                        {
                            case "STRING":
                                NewRow[childmapping.PropPubStrChildTag] = dr[childmapping.PropPubStrMapClmn] == DBNull.Value ? string.Empty :
                                    dr[childmapping.PropPubStrMapClmn];
                                break;
                            // UINT64 can only be reached for a column whose type change to string
                            // threw above, since every other column is string by now.
                            case "UINT64":
                                NewRow[childmapping.PropPubStrChildTag] = dr[childmapping.PropPubStrMapClmn] == DBNull.Value ? 0 :
                                    dr[childmapping.PropPubStrMapClmn];
                                break;
                            default:
                                NewRow[childmapping.PropPubStrChildTag] = dr[childmapping.PropPubStrMapClmn] == DBNull.Value ? string.Empty :
                                    dr[childmapping.PropPubStrMapClmn];
                                break;
                        }

                    }
                    // Every value, including the columns this mapping did not set, is turned into
                    // trimmed text. A DBNull becomes an empty string here, because its ToString is
                    // empty.
                    for (int i = 0; i < NewRow.ItemArray.Count(); i++)
                    {
                        NewRow[i] = NewRow[i].ToString().Trim();
                    }

                    // The row is added to the table named by ParentTag. The same ParentTag may
                    // appear in several mappings, and each one appends its own rows.
                    DSXSDFile.Tables[objParentMapping.PropPubStrParentTag].Rows.Add(NewRow);
                }
            }

            // The saved relations are added back in their original order once every table is
            // filled.
            for (int i = 0; i < lstdr.Count; i++)
            {
                DataRelation relation = lstdr[i];
                DSXSDFile.Relations.Add(relation);

            }
            DSXSDFile.AcceptChanges();

            // Null values are left out by WriteXml, so each remaining null becomes an empty string
            // and is written as an empty element. Compare later removes the empty elements that
            // NonMandate.xml lists as optional.
            foreach (DataTable objTable in DSXSDFile.Tables)
            {
                foreach (DataRow dr in objTable.Rows)
                {
                    foreach (DataColumn objDataCol in objTable.Columns)
                    {
                        if (dr[objDataCol.ColumnName] == DBNull.Value)
                        {
                            dr[objDataCol.ColumnName] = string.Empty;
                        }
                    }
                }
            }

            // The file is rewritten several times after this: reordered, pruned, given a
            // namespace, renamed, and then stripped of the namespace. Each step reads the output
            // of the one before.
            DSXSDFile.WriteXml(OutputFolderPath + "\\" + XMLfile + ".xml");

            //Generate XML and Revalidate with reorder
            XDocument Xdoc1 = XDocument.Load(OutputFolderPath + "\\" + XMLfile + ".xml");

            // Only the first child of the written root is kept and becomes the new document's
            // root. First throws when the root has no child, and any later siblings are dropped.
            var Root = (from xForm in Xdoc1.Root.Elements()
                        select xForm).First();

            XDocument Xdoc2 = new XDocument();
            Xdoc2.Add(Root);


            XDocument xdocofXMLFile = new XDocument();

            // The kept element is reordered by ClsDataSetExt, set up for this report and using the
            // filled DataSet, and the result becomes the document that is saved.
            xdocofXMLFile.Add(new ClsDataSetExt().InitXDoc(ReportId).ReorderXDocByDSOrdinal(DSXSDFile, Xdoc2.Root));

            xdocofXMLFile.Save(OutputFolderPath + "\\" + XMLfile + ".xml");

            //Remove empty non-mandatory tags and add the namespace
            XmlDocument xmldoc1 = new XmlDocument();

            XmlDocument xmldoc2 = new XmlDocument();

            // xmldoc1 is the generated file. xmldoc2 is the report's NonMandate.xml, whose leaf
            // elements name the tags that Compare removes from xmldoc1 when their text is blank.
            xmldoc1.Load(OutputFolderPath + "\\" + XMLfile + ".xml");

            xmldoc2.Load(System.AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] +
                                     ReportId + @"\NonMandate.xml");

            string newXMLdoc = OutputFolderPath + "\\" + XMLfile + ".xml";

            // Compare runs before the xmlns attribute is added, so the plain element names it
            // builds paths from match the generated file. It saves the pruned document to
            // newXMLdoc as it goes.
            Compare(xmldoc1, xmldoc2, newXMLdoc);

            // The root gets the default namespace that ValidateXml is told to expect.
            // RemoveNamespace takes it off again once validation is done.
            xmldoc1.DocumentElement.SetAttribute("xmlns", "http://www.tempuri.com/test_xsd.xsd");

            xmldoc1.Save(newXMLdoc);

            // At this point the XML is written, reordered and pruned, but not yet validated.
            BGWorker.ReportProgress(70, FIUReporting.Resources.ResFrmCreateXml.XmlFileCreateSuccess);

            // The rename is a plain text replacement over the whole file, done once per name. Any
            // element value that contains AlertIndicator2 or AlertIndicator3 is changed as well.
            if (ReportId != "1001")
            {
                //Revert back the fake columns
                string result = System.IO.File.ReadAllText(OutputFolderPath + "\\" + XMLfile + ".xml");
                string newresult = result.Replace("AlertIndicator2", "AlertIndicator");
                System.IO.File.WriteAllText(OutputFolderPath + "\\" + XMLfile + ".xml", newresult);
                result = System.IO.File.ReadAllText(OutputFolderPath + "\\" + XMLfile + ".xml");
                newresult = result.Replace("AlertIndicator3", "AlertIndicator");
                System.IO.File.WriteAllText(OutputFolderPath + "\\" + XMLfile + ".xml", newresult);
            }


            //Validation  
            ClsValidateXml objValidateXml = new ClsValidateXml();

            // ValidateXml receives the output folder, the file name, the schema, the expected
            // namespace, the worker, the base name copy, the input workbook and the report id.
            // Only its boolean result is used here, to decide whether the DQR stage runs.
            bool ValidationResult = objValidateXml.ValidateXml(OutputFolderPath, XMLfile + ".xml", XSDFileOfReport,
                "http://www.tempuri.com/test_xsd.xsd", BGWorker, XMLFileNameCopy, InputFilePath, ReportId);

            // The namespace is stripped from the saved file whether or not validation passed, so
            // the XML left in the output folder is namespace-free in both cases.
            XDocument xdocofXMLFilenew = RemoveNamespace(XDocument.Load(OutputFolderPath + "\\" + XMLfile + ".xml"));

            xdocofXMLFilenew.Save(OutputFolderPath + "\\" + XMLfile + ".xml");

            // A schema failure returns here, so Helper.xml is not touched and no DQR file is
            // produced.
            if (!ValidationResult)
            {
                return;
            }

            //Modify completion date in Helper.xml to today's date
            XDocument XDoc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] +
                                     ReportId + @"\Helper.xml");

            // Helper.xml's root must have a Today child, or Element returns null and SetValue
            // throws. The date is written as yyyy-MM-dd into the shared report folder, so every
            // run of this report updates the same file before the XSLT runs.
            XDoc.Root.Element("Today").SetValue(System.DateTime.Now.ToString("yyyy-MM-dd"));
            XDoc.Save(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] +
                                     ReportId + @"\Helper.xml");
            #endregion

            string XMLfilenew = OutputFolderPath + "\\" + XMLfile + ".xml";

            // The stylesheet comes from the same report folder as the schema and Helper.xml.
            string XSLTFileOfReport = AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] +
                                      ReportId + @"\" + XSLTFile;
            // The raw XSLT output becomes the _DQR_Errors.html file, which is read back right
            // below to decide between pass and fail.
            FunPriDQRValidation(XMLfilenew, XSLTFileOfReport, OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html");

            // TimeStamp is taken once and passed to the mapping methods, so they can find and
            // replace the very backup copied here.
            string TimeStamp = System.DateTime.Now.ToString("dd-MM-yyyy HH.mm.ss");
            var AllErrors = System.IO.File.ReadAllText(OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html");
            // The DQR run counts as clean only when the file, once NUL characters are removed and
            // the text is trimmed, equals this header-only table exactly. Any change in the
            // stylesheet's output (declaration, spacing, attribute quotes or header cells) makes
            // a clean run fall into the error branch below.
            if (AllErrors.Replace("\0", "").Trim() == @"<?xml version=""1.0"" encoding=""utf-8""?><table border=""1""><tr><th>Severity</th><th>Type</th><th>Description</th><th>Position</th></tr></table>")
            {
                // On a clean run the header-only report is deleted, so only failing runs leave a
                // DQR file.
                System.IO.File.Delete(OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html");
                BGWorker.ReportProgress(100, FIUReporting.Resources.ResFrmCreateXml.DataQualityValSuccessStatus);
                // The same message box text appears on both the clean and the failing path, after
                // the progress update.
                MessageBox.Show(FIUReporting.Resources.ResFrmCreateXml.HashXmlFileCreateSuccess);


            }
            else
            {
                // With backups on, the raw XSLT output is backed up first. The mapping method
                // later deletes that backup and copies its rewritten table in its place.
                if (bool.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    string ErrorFilesFolder = OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1];

                    if (!System.IO.Directory.Exists(ErrorFilesFolder))
                        System.IO.Directory.CreateDirectory(ErrorFilesFolder);

                    System.IO.File.Copy(OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html",
                        OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] +
                        "\\" + XMLFileNameCopy + "_DQR_Errors_" + TimeStamp + ".html");
                }

                // Report 1001 is mapped against the CRF sheets, and every other report id against
                // the ARF sheets.
                if (ReportId.ToString() == "1001")
                {

                    GetCcrDqrExcel(OutputFolderPath + "\\" + XMLfile + ".xml",
                        OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html", InputFilePath, OutputFolderPath, XMLFileNameCopy, TimeStamp);
                }
                else
                {
                    GetDqrExcel(OutputFolderPath + "\\" + XMLfile + ".xml",
                        OutputFolderPath + "\\" + XMLfile + "_DQR_Errors.html", InputFilePath, OutputFolderPath, XMLFileNameCopy, TimeStamp);
                }
                // This status is reported after the mapping method has finished, whether or not
                // its mapping succeeded, because that method catches its own exceptions.
                BGWorker.ReportProgress(100, FIUReporting.Resources.ResFrmCreateXml.DataQualityValFailStatus);
                MessageBox.Show(FIUReporting.Resources.ResFrmCreateXml.HashXmlFileCreateSuccess);

            }




        }

        #endregion

        #region "MethodsGetDqrExcel"

        /// <summary>
        /// Copies columns A to F of the worksheet named "New Microsoft Office Excel 97-2" into a
        /// six-column string table, from row 2 down. It stops at the first row whose column A is
        /// empty, or after row 1000. A missing sheet name throws.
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

            DataRow drt;
            Microsoft.Office.Interop.Excel.Worksheet ES = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["New Microsoft Office Excel 97-2"]);
            for (int i = 2; i <= 1000; i++)
            {
                Microsoft.Office.Interop.Excel.Range rng = (Microsoft.Office.Interop.Excel.Range)ES.Cells[i, "A"];
                // Only column A decides whether a row exists. Empty cells in B to F still give a
                // row, with empty text in those columns.
                if (rng.Value2 != null)
                {
                    drt = dt.NewRow();
                    rng = (Microsoft.Office.Interop.Excel.Range)ES.Cells[i, "A"];
                    // Convert.ToString turns numbers into their text form and a null cell into an
                    // empty string.
                    String Severity = Convert.ToString(rng.Value2);
                    drt["A"] = Severity;
                    rng = (Microsoft.Office.Interop.Excel.Range)ES.Cells[i, "B"];
                    String Type = Convert.ToString(rng.Value2);
                    drt["B"] = Type;
                    rng = (Microsoft.Office.Interop.Excel.Range)ES.Cells[i, "C"];
                    String Description = Convert.ToString(rng.Value2);
                    drt["C"] = Description;
                    rng = (Microsoft.Office.Interop.Excel.Range)ES.Cells[i, "D"];
                    String Sheet = Convert.ToString(rng.Value2);
                    drt["D"] = Sheet;
                    rng = (Microsoft.Office.Interop.Excel.Range)ES.Cells[i, "E"];
                    String Col = Convert.ToString(rng.Value2);
                    drt["E"] = Col;
                    rng = (Microsoft.Office.Interop.Excel.Range)ES.Cells[i, "F"];
                    String Row1 = Convert.ToString(rng.Value2);
                    drt["F"] = Row1;
                    dt.Rows.Add(drt);
                }
                else
                {
                    break;
                }

            }
            return dt;
        }


        /// <summary>
        /// Writes ErrorDataTable's rows to OriginalFileNm as an HTML table, numbering the rows from
        /// 1 and skipping duplicates. A row's key joins all six cells, with column C cut to the
        /// text after its last '#'. For example, "R1 # Value missing" and "R2 # Value missing" with
        /// equal other cells give one written row.
        /// </summary>
        private void ErrorFileGenDQR(string TempExcelPath, string OriginalFileNm, Microsoft.Office.Interop.Excel.Workbook book)
        {
            DataTable dt = ErrorDataTable(book);
            List<string> ls = new List<string>();
            System.IO.StreamWriter sw = new System.IO.StreamWriter(OriginalFileNm);
            sw.WriteLine("<html><table border=" + "\"1\"" + "><tr><th>Sr.No.</th><th>Severity</th><th>Type</th><th>Description</th><th>Sheet Name</th><th>ColumnName</th><th>RowIndex</th></tr>");
            // Serialno counts only the rows actually written, so skipped duplicates leave no gaps
            // in the numbers.
            int Serialno = 1;
            foreach (DataRow dataa in dt.Rows)
            {
                string ss = null;
                for (int cols = 0; cols < dt.Columns.Count; cols++)
                {
                    if (dt.Columns[cols].ColumnName == "C")
                    {
                        string temp = dataa[dt.Columns[cols]].ToString();
                        // Only the text after the last '#' counts for the duplicate key, so errors
                        // that differ only in their record prefix collapse into one.
                        if (temp.Contains("#"))
                            temp = temp.Split('#').Last().Trim();
                        ss = ss + temp;
                    }
                    else
                    {
                        ss = ss + dataa[dt.Columns[cols]].ToString();
                    }
                }

                // ls holds the keys already written, and a row is emitted only when its key is
                // new.
                if (ss != null && !(ls.Contains(ss)) && (dataa[dt.Columns[5]].ToString() != null || dataa[dt.Columns[5]].ToString() != string.Empty))
                {
                    // The description cell is written in full, prefix included, even though the
                    // key used only the part after '#'.
                    sw.WriteLine("<tr><td>" + Serialno + "</td><td>" + Convert.ToString(dataa[dt.Columns[0]]) + "</td><td>" + Convert.ToString(dataa[dt.Columns[1]]) + "</td><td>" + Convert.ToString(dataa[dt.Columns[2]]) + "</td><td>" + Convert.ToString(dataa[dt.Columns[3]]) + "</td><td>" + Convert.ToString(dataa[dt.Columns[4]]) + "</td><td>" + Convert.ToString(dataa[dt.Columns[5]]) + "</td></tr>");
                    Serialno++;
                    ls.Add(ss);
                }
            }
            sw.WriteLine("</table></html>");
            sw.Close();
        }



        /// <summary>
        /// Builds a plain HTML page with a header row of the DataTable's column names and one row
        /// per DataRow. Each value is appended as its ToString text. GetDqrExcel and GetCcrDqrExcel
        /// use it to replace the XSLT output, so the final DQR file is headed Severity, Type,
        /// Description, Sheet, Coloumn, Row.
        /// </summary>
        private static string ExportDatatableToHtml(DataTable dt)
        {
            StringBuilder strHTMLBuilder = new StringBuilder();
            strHTMLBuilder.Append("<html >");
            strHTMLBuilder.Append("<head>");
            strHTMLBuilder.Append("</head>");
            strHTMLBuilder.Append("<body>");
            strHTMLBuilder.Append("<table border='1px' cellpadding='1' cellspacing='1' bgcolor='lightyellow' style='font-family:Garamond; font-size:smaller'>");
            strHTMLBuilder.Append("<tr >");
            foreach (System.Data.DataColumn myColumn in dt.Columns)
            {
                strHTMLBuilder.Append("<td >");
                strHTMLBuilder.Append(myColumn.ColumnName);
                strHTMLBuilder.Append("</td>");
            }
            strHTMLBuilder.Append("</tr>");
            foreach (System.Data.DataRow myRow in dt.Rows)
            {
                strHTMLBuilder.Append("<tr >");
                foreach (System.Data.DataColumn myColumn in dt.Columns)
                {
                    strHTMLBuilder.Append("<td >");
                    strHTMLBuilder.Append(myRow[myColumn.ColumnName].ToString());
                    strHTMLBuilder.Append("</td>");
                }

                strHTMLBuilder.Append("</tr>");
            }
            strHTMLBuilder.Append("</table>");
            strHTMLBuilder.Append("</body>");
            strHTMLBuilder.Append("</html>");
            string Htmltext = strHTMLBuilder.ToString();
            return Htmltext;
        }


        /// <summary>
        /// Ends only the Excel process that owns this application's main window, leaving other
        /// Excel instances running.
        /// </summary>
        private void FunKillExcelObj(Microsoft.Office.Interop.Excel.ApplicationClass eClient)
        {
            // The window handle must be read while the COM object still answers, before anything
            // is released.
            int hwnd1 = eClient.Application.Hwnd;
            uint processID1;
            // GetWindowThreadProcessId writes the process id behind that window into processID1.
            GetWindowThreadProcessId((IntPtr)hwnd1, out processID1);

            // Only Excel processes are compared against the id, so a stale id cannot end an
            // unrelated process.
            Process[] procs1 = Process.GetProcessesByName("Excel");
            foreach (Process pp in procs1)
            {
                if (pp.Id == processID1)
                    pp.Kill();
            }
        }

        /// <summary>
        /// Rewrites the XSLT error HTML for ARF reports into six columns: Severity, Type,
        /// Description, Sheet, Coloumn and Row. It opens a copy of the client workbook in Excel and
        /// parses the HTML with HtmlAgilityPack. For each error it takes the line number from the
        /// position text, finds the element on that line of the generated XML, and looks up a key
        /// value in the matching sheet, from row 6 to 1000. The workbook copy and the Excel process
        /// are removed in finally.
        /// </summary>
        private void GetDqrExcel(string xmlFilePath, string OriginalFileNm, string ClientExcel, string OutputFolderPath, string outcpy, string timestmp)
        {
            // ExcelTimeStamp only names the DQRErrorExcel..._files folder that finally deletes if
            // it exists.
            string ExcelTimeStamp = System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");

            // The XML declaration is cut from the HTML before HtmlAgilityPack loads it, and the
            // file is saved without it. The match is exact, so a declaration written with other
            // quotes or spacing stays in place.
            string firstRow = @"<?xml version=""1.0"" encoding=""utf-8""?>";
            string text = System.IO.File.ReadAllText(OriginalFileNm);
            string newText = text.Replace(firstRow, "");
            System.IO.File.WriteAllText(OriginalFileNm, newText);
            // Excel works on a copy of the input workbook, named to the second, and finally
            // deletes the copy. The input file itself is never opened by Excel here.
            string excelCopy = OutputFolderPath + "\\InputClientExcelCpy" + System.DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";
            System.IO.File.Copy(ClientExcel, excelCopy);
            string intoValue = "";
            // g and intoValue are declared once for the whole method and keep their values from
            // one error row to the next.
            XElement g = null;
            Microsoft.Office.Interop.Excel.ApplicationClass eClient = null;
            Microsoft.Office.Interop.Excel.Workbook book = null;
            Microsoft.Office.Interop.Excel.Worksheet ARFTRN = null;
            Microsoft.Office.Interop.Excel.Worksheet ARFINP = null;
            Microsoft.Office.Interop.Excel.Worksheet ARFACC = null;
            Microsoft.Office.Interop.Excel.Worksheet ARFBRC = null;
            Microsoft.Office.Interop.Excel.Worksheet ARFLPE = null;
            Microsoft.Office.Interop.Excel.Worksheet ARFRPT = null;
            // rng is reassigned on every cell read, so only the last Range wrapper is released in
            // finally.
            Microsoft.Office.Interop.Excel.Range rng = null;



            try
            {
                eClient = new Microsoft.Office.Interop.Excel.ApplicationClass();
                // With alerts off, Excel shows no prompts while the copy is open or when its
                // process is ended.
                eClient.DisplayAlerts = false;

                // The Open arguments, in order: UpdateLinks 0, ReadOnly false, Format 5, empty
                // passwords, IgnoreReadOnlyRecommended true, Windows origin, tab delimiter,
                // Editable false, Notify false, Converter 0, AddToMru true.
                book = eClient.Workbooks.Open(excelCopy, 0,
                         false, 5, "", "",
                         true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
                        false, false, 0, true);
                // All six ARF sheets must exist. A missing name throws into the catch, which
                // leaves the HTML as the XSLT wrote it minus its declaration.
                ARFTRN = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFTRN"]);
                ARFINP = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFINP"]);
                ARFACC = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFACC"]);
                ARFBRC = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFBRC"]);
                ARFLPE = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFLPE"]);
                ARFRPT = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["ARFRPT"]);

                // The file has just been saved without its XML declaration, so HtmlAgilityPack
                // reads it as plain HTML.
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                doc.Load(OriginalFileNm);
                // dttt receives one row per error. Columns 3 to 5 (Sheet, Coloumn, Row) are
                // overwritten by position in the mapping loop below.
                DataTable dttt = new DataTable();
                dttt.Columns.Add("Severity", typeof(string));
                dttt.Columns.Add("Type", typeof(string));
                dttt.Columns.Add("Description", typeof(string));
                dttt.Columns.Add("Sheet", typeof(string));
                dttt.Columns.Add("Coloumn", typeof(string));
                dttt.Columns.Add("Row", typeof(string));
                int cellCount = 0;
                // HtmlAgilityPack's SelectNodes returns null when nothing matches, so an output
                // with no table makes this loop throw into the catch.
                foreach (var table in doc.DocumentNode.SelectNodes("//table"))
                {


                    // Skip(1) drops the header row of each table, which holds th cells rather than
                    // td cells.
                    foreach (var item in table.SelectNodes("tr").Skip(1))
                    {
                        if (table.Name == "table")
                        {
                            DataRow TempRow = dttt.NewRow();
                            foreach (var item2 in item.SelectNodes("td"))
                            {

                                // cellCount counts td cells across every row and every table, and each
                                // fourth cell closes a row: Severity, Type, Description, then the
                                // position text. This holds only while every data row has exactly
                                // four cells; one row with a different count shifts all later
                                // rows. The position text is stored in the Sheet column for now,
                                // and the mapping below overwrites it with the sheet name.
                                if (cellCount % 4 == 0)
                                {
                                    // InnerText keeps entities such as "&nbsp;" as raw text, so
                                    // they are turned into spaces here.
                                    TempRow["Severity"] = item2.InnerText.Replace("&nbsp;", " ");
                                }
                                else if (cellCount % 4 == 1)
                                {
                                    TempRow["Type"] = item2.InnerText.Replace("&nbsp;", " ");
                                }
                                else if (cellCount % 4 == 2)
                                {
                                    TempRow["Description"] = item2.InnerText.Replace("&nbsp;", " ");
                                }
                                else
                                {
                                    TempRow["Sheet"] = item2.InnerText.Replace("&nbsp;", " ");
                                    dttt.Rows.Add(TempRow);
                                }
                                cellCount++;
                            }
                        }
                    }
                }


                // ii follows dr's index in dttt.Rows, so the mapped values can be written back by
                // position while the foreach runs.
                int ii = 0;
                foreach (DataRow dr in dttt.Rows)
                {
                    var errorPosition = dr.ItemArray[3];
                    if (errorPosition != null)
                    {
                        var actualErrorLineNumber = errorPosition.ToString();
                        string[] numbers = Regex.Split(actualErrorLineNumber, @"\D+");
                        var actualLineNumber = numbers[1];
                        // The XML is loaded again, with line info, for each error row. The filter
                        // is lazy and is run once by Count() and again by First().
                        var ac = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo).Descendants()
                  .Select(x => new { x, lineInfo = ((IXmlLineInfo)x) })
                  .Where(a => a.lineInfo.LineNumber == int.Parse(actualLineNumber)).Select(a => a.x);
                        // The description is also used by the account branch (through getTagName)
                        // and by the else branch, which maps errors by their text.
                        var description = dr.ItemArray[2].ToString().Trim();
                        // Exactly one element starting on the line marks a field error, which is
                        // mapped by the element. Any other count goes to the else branch, which
                        // maps cross-record rules by their description.
                        if (ac.Count() == 1)
                        {
                            XElement ff = ac.First();
                            // Only leaf elements are mapped. An element with children leaves the
                            // row as parsed, with the position text still in Sheet.
                            if (ff.Elements().Count() < 1)
                            {
                                // Header fields get fixed ARFBAT values: the tag name with "(F)"
                                // and a fixed row number for each tag. ReportFormatType,
                                // GenerationUtilityVersion and DataSource match but set nothing,
                                // so their rows keep the position text.
                                if (ff.Name.LocalName == "ReportType")
                                {

                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "ReportType(F)";
                                    dttt.Rows[ii][5] = "2";
                                }
                                else if (ff.Name.LocalName == "ReportFormatType")
                                {

                                }

                                else if (ff.Name.LocalName == "DataStructureVersion")
                                {

                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "DataStructureVersion(F)";
                                    dttt.Rows[ii][5] = "3";
                                }
                                else if (ff.Name.LocalName == "GenerationUtilityVersion")
                                {
                                }
                                else if (ff.Name.LocalName == "DataSource")
                                {
                                }

                                else if (ff.Name.LocalName == "ReportingEntityName")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "ReportingEntityName(F)";
                                    dttt.Rows[ii][5] = "4";
                                }
                                else if (ff.Name.LocalName == "ReportingEntityCategory")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "ReportingEntityCategory(F)";
                                    dttt.Rows[ii][5] = "5";
                                }
                                else if (ff.Name.LocalName == "RERegistrationNumber")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "RERegistrationNumber(F)";
                                    dttt.Rows[ii][5] = "6";
                                }
                                else if (ff.Name.LocalName == "FIUREID")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "FIUREID(F)";
                                    dttt.Rows[ii][5] = "7";
                                }
                                else if (ff.Name.LocalName == "POName")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "POName(F)";
                                    dttt.Rows[ii][5] = "8";
                                }
                                else if (ff.Name.LocalName == "PODesignation")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "PODesignation(F)";
                                    dttt.Rows[ii][5] = "9";
                                }

                                else if (ff.Name.LocalName == "BatchNumber")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "BatchNumber(F)";
                                    dttt.Rows[ii][5] = "19";
                                }
                                else if (ff.Name.LocalName == "BatchDate")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "BatchDate(F)";
                                    dttt.Rows[ii][5] = "20";
                                }
                                else if (ff.Name.LocalName == "MonthOfReport")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "MonthOfReport(F)";
                                    dttt.Rows[ii][5] = "21";
                                }
                                else if (ff.Name.LocalName == "YearOfReport")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "YearOfReport(F)";
                                    dttt.Rows[ii][5] = "22";
                                }

                                else if (ff.Name.LocalName == "OperationalMode")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "OperationalMode(F)";
                                    dttt.Rows[ii][5] = "23";
                                }
                                else if (ff.Name.LocalName == "BatchType")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "BatchType(F)";
                                    dttt.Rows[ii][5] = "24";
                                }
                                else if (ff.Name.LocalName == "OriginalBatchID")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "OriginalBatchID(F)";
                                    dttt.Rows[ii][5] = "25";
                                }
                                else if (ff.Name.LocalName == "ReasonOfRevision")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "ReasonOfRevision(F)";
                                    dttt.Rows[ii][5] = "26";
                                }
                                else if (ff.Name.LocalName == "POEmail")
                                {
                                    dttt.Rows[ii][3] = "ARFBAT";
                                    dttt.Rows[ii][4] = "POEmail(F)";
                                    dttt.Rows[ii][5] = "18";
                                }


                                else if (ff.Parent.Name.LocalName == "POPhone")
                                {
                                    if (ff.Name.LocalName == "Telephone")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "Telephone(F)";
                                        dttt.Rows[ii][5] = "15";
                                    }

                                    else if (ff.Name.LocalName == "Mobile")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "Mobile(F)";
                                        dttt.Rows[ii][5] = "16";
                                    }
                                    else if (ff.Name.LocalName == "Fax")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "Fax(F)";
                                        dttt.Rows[ii][5] = "17";
                                    }
                                }
                                else if (ff.Parent.Name.LocalName == "POAddress")
                                {

                                    if (ff.Name.LocalName == "Address")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "Address(F)";
                                        dttt.Rows[ii][5] = "10";
                                    }
                                    else if (ff.Name.LocalName == "City")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "City(F)";
                                        dttt.Rows[ii][5] = "11";
                                    }
                                    else if (ff.Name.LocalName == "StateCode")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "StateCode(F)";
                                        dttt.Rows[ii][5] = "12";
                                    }
                                    else if (ff.Name.LocalName == "PinCode")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "PinCode(F)";
                                        dttt.Rows[ii][5] = "13";
                                    }
                                    else if (ff.Name.LocalName == "CountryCode")
                                    {
                                        dttt.Rows[ii][3] = "ARFBAT";
                                        dttt.Rows[ii][4] = "CountryCode(F)";
                                        dttt.Rows[ii][5] = "14";
                                    }

                                }


                                else if (ff.Parent.Name.LocalName == "Report")
                                {
                                    // intoValue is not reset between error rows, so a Report
                                    // element without a ReportSerialNum child searches with the
                                    // last serial number found.
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "ReportSerialNum")
                                        {

                                            intoValue = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFRPT.Cells[j, "B"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue == rng.Value2.ToString().Trim())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFRPT";
                                    // GetcolumnName reads "Column Mapping\ARFRPT.xml" under the
                                    // configured Path and returns the text of the element named
                                    // like the tag. For example, a mapping text "H" for a tag
                                    // Amount gives "Amount(H)", and a missing entry gives
                                    // "Amount()".
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFRPT.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "SuspicionDetails")
                                {
                                    foreach (XElement el in ff.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "ReportSerialNum")
                                        {

                                            intoValue = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFRPT.Cells[j, "B"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue == rng.Value2.ToString().Trim())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFRPT";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFRPT.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;

                                }




                                else if (ff.Parent.Name.LocalName == "AccountDetails")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "AccountNumber")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFACC.Cells[j, "D"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString().Trim())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    // getTagName may replace the element name with a cumulative
                                    // turnover name found in the description. That name is then
                                    // used for both the mapping lookup and the Coloumn label.
                                    var XMLfileName = getTagName(description, ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][3] = "ARFACC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFACC.xml", XMLfileName);

                                    dttt.Rows[ii][4] = XMLfileName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "Branch")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            // Unlike the report and account searches, the cell
                                            // text is not trimmed, so a cell with extra spaces
                                            // does not match.
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "BranchDetails")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }

                                else if (ff.Parent.Name.LocalName == "BranchAddress")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "BranchPhone")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "Transaction")
                                {
                                    // Transactions are keyed by TransactionID, searched in ARFTRN
                                    // column F. count stays 0 when no TransactionID sibling exists,
                                    // and the row is then set to six spaces instead of a number.
                                    string srno = "";
                                    int count = 0;
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "TransactionID")
                                        {

                                            srno = g.Value.ToString();
                                            count++;
                                            break;

                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFTRN.Cells[j, "F"];
                                        if (rng.Value2 != null)
                                        {
                                            if (srno == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFTRN";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFTRN.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    if (count == 0)
                                    {
                                        // Six spaces instead of an empty string keep the Row cell
                                        // visibly blank in the HTML table.
                                        dttt.Rows[ii][5] = "      ";
                                    }
                                    else
                                    {
                                        dttt.Rows[ii][5] = cellt;
                                    }
                                }
                                else if (ff.Parent.Name.LocalName == "ProductTransaction")
                                {
                                    string srno = "";
                                    int count = 0;
                                    foreach (XElement el in ff.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "TransactionID")
                                        {

                                            srno = g.Value.ToString();
                                            count++;
                                            break;

                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFTRN.Cells[j, "F"];
                                        if (rng.Value2 != null)
                                        {
                                            if (srno == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFTRN";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFTRN.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    if (count == 0)
                                    {
                                        dttt.Rows[ii][5] = "      ";
                                    }
                                    else
                                    {
                                        dttt.Rows[ii][5] = cellt;
                                    }
                                }
                                else if (ff.Parent.Name.LocalName == "PersonDetails")
                                {
                                    string Name = "";
                                    int pp = 0;
                                    int rr = 0;
                                    // All siblings are scanned with no break, so the last
                                    // PersonName wins if there are several, and pp and rr count
                                    // every Individual and LegalPerson.
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "PersonName")
                                        {

                                            Name = g.Value.ToString();

                                        }
                                        else if (g.Name.LocalName == "LegalPerson")
                                        {
                                            rr++;
                                        }
                                        else if (g.Name.LocalName == "Individual")
                                        {
                                            pp++;
                                        }
                                    }
                                    // Individual is checked first, so a PersonDetails element
                                    // holding both kinds goes to ARFINP.
                                    if (pp > 0)
                                    {
                                        var cellt = "";
                                        for (int j = 6; j <= 1000; j++)
                                        {
                                            rng = (Microsoft.Office.Interop.Excel.Range)ARFINP.Cells[j, "E"];
                                            if (rng.Value2 != null)
                                            {
                                                if (Name == rng.Value2.ToString())
                                                {

                                                    cellt = j.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        dttt.Rows[ii][3] = "ARFINP";
                                        var columnName = "";
                                        if (ff.Parent.Name.LocalName == "CommunicationAddress" || ff.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            columnName = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFINP.xml", ff.Name.LocalName.ToString(), ff.Parent.Name.LocalName.ToString());
                                        }
                                        else
                                        {
                                            columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFINP.xml", ff.Name.LocalName.ToString());
                                        }
                                        dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                        dttt.Rows[ii][5] = cellt;
                                    }
                                    else if (rr > 0)
                                    {
                                        var cellt = "";
                                        for (int j = 6; j <= 1000; j++)
                                        {
                                            rng = (Microsoft.Office.Interop.Excel.Range)ARFLPE.Cells[j, "E"];
                                            if (rng.Value2 != null)
                                            {
                                                if (Name == rng.Value2.ToString())
                                                {

                                                    cellt = j.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        dttt.Rows[ii][3] = "ARFLPE";
                                        var columnName = "";
                                        if (ff.Parent.Name.LocalName == "CommunicationAddress" || ff.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            columnName = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFLPE.xml", ff.Name.LocalName.ToString(), ff.Parent.Name.LocalName.ToString());
                                        }
                                        else
                                        {
                                            columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFLPE.xml", ff.Name.LocalName.ToString());

                                        }
                                        dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                        dttt.Rows[ii][5] = cellt;
                                    }


                                }

                                else if (ff.Parent.Parent.Name.LocalName == "PersonDetails")
                                {
                                    string Name = "";
                                    int pp = 0;
                                    int rr = 0;
                                    foreach (XElement el in ff.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "PersonName")
                                        {

                                            Name = g.Value.ToString();

                                        }
                                        else if (g.Name.LocalName == "LegalPerson")
                                        {
                                            rr++;
                                        }
                                        else if (g.Name.LocalName == "Individual")
                                        {
                                            pp++;
                                        }
                                    }
                                    if (pp > 0)
                                    {
                                        var cellt = "";
                                        for (int j = 6; j <= 1000; j++)
                                        {
                                            rng = (Microsoft.Office.Interop.Excel.Range)ARFINP.Cells[j, "E"];
                                            if (rng.Value2 != null)
                                            {
                                                if (Name == rng.Value2.ToString())
                                                {

                                                    cellt = j.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        dttt.Rows[ii][3] = "ARFINP";
                                        var columnName = "";
                                        if (ff.Parent.Name.LocalName == "CommunicationAddress" || ff.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            columnName = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFINP.xml", ff.Name.LocalName.ToString(), ff.Parent.Name.LocalName.ToString());
                                        }
                                        else
                                        {
                                            columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFINP.xml", ff.Name.LocalName.ToString());
                                        }
                                        dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                        dttt.Rows[ii][5] = cellt;
                                    }
                                    else if (rr > 0)
                                    {
                                        var cellt = "";
                                        for (int j = 6; j <= 1000; j++)
                                        {
                                            rng = (Microsoft.Office.Interop.Excel.Range)ARFLPE.Cells[j, "E"];
                                            if (rng.Value2 != null)
                                            {
                                                if (Name == rng.Value2.ToString())
                                                {

                                                    cellt = j.ToString();
                                                    break;
                                                }
                                            }
                                        }
                                        dttt.Rows[ii][3] = "ARFLPE";
                                        var columnName = "";
                                        if (ff.Parent.Name.LocalName == "CommunicationAddress" || ff.Parent.Name.LocalName == "SecondAddress")
                                        {
                                            columnName = getAddressInpLpe(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFLPE.xml", ff.Name.LocalName.ToString(), ff.Parent.Name.LocalName.ToString());
                                        }
                                        else
                                        {
                                            columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\ARFLPE.xml", ff.Name.LocalName.ToString());

                                        }
                                        dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                        dttt.Rows[ii][5] = cellt;

                                    }

                                }
                            }
                        }
                        else
                        {
                            // Errors that can't be tied to one element are matched by the text
                            // after the last '#', which must equal a known rule text exactly.
                            string[] hashParts = description.Split('#');
                            string actualErr = hashParts.Last().Trim();
                            if (actualErr=="For every legal person with Relation flag as 'A' there should be at least one individual person record with Relation flag as 'B'(Authorised signatory)")
                            {
                                // The key is the part before the first '#', trimmed, with its
                                // first six characters dropped. For example, "Name: ABC # ..."
                                // gives "ABC". A first part shorter than six characters makes
                                // Substring throw into the catch.
                                var Name = description.Split('#').First().Trim().Substring(6);
                                dttt.Rows[ii][3] = "ARFLPE";
                                var cellt2 = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    // The legal-person key is compared with the untrimmed text of
                                    // ARFLPE column B.
                                    rng = (Microsoft.Office.Interop.Excel.Range)ARFLPE.Cells[j, "B"];
                                    if (rng.Value2 != null)
                                    {
                                        if (Name == rng.Value2.ToString())
                                        {
                                            cellt2 = j.ToString();
                                            break;
                                        }
                                    }
                                }

                                dttt.Rows[ii][4] = "RelationFlag(G)";
                                dttt.Rows[ii][5] = cellt2;
                            }
                            else if (actualErr == "Account should have at least one account holder")
                            {
                                // An account without a holder is searched first in ARFINP column
                                // B, and only when that finds nothing, in ARFLPE column B.
                                var accName = description.Split('#').First().Trim().Substring(6);
                                var cellaccinp = "";
                                var cellaccLpe = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    rng = (Microsoft.Office.Interop.Excel.Range)ARFINP.Cells[j, "B"];
                                    if (rng.Value2 != null)
                                    {
                                        if (accName == rng.Value2.ToString())
                                        {
                                            cellaccinp = j.ToString();
                                            break;
                                        }
                                    }
                                }
                                // An empty result from ARFINP means no individual row matched, so
                                // the search moves to the legal persons.
                                if (cellaccinp == "")
                                {

                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)ARFLPE.Cells[j, "B"];
                                        if (rng.Value2 != null)
                                        {
                                            if (accName == rng.Value2.ToString())
                                            {
                                                cellaccLpe = j.ToString();
                                                break;
                                            }

                                        }
                                    }
                                    dttt.Rows[ii][3] = "ARFLPE";
                                    dttt.Rows[ii][4] = "RelationFlag(G)";
                                    dttt.Rows[ii][5] = cellaccLpe;
                                }
                                else
                                {
                                    dttt.Rows[ii][3] = "ARFINP";
                                    dttt.Rows[ii][4] = "RelationFlag(G)";
                                    dttt.Rows[ii][5] = cellaccinp;

                                }

                            }
                            else if (actualErr == "Transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCreditTurnover" ||
                                actualErr == "Transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeDebitTurnover" ||
                                actualErr == "Cash transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCashDepositTurnover" ||
                                actualErr == "Cash transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeCashWithdrawalTurnover" ||
                                actualErr == "CumulativeDebitTurnover should be greater than or equal to debit transaction amount" ||
                                actualErr == "CumulativeCreditTurnover should be greater than or equal to credit transaction amount" ||
                                (actualErr.Contains("CumulativeCashDepositTurnover") && actualErr.Contains("Value should not be greater than Cumulative Credit Turnover")) ||
                                (actualErr.Contains("CumulativeCashWithdrawalTurnover") && actualErr.Contains("Value should not be greater than Cumulative Debit Turnover"))
                                )
                            {
                                string columnname = "";
                                // Both wordings of a rule map to the same label, for example the
                                // C-flag transaction rule and the credit turnover rule both give
                                // CumulativeCreditTurnover(K).
                                if (actualErr == "Transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCreditTurnover")
                                {
                                    columnname = "CumulativeCreditTurnover(K)";
                                }
                                else if (actualErr == "Transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeDebitTurnover")
                                {
                                    columnname = "CumulativeDebitTurnover(L)";
                                }
                                else if (actualErr == "Cash transaction amount with DebitCredit flag set as C should be less than or equal to CumulativeCashDepositTurnover")
                                {
                                    columnname = "CumulativeCashDepositTurnover(M)";
                                }
                                else if (actualErr == "Cash transaction amount with DebitCredit flag set as D should be less than or equal to CumulativeCashWithdrawalTurnover")
                                {
                                    columnname = "CumulativeCashWithdrawalTurnover(N)";
                                }
                                else if (actualErr == "CumulativeDebitTurnover should be greater than or equal to debit transaction amount")
                                {
                                    columnname = "CumulativeDebitTurnover(L)";
                                }
                                else if (actualErr == "CumulativeCreditTurnover should be greater than or equal to credit transaction amount")
                                {
                                    columnname = "CumulativeCreditTurnover(K)";
                                }
                                else if (actualErr.Contains("CumulativeCashDepositTurnover") && actualErr.Contains("Value should not be greater than Cumulative Credit Turnover"))
                                {
                                    columnname = "CumulativeCashDepositTurnover(M)";
                                }
                                else if (actualErr.Contains("CumulativeCashWithdrawalTurnover") && actualErr.Contains("Value should not be greater than Cumulative Debit Turnover"))
                                {
                                    columnname = "CumulativeCashWithdrawalTurnover(N)";
                                }

                                var accName = description.Split('#').First().Trim().Substring(6);
                                dttt.Rows[ii][3] = "ARFACC";
                                var cellt2 = "";
                                for (int j = 6; j <= 1000; j++)
                                {
                                    rng = (Microsoft.Office.Interop.Excel.Range)ARFACC.Cells[j, "B"];
                                    if (rng.Value2 != null)
                                    {
                                        if (accName == rng.Value2.ToString())
                                        {
                                            cellt2 = j.ToString();
                                            break;
                                        }
                                    }
                                }

                                dttt.Rows[ii][4] = columnname;
                                dttt.Rows[ii][5] = cellt2;
                            }
                            else
                            {
                                // Any other description clears Sheet, Coloumn and Row, so the raw
                                // position text is not shown for it.
                                dttt.Rows[ii][3] = "";
                                dttt.Rows[ii][4] = "";
                                dttt.Rows[ii][5] = "";
                            }

                        }
                    }
                    else
                    {
                        break;
                    }
                    ii++;

                }

                // The whole HTML file is replaced by the six-column table built here.
                var DqrHtmlText = ExportDatatableToHtml(dttt);
                System.IO.File.WriteAllText(OriginalFileNm, DqrHtmlText);
            }

            catch (Exception ex)
            {
                // Any failure is shown in a message box and not rethrown. FunPubGenerateXml then
                // reports the DQR failure status as usual, and finally still backs up whatever
                // OriginalFileNm holds.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            finally
            {
                if (eClient != null)
                {
                    // The Excel process is ended before the COM wrappers are released, so no
                    // workbook remains open on the copy.
                    FunKillExcelObj(eClient);
                }

                if (rng != null)
                {
                    Marshal.ReleaseComObject(rng);
                }

                if (ARFTRN != null)
                {
                    Marshal.ReleaseComObject(ARFTRN);
                }
                if (ARFINP != null)
                {
                    Marshal.ReleaseComObject(ARFINP);
                }
                if (ARFACC != null)
                {
                    Marshal.ReleaseComObject(ARFACC);
                }
                if (ARFBRC != null)
                {
                    Marshal.ReleaseComObject(ARFBRC);
                }
                if (ARFLPE != null)
                {
                    Marshal.ReleaseComObject(ARFLPE);
                }
                if (ARFRPT != null)
                {
                    Marshal.ReleaseComObject(ARFRPT);
                }
                // The repeated collections let the runtime free the COM wrappers that were not
                // released one by one, such as the workbook and the application.
                GC.Collect();
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }
                // The workbook copy is deleted only after Excel is gone, since a running instance
                // would keep the file locked.
                if (System.IO.File.Exists(excelCopy))
                {
                    System.IO.File.Delete(excelCopy);
                }
                // The backup path is rebuilt from the caller's XMLFileNameCopy and TimeStamp and
                // must match the one FunPubGenerateXml produced. With backups on, the raw copy is
                // then replaced by the mapped file. This runs even when mapping failed, in which
                // case the file copied is the original text without its XML declaration.
                if (bool.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    // The backup path is rebuilt from the outcpy and timestmp passed in by the
                    // caller, so it names the raw backup made before this call, which is then
                    // replaced by the mapped file.
                    System.IO.File.Delete(OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] +
                            "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                    System.IO.File.Copy(OriginalFileNm,
                            OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] +
                            "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                }

                // Removes a DQRErrorExcel<stamp>_files folder if one exists with the stamp taken
                // when this method started.
                if (System.IO.Directory.Exists(OutputFolderPath + "\\DQRErrorExcel" + ExcelTimeStamp + "_files"))
                {
                    System.IO.Directory.Delete(OutputFolderPath + "\\DQRErrorExcel" + ExcelTimeStamp + "_files", true);
                }
            }

        }

        /// <summary>
        /// Ends every process named EXCEL whose main window title contains "ErrorExcel", whichever
        /// run started it. The name comparison is exact, including case.
        /// </summary>
        public void KillErrorExcelProcesses(string Lst)
        {
            int count = Process.GetProcesses().Count();
            foreach (Process p in Process.GetProcesses())
            {
                if (p.ProcessName == "EXCEL")
                {
                    if (p.MainWindowTitle.ToString().Contains("ErrorExcel"))
                    {
                        p.Kill();
                    }
                }

            }
        }

        /// <summary>
        /// Maps DQR errors for report 1001 in the same way as GetDqrExcel, but with CRFBAT labels
        /// and the CRFRPT, CRFBRC and CRFTRN sheets. It has no person, account or description-based
        /// rules, so rows whose line doesn't hold exactly one element keep their parsed values.
        /// </summary>
        private void GetCcrDqrExcel(string xmlFilePath, string OriginalFileNm, string ClientExcel, string OutputFolderPath, string outcpy, string timestmp)
        {
            // PathFolder is only used by finally, which deletes that file if it exists.
            string PathFolder = (OutputFolderPath + "\\DQRErrorExcel" + System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss") + ".xls");
            string ExcelTimeStamp = System.DateTime.Now.ToString("dd_MM-yy_hh_mm_ss");

            string firstRow = @"<?xml version=""1.0"" encoding=""utf-8""?>";
            string text = System.IO.File.ReadAllText(OriginalFileNm);
            string newText = text.Replace(firstRow, "");
            System.IO.File.WriteAllText(OriginalFileNm, newText);
            string excelCopy = OutputFolderPath + "\\InputClientExcelCpy" + System.DateTime.Now.ToString("dd_MM_yy_hh_mm_ss") + ".xls";
            System.IO.File.Copy(ClientExcel, excelCopy);
            string intoValue = "";
            XElement g = null;
            Microsoft.Office.Interop.Excel.ApplicationClass eClient = null;
            Microsoft.Office.Interop.Excel.Workbook book = null;
            Microsoft.Office.Interop.Excel.Worksheet CRFTRN = null;
            Microsoft.Office.Interop.Excel.Worksheet CRFBRC = null;
            Microsoft.Office.Interop.Excel.Worksheet CRFRPT = null;
            Microsoft.Office.Interop.Excel.Range rng = null;

            try
            {
                eClient = new Microsoft.Office.Interop.Excel.ApplicationClass();
                // Here the instance is kept hidden, but alerts are left at their default.
                eClient.Visible = false;
                book = eClient.Workbooks.Open(excelCopy, 0,
                         false, 5, "", "",
                         true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
                        false, false, 0, true);

                // All three CRF sheets must exist, or the catch shows the exception and the HTML
                // stays unmapped.
                CRFTRN = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["CRFTRN"]);
                CRFBRC = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["CRFBRC"]);
                CRFRPT = ((Microsoft.Office.Interop.Excel.Worksheet)book.Sheets["CRFRPT"]);

                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                doc.Load(OriginalFileNm);
                DataTable dttt = new DataTable();
                dttt.Columns.Add("Severity", typeof(string));
                dttt.Columns.Add("Type", typeof(string));
                dttt.Columns.Add("Description", typeof(string));
                dttt.Columns.Add("Sheet", typeof(string));
                dttt.Columns.Add("Coloumn", typeof(string));
                dttt.Columns.Add("Row", typeof(string));
                int cellCount = 0;
                // The HTML is parsed with the same four-cells-per-row count as in GetDqrExcel.
                foreach (var table in doc.DocumentNode.SelectNodes("//table"))
                {


                    foreach (var item in table.SelectNodes("tr").Skip(1))
                    {
                        if (table.Name == "table")
                        {
                            DataRow TempRow = dttt.NewRow();
                            foreach (var item2 in item.SelectNodes("td"))
                            {

                                if (cellCount % 4 == 0)
                                {
                                    TempRow["Severity"] = item2.InnerText.Replace("&nbsp;", " ");
                                }
                                else if (cellCount % 4 == 1)
                                {
                                    TempRow["Type"] = item2.InnerText.Replace("&nbsp;", " ");
                                }
                                else if (cellCount % 4 == 2)
                                {
                                    TempRow["Description"] = item2.InnerText.Replace("&nbsp;", " ");
                                }
                                else
                                {
                                    TempRow["Sheet"] = item2.InnerText.Replace("&nbsp;", " ");
                                    dttt.Rows.Add(TempRow);
                                }
                                cellCount++;
                            }
                        }
                    }
                }


                int ii = 0;
                foreach (DataRow dr in dttt.Rows)
                {
                    var errorPosition = dr.ItemArray[3];
                    if (errorPosition != null)
                    {
                        var actualErrorLineNumber = errorPosition.ToString();
                        // The line number is taken as in GetDqrExcel: the second digit run of the
                        // position text.
                        string[] numbers = Regex.Split(actualErrorLineNumber, @"\D+");
                        var actualLineNumber = numbers[1];
                        var ac = XDocument.Load(xmlFilePath, LoadOptions.SetLineInfo).Descendants()
                  .Select(x => new { x, lineInfo = ((IXmlLineInfo)x) })
                  .Where(a => a.lineInfo.LineNumber == int.Parse(actualLineNumber)).Select(a => a.x);
                        var description = dr.ItemArray[2].ToString().Trim();
                        if (ac.Count() == 1)
                        {
                            XElement ff = ac.First();
                            if (ff.Elements().Count() < 1)
                            {
                                // The header fields use the same fixed labels and row numbers as
                                // the ARF version, but under CRFBAT.
                                if (ff.Name.LocalName == "ReportType")
                                {

                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "ReportType(F)";
                                    dttt.Rows[ii][5] = "2";
                                }
                                else if (ff.Name.LocalName == "ReportFormatType")
                                {

                                }

                                else if (ff.Name.LocalName == "DataStructureVersion")
                                {

                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "DataStructureVersion(F)";
                                    dttt.Rows[ii][5] = "3";
                                }
                                else if (ff.Name.LocalName == "GenerationUtilityVersion")
                                {
                                }
                                else if (ff.Name.LocalName == "DataSource")
                                {
                                }

                                else if (ff.Name.LocalName == "ReportingEntityName")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "ReportingEntityName(F)";
                                    dttt.Rows[ii][5] = "4";
                                }
                                else if (ff.Name.LocalName == "ReportingEntityCategory")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "ReportingEntityCategory(F)";
                                    dttt.Rows[ii][5] = "5";
                                }
                                else if (ff.Name.LocalName == "RERegistrationNumber")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "RERegistrationNumber(F)";
                                    dttt.Rows[ii][5] = "6";
                                }
                                else if (ff.Name.LocalName == "FIUREID")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "FIUREID(F)";
                                    dttt.Rows[ii][5] = "7";
                                }
                                else if (ff.Name.LocalName == "POName")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "POName(F)";
                                    dttt.Rows[ii][5] = "8";
                                }
                                else if (ff.Name.LocalName == "PODesignation")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "PODesignation(F)";
                                    dttt.Rows[ii][5] = "9";
                                }

                                else if (ff.Name.LocalName == "BatchNumber")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "BatchNumber(F)";
                                    dttt.Rows[ii][5] = "19";
                                }
                                else if (ff.Name.LocalName == "BatchDate")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "BatchDate(F)";
                                    dttt.Rows[ii][5] = "20";
                                }
                                else if (ff.Name.LocalName == "MonthOfReport")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "MonthOfReport(F)";
                                    dttt.Rows[ii][5] = "21";
                                }
                                else if (ff.Name.LocalName == "YearOfReport")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "YearOfReport(F)";
                                    dttt.Rows[ii][5] = "22";
                                }

                                else if (ff.Name.LocalName == "OperationalMode")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "OperationalMode(F)";
                                    dttt.Rows[ii][5] = "23";
                                }
                                else if (ff.Name.LocalName == "BatchType")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "BatchType(F)";
                                    dttt.Rows[ii][5] = "24";
                                }
                                else if (ff.Name.LocalName == "OriginalBatchID")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "OriginalBatchID(F)";
                                    dttt.Rows[ii][5] = "25";
                                }
                                else if (ff.Name.LocalName == "ReasonOfRevision")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "ReasonOfRevision(F)";
                                    dttt.Rows[ii][5] = "26";
                                }
                                else if (ff.Name.LocalName == "POEmail")
                                {
                                    dttt.Rows[ii][3] = "CRFBAT";
                                    dttt.Rows[ii][4] = "POEmail(F)";
                                    dttt.Rows[ii][5] = "18";
                                }


                                else if (ff.Parent.Name.LocalName == "POPhone")
                                {
                                    if (ff.Name.LocalName == "Telephone")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "Telephone(F)";
                                        dttt.Rows[ii][5] = "15";
                                    }

                                    else if (ff.Name.LocalName == "Mobile")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "Mobile(F)";
                                        dttt.Rows[ii][5] = "16";
                                    }
                                    else if (ff.Name.LocalName == "Fax")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "Fax(F)";
                                        dttt.Rows[ii][5] = "17";
                                    }
                                }
                                else if (ff.Parent.Name.LocalName == "POAddress")
                                {

                                    if (ff.Name.LocalName == "Address")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "Address(F)";
                                        dttt.Rows[ii][5] = "10";
                                    }
                                    else if (ff.Name.LocalName == "City")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "City(F)";
                                        dttt.Rows[ii][5] = "11";
                                    }
                                    else if (ff.Name.LocalName == "StateCode")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "StateCode(F)";
                                        dttt.Rows[ii][5] = "12";
                                    }
                                    else if (ff.Name.LocalName == "PinCode")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "PinCode(F)";
                                        dttt.Rows[ii][5] = "13";
                                    }
                                    else if (ff.Name.LocalName == "CountryCode")
                                    {
                                        dttt.Rows[ii][3] = "CRFBAT";
                                        dttt.Rows[ii][4] = "CountryCode(F)";
                                        dttt.Rows[ii][5] = "14";
                                    }

                                }


                                else if (ff.Parent.Name.LocalName == "Report")
                                {
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "ReportSerialNum")
                                        {

                                            intoValue = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)CRFRPT.Cells[j, "B"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue == rng.Value2.ToString().Trim())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "CRFRPT";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\CRFRPT.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "ReportSummary")
                                {
                                    foreach (XElement el in ff.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "ReportSerialNum")
                                        {

                                            intoValue = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)CRFRPT.Cells[j, "B"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue == rng.Value2.ToString().Trim())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "CRFRPT";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\CRFRPT.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;

                                }




                                else if (ff.Parent.Name.LocalName == "Branch")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)CRFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "CRFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\CRFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "BranchDetails")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)CRFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "CRFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\CRFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }

                                else if (ff.Parent.Name.LocalName == "BranchAddress")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)CRFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "CRFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\CRFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }
                                else if (ff.Parent.Name.LocalName == "BranchPhone")
                                {
                                    string intoValue2 = "";
                                    foreach (XElement el in ff.Parent.Parent.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "BranchRefNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            break;
                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)CRFBRC.Cells[j, "C"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "CRFBRC";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\CRFBRC.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }


                                else if (ff.Parent.Name.LocalName == "TransactionDetails")
                                {
                                    string intoValue2 = "";
                                    int count = 0;
                                    foreach (XElement el in ff.Parent.Elements())
                                    {
                                        g = el;
                                        if (g.Name.LocalName == "CurrencySerialNum")
                                        {

                                            intoValue2 = g.Value.ToString();
                                            count++;
                                            break;

                                        }
                                    }

                                    var cellt = "";
                                    for (int j = 6; j <= 1000; j++)
                                    {
                                        rng = (Microsoft.Office.Interop.Excel.Range)CRFTRN.Cells[j, "D"];
                                        if (rng.Value2 != null)
                                        {
                                            if (intoValue2 == rng.Value2.ToString())
                                            {

                                                cellt = j.ToString();
                                                break;
                                            }
                                        }
                                    }
                                    dttt.Rows[ii][3] = "CRFTRN";
                                    var columnName = GetcolumnName(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + System.Configuration.ConfigurationManager.AppSettings["Path"] + @"\Column Mapping\CRFTRN.xml", ff.Name.LocalName.ToString());
                                    dttt.Rows[ii][4] = ff.Name.LocalName + "(" + columnName + ")";
                                    dttt.Rows[ii][5] = cellt;
                                }

                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                    ii++;

                }

                // The whole HTML file is replaced by the six-column table, as in GetDqrExcel.
                var DqrHtmlText = ExportDatatableToHtml(dttt);
                System.IO.File.WriteAllText(OriginalFileNm, DqrHtmlText);
            }

            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
            }
            finally
            {
                // The cleanup order matches GetDqrExcel: end Excel, release the wrappers, collect,
                // then delete the files and replace the backup.
                if (eClient != null)
                    FunKillExcelObj(eClient);
                if (rng != null)
                {
                    Marshal.ReleaseComObject(rng);
                }
                if (CRFTRN != null)
                {
                    Marshal.ReleaseComObject(CRFTRN);
                }
                if (CRFBRC != null)
                {
                    Marshal.ReleaseComObject(CRFBRC);
                }
                if (CRFRPT != null)
                {
                    Marshal.ReleaseComObject(CRFRPT);
                }
                GC.Collect();
                GC.Collect();
                GC.Collect();
                GC.Collect();
                for (int i = 0; i <= 30; i++)
                {
                    GC.Collect();
                }
                if (System.IO.File.Exists(PathFolder))
                {
                    System.IO.File.Delete(PathFolder);
                }
                if (System.IO.File.Exists(excelCopy))
                {
                    System.IO.File.Delete(excelCopy);
                }
                // The raw DQR backup made by FunPubGenerateXml is swapped for the mapped file when
                // backups are on.
                if (bool.Parse((System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"]).Split('~')[0]))
                {
                    System.IO.File.Delete(OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] +
                            "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                    System.IO.File.Copy(OriginalFileNm,
                            OutputFolderPath + "\\" + System.Configuration.ConfigurationSettings.AppSettings["IsErrorBackUpEnabled"].Split('~')[1] +
                            "\\" + outcpy + "_DQR_Errors_" + timestmp + ".html");
                }

                if (System.IO.Directory.Exists(OutputFolderPath + "\\DQRErrorExcel" + ExcelTimeStamp + "_files"))
                {
                    System.IO.Directory.Delete(OutputFolderPath + "\\DQRErrorExcel" + ExcelTimeStamp + "_files", true);
                }
            }

        }

        /// <summary>
        /// Ends EXCEL processes whose window title is exactly "Microsoft Excel - " followed by the
        /// given file name. A title in any other form is left alone.
        /// </summary>
        private void KillSpecificExcelFileProcess(string excelFileName)
        {

            var processes = from p in Process.GetProcessesByName("EXCEL")

                            select p;



            foreach (var process in processes)
            {
                if (process.MainWindowTitle == "Microsoft Excel - " + excelFileName)

                    process.Kill();

            }

        }
        /// <summary>
        /// Ends the Excel processes behind two application objects, found through their window
        /// handles in the same way as FunKillExcelObj does for one.
        /// </summary>
        private void ExcelKiller(Microsoft.Office.Interop.Excel.ApplicationClass eobj, Microsoft.Office.Interop.Excel.ApplicationClass eClient)
        {
            int hwnd = eobj.Application.Hwnd;
            int hwnd1 = eClient.Application.Hwnd;
            uint processID;
            uint processID1;
            GetWindowThreadProcessId((IntPtr)hwnd, out processID);
            GetWindowThreadProcessId((IntPtr)hwnd1, out processID1);

            Process[] procs = Process.GetProcessesByName("Excel");
            foreach (Process pp in procs)
            {
                if (pp.Id == processID || pp.Id == processID1)
                    pp.Kill();
            }
        }


        /// <summary>
        /// A Win32 call that writes the id of the process owning a window. The kill helpers compare
        /// that id with running Excel processes.
        /// </summary>
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);


        #endregion

        /// <summary>
        /// Loads the mapping file on every call and returns the text of the first direct child of
        /// its root whose local name equals tagName. It returns an empty string when there is none,
        /// which the callers show as "()".
        /// </summary>
        private string GetcolumnName(string mappingFile, string tagName)
        {
            string ReturnAttribute = "";
            var columns = XDocument.Load(mappingFile);

            foreach (XElement el in columns.Root.Elements())
            {
                if (el.Name.LocalName == tagName)
                {
                    ReturnAttribute = el.Value.ToString();
                    break;
                }
            }

            return ReturnAttribute;
        }
        /// <summary>
        /// Looks in every root child named parentAddress and returns the text of its child named
        /// tagName. The outer loop doesn't stop, so when several sections share that name, the last
        /// match wins. It returns an empty string when nothing matches.
        /// </summary>
        private string getAddressInpLpe(string mappingFile, string tagName, string parentAddress)
        {
            string RetAttString = "";
            var columns = XDocument.Load(mappingFile);
            foreach (XElement el in columns.Root.Elements())
            {
                if (el.Name.LocalName == parentAddress)
                {

                    foreach (XElement sub_el in el.Elements())
                    {
                        if (sub_el.Name.LocalName == tagName)
                        {
                            RetAttString = sub_el.Value.ToString();
                            break;
                        }
                    }
                }
            }
            return RetAttString;
        }
        /// <summary>
        /// Takes the text after the last '#' and returns its first space-separated word when that
        /// word is one of the four cumulative turnover names; otherwise it returns xeleName. For
        /// example, "X#CumulativeDebitTurnover Value ..." gives CumulativeDebitTurnover. A space
        /// right after the '#' makes the first word empty, so the element name is returned.
        /// </summary>
        private string getTagName(string Description, string xeleName)
        {
            string[] hashParts = Description.Split('#');
            var LastOfstring = hashParts.Last();

            string[] words = LastOfstring.Split(' ');
            string first_of_string = words.First();

            if (first_of_string == "CumulativeCreditTurnover" ||
                 first_of_string == "CumulativeDebitTurnover"
                 || first_of_string == "CumulativeCashDepositTurnover"
                 || first_of_string == "CumulativeCashWithdrawalTurnover")
            {
                return first_of_string;

            }
            else
            {
                return xeleName;
            }
        }


        /// <summary>
        /// Scans ARFRPT cells A6:T1000 of a timestamped copy of the workbook, read through the ACE
        /// OLE DB provider, for '&lt;' or '&gt;' in the 14th and 15th columns (N and O). It stops
        /// at the first hit and shows the sheet cell. It returns true only when such a character
        /// was found; a read failure shows the exception and returns false.
        /// </summary>
        private bool LessGreaterError(string InpExcel,string OutfolderPath)
        {
            string s1Time = "";
            bool ErrorOccurance = false;
            try
            {
                s1Time = System.DateTime.Now.ToString("dd_MM_yy_hh_mm_ss");
                // The copy is read instead of the input file and is deleted in finally.
                System.IO.File.Copy(InpExcel, OutfolderPath + "\\TempInpEx" + s1Time + ".xls");

                string InpExcelFilePath = OutfolderPath + "\\TempInpEx" + s1Time + ".xls";

                string sheetname = null;      

                // HDR=No keeps row 6 as data, and IMEX=1 reads mixed-type columns as text, so each
                // cell is compared as a string.
                string cs = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source='" + InpExcelFilePath + "';Extended Properties= 'Excel 12.0;HDR=No;IMEX=1'";

                using (System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(cs))
                {
                    System.Data.OleDb.OleDbCommand excel = new System.Data.OleDb.OleDbCommand("Select * FROM [ARFRPT$A6:T1000]", conn);
                    conn.Open();
                    System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(excel);
                    DataTable dt = new DataTable();
                    da.Fill(dt);

                    string GrndOfSusColValue = "";
                    string DetInvestColValue = "";

                    // x starts at 5 and is incremented before each check, so the first data row
                    // reports as row 6, matching the A6 start of the range.
                    int x = 5;

                    foreach (DataRow row in dt.Rows)
                    {
                        x++;

                        if (row[13].ToString() != null)
                            GrndOfSusColValue = row[13].ToString();

                        if (row[14].ToString() != null)
                            DetInvestColValue = row[14].ToString();
                        // '<' is checked before '>', and GroundsOfSuspicion before
                        // DetailsOfInvestigations, so only the first problem in that order is
                        // reported.
                        if (GrndOfSusColValue.Contains('<'))
                        {
                            System.Windows.Forms.MessageBox.Show("'<' is Not allowed in GroundsOfSuspicion column-Sheet:ARFRPT,Position:N" + x);
                            ErrorOccurance = true;
                            break;
                        }
                        else if (GrndOfSusColValue.Contains('>'))
                        {
                            System.Windows.Forms.MessageBox.Show("'>' is Not allowed in GroundsOfSuspicion column-Sheet:ARFRPT,Position:N" + x);
                            ErrorOccurance = true;
                            break;
                        }
                        else if (DetInvestColValue.Contains('<'))
                        {
                            System.Windows.Forms.MessageBox.Show("'<' is Not allowed in DetailsOfInvestigations column-Sheet:ARFRPT,Position:O" + x);
                            ErrorOccurance=true;
                            break;
                        }
                        else if (DetInvestColValue.Contains('>'))
                        {
                            System.Windows.Forms.MessageBox.Show("'>' is Not allowed in DetailsOfInvestigations column-Sheet:ARFRPT,Position:O" + x);
                            ErrorOccurance = true;
                            break;
                        }

                    }

                }


            }
            catch (Exception e)
            {
                // Read errors, for example a missing ARFRPT sheet or no ACE provider, are shown
                // but leave the result false, so generation goes on.
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
            finally
            {
                // The copy is deleted even on failure. File.Delete does nothing when the file is
                // missing.
                System.IO.File.Delete(OutfolderPath + "\\TempInpEx" + s1Time + ".xls");
            }

                return ErrorOccurance;
        }


        /// <summary>
        /// Walks NonMandate.xml from its top-level nodes and removes from dc1 every element that
        /// matches a leaf path of dc2 and has blank text. dc1 is saved to Doc1Path along the way.
        /// </summary>
        private void Compare(XmlDocument dc1, XmlDocument dc2,string Doc1Path)
        {
            foreach (XmlNode item in dc2.ChildNodes)
            {
                CompareLower(item, dc1, dc2, Doc1Path);    
            }
        }

        /// <summary>
        /// For each child of NodeName, the element's path is built with CreatePath and looked up in
        /// dc1. With no match, the walk goes deeper into dc2. A match on a dc2 leaf removes the
        /// blank dc1 nodes at that path, and a match on a branch recurses and then saves.
        /// </summary>
        private void CompareLower(XmlNode NodeName, XmlDocument dc1, XmlDocument dc2, string Doc1Path)
        {
            foreach (XmlNode item in NodeName.ChildNodes)
            {
                // Text in NonMandate.xml is ignored; only the element names and their nesting
                // matter.
                if (item.Name == "#text")
                    continue;
                var PathOfItem = CreatePath(item);
                if (dc1.SelectNodes(PathOfItem).Count == 0)
                {
                    CompareLower(item, dc1, dc2, Doc1Path);
                }
                else
                {
                    // A dc2 element with no child node at all counts as a leaf. One that holds
                    // only text has a FirstChild and is treated as a branch.
                    if (item.FirstChild == null)
                    {
                        // The removal pass runs count times and selects the nodes afresh each
                        // time, so the nodes removed in one pass are gone in the next.
                        int count=dc1.SelectNodes(PathOfItem).Count;
                        for (int i=0;count>i;i++)
                        {

                            var nodes = dc1.SelectNodes(PathOfItem).Cast<XmlNode>();
                            foreach (var xml in nodes)
                            {
                                // Only nodes whose text is empty after trimming are removed, so an
                                // optional tag with a value is kept.
                                if(xml.InnerText.Trim().Equals(""))
                                {
                                    if (xml.Name=="Address")
                                    {
                                        // A blank Address drops its whole parent element, along
                                        // with that parent's other fields.
                                        xml.ParentNode.ParentNode.RemoveChild(xml.ParentNode);
                                    }
                                    else
                                    {
                                        xml.ParentNode.RemoveChild(xml);
                                        // The document is saved after each single removal, so
                                        // Doc1Path follows every step.
                                        dc1.Save(Doc1Path);
                                    }
                                    
                                }
                            }
                        }
                    }
                    else
                    {
                        CompareLower(item, dc1, dc2, Doc1Path);
                        dc1.Save(Doc1Path);
                    }
                }
            }
        }

        /// <summary>
        /// Adds parent names up to the document and then one more '/', giving "//Root/Child/Leaf"
        /// for a Leaf under Child under Root. The leading "//" lets the XPath match that chain
        /// anywhere in dc1, not only from the document root.
        /// </summary>
        private string CreatePath(XmlNode Node)
        {
            string path = "/" + Node.Name;

            // The loop stops at the document node, so a node whose parent chain doesn't reach a
            // document would throw on a null parent.
            while (Node.ParentNode.Name != "#document")
            {
                path = "/" + Node.ParentNode.Name + path;
                Node = Node.ParentNode;
            }
            path = "/" + path;
            return path;
        }

        /// <summary>
        /// Runs the report's XSLT over the generated XML and writes the output bytes to
        /// ParamStrOutputFile, replacing any file already there.
        /// </summary>
        private void FunPriDQRValidation(string ParamStrXmlFile, string ParamStrXSLTFile, string ParamStrOutputFile)
        {
  
            TextWriter txWr;
            using (MemoryStream mem = new MemoryStream())
            {

                using (FileStream fsXml = new FileStream(ParamStrXmlFile, FileMode.Open))
                using (XmlReader xmlrTemp = XmlReader.Create(fsXml))
                {
                    XslCompiledTransform xsTransformer = new XslCompiledTransform();

                    // XsltSettings(true, true) enables the document() function and embedded script
                    // blocks in the stylesheet.
                    XsltSettings xsSettings = new XsltSettings(true, true);

                    // The stylesheet is compiled on each call.
                    xsTransformer.Load(ParamStrXSLTFile, xsSettings, null);

                    // The output goes to memory first and is then written out in one call.
                    xsTransformer.Transform(xmlrTemp, null, mem);
                    mem.Seek(0, SeekOrigin.Begin);
                    txWr = new StreamWriter(mem);

                    var lineInfo = (IXmlLineInfo)xmlrTemp;
                    var Row = lineInfo.LineNumber;
                    // ToArray gives only the bytes of the transform output, not the spare
                    // capacity of the internal buffer.
                    System.IO.File.WriteAllBytes(ParamStrOutputFile, mem.ToArray());

                }
            }
        }

        private XDocument RemoveNamespace(XDocument xdoc)
        {
            // Works in place on xdoc and returns the same object. Every element is moved to the
            // empty namespace.
            foreach (XElement e in xdoc.Root.DescendantsAndSelf())
            {
                if (e.Name.Namespace != XNamespace.None)
                {
                    e.Name = XNamespace.None.GetName(e.Name.LocalName);
                }
                // Attributes are rebuilt only on elements that have an xmlns declaration or a
                // namespaced attribute. Declarations are dropped, and namespaced attributes are
                // recreated under their local names with the same values.
                if (e.Attributes().Where(a => a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None).Any())
                {
                    e.ReplaceAttributes(
                         from a in e.Attributes()
                         where !a.IsNamespaceDeclaration
                         select a.Name.Namespace == XNamespace.None ? a : new XAttribute(
                                XNamespace.None.GetName(a.Name.LocalName), a.Value));
                }

            }
            return xdoc;
        }



        #region "MethodsgenXml" 

        /// <summary>
        /// Returns the distinct ParentTag names of the given mappings.
        /// </summary>
        private List<string> GetParenttagList(IEnumerable<ClsParentMapping> lstClsDocument)
        {
            return lstClsDocument.Select(p => p.PropPubStrParentTag).Distinct().ToList();
        }

        #endregion

    }
}
