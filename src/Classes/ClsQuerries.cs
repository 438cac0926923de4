using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;

namespace FIUReporting.Classes
{
    #region Class Querries

    public class ClsQuerries
    {
        string strReportId;

        /// <summary>
        /// Query store of one report
        /// </summary>
        /// <param name="ReportId">Passing Report id, the folder holding Mappings.xml</param>
        public ClsQuerries(string ReportId)
        {
            strReportId = ReportId;
        }

        #region Methods

        /// <summary>
        /// Fetching the queries of the report from its mapping file
        /// </summary>
        /// <returns>Returns query details</returns>
        public IEnumerable<ClsQuery> FunPubSelectAll()
        {
            // For example, Path "Data\\" and id 1002 give BaseDirectory\Data\1002\Mappings.xml.
            XDocument xdoc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + strReportId + "\\Mappings.xml"); // Loading the mapping file
            var queryInfo = from xForm in xdoc.Root.Elements("Queries").Elements("Row") // Quering data based on column name
                            select new ClsQuery
                            {
                                PropPubIntQueryId = Int32.Parse(xForm.Attribute("QueryId").Value),
                                PropPubStrQuery = xForm.Attribute("Query").Value
                            };
            return queryInfo;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Holds one Row of the Queries section of Mappings.xml
    /// </summary>
    public class ClsQuery
    {
        int intQueryId;
        string strQuery;

        /// <summary>
        /// Query id, referred to by the parent mappings
        /// </summary>
        public int PropPubIntQueryId
        {
            get { return intQueryId; }
            set { intQueryId = value; }
        }

        /// <summary>
        /// Query run on the input Excel file
        /// </summary>
        public string PropPubStrQuery
        {
            get { return strQuery; }
            set { strQuery = value; }
        }
    }
}
