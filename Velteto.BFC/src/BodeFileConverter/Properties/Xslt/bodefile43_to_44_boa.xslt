<?xml version="1.0" encoding="utf-8"?>
<!-- bodefile43_to_44_boa (automation (.boa) file): copies the document unchanged and sets the format version on its root element to 4.4. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="/*/@FileVersion">
    <xsl:attribute name="FileVersion">4.4</xsl:attribute>
  </xsl:template>
</xsl:stylesheet>
