using System.Xml.Serialization;

namespace ValroVex.Teamportal.XmlSession {

    // The parts of the TeamPortal session schema that sessione names, with the members the portal reads.
    [XmlType(AnonymousType=true)]
    public class sessioneAzienda {
    }

    [XmlType(AnonymousType=true)]
    public class sessioneAziendalavoro {
    }

    [XmlType(AnonymousType=true)]
    public class sessioneServer {
    }

    [XmlType(AnonymousType=true)]
    public class sessioneClient {
    }

    [XmlType(AnonymousType=true)]
    public class sessioneUtenteGruppi {
    }

    [XmlType(AnonymousType=true)]
    public class sessioneUtenteGA {
    }

    [XmlType(AnonymousType=true)]
    public class sessioneXmlsessione {

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public sessionePreferenze preferenze;
    }

    [XmlType(AnonymousType=true)]
    public class sessionePreferenze {

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string newlook;

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public sessionePreferenzeNewlook_headers newlook_headers;

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public sessionePreferenzeNewlook_interface newlook_interface;

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public sessionePreferenzeNewlook_activearea newlook_activearea;
    }

    [XmlType(AnonymousType=true)]
    public class sessionePreferenzeNewlook_headers {

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name_headers;
    }

    [XmlType(AnonymousType=true)]
    public class sessionePreferenzeNewlook_interface {

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name_interface;
    }

    [XmlType(AnonymousType=true)]
    public class sessionePreferenzeNewlook_activearea {

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name_activearea;
    }
}
