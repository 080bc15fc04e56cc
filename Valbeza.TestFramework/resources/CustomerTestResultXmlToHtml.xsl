<?xml version="1.0" encoding="utf-8"?>
<!-- Shows a customer test results document (ResultsXmlGenerator) as HTML. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/TestResults">
    <html>
      <head>
        <title><xsl:value-of select="@title" /></title>
        <link rel="stylesheet" type="text/css" href="CustomerTestResults.css" />
      </head>
      <body>
        <h1><xsl:value-of select="@title" /></h1>
        <p><xsl:value-of select="@source" />: <xsl:value-of select="@start" /> to <xsl:value-of select="@end" /></p>
        <xsl:apply-templates select="Test" />
      </body>
    </html>
  </xsl:template>
  <xsl:template match="Test">
    <h2 class="{substring('failedpassed', 1 + 6 * (@passed = 'true'), 6)}">
      <xsl:value-of select="@alias" />: <xsl:value-of select="@status" /> (<xsl:value-of select="@seconds" /> s)
    </h2>
    <p><xsl:value-of select="@description" /></p>
    <xsl:for-each select="Attribute"><div><xsl:value-of select="@name" />: <xsl:value-of select="@value" /></div></xsl:for-each>
    <xsl:for-each select="Step">
      <h3><xsl:value-of select="@description" /></h3>
      <table>
        <xsl:for-each select="Call|Assertion|Exception">
          <tr class="{substring('failedpassed', 1 + 6 * (@passed = 'true'), 6)}">
            <td><xsl:value-of select="local-name()" /></td>
            <td><xsl:value-of select="@code" /></td>
            <td><xsl:value-of select="@actual" /></td>
            <td><xsl:value-of select="@expected" /></td>
            <td><xsl:value-of select="@message" /></td>
          </tr>
        </xsl:for-each>
      </table>
      <xsl:for-each select="Message"><div><xsl:value-of select="." /></div></xsl:for-each>
      <xsl:for-each select="Image"><img src="data:image/png;base64,{.}" /></xsl:for-each>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
