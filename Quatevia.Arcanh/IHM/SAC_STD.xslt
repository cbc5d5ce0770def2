<?xml version="1.0" encoding="utf-8"?>
<!-- Liste des sections standard (dsSA) : titre de PAGE ; lignes SAC_STD (code, suffixe, libellé) ou SAC_STD2 (sans suffixe) -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:param name="table" select="'SAC_STD'"/>
  <xsl:template match="/">
    <xsl:variable name="avecSuffixe" select="/*/PAGE/AvecSuffixe = 'true'"/>
    <html>
      <head>
        <title><xsl:value-of select="/*/PAGE/TitrePage"/></title>
        <style>body { font-family: Tahoma, sans-serif; font-size: 9pt; } table { border-collapse: collapse; } th, td { border: 1px solid #999; padding: 2px 6px; } th { background-color: #B0E0E6; }</style>
      </head>
      <body>
        <h2><xsl:value-of select="/*/PAGE/TitrePage"/></h2>
        <table>
          <tr>
            <th>Code SA</th>
            <xsl:if test="$avecSuffixe"><th>Suffixe</th></xsl:if>
            <th>Libellé</th>
          </tr>
          <xsl:for-each select="/*/*[local-name() = $table]">
            <xsl:sort select="concat(RacineSA, SuffixeSA)"/>
            <tr>
              <td><xsl:value-of select="RacineSA"/></td>
              <xsl:if test="$avecSuffixe"><td><xsl:value-of select="SuffixeSA"/></td></xsl:if>
              <td><xsl:value-of select="Libelle"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <p><xsl:value-of select="count(/*/*[local-name() = $table])"/> section(s)</p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
