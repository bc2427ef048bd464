using System;
using System.IO;
using System.Xml;

namespace ValroVex.OS
{
	/// <summary>
	/// Gestore della configurazione di applicazione in un file XML
	/// (&lt;configuration&gt;&lt;section name=".."&gt;&lt;key name=".."&gt;valore&lt;/key&gt;..)
	/// </summary>
	public class ConfigXml : ConfigXmlSection, IConfig
	{
		#region Costruttori

		public ConfigXml() : this(PathItem.Empty) { }

		public ConfigXml(PathItem path)
		{
			FilePath = path;
			m_params = new XmlParams();
			Clear();
		}

		public static string DefaultFileName(string assembly = null)
		{
			return PathHelper.AppendExtensionTo(assembly.ValidTrimmedString(AppCore.MainInfo.Name), "xml");
		}

		/// <summary>
		/// File di configurazione standard condiviso da tutti gli utenti: <see cref="PathItem.AssemblySharedData"/>/[file]
		/// </summary>
		public static PathItem DefaultSharedFile(string file = null, string assembly = null, string company = null)
		{
			if (file.IsNullOrEmpty(true)) file = DefaultFileName(assembly);
			return PathItem.AssemblySharedData(assembly, company).Append(file);
		}

		#endregion

		public PathItem FilePath { get; private set; }

		/// <summary>Azzera il contenuto (documento con il solo nodo radice).</summary>
		public void Clear()
		{
			var doc = new XmlDocument();
			m_node = doc.AppendChild(doc.CreateElement(RootName));
			m_params.IsChanged = false;
		}

		public bool LoadFrom(Stream stream)
		{
			bool done = true;
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					var doc = new XmlDocument();
					doc.Load(stream);
					if (doc.DocumentElement == null || doc.DocumentElement.Name != RootName)
						throw new InvalidDataException("File di configurazione non valido");
					m_node = doc.DocumentElement;
					m_params.IsChanged = false;
				}
			}
			catch (Exception ex)
			{
				done = false; Clear();
				Fault.Catch(ex, FilePath);
			}
			return done;
		}

		/// <summary>Carica il file; un file assente lascia la configurazione vuota.</summary>
		public bool Load()
		{
			if (!FilePath.FileExists()) { Clear(); return true; }
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				using (var fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					return LoadFrom(fs);
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, FilePath);
				return false;
			}
		}

		public bool SaveTo(Stream stream)
		{
			try
			{
				using (Fault.ActionThrow(FaultSeverity.Warning))
				{
					if (stream.CanSeek) { stream.Position = 0; stream.SetLength(0); }
					m_node.OwnerDocument.Save(stream);
					stream.Flush();
					return true;
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, FilePath);
				return false;
			}
		}

		/// <summary>Salva nel file (solo se qualcosa è cambiato).</summary>
		public bool Save()
		{
			bool done = FilePath.IsSet;
			if (done && m_params.IsChanged)
			{
				try
				{
					using (Fault.ActionThrow(FaultSeverity.Warning))
					{
						FilePath.CreateParentDirectory();
						using (var fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
							done = SaveTo(fs);
					}
				}
				catch (Exception ex)
				{
					done = false;
					Fault.Catch(ex, FilePath);
				}
				if (done) m_params.IsChanged = false;
			}
			return done;
		}
	}
}
