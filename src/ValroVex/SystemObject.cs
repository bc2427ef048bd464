/*
 * Maps WMI classes of the Win32 family to members of an internal enum, tagging each member with an
 * EnumString attribute that holds the exact class name. The member gives callers a compile-checked
 * key, and the attribute holds the text a WMI query needs. Getting the class name means reading
 * the attribute, because ToString on a member yields only the member name. That name lacks the
 * Win32_ prefix and, for some entries, differs in digit order or casing. No member has an explicit
 * value, so each member's number is its position in the list.
 */
using System;
using System.Diagnostics;
using System.Management;

namespace ValroVex
{
    #region System objects enumeration
    /// <summary>
    /// The enum is internal, so only this assembly can name it. With no explicit underlying type it
    /// is int-backed, and with no explicit values the compiler numbers members from 0 in
    /// declaration order; the 342 members run from 0 to 341. Inserting or removing a member
    /// renumbers every member after it. Anything that stores or compares the numeric value rather
    /// than the member or its attribute string would then silently refer to a different class.
    /// </summary>
    internal enum SystemObject
    {
        /// <summary>
        /// This is the first member, so its value is 0. The identifier puts the digits at the end
        /// because a C# identifier cannot start with a digit, while the attribute keeps the real
        /// class name with the digits first. Building a class name from this member's name would
        /// give the wrong text; only the attribute gives the name WMI recognizes.
        /// </summary>
        [EnumString("Win32_1394Controller")]
        Controller1394,

        /// <summary>
        /// Value 1. This is a WMI association class: its instances link two other objects, here a
        /// 1394 controller and a device on it. They hold references to both ends rather than the
        /// hardware properties that Controller1394 instances carry.
        /// </summary>
        [EnumString("Win32_1394ControllerDevice")]
        ControllerDevice1394,

        /// <summary>
        /// Value 2, traced by position: Controller1394 is 0, ControllerDevice1394 is 1, Account is
        /// 2. Every later value follows the same count, so a stored number can be checked by
        /// counting members from the top.
        /// </summary>
        [EnumString("Win32_Account")]
        Account,

        /// <summary>
        /// This is an association between an account and its SID object. It is a separate class
        /// from both Account and SID, and each has its own member and value.
        /// </summary>
        [EnumString("Win32_AccountSID")]
        AccountSID,

        [EnumString("Win32_ACE")]
        ACE,

        /// <summary>
        /// This is one of many Windows Installer provider classes in this list, along with the
        /// *Action, *Check, *Specification and Patch entries. Their instances describe installed
        /// MSI packages. The provider behind them is an optional component on some Windows
        /// editions, so a query can fail or return nothing where it is absent.
        /// </summary>
        [EnumString("Win32_ActionCheck")]
        ActionCheck,

        [EnumString("Win32_AllocatedResource")]
        AllocatedResource,

        [EnumString("Win32_ApplicationCommandLine")]
        ApplicationCommandLine,

        [EnumString("Win32_ApplicationService")]
        ApplicationService,

        [EnumString("Win32_AssociatedBattery")]
        AssociatedBattery,

        [EnumString("Win32_AssociatedProcessorMemory")]
        AssociatedProcessorMemory,

        [EnumString("Win32_BaseBoard")]
        BaseBoard,

        [EnumString("Win32_BaseService")]
        BaseService,

        [EnumString("Win32_Battery")]
        Battery,

        [EnumString("Win32_Binary")]
        Binary,

        [EnumString("Win32_BindImageAction")]
        BindImageAction,

        /// <summary>
        /// The identifier keeps the class name's all-capitals spelling. Here the member name and
        /// the attribute text differ only by the Win32_ prefix.
        /// </summary>
        [EnumString("Win32_BIOS")]
        BIOS,

        [EnumString("Win32_BootConfiguration")]
        BootConfiguration,

        [EnumString("Win32_Bus")]
        Bus,

        [EnumString("Win32_CacheMemory")]
        CacheMemory,

        [EnumString("Win32_CDROMDrive")]
        CDROMDrive,

        [EnumString("Win32_CheckCheck")]
        CheckCheck,

        [EnumString("Win32_CIMLogicalDeviceCIMDataFile")]
        CIMLogicalDeviceCIMDataFile,

        [EnumString("Win32_ClassicCOMApplicationClasses")]
        ClassicCOMApplicationClasses,

        [EnumString("Win32_ClassicCOMClass")]
        ClassicCOMClass,

        [EnumString("Win32_ClassicCOMClassSetting")]
        ClassicCOMClassSetting,

        /// <summary>
        /// This differs from ClassicCOMClassSetting, the member just above, only by the trailing s.
        /// The two are separate WMI classes with adjacent values, so choosing the wrong one still
        /// compiles but queries a different class.
        /// </summary>
        [EnumString("Win32_ClassicCOMClassSettings")]
        ClassicCOMClassSettings,

        [EnumString("Win32_ClassInfoAction")]
        ClassInfoAction,

        [EnumString("Win32_ClientApplicationSetting")]
        ClientApplicationSetting,

