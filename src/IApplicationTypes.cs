/*
 * Lookup contract: the application list, plus conversion from name to id and from id to name.
 */
using System.Collections.Generic;


namespace LicenseUtilities
{
    public interface IApplicationTypes
    {
        IList<AppTypeHolder> AppTypeList { get; }

        int GetApplicationId(string name);

        string GetApplicationName(int id);
    }
}
