using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;

namespace FIUReporting.Classes
{
    #region Class Parent Mappings

    public class ClsParentMappings
    {
        #region Methods

        /// <summary>
        /// Fetching the parent mappings of the report from its mapping file
        /// </summary>
        /// <param name="ReportId">Passing Report id, the folder holding Mappings.xml</param>
        /// <returns>Returns parent mappings in document order, which is the fill order</returns>
        public IEnumerable<ClsParentMapping> FunPubGetParentMappings(string ReportId)
        {
            XDocument xdoc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + ReportId + "\\Mappings.xml"); // Loading the mapping file
            var mappingInfo = from xForm in xdoc.Root.Elements("ParentMappings").Elements("Row") // Quering data based on column name
                              select new ClsParentMapping
                              {
                                  PropPubIntQueryId = Int32.Parse(xForm.Attribute("QueryId").Value),
                                  PropPubStrParentTag = xForm.Attribute("ParentTag").Value,
                                  PropPubLstChildMap = (from xChild in xForm.Elements("Child")
                                                        select new ClsChildMapping
                                                        {
                                                            PropPubStrChildTag = xChild.Attribute("ChildTag").Value,
                                                            PropPubStrMapClmn = xChild.Attribute("MapClmn").Value
                                                        }).ToList()
                              };
            return mappingInfo;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Holds one Row of the ParentMappings section of Mappings.xml: a query whose result rows
    /// fill one DataSet table
    /// </summary>
    public class ClsParentMapping
    {
        int intQueryId;
        string strParentTag;
        List<ClsChildMapping> lstChildMap;

        /// <summary>
        /// Query id of the query that gives the rows
        /// </summary>
        public int PropPubIntQueryId
        {
            get { return intQueryId; }
            set { intQueryId = value; }
        }

        /// <summary>
        /// DataSet table filled
        /// </summary>
        public string PropPubStrParentTag
        {
            get { return strParentTag; }
            set { strParentTag = value; }
        }

        /// <summary>
        /// Table column to query column pairs
        /// </summary>
        public List<ClsChildMapping> PropPubLstChildMap
        {
            get { return lstChildMap; }
            set { lstChildMap = value; }
        }
    }
}