        [EnumString("Win32_CodecFile")]
        CodecFile,

        [EnumString("Win32_COMApplication")]
        COMApplication,

        [EnumString("Win32_COMApplicationClasses")]
        COMApplicationClasses,

        [EnumString("Win32_COMApplicationSettings")]
        COMApplicationSettings,

        [EnumString("Win32_COMClass")]
        COMClass,

        /// <summary>
        /// The attribute spells Com in mixed case, while COMClass and COMSetting nearby use
        /// capitals. The identifiers follow each attribute's casing, so both spellings live in this
        /// enum, and each member must keep the string that matches its own class.
        /// </summary>
        [EnumString("Win32_ComClassAutoEmulator")]
        ComClassAutoEmulator,

        [EnumString("Win32_ComClassEmulator")]
        ComClassEmulator,

        [EnumString("Win32_CommandLineAccess")]
        CommandLineAccess,

        [EnumString("Win32_ComponentCategory")]
        ComponentCategory,

        /// <summary>
        /// On a given machine this class normally yields a single instance describing that machine.
        /// Device classes such as DiskDrive yield one instance per device.
        /// </summary>
        [EnumString("Win32_ComputerSystem")]
        ComputerSystem,

        [EnumString("Win32_ComputerSystemProcessor")]
        ComputerSystemProcessor,

        [EnumString("Win32_ComputerSystemProduct")]
        ComputerSystemProduct,

        [EnumString("Win32_COMSetting")]
        COMSetting,

        [EnumString("Win32_Condition")]
        Condition,

        [EnumString("Win32_CreateFolderAction")]
        CreateFolderAction,

        [EnumString("Win32_CurrentProbe")]
        CurrentProbe,

        [EnumString("Win32_DCOMApplication")]
        DCOMApplication,

        [EnumString("Win32_DCOMApplicationAccessAllowedSetting")]
        DCOMApplicationAccessAllowedSetting,

        [EnumString("Win32_DCOMApplicationLaunchAllowedSetting")]
        DCOMApplicationLaunchAllowedSetting,

        [EnumString("Win32_DCOMApplicationSetting")]
        DCOMApplicationSetting,

        [EnumString("Win32_DependentService")]
        DependentService,

        [EnumString("Win32_Desktop")]
        Desktop,

        [EnumString("Win32_DesktopMonitor")]
        DesktopMonitor,

        [EnumString("Win32_DeviceBus")]
        DeviceBus,

        [EnumString("Win32_DeviceMemoryAddress")]
        DeviceMemoryAddress,

        [EnumString("Win32_DeviceSettings")]
        DeviceSettings,

        /// <summary>
        /// The name matches System.IO.Directory. Enum members can only be reached through the enum
        /// type, as SystemObject.Directory, so there is no clash in files that also import
        /// System.IO.
        /// </summary>
        [EnumString("Win32_Directory")]
        Directory,

        [EnumString("Win32_DirectorySpecification")]
        DirectorySpecification,

        [EnumString("Win32_DiskDrive")]
        DiskDrive,

        /// <summary>
        /// This association links a physical drive to each partition on it. LogicalDiskToPartition,
        /// further down, links those partitions to logical disks. Getting from drive to drive
        /// letter therefore goes through two separate association classes, each its own member
        /// here.
        /// </summary>
        [EnumString("Win32_DiskDriveToDiskPartition")]
        DiskDriveToDiskPartition,

        [EnumString("Win32_DiskPartition")]
        DiskPartition,

        [EnumString("Win32_DisplayConfiguration")]
        DisplayConfiguration,

        [EnumString("Win32_DisplayControllerConfiguration")]
        DisplayControllerConfiguration,

        [EnumString("Win32_DMAChannel")]
        DMAChannel,

        [EnumString("Win32_DriverVXD")]
        DriverVXD,

        [EnumString("Win32_DuplicateFileAction")]
        DuplicateFileAction,

        /// <summary>
        /// System is imported above and also defines Environment. An unqualified Environment in
        /// this namespace still means System.Environment, because this member is only reachable as
        /// SystemObject.Environment.
        /// </summary>
        [EnumString("Win32_Environment")]
        Environment,

        [EnumString("Win32_EnvironmentSpecification")]
        EnvironmentSpecification,

        [EnumString("Win32_ExtensionInfoAction")]
        ExtensionInfoAction,

        [EnumString("Win32_Fan")]
        Fan,

        [EnumString("Win32_FileSpecification")]
        FileSpecification,

        [EnumString("Win32_FloppyController")]
        FloppyController,

        [EnumString("Win32_FloppyDrive")]
        FloppyDrive,

        [EnumString("Win32_FontInfoAction")]
        FontInfoAction,

        /// <summary>
        /// Group and GroupUser sit next to each other. GroupUser is the association between a group
        /// and its member accounts, and it holds references to both rather than group properties.
        /// </summary>
        [EnumString("Win32_Group")]
        Group,

        [EnumString("Win32_GroupUser")]
        GroupUser,

        [EnumString("Win32_HeatPipe")]
        HeatPipe,

