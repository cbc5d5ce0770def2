<?xml version="1.0" encoding="utf-8"?>
<!-- Liste des SAMT (dsExport, table SAMT) : code, suffixe, libellé, nature d'UO, type et mode de fonctionnement -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:param name="titre" select="'Liste des SAMT'"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="$titre"/></title>
        <style>body { font-family: Tahoma, sans-serif; font-size: 9pt; } table { border-collapse: collapse; } th, td { border: 1px solid #999; padding: 2px 6px; } th { background-color: #B0E0E6; }</style>
      </head>
      <body>
        <h2><xsl:value-of select="$titre"/></h2>
        <table>
          <tr><th>Code SA</th><th>Suffixe</th><th>Libellé</th><th>Nature d'UO</th><th>Type</th><th>Mode de fonctionnement</th></tr>
          <xsl:for-each select="/*/SAMT">
            <xsl:sort select="concat(RacineSA, SuffixeSA)"/>
            <tr>
              <td><xsl:value-of select="RacineSA"/></td>
              <td><xsl:value-of select="SuffixeSA"/></td>
              <td><xsl:value-of select="Libelle"/></td>
              <td><xsl:value-of select="NatureUO"/></td>
              <td>
                <xsl:choose>
                  <xsl:when test="TypeSAMT = 'Ambulatoire'">Dédié à l'ambulatoire</xsl:when>
                  <xsl:when test="TypeSAMT = 'NonAmbulatoire'">Non dédié à l'ambulatoire</xsl:when>
                  <xsl:otherwise>Non concerné</xsl:otherwise>
                </xsl:choose>
              </td>
              <td><xsl:value-of select="ModeSAMT"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <p><xsl:value-of select="count(/*/SAMT)"/> section(s)</p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
