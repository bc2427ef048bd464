/*
 * A grid panel control whose settings live in the control's State bag, each with a fallback used
 * when nothing has been stored, and are sent to the client as named config options. The client
 * writes the user's field values as JSON into a hidden field that OnInit adds. LoadPostData copies
 * that posted entry into the values field on postback, and GetValues returns it afterwards, either
 * whole or with blank-valued items removed. GetValues therefore only shows posted data once
 * LoadPostData has run for the request.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using DocPortalExt;
using Ext.Net;
using Newtonsoft.Json;
using ValroVex;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;

namespace DocPortalExt.UI
{
  /// <summary>
  /// Client-side it is built as the "Scheda" class with xtype "scheda"; the properties below become
  /// its config.
  /// </summary>
  public class Scheda : GridPanelBase
  {
    #region Fields

    /// <summary>
    /// Created on first read of DirectEvents; stays null until then.
    /// </summary>
    private SchedaDirectEvents directEvents;
    /// <summary>
    /// Created on first read of Listeners.
    /// </summary>
    private SchedaListeners listeners;

    #endregion

    #region Properties

    /// <summary>
    /// Flag che indica se abilitare i dizionari
    /// </summary>
    [Description("Flag che indica se abilitare i dizionari")]
    [ConfigOption]
    [Category("Scheda")]
    [DefaultValue(true)]
    public bool EnableDictionary
    {
      get
      {
        // Reads true when no value has been stored, matching the DefaultValue attribute and the
        // default passed in ConfigOptions.
        return this.State.Get<bool>("enableDictionary", true);
      }
      set
      {
        this.State.Set("enableDictionary", value);
      }
    }

    /// <summary>
    /// Gets or sets the ThreeState indicating whether a ComboBox is a TreeState ComboBox.
    /// </summary>
    /// <value>The Three State Flag.</value>
    [ConfigOption]
    [Description("Flag che indica se la combo deve essere a tre stati")]
    [Category("Scheda")]
    public bool ThreeState
    {
      get
      {
        // Has no DefaultValue attribute, but the getter and ConfigOptions both fall back to false.
        return this.State.Get<bool>("threeState", false);
      }
      set
      {
        this.State.Set("threeState", value);
      }
    }

    /// <summary>
    /// Larghezza della descrizione del campo
    /// </summary>
    [Description("Larghezza della descrizione del campo")]
    [ConfigOption]
    [Category("Scheda")]
    [DefaultValue(150)]
    public int ControlLabelWidth
    {
      get
      {
        // The fallback 150 appears three times: here, in the attribute and in ConfigOptions, and
        // all three must change together.
        return this.State.Get<int>("controlLabelWidth", 150);
      }
      set
      {
        this.State.Set("controlLabelWidth", value);
      }
    }

    /// <summary>
    /// Altezza della griglia del dizionario
    /// </summary>
    [Category("Scheda")]
    [ConfigOption]
    [Description("Altezza della griglia del dizionario")]
    [DefaultValue(300)]
    public int HeightDictionary
    {
      get
      {
        return this.State.Get<int>("heightDictionary", 300);
      }
      set
      {
        this.State.Set("heightDictionary", value);
      }
    }

    /// <summary>
    /// Numero di record per pagina per i dizionari
    /// </summary>
    [Description("Numero di record per pagina per i dizionari")]
    [ConfigOption]
    [Category("Scheda")]
    [DefaultValue(10)]
    public int RecordPerPage
    {
      get
      {
        return this.State.Get<int>("recordPerPage", 10);
      }
      set
      {
        this.State.Set("recordPerPage", value);
      }
    }

    /// <summary>
    /// Larghezza della griglia del dizionario
    /// </summary>
    [DefaultValue(600)]
    [ConfigOption]
    [Description("Larghezza della griglia del dizionario")]
    [Category("Scheda")]
    public int WidthDictionary
    {
      get
      {
        return this.State.Get<int>("widthDictionary", 600);
      }
      set
      {
        this.State.Set("widthDictionary", value);
      }
    }

    /// <summary>
    /// Eventi server-side Ajax
    /// </summary>
    [Category("2. Observable")]
    [ConfigOption("directEvents", JsonMode.Object)]
    [Description("Eventi server-side Ajax")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Meta]
    [NotifyParentProperty(true)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public SchedaDirectEvents DirectEvents
    {
      get
      {
        // Built once and cached, with this control passed as owner, so handlers added through the
        // property go onto the same instance that ConfigOptions serializes.
        return this.directEvents ?? (this.directEvents = new SchedaDirectEvents(this));
      }
    }

    /// <summary>
    /// Eventi client-side JavaScript
    /// </summary>
    [Category("2. Observable")]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [Description("Eventi client-side JavaScript")]
    [Meta]
    [ConfigOption("listeners", JsonMode.Object)]
    [NotifyParentProperty(true)]
    public SchedaListeners Listeners
    {
      get
      {
        // Cached like DirectEvents but built without a reference to this control.
        return this.listeners ?? (this.listeners = new SchedaListeners());
      }
    }

    /// <summary>
    /// Stringa Ignora
    /// </summary>
    [ConfigOption]
    [Description("Stringa Ignora")]
    [Category("Scheda")]
    [DefaultValue("Ignora")]
    public string Ignore
    {
      get
      {
        // When unset, the text comes from the "IgnoreString" resource lookup on every read, so it
        // can differ from the literal "Ignora" in the DefaultValue attribute.
        return this.State.Get<string>("ignore", "IgnoreString".GetResourceString());
      }
      set
      {
        this.State.Set("ignore", value);
      }
    }

    /// <summary>
    /// Dati da associare alla griglia
    /// </summary>
    [Category("Scheda")]
    [ConfigOption]
    [Description("Dati da associare alla griglia")]
    [DefaultValue("[]")]
    public string JSON
    {
      get
      {
        // "[]" is an empty JSON array, so an unset control has no rows.
        return this.State.Get<string>("json", "[]");
      }
      set
      {
        this.State.Set("json", value);
      }
    }

    /// <summary>
    /// Stringa No
    /// </summary>
    [DefaultValue("No")]
    [ConfigOption]
    [Description("Stringa No")]
    [Category("Scheda")]
    public string No
    {
      get
      {
        return this.State.Get<string>("no", "NoString".GetResourceString());
      }
      set
      {
        this.State.Set("no", value);
      }
    }

    /// <summary>
    /// Stringa Si
    /// </summary>
    [Category("Scheda")]
    [DefaultValue("Si")]
    [ConfigOption]
    [Description("Stringa Si")]
    public string Yes
    {
      get
      {
        return this.State.Get<string>("yes", "YesString".GetResourceString());
      }
      set
      {
        this.State.Set("yes", value);
      }
    }

    [JsonIgnore]
    [XmlIgnore]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override ConfigOptionsCollection ConfigOptions
    {
      get
      {
        // Entries are added on top of the base options; each takes the client name, how it is
        // serialized, a default that repeats the getter's fallback, and the current value.
        var list = base.ConfigOptions;

        // Both event collections are written as nested JSON objects, not scalar values.
        list.Add("listeners", new ConfigOption("listeners", new SerializationOptions("listeners", JsonMode.Object), null, this.Listeners));
        list.Add("directEvents", new ConfigOption("directEvents", new SerializationOptions("directEvents", JsonMode.Object), null, this.DirectEvents));

        // The numeric and boolean options use JsonMode.ToLower.
        list.Add("controlLabelWidth", new ConfigOption("controlLabelWidth", new SerializationOptions("controlLabelWidth", JsonMode.ToLower), 150, this.ControlLabelWidth));
        list.Add("heightDictionary", new ConfigOption("heightDictionary", new SerializationOptions("heightDictionary", JsonMode.ToLower), 300, this.HeightDictionary));
        list.Add("recordPerPage", new ConfigOption("recordPerPage", new SerializationOptions("recordPerPage", JsonMode.ToLower), 10, this.RecordPerPage));
        list.Add("widthDictionary", new ConfigOption("widthDictionary", new SerializationOptions("widthDictionary", JsonMode.ToLower), 600, this.WidthDictionary));
        
        list.Add("enableDictionary", new ConfigOption("enableDictionary", new SerializationOptions("enableDictionary", JsonMode.ToLower), true, this.EnableDictionary));
        list.Add("threeState", new ConfigOption("threeState", new SerializationOptions("threeState", JsonMode.ToLower), false, this.ThreeState));

        // The default is looked up through GetResourceString here as well, so it matches what the
        // getter returns when nothing is stored.
        list.Add("ignore", new ConfigOption("ignore", new SerializationOptions("ignore", JsonMode.ToLower), "IgnoreString".GetResourceString(), this.Ignore));
        // Unlike the other string options, json uses JsonMode.Value.
        list.Add("json", new ConfigOption("json", new SerializationOptions("json", JsonMode.Value), "[]", this.JSON));
        list.Add("no", new ConfigOption("no", new SerializationOptions("no", JsonMode.ToLower), "NoString".GetResourceString(), this.No));
        list.Add("yes", new ConfigOption("yes", new SerializationOptions("yes", JsonMode.ToLower), "YesString".GetResourceString(), this.Yes));

        return list;
      }
    }

    /// <summary>
    /// Name of the client-side class that is instantiated.
    /// </summary>
    public override string InstanceOf
    {
        get { return "Scheda"; }
    }

    /// <summary>
    /// Client xtype that identifies this component type.
    /// </summary>
    public override string XType
    {
        get { return "scheda"; }
    }

    #endregion

    #region Methods

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // Runs after base.OnInit. ClientIDMode.Static keeps the client id exactly ID + "Values" (for
      // ID "s1", "s1Values"), so client script can find the hidden field by that fixed id and post
      // its value back.
      this.Controls.Add(new HiddenField { ID = ID + "Values", ClientIDMode = ClientIDMode.Static });
    }

    /// <summary>
    /// Returns the posted JSON. With compilatedOnly set, it deserializes the list, drops items
    /// whose Value is null or empty and serializes the rest again.
    /// </summary>
    public string GetValues(bool compilatedOnly = false)
    {
      // The posted string is passed through ValidString with "[]" as its argument.
      string json = values.ValidString("[]");
      if (compilatedOnly)
        Fault.Try(() =>
        {
          // json is reassigned only at the end of this lambda, so an error on any earlier line
          // leaves the unfiltered string in place.
          List<FieldItem> items = JsonConvert.DeserializeObject<List<FieldItem>>(json);
          // Walks backwards so that RemoveAt never shifts an index still to be visited. For Values
          // ["", "x", null]: i=2 removes null, i=1 keeps "x", i=0 removes "", leaving one item.
          for (int i = items.Count - 1; i >= 0; i--)
            if (items[i].Value.IsNullOrEmpty())
              items.RemoveAt(i);
          json = JsonConvert.SerializeObject(items).ValidString("[]");
        });
      return json;
    }

    protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
    {
      // NameValueCollection returns null for a missing key, so values becomes null when the entry
      // is absent.
      values = postCollection[this.UniqueID + "Values"];
      return base.LoadPostData(postDataKey, postCollection);
    }
    /// <summary>
    /// Stays "[]" when LoadPostData does not run, for example on a first GET.
    /// </summary>
    string values = "[]";

    #endregion
  }
}