        [EnumString("Win32_IDEController")]
        IDEController,

        [EnumString("Win32_IDEControllerDevice")]
        IDEControllerDevice,

        [EnumString("Win32_ImplementedCategory")]
        ImplementedCategory,

        [EnumString("Win32_InfraredDevice")]
        InfraredDevice,

        [EnumString("Win32_IniFileSpecification")]
        IniFileSpecification,

        [EnumString("Win32_InstalledSoftwareElement")]
        InstalledSoftwareElement,

        [EnumString("Win32_IRQResource")]
        IRQResource,

        [EnumString("Win32_Keyboard")]
        Keyboard,

        [EnumString("Win32_LaunchCondition")]
        LaunchCondition,

        [EnumString("Win32_LoadOrderGroup")]
        LoadOrderGroup,

        [EnumString("Win32_LoadOrderGroupServiceDependencies")]
        LoadOrderGroupServiceDependencies,

        [EnumString("Win32_LoadOrderGroupServiceMembers")]
        LoadOrderGroupServiceMembers,

        [EnumString("Win32_LogicalDisk")]
        LogicalDisk,

        [EnumString("Win32_LogicalDiskRootDirectory")]
        LogicalDiskRootDirectory,

        /// <summary>
        /// This association links a partition to the logical disk built on it. Together with
        /// DiskDriveToDiskPartition it completes the drive to partition to logical disk chain.
        /// </summary>
        [EnumString("Win32_LogicalDiskToPartition")]
        LogicalDiskToPartition,

        [EnumString("Win32_LogicalFileAccess")]
        LogicalFileAccess,

        [EnumString("Win32_LogicalFileAuditing")]
        LogicalFileAuditing,

        [EnumString("Win32_LogicalFileGroup")]
        LogicalFileGroup,

        [EnumString("Win32_LogicalFileOwner")]
        LogicalFileOwner,

        [EnumString("Win32_LogicalFileSecuritySetting")]
        LogicalFileSecuritySetting,

        [EnumString("Win32_LogicalMemoryConfiguration")]
        LogicalMemoryConfiguration,

        [EnumString("Win32_LogicalProgramGroup")]
        LogicalProgramGroup,

        [EnumString("Win32_LogicalProgramGroupDirectory")]
        LogicalProgramGroupDirectory,

        [EnumString("Win32_LogicalProgramGroupItem")]
        LogicalProgramGroupItem,

        [EnumString("Win32_LogicalProgramGroupItemDataFile")]
        LogicalProgramGroupItemDataFile,

        [EnumString("Win32_LogicalShareAccess")]
        LogicalShareAccess,

        [EnumString("Win32_LogicalShareAuditing")]
        LogicalShareAuditing,

        [EnumString("Win32_LogicalShareSecuritySetting")]
        LogicalShareSecuritySetting,

        [EnumString("Win32_ManagedSystemElementResource")]
        ManagedSystemElementResource,

        [EnumString("Win32_MemoryArray")]
        MemoryArray,

        [EnumString("Win32_MemoryArrayLocation")]
        MemoryArrayLocation,

        [EnumString("Win32_MemoryDevice")]
        MemoryDevice,

        [EnumString("Win32_MemoryDeviceArray")]
        MemoryDeviceArray,

        [EnumString("Win32_MemoryDeviceLocation")]
        MemoryDeviceLocation,

        [EnumString("Win32_MethodParameterClass")]
        MethodParameterClass,

        [EnumString("Win32_MIMEInfoAction")]
        MIMEInfoAction,

        [EnumString("Win32_MotherboardDevice")]
        MotherboardDevice,

        [EnumString("Win32_MoveFileAction")]
        MoveFileAction,

        [EnumString("Win32_MSIResource")]
        MSIResource,

        [EnumString("Win32_NetworkAdapter")]
        NetworkAdapter,

        [EnumString("Win32_NetworkAdapterConfiguration")]
        NetworkAdapterConfiguration,

        [EnumString("Win32_NetworkAdapterSetting")]
        NetworkAdapterSetting,

        [EnumString("Win32_NetworkClient")]
        NetworkClient,

        [EnumString("Win32_NetworkConnection")]
        NetworkConnection,

        [EnumString("Win32_NetworkLoginProfile")]
        NetworkLoginProfile,

        [EnumString("Win32_NetworkProtocol")]
        NetworkProtocol,

        [EnumString("Win32_NTEventlogFile")]
        NTEventlogFile,

        /// <summary>
        /// Each instance is a single event-log record, so an unfiltered listing can return a very
        /// large number of objects. NTEventlogFile, the member above, describes the log files
        /// themselves, and the three following members are associations from a record to its
        /// computer, log and user.
        /// </summary>
        [EnumString("Win32_NTLogEvent")]
        NTLogEvent,

        [EnumString("Win32_NTLogEventComputer")]
        NTLogEventComputer,

        [EnumString("Win32_NTLogEventLog")]
        NTLogEventLog,

        [EnumString("Win32_NTLogEventUser")]
        NTLogEventUser,

        [EnumString("Win32_ODBCAttribute")]
        ODBCAttribute,

