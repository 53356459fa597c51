/*
 * Signals that a dongle was not found; its constructors pass the message and inner exception
 * straight to Exception.
 */
using System;


namespace LicenseUtilities
{
    public class DongleNotFoundException:Exception
    {
        public DongleNotFoundException()
        {
        }

        public DongleNotFoundException(string message)
            : base(message)
        {
        }

        public DongleNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
