/*
 * Signals a problem with a dongle serial number; its constructors pass the message and inner
 * exception straight to Exception.
 */
using System;

namespace LicenseUtilities
{
    public class DongleSerialNumberException:Exception
    {
        public DongleSerialNumberException()
        {
        }

        public DongleSerialNumberException(string message)
            : base(message)
        {
        }

        public DongleSerialNumberException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
