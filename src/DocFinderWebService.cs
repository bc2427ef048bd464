using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="DocFinderWebService", IsNullable=false)]
public class DocFinderWebXML {

    private int versioneField;
    
    private DocFinderWebINPUT iNPUTField;
    
    private DocFinderWebOUTPUT oUTPUTField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public int Versione {
        get {
            return this.versioneField;
        }
        set {
            this.versioneField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public DocFinderWebINPUT INPUT {
        get {
            return this.iNPUTField;
        }
        set {
            this.iNPUTField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public DocFinderWebOUTPUT OUTPUT {
        get {
            return this.oUTPUTField;
        }
        set {
            this.oUTPUTField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class DocFinderWebINPUT {
    
    private System.DateTime dataOraField;
    
    private string uRLField;
    
    private string loginField;
    
    private string passwordField;
    
    private string iD_DatabaseField;
    
    private string sYS_SERIALEField;
    
    private long sYS_RECORDField;
    
    private string azioneField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public System.DateTime DataOra {
        get {
            return this.dataOraField;
        }
        set {
            this.dataOraField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string URL {
        get {
            return this.uRLField;
        }
        set {
            this.uRLField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Login {
        get {
            return this.loginField;
        }
        set {
            this.loginField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Password {
        get {
            return this.passwordField;
        }
        set {
            this.passwordField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ID_Database {
        get {
            return this.iD_DatabaseField;
        }
        set {
            this.iD_DatabaseField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string SYS_SERIALE {
        get {
            return this.sYS_SERIALEField;
        }
        set {
            this.sYS_SERIALEField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public long SYS_RECORD {
        get {
            return this.sYS_RECORDField;
        }
        set {
            this.sYS_RECORDField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Azione {
        get {
            return this.azioneField;
        }
        set {
            this.azioneField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class DocFinderWebOUTPUT {
    
    private System.DateTime dataOraField;
    
    private string nomeFileField;
    
    private string descrFileField;
    
    private string erroreField;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public System.DateTime DataOra {
        get {
            return this.dataOraField;
        }
        set {
            this.dataOraField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string NomeFile {
        get {
            return this.nomeFileField;
        }
        set {
            this.nomeFileField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string DescrFile {
        get {
            return this.descrFileField;
        }
        set {
            this.descrFileField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Errore {
        get {
            return this.erroreField;
        }
        set {
            this.erroreField = value;
        }
    }
}