        [EnumString("Win32_ODBCDataSourceAttribute")]
        ODBCDataSourceAttribute,

        [EnumString("Win32_ODBCDataSourceSpecification")]
        ODBCDataSourceSpecification,

        [EnumString("Win32_ODBCDriverAttribute")]
        ODBCDriverAttribute,

        [EnumString("Win32_ODBCDriverSoftwareElement")]
        ODBCDriverSoftwareElement,

        [EnumString("Win32_ODBCDriverSpecification")]
        ODBCDriverSpecification,

        [EnumString("Win32_ODBCSourceAttribute")]
        ODBCSourceAttribute,

        [EnumString("Win32_ODBCTranslatorSpecification")]
        ODBCTranslatorSpecification,

        [EnumString("Win32_OnBoardDevice")]
        OnBoardDevice,

        /// <summary>
        /// The name matches System.OperatingSystem from the imported System namespace. It stays
        /// distinct because it is always written as SystemObject.OperatingSystem. The class
        /// normally has one instance for the running system.
        /// </summary>
        [EnumString("Win32_OperatingSystem")]
        OperatingSystem,

        /// <summary>
        /// This is an association from the operating system to its installed updates.
        /// QuickFixEngineering, further down, holds the update records themselves.
        /// </summary>
        [EnumString("Win32_OperatingSystemQFE")]
        OperatingSystemQFE,

        [EnumString("Win32_OSRecoveryConfiguration")]
        OSRecoveryConfiguration,

        [EnumString("Win32_PageFile")]
        PageFile,

        [EnumString("Win32_PageFileElementSetting")]
        PageFileElementSetting,

        [EnumString("Win32_PageFileSetting")]
        PageFileSetting,

        [EnumString("Win32_PageFileUsage")]
        PageFileUsage,

        [EnumString("Win32_ParallelPort")]
        ParallelPort,

        [EnumString("Win32_Patch")]
        Patch,

        [EnumString("Win32_PatchFile")]
        PatchFile,

        [EnumString("Win32_PatchPackage")]
        PatchPackage,

        [EnumString("Win32_PCMCIAController")]
        PCMCIAController,

        /// <summary>
        /// Win32_Perf and Win32_PerfRawData, the member below, are base classes of WMI's
        /// performance-counter hierarchy. The PerfRawData_* members that follow are concrete
        /// classes beneath them.
        /// </summary>
        [EnumString("Win32_Perf")]
        Perf,

        /// <summary>
        /// PerfRawData classes return raw counter values. Rates and percentages must be computed
        /// from two samples using each counter's type, not read directly from a single instance.
        /// </summary>
        [EnumString("Win32_PerfRawData")]
        PerfRawData,

        [EnumString("Win32_PerfRawData_ASP_ActiveServerPages")]
        PerfRawData_ASP_ActiveServerPages,

        /// <summary>
        /// The attribute text is kept verbatim, including its numeric segment. Performance classes
        /// are generated on each machine from the counters installed there, so a name like this
        /// resolves only where that exact counter set is registered.
        /// </summary>
        [EnumString("Win32_PerfRawData_ASPNET_114322_ASPNETAppsv114322")]
        PerfRawData_ASPNET_114322_ASPNETAppsv114322,

        [EnumString("Win32_PerfRawData_ASPNET_114322_ASPNETv114322")]
        PerfRawData_ASPNET_114322_ASPNETv114322,

        [EnumString("Win32_PerfRawData_ASPNET_ASPNET")]
        PerfRawData_ASPNET_ASPNET,

        [EnumString("Win32_PerfRawData_ASPNET_ASPNETApplications")]
        PerfRawData_ASPNET_ASPNETApplications,

        [EnumString("Win32_PerfRawData_IAS_IASAccountingClients")]
        PerfRawData_IAS_IASAccountingClients,

        [EnumString("Win32_PerfRawData_IAS_IASAccountingServer")]
        PerfRawData_IAS_IASAccountingServer,

        [EnumString("Win32_PerfRawData_IAS_IASAuthenticationClients")]
        PerfRawData_IAS_IASAuthenticationClients,

        [EnumString("Win32_PerfRawData_IAS_IASAuthenticationServer")]
        PerfRawData_IAS_IASAuthenticationServer,

        [EnumString("Win32_PerfRawData_InetInfo_InternetInformationServicesGlobal")]
        PerfRawData_InetInfo_InternetInformationServicesGlobal,

        [EnumString("Win32_PerfRawData_MSDTC_DistributedTransactionCoordinator")]
        PerfRawData_MSDTC_DistributedTransactionCoordinator,

        [EnumString("Win32_PerfRawData_MSFTPSVC_FTPService")]
        PerfRawData_MSFTPSVC_FTPService,

