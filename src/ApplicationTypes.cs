/*
 * Builds an in-memory catalogue of applications from an XML file in the executing assembly's
 * directory and answers lookups between application names and ids. The constructor creates the
 * list and then calls InitializeApplicationTypes, which turns each App child of every AppMarket
 * element into an AppTypeHolder tagged with that market's name. AppTypeList and GetAppTypeList
 * return the same live list, so callers see, and can change, the shared state. Dispose only
 * empties that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Utilities;
using log4net;

namespace LicenseUtilities
{


    public class ApplicationTypes : IApplicationTypes, IDisposable
    {
        private const string MelrizaAppTypesFile = @"MelrizaAppTypes.xml";

        /// <summary>
        /// Filled during construction; InitializeApplicationTypes appends rather than replaces, so
        /// calling it again duplicates every entry.
        /// </summary>
        private readonly List<AppTypeHolder> _appTypeList;
        private readonly ILog _log = LogManager.GetLogger(typeof (ApplicationTypes));


        public ApplicationTypes()
        {
            _appTypeList = new List<AppTypeHolder>();
            InitializeApplicationTypes();
        }

        public IList<AppTypeHolder> AppTypeList
        {
            get { return _appTypeList; }
        }

        public IList<AppTypeHolder> GetAppTypeList()
        {
            return _appTypeList;
        }


        /// <summary>
        /// The entry count is exposed as a decimal, so 12 entries read as 12m.
        /// </summary>
        public decimal NumAppTypes
        {
            get { return _appTypeList.Count; }
        }





        /// <summary>
        /// string.Equals here is ordinal and case-sensitive; the first match's Id is returned, and
        /// an unknown name gives 0.
        /// </summary>
        public int GetApplicationId(string name)
        {
            return (from app in AppTypeList where app.Name.Equals(name) select app.Id).FirstOrDefault();
        }

        /// <summary>
        /// An unknown id gives null.
        /// </summary>
        public string GetApplicationName(int id)
        {
            return (from app in AppTypeList where app.Id == id select app.Name).FirstOrDefault();
        }

        public static string AssemblyDirectory
        {
            get
            {
                var codeBase = Assembly.GetExecutingAssembly().CodeBase;
                var uri = new UriBuilder(codeBase);
                // Unescaping turns encoded characters such as %20 back into spaces before the
                // directory is taken.
                var path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }


        public void InitializeApplicationTypes()
        {
            // A missing or malformed file throws here, and the constructor does not catch it, so
            // construction fails.
            var xdoc = XDocument.Parse(File.ReadAllText(Path.Combine(AssemblyDirectory,MelrizaAppTypesFile)));

            if (xdoc.Root != null)
            {
                foreach (var appMarketElement in xdoc.Root.Elements("AppMarket"))
                {
                    var marketName = appMarketElement.GetAttributeValue("name");

                    _log.Info("AppMarket=" + marketName);

                    var appElements = appMarketElement.Elements("App");

                    // Under the default unchecked context, the cast keeps the low 16 bits, so an
                    // Id of 70000 becomes 4464; a Name of Viewer with a Desc of Basic gives the
                    // FullDesc "Viewer (Basic)".
                    _appTypeList.AddRange(from appElement in appElements
                                          let name = appElement.GetChildValue("Name")
                                          let id = StringUtils.ToInt(appElement.GetChildValue("Id"))
                                          let desc = appElement.GetChildValue("Desc")
                                          select new AppTypeHolder
                                          {
                                              Name = name,
                                              Id = (ushort)id,
                                              Desc = desc,
                                              MarketName = marketName,
                                              FullDesc = string.Format("{0} ({1})",name,desc)
                                          });
                }
            }

        }




        #region IDisposable Members

        /// <summary>
        /// After clearing, lookups on this instance return 0 or null.
        /// </summary>
        public void Dispose()
        {
            _appTypeList.Clear();
        }

        #endregion


    }
}
