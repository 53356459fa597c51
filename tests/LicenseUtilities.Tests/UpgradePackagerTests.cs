/*
 * Round-trips packages made by CreateUpgradeXml through the reading methods of UpgradePackager. It
 * pins culture-independent dates, one wrapping exception for any failure to translate, and
 * LicenseEntry equality. Entries builds a fresh list on each call, so a test may alter its entries
 * freely.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace LicenseUtilities.Tests
{
    public class UpgradePackagerTests
    {
        private const string SerialNumber = "1A2B3C4D";

        /// <summary>
        /// xUnit makes a new test-class instance for each test, so no packager state carries
        /// between tests.
        /// </summary>
        private readonly UpgradePackager _packager = new UpgradePackager();

        private static List<LicenseEntry> Entries()
        {
            return new List<LicenseEntry>
            {
                new LicenseEntry { LicenseTypeId = 2, NumberOfSeats = 5, ExpirationDate = new DateTime(2027, 3, 1) },
                new LicenseEntry { LicenseTypeId = 10, NumberOfSeats = 2, ExpirationDate = new DateTime(2027, 12, 31) }
            };
        }

        [Fact]
        public void CreatesAPackageForTheSerialNumberWithOneAppPerEntryInOrder()
        {
            var root = XDocument.Parse(_packager.CreateUpgradeXml(Entries(), SerialNumber)).Root;

            Assert.Equal(SerialNumber, root.Attribute("SerialNumber").Value);
            // App elements keep the order of the input list, and ids and seat counts are written
            // as plain decimal text.
            Assert.Equal(new[] { "2", "10" }, root.Elements("App").Select(a => a.Attribute("Id").Value));
            Assert.Equal(new[] { "5", "2" }, root.Elements("App").Select(a => a.Element("Instances").Value));
        }

        [Theory]
        [InlineData("en-GB", "de-DE")]
        [InlineData("de-DE", "en-GB")]
        public void ReadsTheEntriesBackWhateverCultureMadeOrReadsThePackage(string makingCulture, string readingCulture)
        {
            var original = CultureInfo.CurrentCulture;
            // The ambient culture is put back in finally so later tests on this thread are
            // unaffected.
            try
            {
                // Each case makes the package under one culture and reads it under the other. The
                // read-back list must equal a fresh Entries(), which relies on entries comparing
                // by type, seats and expiration.
                CultureInfo.CurrentCulture = new CultureInfo(makingCulture);
                var package = _packager.CreateUpgradeXml(Entries(), SerialNumber);
                CultureInfo.CurrentCulture = new CultureInfo(readingCulture);

                Assert.Equal(Entries(), _packager.TranslateUpgradeList(package));
            }
            finally
            {
                CultureInfo.CurrentCulture = original;
            }
        }

        /// <summary>
        /// The inputs fail at different stages: text that is not XML, a DTD declaring an entity, an
        /// Expiration that is no date, and an App without Instances.
        /// </summary>
        [Theory]
        [InlineData("not xml")]
        [InlineData("<!DOCTYPE P [<!ENTITY e \"5\">]><P><App Id=\"2\"><Instances>&e;</Instances><Expiration>3/1/2027</Expiration></App></P>")]
        [InlineData("<P><App Id=\"2\"><Instances>5</Instances><Expiration>no date</Expiration></App></P>")]
        [InlineData("<P><App Id=\"2\"><Expiration>3/1/2027</Expiration></App></P>")]
        public void WrapsEveryFailureToTranslateInOneException(string xml)
        {
            var ex = Assert.Throws<Exception>(() => _packager.TranslateUpgradeList(xml));

            Assert.Equal("Unable to translate upgrade license package.", ex.Message);
            // The underlying cause survives as the inner exception beneath the fixed outer
            // message.
            Assert.NotNull(ex.InnerException);
        }

        [Fact]
        public void EntriesEqualByTypeSeatsAndExpirationOnly()
        {
            var entry = Entries()[0];
            var sameButIndex = Entries()[0];
            // These three fields are changed to show they take no part in Equals or GetHashCode.
            sameButIndex.EntryInd = 3;
            sameButIndex.NumAvailableSeats = 1;
            sameButIndex.VoucherHashCode = 42;
            var otherSeats = Entries()[0];
            otherSeats.NumberOfSeats = 6;

            Assert.Equal(entry, sameButIndex);
            Assert.Equal(entry.GetHashCode(), sameButIndex.GetHashCode());
            Assert.NotEqual(entry, otherSeats);
            Assert.False(entry.Equals(null));
        }

        [Fact]
        public void ReadsTheSerialNumber()
        {
            var package = _packager.CreateUpgradeXml(Entries(), SerialNumber);

            Assert.Equal(SerialNumber, _packager.GetSerialNumberFromUpgradePackage(package));
            // A root without a SerialNumber attribute gives null, not an exception.
            Assert.Null(_packager.GetSerialNumberFromUpgradePackage("<P/>"));
        }

        [Fact]
        public void SummarisesAPackageWithApplicationNamesOrGivesEmpty()
        {
            var package = _packager.CreateUpgradeXml(Entries(), SerialNumber);
            var applicationTypes = new ApplicationTypes();

            var contents = _packager.GetUpgradeContents(package, applicationTypes);

            // Dates are expected in the current culture's short date form, with \n line endings
            // and a blank line after the header.
            Assert.Equal("Upgrade Package for Dongle SN: 1A2B3C4D\n\n"
                         + "Editor: 5 instances expire " + new DateTime(2027, 3, 1).ToShortDateString() + "\n"
                         + "Reporter: 2 instances expire " + new DateTime(2027, 12, 31).ToShortDateString() + "\n", contents);
            // Input that cannot be read gives an empty string rather than an exception.
            Assert.Equal("", _packager.GetUpgradeContents("not xml", applicationTypes));
        }

        [Fact]
        public void APackageIsValidOnlyWhenLongEnoughAndHoldingAnApp()
        {
            var package = _packager.CreateUpgradeXml(Entries(), SerialNumber);
            // noApps is long but holds no App, while shortPackage holds an App but is short, so
            // validity needs both length and at least one App.
            var noApps = "<P>" + new string(' ', 100) + "</P>";
            var shortPackage = "<P><App Id=\"2\"><Instances>5</Instances><Expiration>3/1/2027</Expiration></App></P>";

            Assert.True(_packager.IsUpgradePackageValid(package));
            Assert.False(_packager.IsUpgradePackageValid(noApps));
            Assert.False(_packager.IsUpgradePackageValid(shortPackage));
            Assert.False(_packager.IsUpgradePackageValid("not xml"));
        }

        [Fact]
        public void VerifyContentsRefusesAPackageThatIsNotEncrypted()
        {
            var package = _packager.CreateUpgradeXml(Entries(), SerialNumber);
            var bytes = Encoding.UTF8.GetBytes(package);
            // Zero-pads the UTF-8 bytes to a multiple of 16, the AES block size, so the hex
            // decodes to whole blocks; for example, 250 bytes become (250 + 15) / 16 * 16 = 256.
            Array.Resize(ref bytes, (bytes.Length + 15) / 16 * 16);

            Assert.False(_packager.VerifyContents(Convert.ToHexString(bytes)));
        }
    }
}
