<?xml version="1.0" encoding="utf-8"?>
<!-- Writes the rows of an object's stylesheet output as text: one line a row, one column a child
     element, quoted and separated as CSVrules.xslt says; with labels on, the first line holds the names. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="CSVrules.xslt" />
  <xsl:output method="text" />
  <xsl:template match="/">
    <xsl:if test="$labels = '1'">
      <xsl:for-each select="/*/*[1]/*">
        <xsl:if test="position() &gt; 1"><xsl:value-of select="$separator" /></xsl:if>
        <xsl:value-of select="concat($quote, name(), $quote)" />
      </xsl:for-each>
      <xsl:text>&#13;&#10;</xsl:text>
    </xsl:if>
    <xsl:for-each select="/*/*">
      <xsl:for-each select="*">
        <xsl:if test="position() &gt; 1"><xsl:value-of select="$separator" /></xsl:if>
        <xsl:value-of select="concat($quote, ., $quote)" />
      </xsl:for-each>
      <xsl:text>&#13;&#10;</xsl:text>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