        /// <summary>
        /// SQL Server counter classes, like the other service-specific PerfRawData entries, exist
        /// only on machines where the matching counters are registered. Elsewhere a query names a
        /// class WMI does not know.
        /// </summary>
        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerAccessMethods")]
        PerfRawData_MSSQLSERVER_SQLServerAccessMethods,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerBackupDevice")]
        PerfRawData_MSSQLSERVER_SQLServerBackupDevice,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerBufferManager")]
        PerfRawData_MSSQLSERVER_SQLServerBufferManager,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerBufferPartition")]
        PerfRawData_MSSQLSERVER_SQLServerBufferPartition,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerCacheManager")]
        PerfRawData_MSSQLSERVER_SQLServerCacheManager,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerDatabases")]
        PerfRawData_MSSQLSERVER_SQLServerDatabases,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerGeneralStatistics")]
        PerfRawData_MSSQLSERVER_SQLServerGeneralStatistics,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerLatches")]
        PerfRawData_MSSQLSERVER_SQLServerLatches,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerLocks")]
        PerfRawData_MSSQLSERVER_SQLServerLocks,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerMemoryManager")]
        PerfRawData_MSSQLSERVER_SQLServerMemoryManager,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerReplicationAgents")]
        PerfRawData_MSSQLSERVER_SQLServerReplicationAgents,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerReplicationDist")]
        PerfRawData_MSSQLSERVER_SQLServerReplicationDist,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerReplicationLogreader")]
        PerfRawData_MSSQLSERVER_SQLServerReplicationLogreader,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerReplicationMerge")]
        PerfRawData_MSSQLSERVER_SQLServerReplicationMerge,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerReplicationSnapshot")]
        PerfRawData_MSSQLSERVER_SQLServerReplicationSnapshot,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerSQLStatistics")]
        PerfRawData_MSSQLSERVER_SQLServerSQLStatistics,

        [EnumString("Win32_PerfRawData_MSSQLSERVER_SQLServerUserSettable")]
        PerfRawData_MSSQLSERVER_SQLServerUserSettable,

        /// <summary>
        /// These .NET CLR counter classes report per-process counters. Each runs to the next member
        /// in alphabetical order, and all keep the NETFramework segment exactly as the class name
        /// spells it.
        /// </summary>
        [EnumString("Win32_PerfRawData_NETFramework_NETCLRExceptions")]
        PerfRawData_NETFramework_NETCLRExceptions,

        [EnumString("Win32_PerfRawData_NETFramework_NETCLRInterop")]
        PerfRawData_NETFramework_NETCLRInterop,

        [EnumString("Win32_PerfRawData_NETFramework_NETCLRJit")]
        PerfRawData_NETFramework_NETCLRJit,

        [EnumString("Win32_PerfRawData_NETFramework_NETCLRLoading")]
        PerfRawData_NETFramework_NETCLRLoading,

        [EnumString("Win32_PerfRawData_NETFramework_NETCLRLocksAndThreads")]
        PerfRawData_NETFramework_NETCLRLocksAndThreads,

        [EnumString("Win32_PerfRawData_NETFramework_NETCLRMemory")]
        PerfRawData_NETFramework_NETCLRMemory,

        [EnumString("Win32_PerfRawData_NETFramework_NETCLRRemoting")]
        PerfRawData_NETFramework_NETCLRRemoting,

        [EnumString("Win32_PerfRawData_NETFramework_NETCLRSecurity")]
        PerfRawData_NETFramework_NETCLRSecurity,

        [EnumString("Win32_PerfRawData_Outlook_Outlook")]
        PerfRawData_Outlook_Outlook,

        /// <summary>
        /// This is the first of several operating-system counter groups (disk, network, memory,
        /// processor, process, TCP/IP). They are registered with Windows itself rather than by
        /// optional services.
        /// </summary>
        [EnumString("Win32_PerfRawData_PerfDisk_PhysicalDisk")]
        PerfRawData_PerfDisk_PhysicalDisk,

        [EnumString("Win32_PerfRawData_PerfNet_Browser")]
        PerfRawData_PerfNet_Browser,

        [EnumString("Win32_PerfRawData_PerfNet_Redirector")]
        PerfRawData_PerfNet_Redirector,

        [EnumString("Win32_PerfRawData_PerfNet_Server")]
        PerfRawData_PerfNet_Server,

        [EnumString("Win32_PerfRawData_PerfNet_ServerWorkQueues")]
        PerfRawData_PerfNet_ServerWorkQueues,

        [EnumString("Win32_PerfRawData_PerfOS_Cache")]
        PerfRawData_PerfOS_Cache,

        [EnumString("Win32_PerfRawData_PerfOS_Memory")]
        PerfRawData_PerfOS_Memory,

        [EnumString("Win32_PerfRawData_PerfOS_Objects")]
        PerfRawData_PerfOS_Objects,

        [EnumString("Win32_PerfRawData_PerfOS_PagingFile")]
        PerfRawData_PerfOS_PagingFile,

        [EnumString("Win32_PerfRawData_PerfOS_Processor")]
        PerfRawData_PerfOS_Processor,

        [EnumString("Win32_PerfRawData_PerfOS_System")]
        PerfRawData_PerfOS_System,

