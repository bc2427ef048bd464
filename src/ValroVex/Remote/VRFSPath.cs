/*
 * Models remote filesystem operations as serializable argument objects. A client fills Path and
 * any extra fields and calls Invoke. That creates a RemoteMethod named after the declaring type of
 * VRFSPath.Handler, sends the object as the arguments, runs the call and deserializes the result.
 * On the service side Handler deserializes the arguments as the base type, converts Path to a
 * local path, logs, validates and then calls the subclass's OnExecute, which stores the result.
 * The XmlInclude attributes name the derived types for XML serialization of the base type.
 */
using System;
using System.Xml.Serialization;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.Remote
{
    [Serializable]
    [XmlInclude(typeof(VRFSGetFileSize))]
    [XmlInclude(typeof(VRFSCopyFile))]
    [XmlInclude(typeof(VRFSLockFile))]
    [XmlInclude(typeof(VRFSHasSub))]
    [XmlInclude(typeof(VRFSCreateDirectory))]
    [XmlInclude(typeof(VRFSMoveDirectory))]
    [XmlInclude(typeof(VRFSGetAttributes))]
    [XmlInclude(typeof(VRFSGetFileHash))]
    [XmlInclude(typeof(VRFSIsFileInUse))]
    [XmlInclude(typeof(VRFSExists))]
    [XmlInclude(typeof(VRFSGetInfo))]
    [XmlInclude(typeof(VRFSSetAttributes))]
    [XmlInclude(typeof(VRFSSearch))]
    [XmlInclude(typeof(VRFSSearchInfo))]
    [XmlInclude(typeof(VRFSDelete))]
    public abstract class VRFSPath
    {
        /// <summary>
        /// Sent as given by the client; Handler replaces it with its ToLocal form before any other
        /// step uses it.
        /// </summary>
        public PathItem Path;
        //----------------------------------------------------------------------------
        protected abstract void OnExecute(IRemoteServiceMethod method);
        //----------------------------------------------------------------------------
        protected void Debug(String args)
        {
            // A null argument is logged as "-"; each line is prefixed with the concrete type name.
            Fault.DebugWrite("{0}: {1}", GetType().Name, args ?? "-");
        }
        //----------------------------------------------------------------------------
        protected void Debug(PathItemKind kind)
        {
            Debug("{0} '{1}'".With(kind, Path));
        }
        //----------------------------------------------------------------------------
        protected virtual void OnDebug()
        {
            Debug("'{0}'".With(Path));
        }
        //----------------------------------------------------------------------------
        protected virtual void OnValidatePath(IRemoteServiceMethod method)
        {
            // Validates Path only. Subclasses that carry more paths override this to validate and
            // localize those too.
            method.ValidatePath(Path);
        }
        //----------------------------------------------------------------------------
        public static void Handler(IRemoteServiceMethod method)
        {
            // Deserialized as the base type, so the concrete subclass decides what OnExecute does.
            VRFSPath args = method.DeserializeArgs<VRFSPath>();
            if (args == null)
                throw (new ArgumentException("Parametri filesystem remoto non specificati"));

            // The path is localized before OnDebug and OnValidatePath, so the log and the check
            // both see the local path.
            args.Path = args.Path.ToLocal();

            args.OnDebug();

            args.OnValidatePath(method);

            args.OnExecute(method);
        }
        //----------------------------------------------------------------------------
        protected virtual void OnBeforeInvoke(RemoteMethod method)
        {
        }
        //----------------------------------------------------------------------------
        protected virtual T OnAfterInvoke<T>(RemoteMethod method)
        {
            // Default result step, reading the value that OnExecute serialized on the service
            // side.
            return (method.DeserializeResult<T>());
        }
        //----------------------------------------------------------------------------
        protected T Invoke<T>()
        {
            try
            {
                using (Fault.ActionThrow(FaultSeverity.Warning))
                {
                    // Every subclass goes through the same handler, so all share the single method
                    // name "VRFSPath"; the argument's type picks the operation.
                    RemoteMethod method = RemoteMethod.Create(RemoteManager.ValidateHandler(Handler));

                    method.SerializeArgs(this);

                    OnBeforeInvoke(method);

                    method.Invoke();

                    return (OnAfterInvoke<T>(method));
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);

                // Any failure gives default(T), so a Boolean Invoke cannot tell a failed call from
                // a false result.
                return (default(T));
            }
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSHasSub : VRFSPath
    {
        public PathKinds Kinds;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            // Kinds travels with the request and limits which kinds of child entries count.
            method.SerializeResult(Path.HasSub(Kinds));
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
    public sealed class VRFSCreateDirectory : VRFSPath
    {
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            method.SerializeResult(Path.CreateDirectory());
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
    public sealed class VRFSMoveDirectory : VRFSPath
    {
        public PathItem Destination;
        //----------------------------------------------------------------------------
        protected override void OnDebug()
        {
            Debug("'{0}' to '{1}'".With(Path, Destination));
        }
        //----------------------------------------------------------------------------
        protected override void OnValidatePath(IRemoteServiceMethod method)
        {
            method.ValidatePath(Path);
            // Destination is not handled by Handler, so it is localized here before validation and
            // before OnExecute reads it.
            method.ValidatePath(Destination = Destination.ToLocal());
        }
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            method.SerializeResult(Path.MoveDirectoryTo(Destination));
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
    public sealed class VRFSGetFileSize : VRFSPath
    {
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            // On the client, a failed call gives 0 here, the default of long.
            method.SerializeResult(Path.GetFileSize());
        }
        //----------------------------------------------------------------------------
        public long Invoke()
        {
            return (Invoke<long>());
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSGetFileHash : VRFSPath
    {
        /// <summary>
        /// Hash algorithm the service applies to the file.
        /// </summary>
        public HashAlgorithmType Type;
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            // The hash travels as a plain byte array.
            method.SerializeResult(Path.GetFileHash(Type).ToArray());
        }
        //----------------------------------------------------------------------------
        public BinaryData Invoke()
        {
            // The received byte array is converted to BinaryData on return.
            return Invoke<byte[]>();
        }
        //----------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------
    [Serializable]
    public sealed class VRFSIsFileInUse : VRFSPath
    {
        //----------------------------------------------------------------------------
        protected override void OnExecute(IRemoteServiceMethod method)
        {
            // The service checks the file on its own side and returns the result as a Boolean.
            method.SerializeResult(Path.IsFileInUse());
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
