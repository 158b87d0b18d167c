<?xml version="1.0" encoding="utf-8"?>
<!-- The print view: the application as HTML, one table a section, the schedule and the budgets laid out as on
     the page; htmldoc makes the PDF of it. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:param name="CommonResourcePath" select="''" />
  <xsl:variable name="Slowniki" select="document('Slowniki.xml')/Slowniki" />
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
          <xsl:variable name="rows" select="(Harmonogram/EtapHarmonogramu[not(@break='1')]/Etap|Kategoria|KategoriaWydatku/Kategoria)[not(@break='1')]" />
          <xsl:if test="$rows">
            <table border="1" cellpadding="2">
              <xsl:for-each select="$rows">
                <xsl:variable name="header" select="not(ancestor-or-self::*/@guid)" />
                <tr>
                  <td><xsl:if test="not($header)"><xsl:value-of select="concat(@desc, ' ', @num, ' ')" /></xsl:if>
                    <xsl:value-of select="@val" /><xsl:if test="not(@val) and $header"><xsl:value-of select="@desc" /></xsl:if></td>
                  <xsl:if test="$header and self::Kategoria"><td /></xsl:if>
                  <xsl:for-each select="*[descendant-or-self::*[@val and not(@break='1' or @break='3')]]">
                    <td>
                      <table><tr>
                        <xsl:for-each select="descendant-or-self::*[@val and not(@break='1' or @break='3')]">
                          <td><xsl:if test="self::Okres"><xsl:attribute name="width">16</xsl:attribute></xsl:if>
                            <xsl:if test="@desc and not($header)"><xsl:value-of select="@desc" />: </xsl:if>
                            <xsl:apply-templates select="." /></td>
                        </xsl:for-each>
                      </tr></table>
                    </td>
                  </xsl:for-each>
                </tr>
              </xsl:for-each>
            </table>
          </xsl:if>
          <table border="1" cellpadding="3" width="100%">
            <xsl:for-each select=".//*[@val and not(@break='1') and not(ancestor::Harmonogram or ancestor::SzczegolowyBudzetProjektu or ancestor::KategoriaWydatku)]">
              <tr>
                <td width="40%"><xsl:value-of select="@desc" /><xsl:if test="not(@desc)"><xsl:value-of select="local-name()" /></xsl:if></td>
                <td><xsl:apply-templates select="." /></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
  <!-- a value: a dictionary's item by its name, a ticked period as X, any other as it is, line by line -->
  <xsl:template match="*">
    <xsl:variable name="id" select="@val" />
    <xsl:choose>
      <xsl:when test="@slownik"><xsl:value-of select="$Slowniki/*[local-name()=current()/@slownik]/*[@id=$id]/@val" /></xsl:when>
      <xsl:when test="@val='checked'">X</xsl:when>
      <xsl:when test="@val='unchecked'" />
      <xsl:otherwise><xsl:call-template name="lines"><xsl:with-param name="text" select="@val" /></xsl:call-template></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
  <!-- a text's line breaks, which the PDF's source marks as <br> -->
  <xsl:template name="lines">
    <xsl:param name="text" />
    <xsl:choose>
      <xsl:when test="contains($text, '&lt;br&gt;')">
        <xsl:value-of select="substring-before($text, '&lt;br&gt;')" /><br />
        <xsl:call-template name="lines"><xsl:with-param name="text" select="substring-after($text, '&lt;br&gt;')" /></xsl:call-template>
      </xsl:when>
      <xsl:otherwise><xsl:value-of select="$text" /></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
