using System;

namespace LicenseUtilities
{
    /// <summary>
    /// Serializable, so every field must stay serializable.
    /// </summary>
    [Serializable]
    public class LicenseEntry
    {
        public ushort LicenseTypeId { get; set; }

        public ushort NumberOfSeats { get; set; }

        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Entry IND denotes which Application Creation Entry in the Dongle was used/is assigned
        /// to build this seat.  For example, if three seats were created all with different expiration dates,
        /// then creating three LicenseEntry objects each one of these objects would have different EntryInd values.
        /// EntryInd is indexed from zero to (NitemsPerApp-1) 
        /// </summary>
        public ushort EntryInd { get; set; }



        /// <summary>
        /// Is this a regular license entry for which NumAvailableSeats should always be zero?
        /// or a license entry used in application check-ins/check-out.  For LicenseEntry objects 
        /// built for Licensing purposes (i.e. Trial, License Upgrade, Etc.) this value should always
        /// default to zero (0) representing the Application's full license.  LicenseEntry objects used
        /// in application check-in/check-out should always have this numerical value.  If all seats are
        /// checked-out then NumAvailableSeats will be zero.
        /// </summary>
        public ushort NumAvailableSeats { get; set; }

        /// <summary>
        /// Obscurity need in the Unlock License and is not incorporated into the 
        /// Unlock License, but used only for display of what is being applied
        /// </summary>
        public int VoucherHashCode { get; set; }

        /// <summary>
        /// Equality uses only the type id, seat count and expiration. EntryInd, NumAvailableSeats
        /// and VoucherHashCode are ignored, so entries that differ only in those fields collapse in
        /// sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requires an exact type match, so a derived instance never equals a base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((LicenseEntry)obj);
        }

        /// <summary>
        /// Takes no null check. It is only reached through Equals(object), which has already ruled
        /// out null.
        /// </summary>
        protected bool Equals(LicenseEntry other)
        {
            return LicenseTypeId == other.LicenseTypeId && NumberOfSeats == other.NumberOfSeats && (ExpirationDate.Equals(other.ExpirationDate));
        }

        /// <summary>
        /// Must hash the same three fields that Equals compares, or hashed collections will
        /// misbehave.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap instead of throwing when overflow checking
            // is on.
            unchecked
            {
                int hashCode = LicenseTypeId.GetHashCode();
                hashCode = (hashCode*397) ^ NumberOfSeats.GetHashCode();
                hashCode = (hashCode*397) ^ ExpirationDate.GetHashCode();
                return hashCode;
            }
        }


    }
}
