using System;
using System.IO;
using System.Linq;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.Remote
{
    //----------------------------------------------------------------------------
    // Path: origine, Destination: destinazione. Remote: entrambe sul server; Download: dal server
    // (Path) al client (Destination); Upload: dal client (Path) al server (Destination).
    [Serializable]
    public sealed class VRFSCopyFile : VRFSPath
    {
        public PathItem Destination;
        public VRFSCopyFileType Type;
        public PathOverwrite Overwrite;
        private Boolean m_downloaded;
        //----------------------------------------------------------------------------
        protected override void OnDebug()
        {
            Debug("{0} '{1}' to '{2}'".With(Type, Path, Destination));
        }
        //----------------------------------------------------------------------------
        protected override void OnValidatePath(IRemoteServiceMethod method)
        {
            if (Type != VRFSCopyFileType.Upload)
                method.ValidatePath(Path);
            if (Type != VRFSCopyFileType.Download)
                method.ValidatePath(Destination = Destination.ToLocal());
        }
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            switch (Type)
            {
                case VRFSCopyFileType.Download:
                    method.WriteResponseStream(Path);
                    break;
                case VRFSCopyFileType.Upload:
                    PathItem destination = Destination;
                    method.SerializeResult(method.ReadRequestStream(ref destination, Overwrite));
                    break;
                default:
                    method.SerializeResult(Path.CopyFileTo(Destination, Overwrite));
                    break;
            }
        }
        //----------------------------------------------------------------------------
        protected override void OnBeforeInvoke(RemoteMethod method)
        {
            if (Type == VRFSCopyFileType.Upload)
                method.OnRequest = _request => method.WriteRequestStream(Path, _request);
            else if (Type == VRFSCopyFileType.Download)
                method.OnResponse = _response => m_downloaded = method.ReadResponseStream(_response, ref Destination, Overwrite);
        }
        //----------------------------------------------------------------------------
        protected override T OnAfterInvoke<T>(RemoteMethod method)
        {
            if (Type == VRFSCopyFileType.Download)
                return ((T)(Object)m_downloaded);

            return (base.OnAfterInvoke<T>(method));
        }
        //----------------------------------------------------------------------------
        public Boolean Invoke()
        {
            return (Invoke<Boolean>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSLockFile : VRFSPath
    {
        public VRFSLockOperation Operation;
        public String Content;
        //----------------------------------------------------------------------------
        protected override void OnDebug()
        {
            Debug("{0} '{1}'".With(Operation, Path));
        }
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            switch (Operation)
            {
                case VRFSLockOperation.IsLocked:
                    method.SerializeResult(LockFile.IsLocked(Path));
                    break;
                case VRFSLockOperation.Lock:
                    method.SerializeResult(LockFile.Lock(Path, Content));
                    break;
                default:
                    LockFile.Unlock(Path);
                    method.SerializeResult(true);
                    break;
            }
        }
        //----------------------------------------------------------------------------
        public Boolean Invoke()
        {
            return (Invoke<Boolean>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSGetAttributes : VRFSPath
    {
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            method.SerializeResult(Path.GetFileAttributes());
        }
        //----------------------------------------------------------------------------
        public FileAttributes Invoke()
        {
            return (Invoke<FileAttributes>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSSetAttributes : VRFSPath
    {
        public FileAttributes Attributes;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            method.SerializeResult(Path.SetFileAttributes(Attributes));
        }
        //----------------------------------------------------------------------------
        public Boolean Invoke()
        {
            return (Invoke<Boolean>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSExists : VRFSPath
    {
        public PathKinds Kinds = PathKinds.Both;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            method.SerializeResult((((Kinds & PathKinds.Files) != 0) && Path.FileExists()) ||
                (((Kinds & PathKinds.Directories) != 0) && Path.DirectoryExists()));
        }
        //----------------------------------------------------------------------------
        public Boolean Invoke()
        {
            return (Invoke<Boolean>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSGetInfo : VRFSPath
    {
        public Boolean Utc;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            method.SerializeResult(Path.GetInfo(Utc));
        }
        //----------------------------------------------------------------------------
        public PathItemInfo Invoke()
        {
            return (Invoke<PathItemInfo>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    // I risultati delle ricerche viaggiano nel corpo della risposta (possono essere molti)
    [Serializable]
    public sealed class VRFSSearch : VRFSPath
    {
        public String Patterns;
        public PathKinds Kinds = PathKinds.Files;
        public Boolean Recursive;
        private PathItem[] m_result;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            PathItemCollection result = PathHelper.SearchInWith(Path, Patterns, Kinds, Recursive);
            method.WriteResponseStream(result.ToRemote().ToArray());
        }
        //----------------------------------------------------------------------------
        protected override void OnBeforeInvoke(RemoteMethod method)
        {
            method.OnResponse = _response => method.ReadResponseStream(_response, ref m_result);
        }
        //----------------------------------------------------------------------------
        protected override T OnAfterInvoke<T>(RemoteMethod method)
        {
            return ((T)(Object)m_result);
        }
        //----------------------------------------------------------------------------
        public PathItem[] Invoke()
        {
            return (Invoke<PathItem[]>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSSearchInfo : VRFSPath
    {
        public String Patterns;
        public PathKinds Kinds = PathKinds.Files;
        public Boolean Recursive;
        private PathItemInfo[] m_result;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            PathItemInfo[] result = Array.ConvertAll(PathHelper.SearchInWith(Path, Patterns, Kinds, Recursive), _path => PathHelper.GetInfoOf(_path));
            foreach (PathItemInfo info in result)
                info.Path = PathHelper.Remote(info.Path);
            method.WriteResponseStream(result);
        }
        //----------------------------------------------------------------------------
        protected override void OnBeforeInvoke(RemoteMethod method)
        {
            method.OnResponse = _response => method.ReadResponseStream(_response, ref m_result);
        }
        //----------------------------------------------------------------------------
        protected override T OnAfterInvoke<T>(RemoteMethod method)
        {
            return ((T)(Object)m_result);
        }
        //----------------------------------------------------------------------------
        public PathItemInfo[] Invoke()
        {
            return (Invoke<PathItemInfo[]>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    // Elimina il file o, se è una cartella, la cartella con il contenuto
    [Serializable]
    public sealed class VRFSDelete : VRFSPath
    {
        public Boolean Forced;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            method.SerializeResult(Path.FileExists() ? Path.DeleteFile(Forced) : Path.DeleteTree(Forced));
        }
        //----------------------------------------------------------------------------
        public Boolean Invoke()
        {
            return (Invoke<Boolean>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
}
