<?xml version="1.0" encoding="utf-8"?>
<!-- Data-quality rules for report 1001 (CCR). One row per finding: Severity, Type,
     "<key> # <message>", and "Line:N" = line of the element in the file read. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:msxsl="urn:schemas-microsoft-com:xslt" xmlns:fiu="urn:fiu-dqr" exclude-result-prefixes="msxsl fiu">
  <xsl:output method="xml" encoding="utf-8" indent="no" />
  <msxsl:script language="C#" implements-prefix="fiu"><![CDATA[
    public int LineNo(System.Xml.XPath.XPathNodeIterator node)
    {
        node.MoveNext();
        System.Xml.IXmlLineInfo info = node.Current as System.Xml.IXmlLineInfo;
        return info == null ? 0 : info.LineNumber;
    }
  ]]></msxsl:script>
  <xsl:variable name="Today" select="number(translate(document('Helper.xml')/Helper/Today, '-', ''))" />

  <xsl:template match="/">
    <table border="1">
      <tr><th>Severity</th><th>Type</th><th>Description</th><th>Position</th></tr>
      <xsl:for-each select="/Batch/Report">
        <xsl:if test="ReportSummary/TotalPieces != count(TransactionDetails)">
          <xsl:call-template name="Row">
            <xsl:with-param name="Node" select="ReportSummary/TotalPieces" />
            <xsl:with-param name="Key" select="ReportSerialNum" />
            <xsl:with-param name="Message" select="'TotalPieces should match the number of TransactionDetails'" />
          </xsl:call-template>
        </xsl:if>
        <xsl:for-each select="TransactionDetails[number(translate(DetectionDate, '-', '')) &gt; $Today]">
          <xsl:call-template name="Row">
            <xsl:with-param name="Node" select="DetectionDate" />
            <xsl:with-param name="Key" select="CurrencySerialNum" />
            <xsl:with-param name="Message" select="'DetectionDate should not be a future date'" />
          </xsl:call-template>
        </xsl:for-each>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template name="Row">
    <xsl:param name="Node" />
    <xsl:param name="Key" />
    <xsl:param name="Message" />
    <tr><td>Error</td><td>DQR</td><td><xsl:value-of select="concat($Key, ' # ', $Message)" /></td><td>Line:<xsl:value-of select="fiu:LineNo($Node)" /></td></tr>
  </xsl:template>
</xsl:stylesheet>
