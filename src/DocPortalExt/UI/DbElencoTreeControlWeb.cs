using System;

using Ext.Net;

using ValroVex;
using ValroVex.EDM;
using ValroVex.Forms;
using ValroVex.OS;

namespace DocPortalExt.UI
{
	/// <summary>
	/// Albero delle aree e degli archivi (XML di DbElenco.GetArchiviXml), come DbElencoTreeControl per il web:
	/// il contenuto delle aree si carica all'apertura e lo stato aperto/chiuso si salva attraverso i DirectMethod
	/// NodeLoad, NodeExpand e NodeCollapse della pagina (client: DocPortal.DbElenco).
	/// </summary>
	public class DbElencoTreeControlWeb : TreePanel
	{
		const string s_rootId = "@Root";

		public DbElencoTreeControlWeb()
		{
			RootVisible = false;
			UseArrows = true;
			Listeners.BeforeRender.Fn = "DocPortal.DbElenco.init";
			Listeners.ItemExpand.Fn = "DocPortal.DbElenco.onExpand";
			Listeners.ItemCollapse.Fn = "DocPortal.DbElenco.onCollapse";
		}

		private bool UseState
		{
			get { return ViewState["UseState"].To<bool>(false); }
			set { ViewState["UseState"] = value; }
		}

		private static DbElencoTreeData Data(string nodeId)
		{
			var xml = DbElenco.GetArchiviXml(EDMCore.Config);
			var areas = xml == null ? new ConfigXmlSection[0] : xml.FindSections(nodeId);
			return areas.Length > 0 ? new DbElencoTreeData(areas[0]) : new DbElencoTreeData();
		}

		private Node CreateNode(DbElencoTreeData etd, EDMConfig config, bool expand = false)
		{
			var node = new Node { NodeID = etd.Name, Text = etd.Description, Leaf = !etd.HasContent };
			node.CustomAttributes.Add(new ConfigItem("isArchivio", etd.IsArchivio ? "true" : "false", ParameterMode.Raw));
			if (etd.HasContent && (expand || UseState && etd.IsAreaExpanded(config)))
			{
				node.Expanded = true;
				node.Children.AddRange(CreateNodes(etd.XmlArea, config));
			}
			return node;
		}

		private System.Collections.Generic.List<Node> CreateNodes(ConfigXmlSection section, EDMConfig config)
		{
			var nodes = new System.Collections.Generic.List<Node>();
			if (section != null)
			{
				foreach (var name in section.GetSectionNames())
				{
					var etd = new DbElencoTreeData(section.Section(name));
					if (etd.IsValid) nodes.Add(CreateNode(etd, config));
				}
				foreach (var key in section.GetKeys())
				{
					var etd = new DbElencoTreeData(key, section.GetValue(key));
					if (etd.IsValid) nodes.Add(CreateNode(etd, config));
				}
			}
			return nodes;
		}

		/// <summary>Carica le aree e gli archivi della sezione (la prima area unica si salta).</summary>
		public bool AddContent(EDMConfig config, ConfigXmlSection section, DbElencoTreeStateUsage state = DbElencoTreeStateUsage.No)
		{
			bool ret = true;
			try
			{
				using (Fault.ActionThrow())
				{
					config.NotExistsException();
					UseState = state == DbElencoTreeStateUsage.Yes;
					var root = new Node { NodeID = s_rootId, Text = config.Descrizione, Expanded = true };
					section = Aree.SkipFirstArea(section);
					var nodes = CreateNodes(section, config);
					if (nodes.Count == 1 && !nodes[0].Leaf)
						nodes[0] = CreateNode(new DbElencoTreeData(section.Section(nodes[0].NodeID)), config, true);
					root.Children.AddRange(nodes);
					Root.Clear();
					Root.Add(root);
				}
			}
			catch (Exception e)
			{
				ret = false;
				Root.Clear();
				Fault.Catch(e);
			}
			return ret;
		}

		/// <summary>I nodi contenuti nell'area (JSON dei nodi).</summary>
		public string NodeLoad(string nodeId)
		{
			var etd = Data(nodeId);
			var nodes = new NodeCollection();
			nodes.AddRange(CreateNodes(etd.IsArea ? etd.XmlArea : null, EDMCore.Config));
			return nodes.ToJson();
		}

		public void SetAreaExpanded(string nodeId)
		{
			if (UseState) Data(nodeId).SetAreaExpanded(EDMCore.Config, true);
		}

		public void SetAreaCollapsed(string nodeId)
		{
			if (UseState) Data(nodeId).SetAreaExpanded(EDMCore.Config, false);
		}

		/// <summary>Seleziona l'archivio aprendo le aree che lo contengono.</summary>
		public void SelectArchivio(string seriale)
		{
			var path = new System.Collections.Generic.List<string>();
			var xml = DbElenco.GetArchiviXml(EDMCore.Config);
			ConfigXmlSection section = xml == null ? null : Aree.SkipFirstArea(xml);
			while (section != null)
			{
				ConfigXmlSection next = null;
				foreach (var name in section.GetSectionNames())
				{
					var etd = new DbElencoTreeData(section.Section(name));
					if (etd.CheckNodeName(seriale) == DbElencoTreeResult.IsContained) { next = etd.XmlArea; path.Add(etd.Name); break; }
				}
				section = next;
			}
			path.Add(seriale);
			X.Call("DocPortal.DbElenco.select", ClientID, path);
		}
	}
}
