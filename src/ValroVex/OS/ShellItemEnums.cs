using System;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace ValroVex.OS
{
    /// <summary>
    /// Defines the user.
    /// </summary>
    internal enum ShellItemUser : int
    {
        /// <summary>
        /// The current user.
        /// </summary>
        Current = 0,
        /// <summary>
        /// The default user.
        /// </summary>
        Default = 1,
    }
    /// <summary>
    /// Defines the type of the network resource.
    /// </summary>
    internal enum ShellItemNetType : uint
    {
        /// <summary>
        /// Any network resource type.
        /// </summary>
        Any = 0x0,
        /// <summary>
        /// A disk network type.
        /// </summary>
        Disk = 0x00000001,
        /// <summary>
        /// A print network type.
        /// </summary>
        Print = 0x00000002
    }
    /// <summary>
    /// Specifies the display type of a network resource.
    /// </summary>
    internal enum ShellItemNetDisplayType : uint
    {
        /// <summary>
        /// Generic group or resource.
        /// </summary>
        [EnumString("Network Generic")]
        Generic = 0x0,
        /// <summary>
        /// A domain.
        /// </summary>
        [EnumString("Network Domain")]
        Domain = 0x00000001,
        /// <summary>
        /// A Windows NT or LAN Manager server.
        /// </summary>
        [EnumString("Network Server")]
        Server = 0x00000002,
        /// <summary>
        /// A network shared.
        /// </summary>
        [EnumString("Network Share")]
        Share = 0x00000003,
        /// <summary>
        /// A network file.
        /// </summary>
        [EnumString("Network File")]
        File = 0x00000004,
        /// <summary>
        /// A group of some sort.
        /// </summary>
        [EnumString("Network Group")]
        Group = 0x00000005,
        /// <summary>
        /// The network as a whole.
        /// </summary>
        [EnumString("Network")]
        Network = 0x00000006,
        /// <summary>
        /// A root of a namespace.
        /// </summary>
        [EnumString("Network Root")]
        Root = 0x00000007,
        /// <summary>
        /// A shared item with special significance , such as an administrative share such as C$.
        /// </summary>
        [EnumString("Network Admin Share")]
        ShareAdmin = 0x00000008,
        /// <summary>
        /// A network directory.
        /// </summary>
        [EnumString("Network Directory")]
        Directory = 0x00000009,
        /// <summary>
        /// A container in a treelike namespace.
        /// </summary>
        [EnumString("Network Tree")]
        Tree = 0x0000000A,
        /// <summary>
        /// A NetWare Directory Service (NDS) container.
        /// </summary>
        [EnumString("Netware Directory Service Container")]
        NDSContainer = 0x0000000B
    }
    /// <summary>
    /// Defines the known typed identifier.
    /// </summary>
    internal enum ShellItemDescID : uint
    {
        /// <summary>
        /// My Desktop.
        /// </summary>
        [EnumString("Desktop")]
        Desktop = 0x0,

        /// <summary>
        /// All the computer related items.
        /// </summary>
        [EnumString("Periferica audio")]
        ComputerAudio = 0x13,
        /// <summary>
        /// A CDROM.
        /// </summary>
        [EnumString("Lettore CD-ROM")]
        ComputerCDROM = 0xa,
        /// <summary>
        /// A floppy disk 3 1/2.
        /// </summary>
        [EnumString("Lettore Floppy 3\"1/2")]
        ComputerDrive35 = 5,
        /// <summary>
        /// A floppy disk 5 1/4.
        /// </summary>
        [EnumString("Lettore Floppy 5\"1/4")]
        ComputerDrive525 = 6,
        /// <summary>
        /// A fixed disk.
        /// </summary>
        [EnumString("Disco Fisso")]
        ComputerFixed = 8,
        /// <summary>
        /// Imaging device such as a scanner or camera.
        /// </summary>
        [EnumString("Periferica di acquisizione")]
        ComputerImaging = 0x12,
        /// <summary>
        /// A network drive.
        /// </summary>
        [EnumString("Disco di Rete")]
        ComputerNetDrive = 9,
        /// <summary>
        /// Some kind of other computer resource.
        /// </summary>
        [EnumString("Altra periferica di sistema")]
        ComputerOther = 0xc,
        /// <summary>
        /// RAM Disk.
        /// </summary>
        [EnumString("RAM Disk")]
        ComputerRAMDisk = 0xb,
        /// <summary>
        /// A removable disk.
        /// </summary>
        [EnumString("Disco Rimovibile")]
        ComputerRemovable = 7,
        /// <summary>
        /// A shared documents item.
        /// </summary>
        [EnumString("Documenti Condivisi")]
        ComputerSharedDocs = 0x14,

        /// <summary>
        /// A folder.
        /// </summary>
        [EnumString("Cartella")]
        FSDirectory = 3,
        /// <summary>
        /// A file.
        /// </summary>
        [EnumString("File")]
        FSFile = 2,
        /// <summary>
        /// Other file system related item.
        /// </summary>
        [EnumString("Altro elemento di sistema")]
        FSOther = 4,

        /// <summary>
        /// Mobile devices such as Windows CE or Pocket PC.
        /// </summary>
        [EnumString("Periferica portatile")]
        MobileDevice = 0x15,

        /// <summary>
        /// A domain.
        /// </summary>
        [EnumString("Dominio di Rete")]
        NetDomain = 0xd,

        /// <summary>
        /// Other network resources.
        /// </summary>
        [EnumString("Altra risorsa di rete")]
        NetOther = 0x11,
        /// <summary>
        /// Represents all the 'rest' of the network - network objects accessed
        /// by rest of the objects in My Network places.
        /// </summary>
        [EnumString("Rete")]
        NetRestOfNet = 0x10,
        /// <summary>
        /// A Windows NT or LAN Manager server.
        /// </summary>
        [EnumString("Server di Rete")]
        NetServer = 0xe,
        /// <summary>
        /// A shared folder of a network computer.
        /// </summary>
        [EnumString("Condivisione di Rete")]
        NetShare = 0xf,

        /// <summary>
        /// A root of a shell namespace.
        /// </summary>
        [EnumString("Root Item")]
        RootRegItem = 1
    }
    /// <summary>
    /// Defines the available enumeration options.
    /// </summary>
    [Flags()]
    internal enum ShellItemEnums : int
    {
        /// <summary>
        /// Include stuff thats one level deep in the namespace and expandable in the left pane of
        /// Explorer.
        /// </summary>
        Children = 0x10,
        /// <summary>
        /// Attempt to enumerate asynchronous folders.
        /// </summary>
        EnableAsync = 0x8000,
        /// <summary>
        /// Items that contain other items.
        /// </summary>
        Enumerable = 0x1000,
        /// <summary>
        /// Quick items, we dont want to wait for. i.e. those that are already
        /// cached. You can get these items first, then wait for the rest.
        /// </summary>
        FastItems = 0x2000,
        /// <summary>
        /// Flatten folders into one enumeration list.
        /// </summary>
        FlatList = 0x4000,
        /// <summary>
        /// Folders.
        /// </summary>
        Folders = 0x20,
        /// <summary>
        /// Include hidden and shelled ZIP files.
        /// </summary>
        IncludeHidden = 0x80,
        /// <summary>
        /// Include protected OS items in enumeration.
        /// </summary>
        IncludeSystem = 0x00010000,
        /// <summary>
        /// Save startup perofrmance by initializing only as much of the IEnumIDList
        /// object as necessary for the first call to IEnumIDList.Next to succeed.
        /// </summary>
        InitOnFirstNext = 0x100,
        /// <summary>
        /// Show the network providers.
        /// </summary>
        NetPrinters = 0x00000200,
        /// <summary>
        /// Non folder items (ShellItems).
        /// </summary>
        NonFolders = 0x40,
        /// <summary>
        /// Items that can be shared.
        /// </summary>
        Shareable = 0x00000400,
        /// <summary>
        /// Storage items, (those that can return a STORAGE object).
        /// </summary>
        Storage = 0x800,
        /// <summary>
        /// Includes the Zip files as folders (ShellItemFolderZip).
        /// </summary>
        IncludeZippedFolders = 0x80000,
    }
    /// <summary>
    /// Defines the available image list icons.
    /// </summary>
    [Flags()]
    internal enum ShellItemIcons : int
    {
        /// <summary>
        /// Small image list icon.
        /// </summary>
        Small = 0x0,
        /// <summary>
        /// Selected image list icon.
        /// </summary>
        Selected = 1,
        /// <summary>
        /// Open image list icon.
        /// </summary>
        Open = 2,
        /// <summary>
        /// Open selected image list icon.
        /// </summary>
        OpenSelected = 3,
        /// <summary>
        /// Large image list icon.
        /// </summary>
        Large = 4
    }
    /// <summary>
    /// Defines the file system item shell attributes.
    /// </summary>
    [Flags()]
    internal enum ShellItemAttributes : uint
    {
        /// <summary>
        /// Item can be copied.
        /// </summary>
        CanCopy = 0x1,
        /// <summary>
        /// Item can be moved.
        /// </summary>
        CanMove = 0x2,
        /// <summary>
        /// The object is capable of being linked to, i.e. by a shortcut.
        /// </summary>
        CanLink = 0x4,
        /// <summary>
        /// Has a subfolder that can be bound to.
        /// </summary>
        Storage = 0x8,
        /// <summary>
        /// Can be renamed.
        /// </summary>
        CanRename = 0x10,
        /// <summary>
        /// Can be deleted.
        /// </summary>
        CanDelete = 0x20,
        /// <summary>
        /// Has a property sheet.
        /// </summary>
        HasPropSheet = 0x40,
        /// <summary>
        /// The object is a drop target and data can be dropped on it.
        /// </summary>
        DropTarget = 0x100,
        /// <summary>
        /// Capability mask.
        /// </summary>
        CapabilityMask = 0x177,
        /// <summary>
        /// Is a system object.
        /// </summary>
        System = 0x1000,
        /// <summary>
        /// Item is encrypted.
        /// </summary>
        Encrypted = 0x2000,
        /// <summary>
        /// The item is slow to access.
        /// </summary>
        IsSlow = 0x4000,
        /// <summary>
        /// The item is ghosted, usually indicates a headder item.
        /// </summary>
        Ghosted = 0x8000,
        /// <summary>
        /// The item is a shell link.
        /// </summary>
        Link = 0x00010000,
        /// <summary>
        /// The item is shared.
        /// </summary>
        Share = 0x00020000,
        /// <summary>
        /// The item is read-only and cannot be modified.
        /// </summary>
        ReadOnly = 0x00040000,
        /// <summary>
        /// Item is hidden.
        /// </summary>
        Hidden = 0x00080000,
        /// <summary>
        /// Cannot be enumerated from a IShellFolder.
        /// </summary>
        NonEnumerated = 0x00100000,

        /// <summary>
        /// The item has not been examined, if this flag has been returned, then make sure you specify
        /// the Verify attribute, when calling GetAttributesOf.
        /// </summary>
        NewContent = 0x00200000,
        /// <summary>
        /// The item supports BindToObject (IID_IShellFolder or IID_IStream).
        /// </summary>
        Stream = 0x00400000,
        /// <summary>
        /// Folder is either storage based of has a any child folder that is
        /// storage based.
        /// </summary>
        StorageAncestor = 0x00800000,
        /// <summary>
        /// Make sure you specify Validate when calling GetAttributesOf, else
        /// we dont properly verify the attribute.
        /// </summary>
        Validate = 0x01000000,
        /// <summary>
        /// The item is on removable media.
        /// </summary>
        Removable = 0x02000000,
        /// <summary>
        /// The compressed attribute, encrypted items are not compressed.
        /// </summary>
        Compressed = 0x04000000,
        /// <summary>
        /// The item can be hosted inside a web browser.
        /// </summary>
        Browsable = 0x08000000,
        /// <summary>
        /// The item is a file system folder or contains one.
        /// </summary>
        FileSysAncestor = 0x10000000,
        /// <summary>
        /// The item is a folder.
        /// </summary>
        Folder = 0x20000000,
        /// <summary>
        /// This item is part of the file system (FILESYSTEM).
        /// </summary>
        FileSystem = 0x40000000,
        /// <summary>
        /// Storage capability mask.
        /// </summary>
        StorageCapMask = 0x70C50008,
        /// <summary>
        /// Some sub-items are contained, such as subfolders of them.
        /// </summary>
        HasSubFolder = 0x80000000,
        /// <summary>
        /// Mask of the attributes exposed through the SFGAO property key.
        /// </summary>
        PKEYSFGAOMask = 0x81044000,
        /// <summary>
        /// A combination of all the above flags.
        /// </summary>
        All = 0xFFFFFFFF
    }
}
