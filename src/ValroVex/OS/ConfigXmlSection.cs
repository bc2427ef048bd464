/*
 * Treats an XML node as a configuration section whose child "section" and "key" elements, each
 * identified by a "name" attribute, serve as nested sections and stored values. Lookups go through
 * FindNodes, which builds an XPath expression from the names mapped onto the enums and wraps each
 * match in a new ConfigXmlSection. FirstNode takes the first match among direct children, or
 * appends a new element when asked to create one. Each wrapper derived from a section holds the
 * same XmlParams reference, so a change made through any of them is visible to all. Values are
 * stored as a key element's inner text: they are decrypted and converted to invariant form on
 * read, and the reverse is applied on write.
 */
using System;
using System.Collections.Generic;
using System.Web.SessionState;
using System.Data.Common;

namespace ValroVex.OS
{
    public class ConfigXmlSection : IConfigSection, IValuesStore
    {
        #region XmlParams

        /// <summary>
        /// State shared by reference among a section and every wrapper derived from it; adding or
        /// removing a node, or writing a changed value, sets IsChanged, and nothing here clears it.
        /// </summary>
        protected internal class XmlParams
        {
            #region Proprietà

            public bool IsChanged { get; set; }

            #endregion
        }

        #endregion

        #region Inizializzazione

        protected internal System.Xml.XmlNode m_node;
        protected internal XmlParams m_params;

        /// <summary>
        /// Both fields start null, so a new instance is unset (IsSet false) until FindNodes or
        /// FirstNode fills them in.
        /// </summary>
        protected internal ConfigXmlSection()
        {
            m_params = null;
            m_node = null;
        }

        #endregion Inizializzazione

        #region Interfacce

        public ConfigKind Kind
        {
            get { return ConfigKind.Xml; }
        }

        #endregion

        #region Nomi di nodi e attributi

        private enum AttributeType
        {
            [EnumString( "name" )]
            ElementName
        }
        /// <summary>
        /// Returns the text of the EnumString attribute, so ElementName gives "name".
        /// </summary>
        private string AttributeName( AttributeType attribute )
        {
            return EnumStringAttribute.FirstStringOf( attribute );
        }

        /// <summary>
        /// Each value maps to an element name used in XPath, and Any maps to the XPath wildcard
        /// "*".
        /// </summary>
        private enum NodeType
        {
            [EnumString( "configuration" )]
            Root,
            [EnumString( "section" )]
            Section,
            [EnumString( "key" )]
            Key,
            [EnumString( "*" )]
            Any
        }
        private string TypeName( NodeType type )
        {
            return EnumStringAttribute.FirstStringOf( type );
        }

        protected string RootName
        {
            get { return TypeName( NodeType.Root ); }
        }

        #endregion Nomi di nodi e attributi

        #region Metodi rapidi

        private bool IsSet 
        {
            get { return ( m_node != null ); }
        }

        private void CheckSet()
        {
            if ( !IsSet )
                throw new InvalidOperationException( "Sezione non impostata" );
        }

        /// <summary>
        /// Throws when the wrapped node has no owner document, which is also the case when the node
        /// is the XmlDocument itself, so creating nodes requires an element inside a document.
        /// </summary>
        private System.Xml.XmlDocument Document
        {
            get
            {
                System.Xml.XmlDocument doc = m_node.OwnerDocument;
                if ( doc == null )
                    throw new InvalidOperationException( "Il nodo non appartiene a un documento" );
                return doc;
            }
        }

        #endregion Metodi rapidi

        #region Attributi di nodi

        /// <summary>
        /// Returns null when the section is unset, when the attribute is missing, or when reading
        /// throws, for example on a node kind whose Attributes is null.
        /// </summary>
        private string GetAttribute( AttributeType attribute )
        {
            string value = null;
            if ( IsSet )
            {
                try
                {
                    System.Xml.XmlAttribute att = m_node.Attributes[ AttributeName( attribute ) ];
                    if ( att != null )
                        value = att.Value;
                }
                catch { }
            }
            return value;
        }
        
