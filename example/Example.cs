/*
 * Sends log4net output to the console for the library's assembly, prints every loaded application
 * type, then builds an upgrade package for serial number 1A2B3C4D from two license entries and
 * prints the package, its readable summary and whether it passes the validity check.
 */
#:project ../src/LicenseUtilities.csproj
using System;
using System.Collections.Generic;
using log4net;
using log4net.Config;
using LicenseUtilities;

// The caller's part: log to the console, load the application types, then make, summarise and
// check an upgrade package for one dongle.
BasicConfigurator.Configure(LogManager.GetRepository(typeof(ApplicationTypes).Assembly));

using (var applicationTypes = new ApplicationTypes())
using (var packager = new UpgradePackager())
{
    foreach (var app in applicationTypes.GetAppTypeList())
    {
        Console.WriteLine("{0} {1} [{2}]", app.Id, app.FullDesc, app.MarketName);
    }

    // Type ids are looked up by application name; a name with no match yields 0 rather than an
    // exception.
    var entries = new List<LicenseEntry>
    {
        new LicenseEntry { LicenseTypeId = (ushort)applicationTypes.GetApplicationId("Editor"), NumberOfSeats = 5, ExpirationDate = new DateTime(2027, 3, 1) },
        new LicenseEntry { LicenseTypeId = (ushort)applicationTypes.GetApplicationId("Reporter"), NumberOfSeats = 2, ExpirationDate = new DateTime(2027, 12, 31) }
    };
    var package = packager.CreateUpgradeXml(entries, "1A2B3C4D");

    Console.WriteLine(package);
    Console.WriteLine(packager.GetUpgradeContents(package, applicationTypes));
    Console.WriteLine("Valid: " + packager.IsUpgradePackageValid(package));
}