        /// <summary>
        /// The _Costly suffix is part of the class name. WMI lists these counter classes separately
        /// because collecting them is expensive, so the attribute and the identifier both keep the
        /// suffix.
        /// </summary>
        [EnumString("Win32_PerfRawData_PerfProc_FullImage_Costly")]
        PerfRawData_PerfProc_FullImage_Costly,

        [EnumString("Win32_PerfRawData_PerfProc_Image_Costly")]
        PerfRawData_PerfProc_Image_Costly,

        [EnumString("Win32_PerfRawData_PerfProc_JobObject")]
        PerfRawData_PerfProc_JobObject,

        [EnumString("Win32_PerfRawData_PerfProc_JobObjectDetails")]
        PerfRawData_PerfProc_JobObjectDetails,

        /// <summary>
        /// This counter class has one instance per process. It is distinct from Process further
        /// down, which is the Win32_Process class of process objects.
        /// </summary>
        [EnumString("Win32_PerfRawData_PerfProc_Process")]
        PerfRawData_PerfProc_Process,

        [EnumString("Win32_PerfRawData_PerfProc_ProcessAddressSpace_Costly")]
        PerfRawData_PerfProc_ProcessAddressSpace_Costly,

        [EnumString("Win32_PerfRawData_PerfProc_Thread")]
        PerfRawData_PerfProc_Thread,

        [EnumString("Win32_PerfRawData_PerfProc_ThreadDetails_Costly")]
        PerfRawData_PerfProc_ThreadDetails_Costly,

        [EnumString("Win32_PerfRawData_RemoteAccess_RASPort")]
        PerfRawData_RemoteAccess_RASPort,

        [EnumString("Win32_PerfRawData_RemoteAccess_RASTotal")]
        PerfRawData_RemoteAccess_RASTotal,

        [EnumString("Win32_PerfRawData_RSVP_ACSPerRSVPService")]
        PerfRawData_RSVP_ACSPerRSVPService,

        [EnumString("Win32_PerfRawData_Spooler_PrintQueue")]
        PerfRawData_Spooler_PrintQueue,

        [EnumString("Win32_PerfRawData_TapiSrv_Telephony")]
        PerfRawData_TapiSrv_Telephony,

        [EnumString("Win32_PerfRawData_Tcpip_ICMP")]
        PerfRawData_Tcpip_ICMP,

        [EnumString("Win32_PerfRawData_Tcpip_IP")]
        PerfRawData_Tcpip_IP,

        [EnumString("Win32_PerfRawData_Tcpip_NBTConnection")]
        PerfRawData_Tcpip_NBTConnection,

        [EnumString("Win32_PerfRawData_Tcpip_NetworkInterface")]
        PerfRawData_Tcpip_NetworkInterface,

        [EnumString("Win32_PerfRawData_Tcpip_TCP")]
        PerfRawData_Tcpip_TCP,

        [EnumString("Win32_PerfRawData_Tcpip_UDP")]
        PerfRawData_Tcpip_UDP,

        [EnumString("Win32_PerfRawData_W3SVC_WebService")]
        PerfRawData_W3SVC_WebService,

        [EnumString("Win32_PhysicalMemory")]
        PhysicalMemory,

        [EnumString("Win32_PhysicalMemoryArray")]
        PhysicalMemoryArray,

        [EnumString("Win32_PhysicalMemoryLocation")]
        PhysicalMemoryLocation,

        [EnumString("Win32_PNPAllocatedResource")]
        PNPAllocatedResource,

        /// <summary>
        /// This identifier and string use mixed-case PnP, while PNPAllocatedResource above and
        /// SystemDriverPNPEntity below use capitals. Each attribute keeps its own class's spelling,
        /// so none of these names should be normalized.
        /// </summary>
        [EnumString("Win32_PnPDevice")]
        PnPDevice,

        [EnumString("Win32_PnPEntity")]
        PnPEntity,

        [EnumString("Win32_PointingDevice")]
        PointingDevice,

        [EnumString("Win32_PortableBattery")]
        PortableBattery,

        [EnumString("Win32_PortConnector")]
        PortConnector,

        [EnumString("Win32_PortResource")]
        PortResource,

        [EnumString("Win32_POTSModem")]
        POTSModem,

        [EnumString("Win32_POTSModemToSerialPort")]
        POTSModemToSerialPort,

        /// <summary>
        /// This is an extrinsic event class: it delivers notifications through an event
        /// subscription and has no instances to list. It fits event-query code, not instance
        /// enumeration.
        /// </summary>
        [EnumString("Win32_PowerManagementEvent")]
        PowerManagementEvent,

        [EnumString("Win32_Printer")]
        Printer,

        [EnumString("Win32_PrinterConfiguration")]
        PrinterConfiguration,

        [EnumString("Win32_PrinterController")]
        PrinterController,

        [EnumString("Win32_PrinterDriverDll")]
        PrinterDriverDll,

        [EnumString("Win32_PrinterSetting")]
        PrinterSetting,

        [EnumString("Win32_PrinterShare")]
        PrinterShare,

        [EnumString("Win32_PrintJob")]
        PrintJob,

        [EnumString("Win32_PrivilegesStatus")]
        PrivilegesStatus,

