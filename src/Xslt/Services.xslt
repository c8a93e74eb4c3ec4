<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/">
    <p>
      <a href="pgQuery.aspx?panel=Services&amp;@State=Running">Running</a> |
      <a href="pgQuery.aspx?panel=Services&amp;@State=Stopped">Stopped</a>
    </p>
    <table border="1">
      <tr><th>Name</th><th>Display name</th><th>State</th><th>Start mode</th><th></th></tr>
      <xsl:for-each select="WQLDataSet/WQLTable">
        <xsl:variable name="call" select="concat('pgQuery.aspx?panel=Services&amp;@State=', State, '&amp;uid=', __PATH, '&amp;action=')" />
        <tr>
          <td><xsl:value-of select="Name" /></td>
          <td><xsl:value-of select="DisplayName" /></td>
          <td><xsl:value-of select="State" /></td>
          <td><xsl:value-of select="StartMode" /></td>
          <td>
            <a href="{$call}StartService&amp;params=">Start</a>
            <a href="{$call}StopService&amp;params=">Stop</a>
            <a href="{$call}ChangeStartMode&amp;params=StartMode,Auto">Auto</a>
            <a href="{$call}ChangeStartMode&amp;params=StartMode,Manual">Manual</a>
            <a href="{$call}ChangeStartMode&amp;params=StartMode,Disabled">Disabled</a>
          </td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
