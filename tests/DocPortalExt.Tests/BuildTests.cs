using System.Globalization;
using ValroVex;
using Xunit;

namespace DocPortalExt.Tests
{
    public class BuildTests
    {
        [Fact]
        public void PortalAssemblyLoads()
        {
            Assert.Equal("DocPortalExt", typeof(AnyCulture).Assembly.GetName().Name);
        }
    }
}
