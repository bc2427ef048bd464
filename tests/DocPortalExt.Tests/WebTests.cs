using System;
using ValroVex;
using ValroVex.EDM;
using Xunit;

// EDMCore keeps its settings file in static state: the classes using EdmFixture run one after the other
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocPortalExt.Tests
{
  /// <summary>Sign-in through the membership provider (web admin, then a database user once Global.SetEDMConfig opened the database).</summary>
  public class WebTests : IClassFixture<EdmFixture>
  {
    readonly EdmFixture m_fx;

    public WebTests(EdmFixture fx) { m_fx = fx; }

    static UtentiExceptionCode SignInError(string user, string password)
    {
      using (Fault.ActionThrow())
        return Assert.Throws<UtentiException>(() => new WUserProvider().ValidateUser(user, password)).Code;
    }

    [Fact]
    public void WebAdminThenDatabaseUser()
    {
      EDMCore.DisposeConfig();
      Assert.True(new WUserProvider().ValidateUser("admin", "admin"));
      Assert.Equal(UtentiExceptionCode.WrongPassword, SignInError("admin", "wrong"));
      Assert.False(string.IsNullOrEmpty(new UtentiException(UtentiExceptionCode.WrongPassword).Message));
      Assert.Equal(UtentiExceptionCode.UtenteNotFound, SignInError("DEMO", "demo"));
      Assert.False(Global.IsLogin);

      Assert.Null(Global.SetEDMConfig(m_fx.Shared, ""));
      Assert.Equal("DEMO0001", EDMCore.Config.DbSeriale);
      Assert.Equal(UtentiExceptionCode.WrongPassword, SignInError("DEMO", "wrong"));
      Assert.True(new WUserProvider().ValidateUser("DEMO", "demo"));
      Assert.True(Global.IsLogin);

      Assert.NotNull(Global.SetEDMConfig(m_fx.Shared.Append("missing"), ""));
      Assert.False(EDMCore.Config.CheckExists());
      Assert.False(Global.IsLogin);
    }
  }
}
