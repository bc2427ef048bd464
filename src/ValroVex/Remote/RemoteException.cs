/*
 * An exception that carries an ExceptionData payload, exposes that payload's message, and keeps
 * the payload across binary serialization through the ISerializable constructor and GetObjectData
 * pair.
 */
using System;
using System.Runtime.Serialization;

namespace ValroVex.Remote
{
    [Serializable]
    public sealed class RemoteException : Exception, IExceptionDataContainer
    {
        /// <summary>
        /// The serialization key shared by GetObjectData and the deserializing constructor; both
        /// must use the same string.
        /// </summary>
        private const String s_data = "RemoteExceptionData";
        //---------------------------------------------------------------------------
        public ExceptionData ExceptionData { get; private set; }
        //---------------------------------------------------------------------------
        public RemoteException(ExceptionData data = null)
        {
            ExceptionData = data;
        }
        //---------------------------------------------------------------------------
        private RemoteException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the payload written by GetObjectData, which may be null.
            ExceptionData = (ExceptionData)info.GetValue(s_data, typeof(ExceptionData));
        }
        //---------------------------------------------------------------------------
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(s_data, ExceptionData);
        }
        //---------------------------------------------------------------------------
        public override string Message
        {
            get
            {
                // Returns an empty string, not the base exception message, when no data is
                // attached.
                return ((ExceptionData == null) ? "" : ExceptionData.Message);
            }
        }
        //---------------------------------------------------------------------------
    }
}
