namespace Resources {
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca delle stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file. resx ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "12.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class RecentManager {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RecentManager() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.RecentManager", global::System.Reflection.Assembly.Load("App_GlobalResources"));
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ButtonActivateText {
            get {
                return ResourceManager.GetString("ButtonActivateText", resourceCulture);
            }
        }
        
        internal static string ButtonAddText {
            get {
                return ResourceManager.GetString("ButtonAddText", resourceCulture);
            }
        }
        
        internal static string ButtonCancelText {
            get {
                return ResourceManager.GetString("ButtonCancelText", resourceCulture);
            }
        }
        
        internal static string ButtonRemoveText {
            get {
                return ResourceManager.GetString("ButtonRemoveText", resourceCulture);
            }
        }
        
        internal static string ButtonSaveText {
            get {
                return ResourceManager.GetString("ButtonSaveText", resourceCulture);
            }
        }
        
        internal static string TextAliasText {
            get {
                return ResourceManager.GetString("TextAliasText", resourceCulture);
            }
        }
        
        internal static string TextDescriptionText {
            get {
                return ResourceManager.GetString("TextDescriptionText", resourceCulture);
            }
        }
        
        internal static string TextKeyText {
            get {
                return ResourceManager.GetString("TextKeyText", resourceCulture);
            }
        }
        
        internal static string TextPathText {
            get {
                return ResourceManager.GetString("TextPathText", resourceCulture);
            }
        }
        
        internal static string TextRequestCodeText {
            get {
                return ResourceManager.GetString("TextRequestCodeText", resourceCulture);
            }
        }
        
        internal static string TextSerialText {
            get {
                return ResourceManager.GetString("TextSerialText", resourceCulture);
            }
        }
        
        internal static string TextStatusText {
            get {
                return ResourceManager.GetString("TextStatusText", resourceCulture);
            }
        }
        
        internal static string WindowActivationTitle {
            get {
                return ResourceManager.GetString("WindowActivationTitle", resourceCulture);
            }
        }
        
        internal static string WindowAddNewPathTitle {
            get {
                return ResourceManager.GetString("WindowAddNewPathTitle", resourceCulture);
            }
        }
    }
}
