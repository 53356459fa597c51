/*
 * Checks that ApplicationTypes loads three application types across two markets and logs each
 * market it reads. It also checks that Dispose leaves the list empty, and that names and ids map
 * both ways, with 0 or null for unknowns.
 */
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace LicenseUtilities.Tests
{
    public class ApplicationTypesTests
    {
        [Fact]
        public void LoadsEveryAppOfEveryMarketFromTheShippedFileAndLogsEachMarket()
        {
            var appender = new MemoryAppender();
            // The memory appender is attached before construction so it captures the market
            // messages logged while the types load.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(ApplicationTypes).Assembly), appender);

            var applicationTypes = new ApplicationTypes();

            Assert.Equal(3, applicationTypes.NumAppTypes);
            // GetAppTypeList must hand back the very same list object as the property, not a copy.
            Assert.Same(applicationTypes.AppTypeList, applicationTypes.GetAppTypeList());
            var reporter = applicationTypes.AppTypeList.Last();
            Assert.Equal(("Reporter", "Report server", (ushort)10, "Server", "Reporter (Report server)"),
                         (reporter.Name, reporter.Desc, reporter.Id, reporter.MarketName, reporter.FullDesc));
            var messages = appender.GetEvents().Select(e => e.RenderedMessage).ToList();
            Assert.Contains("AppMarket=Desktop", messages);
            Assert.Contains("AppMarket=Server", messages);

            applicationTypes.Dispose();

            // After Dispose the list is still readable and simply holds nothing.
            Assert.Empty(applicationTypes.AppTypeList);
        }

        [Fact]
        public void LooksUpBetweenIdsAndNames()
        {
            IApplicationTypes applicationTypes = new ApplicationTypes();

            Assert.Equal(2, applicationTypes.GetApplicationId("Editor"));
            Assert.Equal("Reporter", applicationTypes.GetApplicationName(10));
            Assert.Equal(0, applicationTypes.GetApplicationId("Unknown"));
            Assert.Null(applicationTypes.GetApplicationName(99));
        }
    }
}
