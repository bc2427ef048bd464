// PENDING (secweb): members that the Remote/Web code needs and the core did not have when merged;
// the lead reconciles them with the core (move or drop if the core adds them).
using System;

namespace ValroVex
{
    internal static class PendingSecWebExtensions
    {
        // RemoteManager.Command: the command whose EnumString is the name (src/ValroVex/Remote/RemoteManager.cs:31)
        public static T FirstItemWithString<T>(this string value, T defItem, bool ignoreCase = false) where T : struct, IConvertible
            => EnumStringAttribute.FirstItemWithString(value, defItem, ignoreCase);
    }

    // Named only through nameof at src/ValroVex/Web/WGlobal.cs:266 (the Application key of the start marker)
    internal static class AppAssertion { }
}
