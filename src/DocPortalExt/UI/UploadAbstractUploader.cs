using System.ComponentModel;
using System.Web.UI;
using System.Xml.Serialization;

using Ext.Net;

using Newtonsoft.Json;

namespace DocPortalExt.UI
{

  public class UploadAbstractUploader : Observable
  {
    /// <summary>
    /// Indica il timeout  per ottenere la risposta dal server nel caso di upload per chunk.
    /// E' espresso in inmilliseconds. Il default(60000) è 60 sec.
    /// </summary>
    [Description("Tempo di timeout per la connessione")]
    [Category("UploadAbstractUploader")]
    [DefaultValue(60000)]
    [ConfigOption]
    public int Timeout
    {
      get { return State.Get<int>("timeout", 60000); }
      set { State.Set("timeout", value); }
    }

    /// <summary>
    /// Indica la dimensione massima del file in bytes accettata dal server.
    /// </summary>
    [Description("Dimensione massima del file per l'upload")]
    [Category("UploadAbstractUploader")]
    [DefaultValue(50000000)]
    [ConfigOption]
    public long MaxFileSize
    {
      get { return State.Get<long>("maxFileSize", 50000000); }
      set { State.Set("maxFileSize", value); }
    }

    /// <summary>
    /// Indica il tipo MIME nella request.
    /// </summary>
    [Description("Server per l'upload del file")]
    [Category("UploadAbstractUploader")]
    [DefaultValue("application/binary")]
    [ConfigOption]
    public string ContentType
    {
      get { return State.Get<string>("contentType", @"application/binary"); }
      set { State.Set("contentType", value); }
    }

    /// <summary>
    /// Nome dell'header HTTP dove inserire l'encoding per il nome del file.
    /// </summary>
    [Category("UploadAbstractUploader")]
    [DefaultValue("X-Filename-Encoder")]
    [ConfigOption]
    public string FilenameEncoderHeader
    {
      get { return State.Get<string>("filenameEncoderHeader", @"X-Filename-Encoder"); }
      set { State.Set("filenameEncoderHeader", value); }
    }

    /// <summary>
    /// Nome del'header HTTP in cui inserire il nome del file
    /// </summary>
    [Description("Nome del'header HTTP che conterrà il nome del file")]
    [Category("UploadAbstractUploader")]
    [DefaultValue("X-File-Name")]
    [ConfigOption]
    public string FilenameHeader
    {
      get { return State.Get<string>("filenameHeader", @"X-File-Name"); }
      set { State.Set("filenameHeader", value); }
    }

    /// <summary>
    /// Nome del'header HTTP in cui inserire il tipo MIME del file
    /// </summary>
    [Description("Nome del'header HTTP che conterrà il tipo MIME del file")]
    [Category("UploadAbstractUploader")]
    [DefaultValue("X-File-Name")]
    [ConfigOption]
    public string TypeHeader
    {
      get { return State.Get<string>("typeHeader", @"X-File-Type"); }
      set { State.Set("typeHeader", value); }
    }

    /// <summary>
    /// Nome del'header HTTP in cui inserire la dimensione del file
    /// </summary>
    [Description("Nome del'header HTTP che conterrà la dimensione del file")]
    [Category("UploadAbstractUploader")]
    [DefaultValue("X-File-Size")]
    [ConfigOption]
    public string SizeHeader
    {
      get { return State.Get<string>("sizeHeader", @"X-File-Size"); }
      set { State.Set("sizeHeader", value); }
    }

    /// <summary>
    /// Indica il percorso del file Handler asincrono
    /// </summary>
    [Description("Server per l'upload del file")]
    [Category("UploadAbstractUploader")]
    [ConfigOption]
    public string URL
    {
      get { return State.Get<string>("url", ""); }
      set { State.Set("url", value); }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [JsonIgnore]
    [XmlIgnore]
    public override ConfigOptionsCollection ConfigOptions
    {
      get
      {
        ConfigOptionsCollection configOptions = base.ConfigOptions;

        configOptions.Add("timeout", 60000, Timeout);
        configOptions.Add("maxFileSize", 50000000, MaxFileSize);
        configOptions.Add("contentType", @"application/binary", ContentType);
        configOptions.Add("filenameEncoderHeader", "X-Filename-Encoder", FilenameEncoderHeader);
        configOptions.Add("filenameHeader", "X-File-Name", FilenameHeader);
        configOptions.Add("typeHeader", "X-File-Type", TypeHeader);
        configOptions.Add("sizeHeader", "X-File-Size", SizeHeader);
        configOptions.Add("url", "", URL);
        return configOptions;
      }
    }

    public override string InstanceOf
    {
      get
      {
        return "UploadAbstractUploader";
      }
    }

  }

}
