<?xml version="1.0" encoding="utf-8"?>
<!-- Liste à cocher imprimée (dsSA) : titre du rapport ; lignes SA (code, libellé) enregistrées pour l'établissement -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:param name="titre"/>
  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="$titre"/></title>
        <style>body { font-family: Tahoma, sans-serif; font-size: 9pt; } table { border-collapse: collapse; } th, td { border: 1px solid #999; padding: 2px 6px; } th { background-color: #B0E0E6; }</style>
      </head>
      <body>
        <h2><xsl:value-of select="$titre"/></h2>
        <table>
          <tr>
            <th>Code</th>
            <th>Libellé</th>
          </tr>
          <xsl:for-each select="/*/SA">
            <xsl:sort select="Code"/>
            <tr>
              <td><xsl:value-of select="Code"/></td>
              <td><xsl:value-of select="Libelle"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <p><xsl:value-of select="count(/*/SA)"/> élément(s) retenu(s)</p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
