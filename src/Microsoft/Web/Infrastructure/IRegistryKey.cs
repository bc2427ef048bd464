/*
 * Minimal registry key abstraction: list subkeys, read a value, open a subkey; disposable.
 */
using System;
using System.Security;

namespace Microsoft.Web.Infrastructure
{
  [SecurityCritical]
  internal interface IRegistryKey : IDisposable
  {
    string[] GetSubKeyNames();

    object GetValue(string name);

    IRegistryKey OpenSubKey(string name);
  }
}
