<?xml version="1.0" encoding="utf-8"?>
<!-- Per-object stylesheet of the CSV export: ConvertToCSVAction puts the object's columns in place of
     innertext; each exported record becomes one row element. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="yes" />
  <xsl:template match="/">
    <ROWS>
      <xsl:for-each select="/*/*">
        <innertext/>
      </xsl:for-each>
    </ROWS>
  </xsl:template>
</xsl:stylesheet>