        /// <summary>
        /// A null value removes the attribute, and any other value creates or overwrites it; m_node
        /// must already be set, because there is no IsSet check here.
        /// </summary>
        private void SetAttribute( AttributeType attribute, string value = null )
        {
            string name = AttributeName( attribute );
            System.Xml.XmlAttribute att = m_node.Attributes[ name ];
            if ( value != null )
            {
                if ( att == null )
                {
                    att = Document.CreateAttribute( name );
                    m_node.Attributes.Append( att );
                }
                att.Value = value;
            }
            else
                if ( att != null )
                    m_node.Attributes.Remove( att );
        }

        public string Name
        { 
            get { return GetAttribute( AttributeType.ElementName ); } 
        }

        #endregion Attributi di nodi

        #region Ricerca e creazione di nodi

        private List<ConfigXmlSection> FindNodes( NodeType type, string name = null, bool recursive = false )
        {
            List<ConfigXmlSection> col = new List<ConfigXmlSection>();
            if ( IsSet )
                try
                {
                    string path = TypeName( type );
                    if ( recursive )
                        path = ".//" + path;
                    // Names containing a double quote are wrapped in single quotes so the
                    // predicate stays valid. An empty name applies no filter.
                    if ( !name.IsNullOrEmpty() )
                        path += String.Format( name.Contains( "\"" ) ? "[@{0}='{1}']" : "[@{0}=\"{1}\"]", AttributeName( AttributeType.ElementName ), name );
                    System.Xml.XmlNodeList nodes = m_node.SelectNodes( path );
                    for ( int i = 0; i < nodes.Count; i++ )
                    {
                        ConfigXmlSection ciNode = new ConfigXmlSection();
                        ciNode.m_params = m_params;
                        ciNode.m_node = nodes[ i ];
                        col.Add( ciNode );
                    }
                }
                catch
                {
                    col.Clear();
                }
            return col;
        }

        /// <summary>
        /// An entry is null for a matching element that has no name attribute.
        /// </summary>
        private string[] FindNodeNames( NodeType type, string name = null, bool recursive = false )
        {
            List<ConfigXmlSection> col = this.FindNodes( type, name, recursive );
            List<String> names = new List<String>();
            for ( int i = 0; i < col.Count; i++ )
                names.Add( col[ i ].Name );
            return names.ToArray();
        }

        /// <summary>
        /// The name is trimmed, and an empty result raises ArgumentException. The search looks only
        /// at direct children. After any exception the returned wrapper is reset to unset, so
        /// callers check IsSet instead of catching.
        /// </summary>
        private ConfigXmlSection FirstNode( NodeType type, string name, bool create )
        {
            ConfigXmlSection cin = new ConfigXmlSection();
            try
            {
                using ( Fault.ActionThrow( FaultSeverity.Warning ) )
                {
                    CheckSet();
                    name = name.ValidTrimmedString();
                    if ( name.IsNullOrEmpty() )
                        throw new ArgumentException( "Nome del nodo non specificato" );
                    List<ConfigXmlSection> col = this.FindNodes( type, name, false );
                    // Without create and with no match, the fresh instance is returned unset and
                    // with null params.
                    if ( col.Count > 0 )
                        cin = col[ 0 ];
                    else
                        if ( create )
                        {
                            cin.m_params = m_params;
                            cin.m_node = Document.CreateElement( TypeName( type ) );
                            if ( cin.IsSet )
                            {
                                cin.SetAttribute( AttributeType.ElementName, name );
                                m_node.AppendChild( cin.m_node );
                            }
                            m_params.IsChanged = true;
                        }
                }
            }
            catch ( Exception e )
            {
                cin.m_node = null;
                Fault.Catch( e, name );
            }
            return cin;
        }

        /// <summary>
        /// Returns true when there is nothing to remove. The node must be a direct child of this
        /// one; otherwise RemoveChild throws, and the result is false.
        /// </summary>
        private bool RemoveNode( ConfigXmlSection node )
        {
            bool res = true;
            if ( ( node != null ) && ( node.IsSet ) )
            {
                try
                {
                    CheckSet();
                    m_node.RemoveChild( node.m_node );
                    m_params.IsChanged = true;
                }
                catch ( Exception e )
                {
                    res = false;
                    Fault.Catch( e );
                }
            }
            return res;
        }

