<?xml version="1.0" encoding="utf-8"?>
<!-- The print view: the application as HTML, one table a section; htmldoc makes the PDF of it. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:param name="CommonResourcePath" select="''" />
  <xsl:template match="/Dokumenty">
    <html>
      <head>
        <meta http-equiv="Content-Type" content="text/html; charset=windows-1250" />
        <title>Wniosek <xsl:value-of select="Wniosek/NumerWersji/@val" /></title>
      </head>
      <body>
        <h1>Wniosek o dofinansowanie</h1>
        <p>Wersja <xsl:value-of select="Wniosek/NumerWersji/@val" />, suma kontrolna <xsl:value-of select="Wniosek/SumaKontrolna/@val" /></p>
        <xsl:for-each select="Wniosek/*[@div]">
          <h2><xsl:value-of select="@desc" /></h2>
          <table border="1" cellpadding="3" width="100%">
            <xsl:for-each select=".//*[@val and not(@break='1')]">
              <tr>
                <td width="40%"><xsl:value-of select="@desc" /><xsl:if test="not(@desc)"><xsl:value-of select="local-name()" /></xsl:if></td>
                <td><xsl:value-of select="@val" /></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
