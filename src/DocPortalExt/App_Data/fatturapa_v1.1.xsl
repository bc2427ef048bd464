<?xml version="1.0" encoding="UTF-8"?>
<!-- Shows a FatturaPA 1.1 invoice as HTML (PathItemExtension.GetPAStyleSheet names this file for versione="1.1");
     the portal loads it from ~/App_Data/ (AuthenticatedBasePage.OnShowDocuments). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="UTF-8" indent="yes"/>
  <xsl:template match="/">
    <html>
      <head><title>Fattura elettronica</title>
        <style>body{font-family:sans-serif;font-size:12px} h2{font-size:15px;margin:14px 0 4px} table{border-collapse:collapse} td,th{border:1px solid #999;padding:3px 6px}</style>
      </head>
      <body>
        <xsl:for-each select="*/FatturaElettronicaHeader">
          <h2>Cedente / prestatore</h2>
          <xsl:apply-templates select="CedentePrestatore"/>
          <h2>Cessionario / committente</h2>
          <xsl:apply-templates select="CessionarioCommittente"/>
          <p>Trasmissione <xsl:value-of select="DatiTrasmissione/ProgressivoInvio"/> (<xsl:value-of select="DatiTrasmissione/FormatoTrasmissione"/>), destinatario <xsl:value-of select="DatiTrasmissione/CodiceDestinatario"/></p>
        </xsl:for-each>
        <xsl:for-each select="*/FatturaElettronicaBody">
          <xsl:for-each select="DatiGenerali/DatiGeneraliDocumento">
            <h2>Documento <xsl:value-of select="TipoDocumento"/> n. <xsl:value-of select="Numero"/> del <xsl:value-of select="Data"/></h2>
            <p>Totale documento: <xsl:value-of select="ImportoTotaleDocumento"/>&#160;<xsl:value-of select="Divisa"/></p>
          </xsl:for-each>
          <table>
            <tr><th>N.</th><th>Descrizione</th><th>Quantit&#224;</th><th>Prezzo</th><th>Totale</th><th>IVA %</th></tr>
            <xsl:for-each select="DatiBeniServizi/DettaglioLinee">
              <tr><td><xsl:value-of select="NumeroLinea"/></td><td><xsl:value-of select="Descrizione"/></td><td><xsl:value-of select="Quantita"/></td>
                <td><xsl:value-of select="PrezzoUnitario"/></td><td><xsl:value-of select="PrezzoTotale"/></td><td><xsl:value-of select="AliquotaIVA"/></td></tr>
            </xsl:for-each>
          </table>
          <h2>Riepilogo IVA</h2>
          <table>
            <tr><th>Aliquota</th><th>Imponibile</th><th>Imposta</th></tr>
            <xsl:for-each select="DatiBeniServizi/DatiRiepilogo">
              <tr><td><xsl:value-of select="AliquotaIVA"/></td><td><xsl:value-of select="ImponibileImporto"/></td><td><xsl:value-of select="Imposta"/></td></tr>
            </xsl:for-each>
          </table>
          <xsl:for-each select="DatiPagamento/DettaglioPagamento">
            <p>Pagamento <xsl:value-of select="ModalitaPagamento"/>: <xsl:value-of select="ImportoPagamento"/></p>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
  <xsl:template match="CedentePrestatore|CessionarioCommittente">
    <p><b><xsl:value-of select="DatiAnagrafici/Anagrafica/Denominazione"/><xsl:value-of select="DatiAnagrafici/Anagrafica/Nome"/>&#160;<xsl:value-of select="DatiAnagrafici/Anagrafica/Cognome"/></b><br/>
      <xsl:if test="DatiAnagrafici/IdFiscaleIVA">P.IVA <xsl:value-of select="DatiAnagrafici/IdFiscaleIVA/IdPaese"/><xsl:value-of select="DatiAnagrafici/IdFiscaleIVA/IdCodice"/><br/></xsl:if>
      <xsl:if test="DatiAnagrafici/CodiceFiscale">C.F. <xsl:value-of select="DatiAnagrafici/CodiceFiscale"/><br/></xsl:if>
      <xsl:value-of select="Sede/Indirizzo"/>, <xsl:value-of select="Sede/CAP"/>&#160;<xsl:value-of select="Sede/Comune"/> (<xsl:value-of select="Sede/Provincia"/>)</p>
  </xsl:template>
</xsl:stylesheet>
