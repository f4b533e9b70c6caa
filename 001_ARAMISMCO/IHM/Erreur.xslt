<?xml version="1.0" encoding="utf-8"?>
<!-- Rapport d'erreurs : XML d'un dsControle (WriteXml) vers une page HTML -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/dsControle">
    <html>
      <head><title>Rapport d'erreurs</title></head>
      <body>
        <h1>Rapport d'erreurs</h1>
        <xsl:if test="ERREUR">
          <table border="1" cellspacing="0">
            <tr><th>Code</th><th>Libellé</th><th>Ligne</th><th>Bloquant</th><th>N° ligne</th></tr>
            <xsl:for-each select="ERREUR">
              <tr>
                <td><xsl:value-of select="CODE"/></td>
                <td><xsl:value-of select="LIBELLE"/></td>
                <td><xsl:value-of select="LIGNE"/></td>
                <td><xsl:choose><xsl:when test="BLOQUANT = 'true'">Oui</xsl:when><xsl:otherwise>Non</xsl:otherwise></xsl:choose></td>
                <td><xsl:if test="NUM_LIGNE &gt;= 0"><xsl:value-of select="NUM_LIGNE"/></xsl:if></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <xsl:apply-templates select="RAPPORTS"/>
      </body>
    </html>
  </xsl:template>
  <!-- Un rapport : ses titres de colonnes sont les valeurs de sa ligne RAPPORTS, ses lignes celles de DATA_RAPPORT -->
  <xsl:template match="RAPPORTS">
    <h2><xsl:value-of select="NUM_RAPPORT"/> : <xsl:value-of select="DESCRIPTION"/></h2>
    <table border="1" cellspacing="0">
      <tr><xsl:for-each select="*[name() != 'NUM_RAPPORT' and name() != 'DESCRIPTION']"><th><xsl:value-of select="."/></th></xsl:for-each></tr>
      <xsl:for-each select="../DATA_RAPPORT[NUM_RAPPORT = current()/NUM_RAPPORT]">
        <tr><xsl:for-each select="*[name() != 'NUM_RAPPORT']"><td><xsl:value-of select="."/></td></xsl:for-each></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
