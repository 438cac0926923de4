/*
 * Reads report definitions from XML_Report.xml, found under the application base directory in the
 * folder named by the Path app setting, and turns each Row element into a ClsReport.
 * FunPubSelectAll loads the file on every call but returns a deferred query, so rows are parsed
 * only when the result is enumerated. FunPubSelectByReportId builds on it and stops at the first
 * row whose id matches.
 */
using System;
using FIUReporting;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;

namespace FIUReporting.Classes
{
    #region Class Reports

    public class ClsReports
    {
        #region Methods


        /// <summary>
        /// Fetching report details by ReportId
        /// </summary>
        /// <param name="ParamIntReportId">Passing Report id</param>
        /// <returns>Returns Report details</returns>
        public ClsReport FunPubSelectByReportId(int ParamIntReportId)
        {
            // First throws InvalidOperationException when no row has this id. A missing or
            // non-numeric ReportId on an earlier row throws during the scan, because Int32.Parse
            // runs on each row until a match is found.
            ClsReport objReport = FunPubSelectAll().First(prp => prp.PropPubIntReportId == ParamIntReportId);
            return objReport;
        }


        /// <summary>
        /// Fetching report details from the report master
        /// </summary>
        /// <returns>Returns report details</returns>
        public IEnumerable<ClsReport> FunPubSelectAll()
        {
            // Path is joined with no separator of its own, so it must end with one: "Data\" gives
            // base\Data\XML_Report.xml, while a missing setting gives base\XML_Report.xml.
            XDocument xdoc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + "XML_Report.xml"); // Loading the report master file
            var reportInfo = from xForm in xdoc.Descendants("Row") // Quering data based on column name
                             select new ClsReport
                             {
                                 // Every attribute is required, since a missing one makes .Value
                                 // throw NullReferenceException. That throw happens when the row
                                 // is enumerated, not when this method returns.
                                 PropPubIntReportId = Int32.Parse(xForm.Attribute("ReportId").Value),
                                 PropPubStrReportType = xForm.Attribute("ReportType").Value,
                                 PropPubStrReportName = xForm.Attribute("ReportName").Value,
                                 PropPubStrReportFormat = xForm.Attribute("ReportingFormat").Value,
                                 PropPubStrSheetName = xForm.Attribute("SheetName").Value,
                                 PropPubStrRptTypeQuery = xForm.Attribute("RptTypeQuery").Value,
                                 PropPubStrRptMonthQuery = xForm.Attribute("RptMonthQuery").Value,
                                PropPubStrXSLTFile= xForm.Attribute("XSLTFileName").Value,
                                PropPubStrXSDFile=xForm.Attribute("XSDFileName").Value,
                                 PropPubDefaultExcel=xForm.Attribute("ExcelFileName").Value,
                                PropPubStrFIUREIDQuery=xForm.Attribute("FIUREIDQuery").Value                        
                             };
            return reportInfo;
        }




        #endregion
    }

    #endregion
}
