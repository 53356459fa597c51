/*
 * Signals a dongle initialization failure; its constructors pass the message and inner exception
 * straight to Exception.
 */
using System;

namespace LicenseUtilities
{
    public class DongleInitException:Exception
    {
        public DongleInitException()
        {
        }

        public DongleInitException(string message)
            : base(message)
        {
        }

        public DongleInitException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
