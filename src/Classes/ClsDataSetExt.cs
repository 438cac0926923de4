using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Configuration;

namespace FIUReporting.Classes
{
    #region Class DataSet Extension

    public class ClsDataSetExt
    {
        XmlSchemaSet xsdSchemaSet;

        #region Methods

        /// <summary>
        /// Loading the xsd file of the report, as named in the report master
        /// </summary>
        /// <param name="ReportId">Passing Report id</param>
        /// <returns>Returns this object, ready to reorder</returns>
        public ClsDataSetExt InitXDoc(string ReportId)
        {
            string strXsdFile = new ClsReports().FunPubSelectByReportId(int.Parse(ReportId)).PropPubStrXSDFile;
            XDocument xdoc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory.ToString() + "\\" + ConfigurationManager.AppSettings["Path"] + ReportId + "\\" + strXsdFile); // Loading the xsd file
            xsdSchemaSet = new XmlSchemaSet();
            xsdSchemaSet.Add(null, xdoc.CreateReader());
            xsdSchemaSet.Compile();
            return this;
        }

        /// <summary>
        /// Puts the children of every element in the order of the xsd sequence. WriteXml writes
        /// the columns in DataSet ordinal order and every nested table after them, so the
        /// positions of the nested elements come from the xsd.
        /// </summary>
        /// <param name="ParamDataSet">DataSet that wrote the xml</param>
        /// <param name="ParamXRoot">Root element written by the DataSet</param>
        /// <returns>Returns the reordered root element</returns>
        public XElement ReorderXDocByDSOrdinal(DataSet ParamDataSet, XElement ParamXRoot)
        {
            FunPriReorder(ParamXRoot, xsdSchemaSet.GlobalElements[new XmlQualifiedName(ParamXRoot.Name.LocalName)] as XmlSchemaElement);
            return ParamXRoot;
        }

        /// <summary>
        /// Reorders the children of one element and then of each child
        /// </summary>
        private void FunPriReorder(XElement xElement, XmlSchemaElement xsdElement)
        {
            List<XmlSchemaElement> lstXsdChildren = new List<XmlSchemaElement>();
            XmlSchemaComplexType xsdType = xsdElement == null ? null : xsdElement.ElementSchemaType as XmlSchemaComplexType;
            if (xsdType != null)
                FunPriAddElements(xsdType.ContentTypeParticle, lstXsdChildren);
            // OrderBy is stable: repeated elements and elements the xsd does not name keep their
            // written order; the unnamed ones go last. AlertIndicator2/3 (extra columns, renamed
            // later) take the place of AlertIndicator, after it.
            List<XElement> lstChildren = xElement.Elements().OrderBy(x =>
            {
                string strName = x.Name.LocalName == "AlertIndicator2" || x.Name.LocalName == "AlertIndicator3" ? "AlertIndicator" : x.Name.LocalName;
                int intPos = lstXsdChildren.FindIndex(e => e.QualifiedName.Name == strName);
                return intPos < 0 ? int.MaxValue : intPos;
            }).ToList();
            xElement.Elements().Remove();
            xElement.Add(lstChildren);
            foreach (XElement xChild in lstChildren)
                FunPriReorder(xChild, lstXsdChildren.Find(e => e.QualifiedName.Name == xChild.Name.LocalName));
        }

        /// <summary>
        /// Lists the elements of a sequence (or choice) in declaration order
        /// </summary>
        private void FunPriAddElements(XmlSchemaParticle xsdParticle, List<XmlSchemaElement> lstElements)
        {
            if (xsdParticle is XmlSchemaElement)
                lstElements.Add((XmlSchemaElement)xsdParticle);
            else if (xsdParticle is XmlSchemaGroupBase)
                foreach (XmlSchemaObject xsdItem in ((XmlSchemaGroupBase)xsdParticle).Items)
                    FunPriAddElements(xsdItem as XmlSchemaParticle, lstElements);
        }

        #endregion
    }

    #endregion
}
