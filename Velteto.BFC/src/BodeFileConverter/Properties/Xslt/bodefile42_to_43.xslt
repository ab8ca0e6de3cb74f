<?xml version="1.0" encoding="utf-8"?>
<!-- bodefile42_to_43 (measurement file): copies the document unchanged and sets the format version on its root element to 4.3. It also adds the Tg scaling to sweep diagrams. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="/*/@FileVersion">
    <xsl:attribute name="FileVersion">4.3</xsl:attribute>
  </xsl:template>
  <!-- Format 4.3 brings the Tg format to the sweep diagrams: a sweep whose diagram settings have
       no Tg scaling gets one, a copy of its first scaling (YScale "Lin" where that has none);
       Converter42To43 then sets its limits from YScale. -->
  <xsl:template match="BodeTest[contains(@TestType, 'Sweep')]/TestUISettings/DiagSettings[DiagScaling and not(DiagScaling[@Format='Tg'])]">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
      <xsl:for-each select="DiagScaling[1]">
        <DiagScaling Format="Tg" Mode="{@Mode}">
          <xsl:attribute name="YScale">
            <xsl:choose>
              <xsl:when test="@YScale"><xsl:value-of select="@YScale"/></xsl:when>
              <xsl:otherwise>Lin</xsl:otherwise>
            </xsl:choose>
          </xsl:attribute>
          <xsl:copy-of select="@*[name()!='Format' and name()!='Mode' and name()!='YScale']"/>
        </DiagScaling>
      </xsl:for-each>
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
