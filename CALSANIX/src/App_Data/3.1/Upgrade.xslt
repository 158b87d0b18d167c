<?xml version="1.0" encoding="utf-8"?>
<!-- Upgrades an application of version 3.1 to 3.2: the title moved to the title page; the rest is
     copied, and the 3.2 engine completes what the new version adds. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" />
  <xsl:param name="CommonResourcePath" select="''" />
  <xsl:template match="@*|node()">
    <xsl:copy><xsl:apply-templates select="@*|node()" /></xsl:copy>
  </xsl:template>
  <xsl:template match="Wniosek/NumerWersji/@val">
    <xsl:attribute name="val">3.2</xsl:attribute>
  </xsl:template>
  <xsl:template match="Wniosek/Tytul">
    <StronaTytulowa><TytulProjektu val="{@val}" /></StronaTytulowa>
  </xsl:template>
</xsl:stylesheet>