        /// <summary>
        /// SystemObject.Process and the System.Diagnostics.Process type imported above stay
        /// distinct because this member is always written through the enum type name.
        /// </summary>
        [EnumString("Win32_Process")]
        Process,

        [EnumString("Win32_Processor")]
        Processor,

        /// <summary>
        /// This class serves as the startup-settings object passed when creating a process through
        /// Win32_Process. It is not a set of live instances to enumerate.
        /// </summary>
        [EnumString("Win32_ProcessStartup")]
        ProcessStartup,

        /// <summary>
        /// This class lists software installed through Windows Installer. ProductCheck,
        /// ProductResource and ProductSoftwareFeatures, which follow, are associations from those
        /// products to related installer objects.
        /// </summary>
        [EnumString("Win32_Product")]
        Product,

        [EnumString("Win32_ProductCheck")]
        ProductCheck,

        [EnumString("Win32_ProductResource")]
        ProductResource,

        [EnumString("Win32_ProductSoftwareFeatures")]
        ProductSoftwareFeatures,

        [EnumString("Win32_ProgIDSpecification")]
        ProgIDSpecification,

        [EnumString("Win32_ProgramGroup")]
        ProgramGroup,

        [EnumString("Win32_ProgramGroupContents")]
        ProgramGroupContents,

        [EnumString("Win32_ProgramGroupOrItem")]
        ProgramGroupOrItem,

        [EnumString("Win32_Property")]
        Property,

        [EnumString("Win32_ProtocolBinding")]
        ProtocolBinding,

        [EnumString("Win32_PublishComponentAction")]
        PublishComponentAction,

        /// <summary>
        /// This holds the update records that OperatingSystemQFE links to the operating system. The
        /// two are separate classes with separate values.
        /// </summary>
        [EnumString("Win32_QuickFixEngineering")]
        QuickFixEngineering,

        [EnumString("Win32_Refrigeration")]
        Refrigeration,

        [EnumString("Win32_Registry")]
        Registry,

        [EnumString("Win32_RegistryAction")]
        RegistryAction,

        [EnumString("Win32_RemoveFileAction")]
        RemoveFileAction,

        [EnumString("Win32_RemoveIniAction")]
        RemoveIniAction,

        [EnumString("Win32_ReserveCost")]
        ReserveCost,

        [EnumString("Win32_ScheduledJob")]
        ScheduledJob,

        [EnumString("Win32_SCSIController")]
        SCSIController,

        [EnumString("Win32_SCSIControllerDevice")]
        SCSIControllerDevice,

        [EnumString("Win32_SecurityDescriptor")]
        SecurityDescriptor,

        [EnumString("Win32_SecuritySetting")]
        SecuritySetting,

        [EnumString("Win32_SecuritySettingAccess")]
        SecuritySettingAccess,

        [EnumString("Win32_SecuritySettingAuditing")]
        SecuritySettingAuditing,

        [EnumString("Win32_SecuritySettingGroup")]
        SecuritySettingGroup,

        [EnumString("Win32_SecuritySettingOfLogicalFile")]
        SecuritySettingOfLogicalFile,

        [EnumString("Win32_SecuritySettingOfLogicalShare")]
        SecuritySettingOfLogicalShare,

        [EnumString("Win32_SecuritySettingOfObject")]
        SecuritySettingOfObject,

        [EnumString("Win32_SecuritySettingOwner")]
        SecuritySettingOwner,

        [EnumString("Win32_SelfRegModuleAction")]
        SelfRegModuleAction,

        [EnumString("Win32_SerialPort")]
        SerialPort,

        [EnumString("Win32_SerialPortConfiguration")]
        SerialPortConfiguration,

        [EnumString("Win32_SerialPortSetting")]
        SerialPortSetting,

        [EnumString("Win32_Service")]
        Service,

        [EnumString("Win32_ServiceControl")]
        ServiceControl,

        [EnumString("Win32_ServiceSpecification")]
        ServiceSpecification,

        [EnumString("Win32_ServiceSpecificationService")]
        ServiceSpecificationService,

        [EnumString("Win32_SettingCheck")]
        SettingCheck,

        [EnumString("Win32_Share")]
        Share,

        [EnumString("Win32_ShareToDirectory")]
        ShareToDirectory,

        [EnumString("Win32_ShortcutAction")]
        ShortcutAction,

        [EnumString("Win32_ShortcutFile")]
        ShortcutFile,

        [EnumString("Win32_ShortcutSAP")]
        ShortcutSAP,

        /// <summary>
        /// Win32_SID is normally fetched for one specific SID string rather than enumerated, as
        /// AccountSID and Trustee reach it by reference.
        /// </summary>
        [EnumString("Win32_SID")]
        SID,

        [EnumString("Win32_SMBIOSMemory")]
        SMBIOSMemory,

        [EnumString("Win32_SoftwareElement")]
        SoftwareElement,

        [EnumString("Win32_SoftwareElementAction")]
        SoftwareElementAction,

        [EnumString("Win32_SoftwareElementCheck")]
        SoftwareElementCheck,

