<?xml version="1.0" encoding="utf-8"?>
<!-- Liste des SA intervenants HAD (dsExport, table SA_INTERV) : code, suffixe, libellé, type d'intervenant, suivi au séjour -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:param name="titre" select="'Liste des SA intervenants'"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="$titre"/></title>
        <style>body { font-family: Tahoma, sans-serif; font-size: 9pt; } table { border-collapse: collapse; } th, td { border: 1px solid #999; padding: 2px 6px; } th { background-color: #B0E0E6; }</style>
      </head>
      <body>
        <h2><xsl:value-of select="$titre"/></h2>
        <table>
          <tr><th>Code SA</th><th>Suffixe</th><th>Libellé</th><th>Type d'intervenant</th><th>Suivi au séjour</th></tr>
          <xsl:for-each select="/*/SA_INTERV">
            <xsl:sort select="concat(RacineSA, SuffixeSA)"/>
            <tr>
              <td><xsl:value-of select="RacineSA"/></td>
              <td><xsl:value-of select="SuffixeSA"/></td>
              <td><xsl:value-of select="LibelleSA"/></td>
              <td>
                <xsl:choose>
                  <xsl:when test="TypeSA = '1'">Personnel salarié</xsl:when>
                  <xsl:when test="TypeSA = '2'">Personnel extérieur hors intérim</xsl:when>
                  <xsl:when test="TypeSA = '3'">Personnel intérimaire</xsl:when>
                </xsl:choose>
              </td>
              <td>
                <xsl:choose>
                  <xsl:when test="SuiviSejour = '1'">Suivi des minutes</xsl:when>
                  <xsl:when test="SuiviSejour = '2'">Suivi des montants</xsl:when>
                </xsl:choose>
              </td>
            </tr>
          </xsl:for-each>
        </table>
        <p><xsl:value-of select="count(/*/SA_INTERV)"/> section(s)</p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
