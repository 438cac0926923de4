/*
 * Carries one report's settings as plain get/set properties with no validation: an integer id plus
 * strings for type, name, format, sheet name, three queries, and the XSLT, XSD and default Excel
 * file names. ClsReports fills one instance from each Row element of the report master XML, one
 * attribute per property. The id is the only non-string value, and ClsReports uses it to pick out
 * a single report.
 */
namespace FIUReporting.Classes
{
    public class ClsReport
    {
        int intReportId;
        string strReportType;
        string strReportName;
        string strReportFormat;
        string strSheetName;
        string strRptTypeQuery;
        string strRptMonthQuery;
        string strXSLTFile;
        string strXSDFile;
        string strDefaultExcel;
        string strFIUREIDQuery;

        /// <summary>
        /// FunPubSelectByReportId matches on this value, but uniqueness is not enforced, so when
        /// ids repeat the first Row in file order wins.
        /// </summary>
        public int PropPubIntReportId
        {
            get { return intReportId; }
            set { intReportId = value; }
        }

        public string PropPubStrReportType
        {
            get { return strReportType; }

            set { strReportType = value; }
        }


        public string PropPubStrReportName
        {
            get { return strReportName; }
            set { strReportName = value; }
        }

        public string PropPubStrReportFormat
        {
            get { return strReportFormat; }
            set { strReportFormat = value; }
        }


        public string PropPubStrSheetName
        {
            get { return strSheetName; }
            set { strSheetName = value; }
        }

        /// <summary>
        /// Query text is stored exactly as read from the XML; this class neither runs nor checks
        /// it.
        /// </summary>
        public string PropPubStrRptTypeQuery
        {
            get { return strRptTypeQuery; }
            set { strRptTypeQuery = value; }
        }

        public string PropPubStrRptMonthQuery
        {
            get { return strRptMonthQuery; }
            set { strRptMonthQuery = value; }
        }




        /// <summary>
        /// XSLT File Name
        /// </summary>
        public string PropPubStrXSLTFile
        {
            get { return strXSLTFile; }
            set { strXSLTFile = value; }
        }

        /// <summary>
        /// XSD File Name
        /// </summary>
        public string PropPubStrXSDFile
        {
            get { return strXSDFile; }
            set { strXSDFile = value; }
        }

        /// <summary>
        /// This property is filled from the ExcelFileName attribute and, like the others, keeps
        /// whatever string the XML holds, including an empty one.
        /// </summary>
        public string PropPubDefaultExcel
        {
            get { return strDefaultExcel; }
            set { strDefaultExcel = value; }
        }
        public string PropPubStrFIUREIDQuery
        {
            get { return strFIUREIDQuery; }
            set { strFIUREIDQuery = value; }
        }
    }
}
