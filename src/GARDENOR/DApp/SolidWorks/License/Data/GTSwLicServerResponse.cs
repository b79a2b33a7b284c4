/*
 * Holds one license feature's counts and borrowing details as a license server reports them.
 * String setters parse the server's text, and the merge methods fold several responses into one
 * total. The first constructor must parse used before total, because AddFree subtracts the Used
 * already set from the total. AddToCount and AddUsers combine another response into this one, and
 * UserList renders the collected users as text. When a number fails to parse, the error is
 * swallowed and the previous value stays, which is zero on a new instance.
 */
using System;

using Shared.Extensions;

using Shared.ViewModel;

using System.Collections.Generic;

using System.Linq;
using System.Text;

using GARDENOR.Shared.DApp.Creo.License;
using PostSharp.Patterns.Model;

namespace GARDENOR.DApp.SolidWorks.License.Data
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTSwLicServerResponse : GTBindableBaseNoValidation
    {

        #region Attributes

        private Int32 borrowedTimeLeft, borrowedTimeTotal, free, used;
        private String featureName;
        private Boolean isBorrowed;
        private DateTime startDate;
        private List<GTPtcLicUser> user;

        private String vendorStringSd, vendorStringSn, version;

        #endregion

        /// <summary>
        /// Order matters: with used "3" and total "10", Used becomes 3 and Free becomes 7. Swapping
        /// the two calls would leave Free at 10.
        /// </summary>
        public GTSwLicServerResponse(String featureName, String used, String total)
        {
            FeatureName = featureName;
            User = new List<GTPtcLicUser>();
            AddUsed(used);
            AddFree(total);
        }

        /// <summary>
        /// The User list is new but holds the same user objects, so adding to one response's list
        /// does not change the other's.
        /// </summary>
        public GTSwLicServerResponse(GTSwLicServerResponse other)
        {
            FeatureName = other.FeatureName;
            Free = other.Free;
            Used = other.Used;
            Version = other.Version;
            VendorStringSd = other.VendorStringSd;
            VendorStringSn = other.VendorStringSn;
            IsBorrowed = other.IsBorrowed;
            StartDate = other.StartDate;
            BorrowedTimeLeft = other.BorrowedTimeLeft;
            BorrowedTimeTotal = other.BorrowedTimeTotal;
            User = new List<GTPtcLicUser>(other.User);
        }

        #region NotifyProperty

        public Int32 BorrowedTimeLeft
        {
            get { return borrowedTimeLeft; }
            set { borrowedTimeLeft = value; }
        }

        public Int32 BorrowedTimeTotal
        {
            get { return borrowedTimeTotal; }
            set { borrowedTimeTotal = value; }
        }

        public String FeatureName
        {
            get { return featureName; }
            set { featureName = value; }
        }

        public Int32 Free
        {
            get { return free; }
            set { free = value; }
        }

        public Boolean IsBorrowed
        {
            get { return isBorrowed; }
            set { isBorrowed = value; }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public Int32 Used
        {
            get { return used; }
            set { used = value; }
        }

        public List<GTPtcLicUser> User
        {
            get { return user; }
            set { user = value; }
        }
        /// <summary>
        /// Users with a null Name are skipped, and the Alias is shown in place of the Name unless
        /// it is empty. For example, names "a" and "b" with aliases "" and "B" give "a\nB", because
        /// TrimEnd removes the last newline.
        /// </summary>
        public String UserList
        {
            get
            {
                StringBuilder response = new StringBuilder("");
                foreach (GTPtcLicUser u in this.User.Where(u => u.Name != null))
                {
                    response.Append(u.Alias.IsEmpty() ? u.Name: u.Alias).Append('\n');
                }
                return response.Length > 0 ? response.ToString().TrimEnd() : String.Empty;
            }
        }

        public string VendorStringSd
        {
            get { return vendorStringSd; }
            set { vendorStringSd = value; }
        }

        public string VendorStringSn
        {
            get { return vendorStringSn;  }
            set { vendorStringSn = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        #endregion

        #region Methods
        public void AddFree(String free)
        {
            // The result can be negative when Used exceeds the total.
            try { Free = int.Parse(free) - Used; } catch { }
        }

        public void AddToCount(GTSwLicServerResponse licServerResponse)
        {
            // A Free of -1 is kept as a marker through merging: if either side is -1, the total
            // stays -1 instead of being summed. Used is summed in every case.
            if (this.Free == -1 || licServerResponse.Free == -1)
                this.Free = -1;
            else
                this.Free += licServerResponse.Free;
            this.Used += licServerResponse.Used;
        }

        public void AddUsed(String used)
        {
            try { this.Used = int.Parse(used); } catch { }
        }

        public void AddUsers(List<GTPtcLicUser> user)
        {
            if (user != null)
        {
                // The Where is evaluated lazily while items are added, so duplicates within the
                // incoming list are also skipped. What counts as a duplicate follows the user
                // type's equality, and a null list is ignored.
                foreach (GTPtcLicUser u in user.Where(u => !User.Contains(u)))
                {
                    User.Add(u);
                }
            }
        }

        /// <summary>
        /// Like AddUsed, text that is not an integer leaves the current value unchanged.
        /// </summary>
        public void SetBorrowedTimeLeft(String timeLeft)
        {
            try { this.BorrowedTimeLeft = int.Parse(timeLeft); } catch { }
        }

        public void SetBorrowedTimeTotal(String timeTotal)
        {
            try { this.BorrowedTimeTotal = int.Parse(timeTotal); } catch { }
        }

        #endregion
    }
}
