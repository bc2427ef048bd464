/*
 * Recognises Italian e-invoicing (FatturaPA) XML files and the notices of the exchange system by
 * the local name of their root element, and picks the XSL sheet that renders each one.
 * GetPAStyleSheet only reads the file. IsPAXML changes it on disk: it clears the read-only
 * attribute, and RemoveStyleSheet rewrites the file without its xml-stylesheet instruction. Errors
 * are routed to Fault: GetPAStyleSheet returns "" on failure and IsPAXML returns false.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex;
using ValroVex.OS;

namespace ValroVex.OS
{
    /// <summary>
    /// Fornisce una serie di metodi di estensione della classe <see cref="PathItem"/>
    /// </summary>
    public static class PathItemExtension
    {
        /// <summary>
        /// The XSL names below are the values returned by GetPAStyleSheet, and the root names that
        /// follow are the element names matched by both public methods.
        /// </summary>
        const string xslFatturaPA_1_0 = "fatturapa_v1.0.xsl";
        const string xslFatturaPA_1_1 = "fatturapa_v1.1.xsl";

        const string xslNotificaScarto = "NS_v1.0.xsl";
        const string xslRicevutaConsegna = "RC_v1.0.xsl";
        const string xslNotificaMancataConsegna = "MC_v1.0.xsl";
        const string xslNotificaEsito = "NE_v1.0.xsl";
        const string xslNotificaDecorrenzaTermini = "DT_v1.0.xsl";
        const string xslAttestazioneAvvTrasm = "AT_v1.1.xsl";

        const string xmlRootFatturaPA = "FatturaElettronica";

        const string xmlRootNotificaScarto = "NotificaScarto";
        const string xmlRootRicevutaConsegna = "RicevutaConsegna";
        const string xmlRootNotificaMancataConsegna = "NotificaMancataConsegna";
        const string xmlRootNotificaEsito = "NotificaEsito";
        const string xmlRootNotificaDecorrenzaTermini = "NotificaDecorrenzaTermini";
        const string xmlRootAttestazioneAvvTrasm = "AttestazioneTrasmissioneFattura";

        /// <summary>
        /// An unset path, an unknown root or an unhandled invoice version leaves the result as "".
        /// </summary>
        public static string GetPAStyleSheet(this PathItem path)
        {
            string style = "";
            Fault.Try(() =>
            {
                if (path.IsSet)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);

                    var root = doc.DocumentElement;
                    // LocalName ignores the namespace prefix, so a root written
                    // "p:FatturaElettronica" still matches.
                    switch (root.LocalName)
                    {
                        case xmlRootFatturaPA:
                            string versione = "1.0";
                            // The versione attribute of the root is trimmed, with "1.0" passed as
                            // the fallback. So an invoice without the attribute gets the 1.0
                            // sheet, while versione="1.2" matches no case and gives "".
                            Fault.Try(() => versione = root.GetAttribute("versione").ValidTrimmedString(versione));
                            switch (versione)
                            {
                                case "1.0":
                                    style = xslFatturaPA_1_0;
                                    break;
                                case "1.1":
                                    style = xslFatturaPA_1_1;
                                    break;
                            }
                            break;

                        case xmlRootNotificaScarto:
                            style = xslNotificaScarto;
                            break;
                        case xmlRootRicevutaConsegna:
                            style = xslRicevutaConsegna;
                            break;
                        case xmlRootNotificaMancataConsegna:
                            style = xslNotificaMancataConsegna;
                            break;
                        case xmlRootNotificaEsito:
                            style = xslNotificaEsito;
                            break;
                        case xmlRootNotificaDecorrenzaTermini:
                            style = xslNotificaDecorrenzaTermini;
                            break;
                        case xmlRootAttestazioneAvvTrasm:
                            style = xslAttestazioneAvvTrasm;
                            break;
                    }
                }
                return;
            });
            return style;
        }

        /// <summary>
        /// True only when the root is one of the seven recognised names. Any exception, from
        /// loading or from clearing attributes, is sent to Fault.Catch and gives false.
        /// </summary>
        public static bool IsPAXML(this PathItem path)
        {
            bool retVal = false;
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (path.IsSet)
                    {

                        // The read-only flag is cleared first, because RemoveStyleSheet may save
                        // the file back to the same path.
                        FileAttributes attrib = path.GetFileAttributes();
                        path.SetFileAttributes(attrib & ~FileAttributes.ReadOnly);

                        XmlDocument doc = new XmlDocument();
                        doc.Load(path);

                        // The document is passed by ref, and RemoveStyleSheet reloads it from disk
                        // after saving.
                        RemoveStyleSheet(ref doc, path);

                        var root = doc.DocumentElement;
                        switch (root.LocalName)
                        {
                            case xmlRootFatturaPA:
                            case xmlRootNotificaScarto:
                            case xmlRootRicevutaConsegna:
                            case xmlRootNotificaMancataConsegna:
                            case xmlRootNotificaEsito:
                            case xmlRootNotificaDecorrenzaTermini:
                            case xmlRootAttestazioneAvvTrasm:
                                retVal = true;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                retVal = false;
            }
            return retVal;
        }
        private static void RemoveStyleSheet(ref XmlDocument doc, PathItem path)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    if (doc != null && path.IsSet)
                    {
                        // The query runs against the document node, so it finds only a top-level
                        // xml-stylesheet instruction, and only the first one is removed.
                        var xmlStyle = doc.SelectSingleNode("processing-instruction('xml-stylesheet')");
                        if (xmlStyle != null)
                        {
                            doc.RemoveChild(xmlStyle);
                            // The file is saved without the instruction and read back, so the
                            // caller's document matches the file on disk. Any failure here is sent
                            // to Fault.Catch and leaves the document as loaded.
                            doc.Save(path);
                            doc.Load(path);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
        }


    }
}
