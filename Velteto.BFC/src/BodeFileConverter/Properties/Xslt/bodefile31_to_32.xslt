<?xml version="1.0" encoding="utf-8"?>
<!-- bodefile31_to_32 (measurement file): copies the document unchanged and sets the format version on its root element to 3.2. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="/*/@FileVersion">
    <xsl:attribute name="FileVersion">3.2</xsl:attribute>
  </xsl:template>
</xsl:stylesheet>
