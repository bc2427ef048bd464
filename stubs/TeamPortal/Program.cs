// Stands in for TeamPortal, the portal that signs its users on to DocPortalExt: it does TeamPortal's part only.
// From the public key the portal's administration page writes (PublicKey/RSAPublicKey.xml) and a user name,
// it builds the page and sessione XML, encrypts them as ValroVex.Teamportal.TeamExchange decrypts them, and
// writes an HTML page whose form posts xmldata and xmlsession to TeamPortalAutoLogin.aspx?db=<DbSeriale>.
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Xml.Serialization;
using ValroVex.Teamportal;
using ValroVex.Teamportal.XmlData;
using ValroVex.Teamportal.XmlSession;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.Error.WriteLine("usage: TeamPortal.exe <RSAPublicKey.xml> <portal url> <DbSeriale> <user> [out.html]");
            return 2;
        }
        var page = new page { version = "1", host = Environment.MachineName, locale = "it-IT", caller = "TeamPortal" };
        var session = new sessione
        {
            sigla = "TP",
            utente = new sessioneUtente { login = args[3] },
            xmlsessione = new sessioneXmlsessione { preferenze = new sessionePreferenze { newlook = "0" } }
        };
        var te = new TeamExchange();
        string xmldata = te.EncryptToBase64(args[0], Serialize(page));
        string xmlsession = te.EncryptToBase64(args[0], Serialize(session));
        if (xmldata == null || xmlsession == null)
        {
            Console.Error.WriteLine("cannot encrypt with the public key " + args[0]);
            return 1;
        }
        string url = args[1].TrimEnd('/') + "/TeamPortalAutoLogin.aspx?db=" + HttpUtility.UrlEncode(args[2]);
        string html = "<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">"
            + "<input type=\"hidden\" name=\"xmldata\" value=\"" + xmldata + "\"/>"
            + "<input type=\"hidden\" name=\"xmlsession\" value=\"" + xmlsession + "\"/>"
            + "<noscript><input type=\"submit\" value=\"TeamPortal\"/></noscript></form></body></html>";
        if (args.Length > 4)
            File.WriteAllText(args[4], html);
        else
            Console.WriteLine(html);
        return 0;
    }

    static string Serialize<T>(T value)
    {
        var ns = new XmlSerializerNamespaces();
        ns.Add("", "");
        var sb = new StringBuilder();
        using (var xw = System.Xml.XmlWriter.Create(sb, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
            new XmlSerializer(typeof(T)).Serialize(xw, value, ns);
        return sb.ToString();
    }
}