        #endregion

        #region Sezioni

        /// <summary>
        /// Searches all descendant sections, while GetSectionNames below lists direct children
        /// only.
        /// </summary>
        public ConfigXmlSection[] FindSections( string name )
        {
            return FindNodes( NodeType.Section, name, true ).ToArray();
        }

        public string[] GetSectionNames()
        {
            return FindNodeNames( NodeType.Section );
        }

        private ConfigXmlSection FirstSection( string name, bool create = false )
        {
            return FirstNode( NodeType.Section, name, create );
        }

        public bool SectionExists( string name )
        {
            using ( Fault.ActionNone( FaultSeverity.Information ) )
                return FirstSection( name ).IsSet;
        }

        /// <summary>
        /// Creates and appends the section when it is missing.
        /// </summary>
        public ConfigXmlSection Section( string name )
        {
            return FirstSection( name, true );
        }
        IConfigSection IConfigSection.Section( string name )
        {
            return this.Section( name );
        }

        /// <summary>
        /// A missing section gives an unset wrapper, so the result is true.
        /// </summary>
        public bool RemoveSection( string name )
        {
            return RemoveNode( FirstSection( name ) );
        }

        #endregion

        #region Chiavi

        /// <summary>
        /// Returns the name once per matching key element found anywhere below this node.
        /// </summary>
        public string[] FindValueKeys( string key )
        {
            return FindNodeNames( NodeType.Key, key, true );
        }

        public string[] GetKeys()
        {
            return FindNodeNames( NodeType.Key );
        }

        private ConfigXmlSection FirstKey( string key, bool create = false )
        {
            return FirstNode( NodeType.Key, key, create ); ;
        }

        public bool ValueExists( string key )
        {
            using ( Fault.ActionNone( FaultSeverity.Information ) )
                return FirstKey( key ).IsSet;
        }

        /// <summary>
        /// Returns Any.Null when the section is unset or the key is missing.
        /// </summary>
        public Any GetValue( string key )
        {
            Any av = Any.Null;
            if ( IsSet )
                using ( Fault.ActionNone( FaultSeverity.Information ) )
                {
                    var ciKey = FirstKey( key );
                    if ( ciKey.IsSet )
                        av = new Any( ciKey.m_node.InnerText ).Decrypt().ToInvariant();
                }
            return av;
        }

        public T GetValue<T>( string key, T defValue )
        {
            return GetValue( key ).To( defValue );
        }

        /// <summary>
        /// A null value removes the key. Otherwise the key is written only when the stored value
        /// differs, so IsChanged stays untouched for an identical value. The result is false after
        /// any caught exception.
        /// </summary>
        public bool SetValue( string key, Any value, DataEncrypt encryption )
        {
            bool res = true;
            try
            {
                using ( Fault.ActionThrow( FaultSeverity.Warning ) )
                {
                    if ( value.IsNull )
                        RemoveNode( FirstKey( key ) );
                    else
                        if ( !GetValue( key ).EqualsCase( value ) )
                        {
                            // Converts to invariant form before encrypting, the mirror of the
                            // decrypt-then-convert order in GetValue. If the key cannot be
                            // created, the unset wrapper's null node throws here, and the catch
                            // turns that into false.
                            FirstKey( key, true ).m_node.InnerText = (string)value.ToInvariant().Encrypt( encryption );
                            m_params.IsChanged = true;
                        }
                }
            }
            catch ( Exception e )
            {
                res = false;
                Fault.Catch( e );
            }
            return res;
        }

        /// <summary>
        /// Writes without encryption.
        /// </summary>
        public bool SetValue( string key, Any value = default( Any ) )
        {
            return this.SetValue( key, value, DataEncrypt.None );
        }
        #endregion Chiavi
    }
}
