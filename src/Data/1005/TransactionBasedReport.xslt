<?xml version="1.0" encoding="utf-8"?>
<!-- Data-quality rules of report 1005 (EFT), run on the validated XML without namespace.
     One row per finding: Severity, Type, "<element> # <message>", "Line:N" (N = line of the element,
     read from the input's line info by the script below). Only leaf elements are reported, so
     GetEftDqrExcel traces each row through the element's record key. Today comes from Helper.xml. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:msxsl="urn:schemas-microsoft-com:xslt" xmlns:u="urn:trf-helper" exclude-result-prefixes="msxsl u">
  <msxsl:script language="C#" implements-prefix="u"><![CDATA[
    public int Line(System.Xml.XPath.XPathNodeIterator node)
    {
        node.MoveNext();
        return ((System.Xml.IXmlLineInfo)node.Current).LineNumber;
    }
  ]]></msxsl:script>
  <xsl:output method="xml" encoding="utf-8" indent="no"/>
  <xsl:variable name="Today" select="translate(document('Helper.xml')/Helper/Today, '-', '')"/>

  <xsl:template match="/">
    <table border="1">
      <tr><th>Severity</th><th>Type</th><th>Description</th><th>Position</th></tr>
      <xsl:for-each select="//BatchDetails/BatchDate[translate(., '-', '') &gt; $Today]">
        <xsl:call-template name="Row"><xsl:with-param name="Msg" select="'BatchDate value should not be greater than system date'"/></xsl:call-template>
      </xsl:for-each>
      <xsl:for-each select="//Transaction/TransactionDate[translate(., '-', '') &gt; $Today]">
        <xsl:call-template name="Row"><xsl:with-param name="Msg" select="'TransactionDate value should not be greater than system date'"/></xsl:call-template>
      </xsl:for-each>
      <xsl:for-each select="//Individual/DateOfBirth[translate(., '-', '') &gt; $Today]">
        <xsl:call-template name="Row"><xsl:with-param name="Msg" select="'Date of Birth value should not be greater than system date'"/></xsl:call-template>
      </xsl:for-each>
      <xsl:for-each select="//LegalPerson/DateOfIncorporation[translate(., '-', '') &gt; $Today]">
        <xsl:call-template name="Row"><xsl:with-param name="Msg" select="'Date Of Incorporation value should not be greater than system date'"/></xsl:call-template>
      </xsl:for-each>
      <xsl:for-each select="//Address[string-length(normalize-space(.)) &lt; 8]">
        <xsl:call-template name="Row"><xsl:with-param name="Msg" select="'Address length should be minimum 8'"/></xsl:call-template>
      </xsl:for-each>
      <xsl:for-each select="//Transaction/AmountRupees[number(.) &gt; 1000000000]">
        <xsl:call-template name="Row"><xsl:with-param name="Msg" select="'Value of single cash transaction Rupees exceeds 1billion'"/></xsl:call-template>
      </xsl:for-each>
    </table>
  </xsl:template>

  <xsl:template name="Row">
    <xsl:param name="Msg"/>
    <tr><td>Error</td><td>DataQuality</td><td><xsl:value-of select="concat(name(), ' # ', $Msg)"/></td><td>Line:<xsl:value-of select="u:Line(.)"/></td></tr>
  </xsl:template>
</xsl:stylesheet>
