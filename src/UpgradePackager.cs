/*
 * Writes and reads license upgrade packages. Each package is an XML document whose root carries a
 * SerialNumber attribute and holds one App element per LicenseEntry, with an Id attribute and
 * Instances and Expiration children. CreateUpgradeXml produces that text, and TranslateUpgradeList
 * parses it back into entries. GetUpgradeContents, GetSerialNumberFromUpgradePackage and
 * IsUpgradePackageValid all build on that parse through LoadPackageXml. VerifyContents first
 * hex-decodes and decrypts its input with HexEncoder, then applies the validity check. Only
 * LicenseTypeId, NumberOfSeats and ExpirationDate survive the round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Utilities;

namespace LicenseUtilities
{
    public class UpgradePackager : IDisposable
    {
        /// <summary>
        /// Smallest decrypted package length, in characters, that IsUpgradePackageValid accepts.
        /// </summary>
        private const int MinUpgradeSize = 100;
        


        public IEnumerable<LicenseEntry> TranslateUpgradeList(string xmlStr)
        {
            try
            {
                var licenseEntryList = new List<LicenseEntry>();

                var xDoc = LoadPackageXml(xmlStr);

                if (xDoc.Root != null)
                {
                    var appElements = xDoc.Root.Elements("App");

                    // Convert.ToUInt16 throws for text that is not a number or lies outside 0 to
                    // 65535; the catch below wraps that.
                    licenseEntryList.AddRange(from app in appElements
                                              let appId = app.GetAttributeValue("Id")
                                              let numInstances = app.GetChildValue("Instances").Trim()
                                              let expDate = app.GetChildValue("Expiration").Trim()
                                              select new LicenseEntry
                                                         {
                                                             // Expiration is read with the English date
                                                             // conversion, the culture CreateUpgradeXml writes it in.
                                                             ExpirationDate = expDate.ToDateTimeEnglish(),
                                                             LicenseTypeId = Convert.ToUInt16(appId),
                                                             NumberOfSeats = Convert.ToUInt16(numInstances)
                                                         });
                }
                // A root with no App elements gives an empty list, not an error.
                return licenseEntryList;
            }
            catch (Exception ex)
            {
                // Any parse or conversion failure surfaces as this one exception, with the
                // original kept as InnerException.
                throw new Exception("Unable to translate upgrade license package.",ex);
            }
        }

        public string CreateUpgradeXml(IList<LicenseEntry> licenseUpgradeList, string serialNumber)
        {
            var xDoc = new XDocument(new XDeclaration("1.0", "utf-8", null));

            var baseElement = new XElement("TeldalioLicenseUpgradePackage");

            baseElement.SetAttributeValue("SerialNumber", serialNumber);
            
            foreach (var le in licenseUpgradeList)
            {
                var appElement = new XElement("App");
                appElement.SetAttributeValue("Id",le.LicenseTypeId);

                var instancesElement = new XElement("Instances");
                instancesElement.SetValue(le.NumberOfSeats);

                var expirationElement = new XElement("Expiration");
                // The en-US "d" format writes a short month/day/year date with no time, so any
                // time of day is lost on the round trip.
                expirationElement.SetValue(le.ExpirationDate.ToString("d", CultureInfo.GetCultureInfo("en-US")));

                appElement.Add(instancesElement);
                appElement.Add(expirationElement);

                baseElement.Add(appElement);
            }

            xDoc.Add(baseElement);

            var sw = new StringWriter();
            // StringWriter reports UTF-16, so the saved declaration names utf-16 rather than the
            // utf-8 passed to XDeclaration.
            xDoc.Save(sw);

            return sw.GetStringBuilder().ToString();

        }

        public string GetUpgradeContents(string xmlStr, ApplicationTypes applicationTypes)
        {
            var sb = new StringBuilder();
            try
            {
                // The package is parsed twice, once for the entries and once for the serial
                // number.
                var licenseEntryList = TranslateUpgradeList(xmlStr);

                var serialNumber = GetSerialNumberFromUpgradePackage(xmlStr);

                sb.Append(string.Format("Upgrade Package for Dongle SN: {0:X}\n\n",serialNumber));

                foreach (var le in licenseEntryList)
                {
                    // Application names come from applicationTypes, which gives null, printed as
                    // empty, for an id it does not know.
                    sb.Append(
                        string.Format("{0}: {1} instances expire {2}\n", applicationTypes.GetApplicationName(le.LicenseTypeId),
                                      le.NumberOfSeats, le.ExpirationDate.ToShortDateString()));
                }

            }
            catch (Exception)
            {
                // Any failure, including a malformed package, yields an empty string rather than
                // partial text.
                return "";
            }
            return sb.ToString();
        }

        public string GetSerialNumberFromUpgradePackage(string xmlStr)
        {
            var xDoc = LoadPackageXml(xmlStr);

            if (xDoc.Root != null)
            {
                return xDoc.Root.GetAttributeValue("SerialNumber");        
            }
            return "0";
        }

        private static XDocument LoadPackageXml(string xmlStr)
        {
            // With DTDs prohibited and no resolver, a DOCTYPE makes Load throw and no external
            // resource is fetched.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            // Spaces and NUL characters around the XML are trimmed so that they do not break the
            // parse; a null xmlStr throws here.
            using (var reader = XmlReader.Create(new StringReader(xmlStr.Trim(' ', '\0')), settings))
            {
                return XDocument.Load(reader);
            }
        }




        public bool VerifyContents(string byteString)
        {
            // Nothing here catches errors from decoding or decryption, so they reach the caller
            // instead of returning false.
            var decryptedStr = HexEncoder.DecryptAndDecode(byteString);

            return IsUpgradePackageValid(decryptedStr);

        }



        public bool IsUpgradePackageValid(string xmlStr)
        {
            try
            {
                // The length test runs first, so text shorter than 100 characters is rejected
                // without parsing; a longer package also needs at least one App entry, and any
                // exception gives false.
                return xmlStr.Length >= MinUpgradeSize && TranslateUpgradeList(xmlStr).Any();
            }
            catch (Exception)
            {
                return false;
            }
        }






        #region IDisposable Members

        /// <summary>
        /// The class holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
            
        }

        #endregion
    }
}
