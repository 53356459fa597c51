// Stand-in for the maker's Utilities library, which can't be had: the XElement helpers that
// LicenseUtilities calls.
using System.Xml.Linq;

namespace Utilities
{
    public static class XElementExtensions
    {
        /// <summary>
        /// The value of the named attribute, or null when there is none.
        /// </summary>
        public static string GetAttributeValue(this XElement element, string name)
        {
            var attribute = element.Attribute(name);
            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// The value of the first child element of that name, or null when there is none.
        /// </summary>
        public static string GetChildValue(this XElement element, string name)
        {
            var child = element.Element(name);
            return child == null ? null : child.Value;
        }
    }
}
