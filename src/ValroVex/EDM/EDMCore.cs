/*
 * Tracks which base application and module the process is running as, detecting each on first
 * read: the base application by which executable exists next to the main path, the module by
 * matching the application title. It also keeps the session's EDMConfig in AppSession data and
 * keeps its culture, UI culture and theme in step with the application-wide values, in either
 * direction. The COM-visible instance installs the process-wide default remote client. Static
 * helpers look up a recent database by serial and open a temporary config on its shared path to
 * check a login or read an archive record. BaseApp must resolve to a known value before Settings
 * or FindRecent can be used.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;

using ValroVex;
using ValroVex.EDM.Remote;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Exposed to COM only through _IEDMCore, with no class interface generated; its instance
    /// members are the remote-client entry points, and all other state is static.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(_IEDMCore))]
    internal sealed class EDMCore : _IEDMCore
    {
        public const Int32 Release = 900;
        /// <summary>
        /// Key under which the session's EDMConfig is stored in AppSession.Data; the Config getter
        /// and setter both go through it.
        /// </summary>
        const String s_config = "EDMCore_Config";

        /// <summary>
        /// Defaults to registry settings with an empty file path, and subscribes to culture, UI
        /// culture and theme changes so that each change is copied into the stored config through
        /// UpdateConfig, with only the matching flag set.
        /// </summary>
        static EDMCore()
        {
            SettingsFile = PathItem.Empty;
            SettingsKind = EDMSettingsKind.Registry;
            AppCore.CultureChanged += (_sender, _e) => UpdateConfig(EDMUpdateItems.Culture);
            AppCore.UICultureChanged += (_sender, _e) => UpdateConfig(EDMUpdateItems.UICulture);
            ThemeManager.ThemeChanged += (_sender, _e) => UpdateConfig(EDMUpdateItems.Theme);
        } // EDMCore

        #region SettingsKind, SettingsFile
        public static EDMSettingsKind SettingsKind { get; set; }

        public static PathItem SettingsFile { get; set; }
        #endregion

        #region GetTitle, GetName
        public static String GetTitle(EDMBaseApp baseApp)
        {
            return EnumStringAttribute.FirstStringByIdOf(baseApp, EDMCoreId.Title);
        } // GetTitle

        public static String GetName(EDMBaseApp baseApp)
        {
            return EnumStringAttribute.FirstStringByIdOf(baseApp, EDMCoreId.Name);
        } // GetName
        #endregion
        #region BaseApp
        static EDMBaseApp s_baseApp = EDMBaseApp.Unknown;

        static String s_baseTitle = null;
        static String s_baseName = null;

        public static EDMBaseApp BaseApp
        {
            get
            {
                // Unknown means "not detected yet"; if no executable matches, the field stays
                // Unknown and the scan runs again on every read.
                if (s_baseApp == EDMBaseApp.Unknown)
                {
                    // Cerca la base applicativa dalla directory di caricamento
                    PathItem mainPath = AppCore.MainPath;
                    // Values are tried in enumeration order and the first match wins: for each
                    // value, its name plus the "exe" extension is checked under the main path.
                    foreach (EDMBaseApp baseApp in Enum.GetValues(typeof(EDMBaseApp)))
                    {
                        PathItem exePath = mainPath.Append(GetName(baseApp)).NewExtension("exe", false);
                        if (exePath.FileExists())
                        {
                            s_baseApp = baseApp;
                            break;
                        }
                    }
                }
                return s_baseApp;
            }
            // Changing the base application clears the cached title and name and resets Module to
            // Default, so the module is detected again, because the Base module's strings come
            // from BaseApp.
            set
            {
                if (value == s_baseApp)
                    return;
                s_baseApp = value;
                s_baseTitle = null;
                s_baseName = null;
                Module = EDMModule.Default;
            }
        } // BaseApp

        /// <summary>
        /// Guard used by Settings and FindRecent; reading BaseApp here may itself trigger
        /// detection.
        /// </summary>
        public static void UnknownBaseAppException()
        {
            if (BaseApp == EDMBaseApp.Unknown)
                throw new InvalidOperationException("Applicazione base sconosciuta");
        }

        public static String BaseTitle
        {
            // Lazily cached until BaseApp changes; a null result is not cached and is recomputed
            // on the next read.
            get { return s_baseTitle ?? (s_baseTitle = GetTitle(BaseApp)); }
        } // BaseTitle

        public static String BaseName
        {
            get { return s_baseName ?? (s_baseName = GetName(BaseApp)); }
        } // BaseName
        #endregion
        #region Module
        /// <summary>
        /// Base has no strings of its own and borrows the current base application's title.
        /// </summary>
        public static String GetModuleTitle(EDMModule module)
        {
            return module != EDMModule.Base ?
                EnumStringAttribute.FirstStringByIdOf(module, EDMCoreId.Title) :
                GetTitle(BaseApp);
        } // GetModuleTitle

        public static String GetModuleName(EDMModule module)
        {
            return module != EDMModule.Base ?
                EnumStringAttribute.FirstStringByIdOf(module, EDMCoreId.Name) :
                GetName(BaseApp);
        } // GetModuleName


        static EDMModule s_module = EDMModule.Default;

        static String s_moduleTitle = null;

        static String s_moduleName = null;

        public static EDMModule Module
        {
            get
            {
                if (s_module == EDMModule.Default)
                {
                    // Assigned before the loop so that Base is the result when no module title
                    // matches the current title.
                    s_module = EDMModule.Base; // Se non viene trovato un titolo equivalente al titolo della base applicativa
                    // A null or blank application title becomes an empty string, which is then
                    // compared case-insensitively with each module title.
                    String curTitle = AppCore.Title.ValidTrimmedString("");
                    foreach (EDMModule module in Enum.GetValues(typeof(EDMModule)))
                    {
                        if (curTitle.EqualsNoCase(GetModuleTitle(module)))
                        {
                            s_module = module;
                            break;
                        }
                    }
                }
                return s_module;
            }
            set
            {
                if (value == s_module)
                    return;
                s_module = value;
                s_moduleTitle = null;
                s_moduleName = null;
            }
        } // Module

        public static String ModuleTitle
        {
            get { return s_moduleTitle ?? (s_moduleTitle = GetModuleTitle(Module)); }
        } // ModuleTitle

        public static String ModuleName
        {
            get { return s_moduleName ?? (s_moduleName = GetModuleName(Module)); }
        } // ModuleName
        #endregion
        #region Settings
        /// <summary>
        /// A new settings object is built on every read; callers dispose it, as FindRecent does
        /// with a using block.
        /// </summary>
        public static EDMCoreSettings Settings
        {
            get
            {
                UnknownBaseAppException();
                return new EDMCoreSettings();
            }
        } // Settings
        #endregion
        #region Config, DisposeConfig, UpdateSession

        public static EDMConfig Config
        {
            get { return AppSession.Data[s_config].To<EDMConfig>(); }
            // Storing the instance already held does nothing. Otherwise the value is stored first,
            // so UpdateSession sees it as the current config and pushes its culture, UI culture
            // and theme onto the application; storing null resets the cultures to null and the
            // theme to Theme.Default.
            set
            {
                if (value == Config)
                    return;
                AppSession.Data[s_config] = value;
                UpdateSession(value);
            }
        } // Config

        /// <summary>
        /// Disposes the stored config, then clears it through the setter, which also resets the
        /// application's cultures and theme.
        /// </summary>
        public static void DisposeConfig()
        {
            Config.DisposeIfValid();
            Config = null;
        } // DisposeConfig

        /// <summary>
        /// Per-thread reentrancy guard. Assigning AppCore.Culture or ThemeManager.Theme raises the
        /// events hooked in the static constructor, which call back into UpdateSession; the flag
        /// makes those nested calls return at once.
        /// </summary>
        [ThreadStatic]
        static Boolean s_updating;

        /// <summary>
        /// Copies values one way or the other, depending on the argument. With null and a stored
        /// config, the application values are copied into the config. With the stored config
        /// itself, its values are copied onto the application. A different non-null config is
        /// ignored.
        /// </summary>
        internal static void UpdateSession(EDMConfig config, EDMUpdateItems items = EDMUpdateItems.All)
        {
            EDMConfig curConfig = Config;
            Boolean curExist = curConfig != null;
            Boolean newExist = config != null;
            Boolean same = config == curConfig;
            // When no config is stored and UpdateConfig passes null, both are null, so the "same"
            // branch below runs and resets the flagged items to null cultures and the default
            // theme.
            if ((newExist && !same) || s_updating)
                return;
            s_updating = true;
            if (curExist && !newExist)
            {
                if (items.HasFlag(EDMUpdateItems.Culture))
                    curConfig.Culture = AppCore.Culture;
                if (items.HasFlag(EDMUpdateItems.UICulture))
                    curConfig.UICulture = AppCore.UICulture;
                if (items.HasFlag(EDMUpdateItems.Theme))
                    curConfig.Theme = ThemeManager.Theme;
            }
            else if (same)
            {
                Boolean upCulture = items.HasFlag(EDMUpdateItems.Culture);
                if (upCulture)
                    AppCore.Culture = curExist ? curConfig.Culture : null;
                Boolean upUICulture = items.HasFlag(EDMUpdateItems.UICulture);
                if (upUICulture)
                    AppCore.UICulture = curExist ? curConfig.UICulture : null;
                if (items.HasFlag(EDMUpdateItems.Theme))
                    ThemeManager.Theme = curExist ? curConfig.Theme : Theme.Default;
                // Thread cultures are refreshed only once, after both culture assignments, so one
                // call covers both.
                if (upCulture || upUICulture)
                    AppCore.UpdateThreadCultures();
            }
            s_updating = false;
            return;
        } // UpdateSession

        /// <summary>
        /// Pulls the current application culture, UI culture and theme into the stored config.
        /// </summary>
        internal static void UpdateConfig(EDMUpdateItems items = EDMUpdateItems.All)
        {
            UpdateSession(null, items);
        } // UpdateConfig
        #endregion

        #region IEDMCore

        /// <summary>
        /// Builds a client with a default Passcode and disposes the previous default client before
        /// installing the new one. On any exception, the new client is disposed and set to null,
        /// the fault is reported, and null is returned.
        /// </summary>
        _IEDMRemoteClient _IEDMCore.InitRemoteClient(String url, String publicKey)
        {
            EDMRemoteClient remote = null;
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    remote = new EDMRemoteClient(url, publicKey, default(Passcode));
                    ValroVex.Remote.RemoteClient.DefaultClient.DisposeIfValid();
                    ValroVex.Remote.RemoteClient.DefaultClient = remote;
                }
            }
            catch (Exception ex)
            {
                Any.DisposeAndNull(ref remote);
                Fault.Catch(ex);
            }
            return remote;
        } // _IEDMCore.InitRemoteClient

        _IEDMRemoteClient _IEDMCore.CurrentClient
        {
            // Yields null when the default client is not an _IEDMRemoteClient.
            get { return ValroVex.Remote.RemoteClient.DefaultClient as _IEDMRemoteClient; }
        } // _IEDMCore.CurrentClient
        #endregion

        /// <summary>
        /// Returns the first recent entry whose database serial equals the trimmed argument,
        /// ignoring case. A blank serial, an unknown base application or any settings error is
        /// reported and yields null.
        /// </summary>
        public static EDMRecent FindRecent(String dbSeriale)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    UnknownBaseAppException();
                    // Verifica gli argomenti
                    dbSeriale = dbSeriale.ValidTrimmedString();
                    if (dbSeriale == null)
                        throw new ArgumentNullException("dbSeriale", "Seriale del database non specificato");
                    // Cerca la voce nel file dei database recenti
                    using (EDMCoreSettings settings = Settings)
                    {
                        EDMRecent[] recents = settings.General.GetRecents(false);
                        foreach (EDMRecent recent in recents)
                        {
                            if (recent.DbSeriale.EqualsNoCase(dbSeriale))
                                return recent;
                        }
                    }
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Failures and "not found" both come back as null, so callers cannot tell them
                // apart.
                Fault.Catch(ex, dbSeriale);
                return null;
            }
        } // FindRecent

        /// <summary>
        /// Opens a throwaway config on the recent database's shared path and disposes it once the
        /// login check returns. An unknown serial, a failed Init or any exception all yield false.
        /// </summary>
        public static Boolean VerifyLogin(String dbSeriale, String nome, String password = null, Boolean web = false)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    EDMRecent recent = FindRecent(dbSeriale);
                    if (recent == null)
                        throw new InvalidOperationException("Database non trovato");
                    using (EDMConfig config = new EDMConfig())
                    {
                        if (!config.Init(recent.SharedPath))
                            return false;
                        return config.Login(nome, password, web);
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex, dbSeriale);
                return false;
            }
        } // VerifyLogin

        /// <summary>
        /// Same lookup as VerifyLogin, but reads the record with the temporary config, which is
        /// disposed after the record is returned; any failure yields null and is reported with the
        /// serial, archive serial and record number.
        /// </summary>
        public static ArchivioRecord FindArchivioRecord(String dbSeriale, String seriale, Int32 record)
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    EDMRecent recent = FindRecent(dbSeriale);
                    if (recent == null)
                        throw new InvalidOperationException("Database non trovato");
                    using (EDMConfig config = new EDMConfig())
                    {
                        if (!config.Init(recent.SharedPath))
                            return null;
                        return Archivio.GetArchivioRecord(seriale, record, config);
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex, dbSeriale, seriale, record);
                return null;
            }
        } // FindArchivioRecord

    } // EDMCore
}
