using System.Collections.Generic;
using System.Reflection;
using DocPortalExt.UI;
using Ext.Net;
using ValroVex.EDM;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>The media archives window on the demo database: the archives with CNIPA users, their holder and signers.</summary>
  [Collection("Demo")]
  public class MediaTests
  {
    readonly EdmFixture m_fx;

    public MediaTests(EdmFixture fx) { m_fx = fx; }

    [Fact]
    public void MediaGridListsTheArchivesWithCnipaUsersOnlyWhenSignedIn()
    {
      var grid = new ArchivioMediaGrid();
      var store = new Store();
      typeof(ArchivioMediaGrid).GetField("storeArchivioMedia", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(grid, store);
      MethodInfo read = typeof(ArchivioMediaGrid).GetMethod("OnStoreReadData", BindingFlags.Instance | BindingFlags.NonPublic);

      EDMCore.DisposeConfig();
      read.Invoke(grid, new object[] { store, null });
      Assert.Null(store.Data);

      EDMCore.Config = m_fx.Login("ADMIN", "ADMIN");
      read.Invoke(grid, new object[] { store, null });
      object row = Assert.Single((List<object>)store.Data);
      object Get(string name) => row.GetType().GetProperty(name).GetValue(row);
      // seed.sql: ARC00001 'Fatture fornitori' 2024, its CNIPA user ADMIN (no AIPA name: the full name signs), not verified
      Assert.Equal("ARC00001", Get("SYS_SERIALE"));
      Assert.Equal("Fatture fornitori", Get("ARCHIVIO"));
      Assert.Equal("Amministratore Generale", Get("FIRMATARI"));
      Assert.Equal(false, Get("VERIFICATO"));
      EDMCore.DisposeConfig();
    }
  }
}
