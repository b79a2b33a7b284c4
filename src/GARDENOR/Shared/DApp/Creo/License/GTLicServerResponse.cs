/*
 * Holds one license feature's seat counts as reported by a license server, along with its base,
 * extension or option classification and the users holding it. Counts arrive as text and are
 * parsed into integers. Responses for the same feature can be merged by summing counts and adding
 * users not already in the list.
 */
using Shared.Extensions;
using Shared.ViewModel;
using System.Text;

namespace GARDENOR.Shared.DApp.Creo.License
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    [Serializable]
    public class GTLicServerResponse : GTBindableBaseNoValidation
    {
        public GTLicServerResponse(string featureName, string translatedFeatureName, string used, string free, bool floating,
            bool isBase, string triadServers, bool notFound)
        {
            FeatureName = featureName;
            TranslatedFeatureName = translatedFeatureName;
            AddUsed(used);
            AddFree(free);
            IsBase = isBase;
            // A base feature is neither extension nor option; for a non-base feature, floating
            // decides which of the two it is.
            IsExtension = !isBase && !floating;
            IsOption = !isBase && floating;
            TriadServers = triadServers;
            NotFound = notFound;
            User = new List<GTPtcLicUser>();
        }

        public GTLicServerResponse(GTLicServerResponse other)
        {
            FeatureName = other.FeatureName;
            TranslatedFeatureName = other.TranslatedFeatureName;
            Used = other.Used;
            Free = other.Free;
            IsBase = other.IsBase;
            IsExtension = other.IsExtension;
            IsOption = other.IsOption;
            TriadServers = other.TriadServers;
            NotFound = other.NotFound;
            // The list is new, so adding users to this copy leaves the source list unchanged, but
            // both lists hold the same user objects.
            User = new List<GTPtcLicUser>(other.User);
        }

        public string FeatureName { get; set; }

        public int Free { get; set; } = 0;

        public bool IsBase { get; set; } = false;

        public bool IsExtension {  get; set; } = false;

        public bool IsOption { get; set; } = false;

        public bool NotFound { get; set; } = false;
        public string TranslatedFeatureName { get; set; }

        public string TriadServers { get; set; }

        public int Used { get; set; } = 0;

        public List<GTPtcLicUser> User { get; set; }

        public string UserList {
            get {
                StringBuilder sb = new StringBuilder("");
                foreach( GTPtcLicUser user in 
                    User.Where( u => u.Name != null))
                {
                    // A non-empty alias is shown in place of the name; users with a null name are
                    // skipped.
                    sb.Append(user.Alias.IsEmpty() ? user.Name : user.Alias).Append("\n");
                }
                // The trailing newline is trimmed, and an empty list gives null rather than an
                // empty string.
                return ( sb.Length > 0) ? sb.ToString().TrimEnd() : null;
            }
        }

        public void AddFree(string free)
        {
            try
            {
                // If the text can't be parsed, the exception is swallowed and Free keeps its
                // earlier value, which is 0 when called from the constructor.
                Free = int.Parse(free);
            }
            catch
            { }
        }

        public void AddToCount(GTLicServerResponse licServerResponse)
        {
            // A -1 on either side keeps the total at -1, so 3 and -1 give -1, while 3 and 4 give
            // 7; Used is always summed.
            if (Free == -1 || licServerResponse.Free == -1)
                Free = -1;
            else
                Free += licServerResponse.Free;
            Used += licServerResponse.Used;
        }

        public void AddUsed(string used)
        {
            try
            {
                Used = int.Parse(used);
            }
            catch
            { }
        }
        public void AddUsers(List<GTPtcLicUser> user)
        {
            // A null list is ignored; because the filter is evaluated lazily, duplicates within
            // the incoming list are also skipped.
            if (user != null)
                foreach (GTPtcLicUser u in user.Where(u => !User.Contains(u)))
                    User.Add(u);
        }
    }
}
