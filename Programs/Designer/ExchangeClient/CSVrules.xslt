<?xml version="1.0" encoding="utf-8"?>
<!-- The text export's settings: ConvertToCSVAction replaces the column separator, the quote and the
     column-labels switch (1/0) before the conversion. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:variable name="separator">SEP_VALUE</xsl:variable>
  <xsl:variable name="quote">QUOTE_VALUE</xsl:variable>
  <xsl:variable name="labels">LE_VALUE</xsl:variable>
</xsl:stylesheet>
