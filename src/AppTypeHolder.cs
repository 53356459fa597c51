namespace LicenseUtilities
{
    /// <summary>
    /// Describes one licensable application as read from the App element of the types file.
    /// </summary>
    public class AppTypeHolder
    {
        public string Name { get; set; }
        public string Desc { get; set; }
        /// <summary>
        /// The Numerical Id of the Application
        /// </summary>
        public ushort Id { get; set; }
        public string MarketName { get; set; }
        public string FullDesc { get; set; }
    }
}
