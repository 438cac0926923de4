<?xml version="1.0" encoding="utf-8"?>
<!-- Data-quality rules of the account based report: one row per finding, Position "Line:N" of the element. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns:msxsl="urn:schemas-microsoft-com:xslt" xmlns:fn="urn:fiu-line" exclude-result-prefixes="msxsl fn">
  <xsl:output method="xml" encoding="utf-8" indent="no" />
  <msxsl:script language="C#" implements-prefix="fn"><![CDATA[
    public int Line(System.Xml.XPath.XPathNodeIterator node)
    {
        node.MoveNext();
        return ((System.Xml.IXmlLineInfo)node.Current).LineNumber;
    }
  ]]></msxsl:script>
  <xsl:variable name="today" select="number(translate(document('Helper.xml')/Helper/Today, '-', ''))" />
  <xsl:template match="/">
    <table border="1">
      <tr><th>Severity</th><th>Type</th><th>Description</th><th>Position</th></tr>
      <xsl:for-each select="//Transaction/TransactionDate[number(translate(., '-', '')) &gt; $today]">
        <xsl:call-template name="Row">
          <xsl:with-param name="Text" select="concat('TransactionID ', ../TransactionID, ' # TransactionDate should not be later than today')" />
        </xsl:call-template>
      </xsl:for-each>
      <xsl:for-each select="//AccountDetails/DateOfAccountOpening[number(translate(., '-', '')) &gt; $today]">
        <xsl:call-template name="Row">
          <xsl:with-param name="Text" select="concat('AccountNumber ', ../AccountNumber, ' # DateOfAccountOpening should not be later than today')" />
        </xsl:call-template>
      </xsl:for-each>
    </table>
  </xsl:template>
  <xsl:template name="Row">
    <xsl:param name="Text" />
    <tr><td>Error</td><td>Data Quality</td><td><xsl:value-of select="$Text" /></td><td>Line:<xsl:value-of select="fn:Line(.)" /></td></tr>
  </xsl:template>
</xsl:stylesheet>
