<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/">
    <form method="post" action="pgQuery.aspx?panel=Environment">
      <table border="1">
        <tr><th>Name</th><th>Value</th></tr>
        <xsl:for-each select="WQLDataSet/WQLTable">
          <tr>
            <td><xsl:value-of select="Name" /></td>
            <td><input name="[{__PATH}].VariableValue" value="{VariableValue}" size="60" /></td>
          </tr>
        </xsl:for-each>
      </table>
      <input type="hidden" name="updList">
        <xsl:attribute name="value">
          <xsl:for-each select="WQLDataSet/WQLTable">
            <xsl:if test="position() &gt; 1">;</xsl:if>[<xsl:value-of select="__PATH" />].VariableValue</xsl:for-each>
        </xsl:attribute>
      </input>
      <input type="submit" value="Update" />
    </form>
  </xsl:template>
</xsl:stylesheet>