        [EnumString("Win32_SoftwareElementCondition")]
        SoftwareElementCondition,

        [EnumString("Win32_SoftwareElementResource")]
        SoftwareElementResource,

        [EnumString("Win32_SoftwareFeature")]
        SoftwareFeature,

        [EnumString("Win32_SoftwareFeatureAction")]
        SoftwareFeatureAction,

        [EnumString("Win32_SoftwareFeatureCheck")]
        SoftwareFeatureCheck,

        [EnumString("Win32_SoftwareFeatureParent")]
        SoftwareFeatureParent,

        [EnumString("Win32_SoftwareFeatureSoftwareElements")]
        SoftwareFeatureSoftwareElements,

        [EnumString("Win32_SoundDevice")]
        SoundDevice,

        [EnumString("Win32_StartupCommand")]
        StartupCommand,

        [EnumString("Win32_SubDirectory")]
        SubDirectory,

        /// <summary>
        /// The System* members from here to SystemUsers are associations from the computer system
        /// to one kind of component each, such as BIOS, devices, processes or users. Each holds
        /// references, not the component's own properties.
        /// </summary>
        [EnumString("Win32_SystemAccount")]
        SystemAccount,

        [EnumString("Win32_SystemBIOS")]
        SystemBIOS,

        [EnumString("Win32_SystemBootConfiguration")]
        SystemBootConfiguration,

        [EnumString("Win32_SystemDesktop")]
        SystemDesktop,

        [EnumString("Win32_SystemDevices")]
        SystemDevices,

        [EnumString("Win32_SystemDriver")]
        SystemDriver,

        [EnumString("Win32_SystemDriverPNPEntity")]
        SystemDriverPNPEntity,

        [EnumString("Win32_SystemEnclosure")]
        SystemEnclosure,

        [EnumString("Win32_SystemLoadOrderGroups")]
        SystemLoadOrderGroups,

        [EnumString("Win32_SystemLogicalMemoryConfiguration")]
        SystemLogicalMemoryConfiguration,

        [EnumString("Win32_SystemMemoryResource")]
        SystemMemoryResource,

        [EnumString("Win32_SystemNetworkConnections")]
        SystemNetworkConnections,

        [EnumString("Win32_SystemOperatingSystem")]
        SystemOperatingSystem,

        [EnumString("Win32_SystemPartitions")]
        SystemPartitions,

        [EnumString("Win32_SystemProcesses")]
        SystemProcesses,

        [EnumString("Win32_SystemProgramGroups")]
        SystemProgramGroups,

        [EnumString("Win32_SystemResources")]
        SystemResources,

        [EnumString("Win32_SystemServices")]
        SystemServices,

        [EnumString("Win32_SystemSetting")]
        SystemSetting,

        [EnumString("Win32_SystemSlot")]
        SystemSlot,

        [EnumString("Win32_SystemSystemDriver")]
        SystemSystemDriver,

        [EnumString("Win32_SystemTimeZone")]
        SystemTimeZone,

        [EnumString("Win32_SystemUsers")]
        SystemUsers,

        [EnumString("Win32_TapeDrive")]
        TapeDrive,

        [EnumString("Win32_TemperatureProbe")]
        TemperatureProbe,

        /// <summary>
        /// The name matches System.Threading.Thread. Qualification through the enum type keeps them
        /// apart wherever both are in scope.
        /// </summary>
        [EnumString("Win32_Thread")]
        Thread,

        /// <summary>
        /// System.TimeZone is in the System namespace imported above. This member does not conflict
        /// with it because it is reached only as SystemObject.TimeZone.
        /// </summary>
        [EnumString("Win32_TimeZone")]
        TimeZone,

        [EnumString("Win32_Trustee")]
        Trustee,

        [EnumString("Win32_TypeLibraryAction")]
        TypeLibraryAction,

        [EnumString("Win32_UninterruptiblePowerSupply")]
        UninterruptiblePowerSupply,

        [EnumString("Win32_USBController")]
        USBController,

        [EnumString("Win32_USBControllerDevice")]
        USBControllerDevice,

        [EnumString("Win32_UserAccount")]
        UserAccount,

        [EnumString("Win32_UserDesktop")]
        UserDesktop,

        [EnumString("Win32_VideoConfiguration")]
        VideoConfiguration,

        [EnumString("Win32_VideoController")]
        VideoController,

        [EnumString("Win32_VideoSettings")]
        VideoSettings,

        [EnumString("Win32_VoltageProbe")]
        VoltageProbe,

        /// <summary>
        /// This association links WMISetting, the member below, to other elements. It is a separate
        /// member from the settings class it points to.
        /// </summary>
        [EnumString("Win32_WMIElementSetting")]
        WMIElementSetting,

        /// <summary>
        /// This is the last member, value 341, and it has no trailing comma. Adding a member after
        /// it needs a comma after WMISetting, and adding at the end is the only place that leaves
        /// every existing value unchanged.
        /// </summary>
        [EnumString("Win32_WMISetting")]
        WMISetting
    }
    #endregion 
}
