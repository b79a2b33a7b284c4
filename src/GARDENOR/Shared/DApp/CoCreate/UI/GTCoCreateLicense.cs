/*
 * Holds one license row for display. Key and name are fixed at construction, while avi, used value
 * and user list stay editable. UsedBy joins the user names into one multi-line text, and
 * GTCoCreateLicenseList lets bound lists see rows being added or removed.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Extensions;
using System.Collections.ObjectModel;
using System.Text;

namespace GARDENOR.Shared.DApp.CoCreate.UI;

public class GTCoCreateLicense
{
  public GTCoCreateLicense(string key, string name, string avi, string used)
  {
    LicenseKey  = key;
    LicenseName = name;
    LicenseAvi  = avi;
    LicenseUsed = used;
    UserList    = new List<string>();
  }

  public string LicenseAvi { get; set; }

  public string LicenseKey { get; }

  public string LicenseName { get; }

  public string LicenseUsed { get; set; }

  public string UsedBy
  {
    get
    {
      var builder = new StringBuilder("");
      foreach (var user in from u in UserList
                           where !u.IsEmpty()
                           select u)
      {
        builder.Append(user)
               .Append('\n');
      }

      // Non-empty names are joined by newlines and TrimEnd drops the last one, e.g. ["a", "", "b"]
      // gives "a\nb".
      return builder.Length > 0 ? builder.ToString().TrimEnd() : string.Empty;
    }
  }

  public List<string> UserList { get; set; }
}

public class GTCoCreateLicenseList : ObservableCollection<GTCoCreateLicense>;
