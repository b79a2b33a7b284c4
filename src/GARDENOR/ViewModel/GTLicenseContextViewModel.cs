/*
 * Merges license-server responses into per-feature totals, sorts them into base, extension, option
 * and not-found collections, and derives the free-license count and its display text. CalcLics
 * runs once per server under a lock on _responseList: it adds each server's matching responses
 * into _dict, then calls FillCollections and CalcFreeLics. ClearLics creates fresh dictionaries
 * and empties the collections. Without it, later CalcLics calls keep adding to earlier totals. A
 * dispatcher timer ages the last analysis and refreshes LastAnalyze, and OnLangChanged translates
 * that text again from the stored key.
 */
using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.Shared.DApp.Creo.License;
using GARDENOR.Shared.DApp.Creo.UI;
using PostSharp.Extensibility;
using PostSharp.Patterns.Model;
using Shared;
using Shared.Extensions;
using Shared.i18n;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.ViewModel;
using System.Collections.ObjectModel;
using System.Text;
using Shared.Threading;

namespace GARDENOR.ViewModel
{
   [HasInheritedAttribute]
   [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
   public class GTLicenseContextViewModel : GTBindableBaseNoValidation, IDisposable
   {
      /// <summary>
      /// Held weakly so this view model does not keep the project alive; LicMightChanged releases
      /// the timer and messenger once the target is gone.
      /// </summary>
      private readonly WeakReference<GTCreoProject> _prj;
      /// <summary>
      /// Also serves as the lock object for CalcLics. Each CalcLics call appends every current
      /// _dict value, so the list can hold the same response several times; FillCollections skips
      /// items already in a collection.
      /// </summary>
      private readonly List<GTLicServerResponse> _responseList;
      private readonly DispatcherTimer _timer;
      /// <summary>
      /// Feature name to merged response; merged entries are copies, so counts and users from later
      /// servers add onto them.
      /// </summary>
      private Dictionary<string, GTLicServerResponse> _dict;
      /// <summary>
      /// Feature name to triad server string, used to skip a feature's triad response after it has
      /// been recorded once.
      /// </summary>
      private Dictionary<string, string> _dictTriad;
      private bool _dupGroup;
      private bool _isCalcExtensions;
      private bool _iShownExtensions;
      /// <summary>
      /// Translation key of the current LastAnalyze text, kept so a language change can translate
      /// the same message again.
      /// </summary>
      private string _lastAnalyzeKey;
      /// <summary>
      /// Minutes, ticks or similar units since the last analysis, raised by each timer tick; -1
      /// marks that no analysis has been requested.
      /// </summary>
      private int _requestAge;

      [IgnoreAutoChangeNotification]
      public ObservableCollection<GTLicServerResponse> BaseLic { get; set; }

      [IgnoreAutoChangeNotification]
      public ObservableCollection<GTLicServerResponse> Extensions { get; set; }

      public int FreeLicCount { get; private set; }

      [IgnoreAutoChangeNotification]
      public string FreeLics { get; set; }

      [IgnoreAutoChangeNotification]
      public string LastAnalyze { get; set; }

      [IgnoreAutoChangeNotification]
      public ObservableCollection<GTLicServerResponse> NotFoundCollection { get; set; }

      [IgnoreAutoChangeNotification]
      public ObservableCollection<GTLicServerResponse> Options { get; set; }

      [IgnoreAutoChangeNotification]
      public string TooltipLic { get; set; }

      [IgnoreAutoChangeNotification]
      public List<GTPtcLicUser> User { get; set; }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            ReleaseUnmanagedResources();
         }
      }

      /// <summary>
      /// When isBorrowed is true, nothing is merged, and neither the collections nor the free count
      /// are recomputed; only the three flags are stored.
      /// </summary>
      public void CalcLics(GTPtcLicServer server, List<string> features, bool iShownExtensions, bool isCalcExtensions, bool dupGroup, bool isBorrowed)
      {
         lock (_responseList)
         {
            _dupGroup = dupGroup;
            _isCalcExtensions = isCalcExtensions;
            _iShownExtensions = iShownExtensions;
            if (!isBorrowed)
            {
               server.NotRequested = false;
               // A server counts as up when at least one of its responses is not NotFound.
               server.Up = server.Requester.Any(x => !x.Value.NotFound);
               if (server.Up)
               {
                  if (server.Requester != null)
                  {
                     // Keeps responses for requested features or known options, and drops triad
                     // responses whose key already has an entry in _dictTriad.
                     foreach (GTLicServerResponse licServerResponse1 in server.Requester.Where(licServerResponse => features.Contains(licServerResponse.Key) || IsKnownFeature(licServerResponse.Value))
                                                                                       .Where(licServerResponse => licServerResponse.Value.TriadServers.IsEmpty() || !_dictTriad.ContainsKey(licServerResponse.Key))
                                                                                       .Select(x => x.Value))
                     {
                        if (!licServerResponse1.TriadServers.IsEmpty())
                        {
                           _dictTriad.Add(licServerResponse1.FeatureName, licServerResponse1.TriadServers);
                        }

                        // The first server reporting a feature supplies a copy; later servers add
                        // their counts and users to that copy.
                        if (!_dict.TryGetValue(licServerResponse1.FeatureName, out GTLicServerResponse? licServerResponse))
                        {
                           _dict.Add(licServerResponse1.FeatureName, new GTLicServerResponse(licServerResponse1));
                        }
                        else
                        {
                           licServerResponse.AddToCount(licServerResponse1);
                           licServerResponse.AddUsers(licServerResponse1.User);
                        }
                     }
                  }

                  // Runs even when Requester is null, so the existing _dict totals are appended
                  // again.
                  foreach (KeyValuePair<string, GTLicServerResponse> source in _dict)
                  {
                     _responseList.Add(source.Value);
                  }
               }

               // Collections are filled first because CalcFreeLics reads BaseLic and Extensions.
               FillCollections();
               CalcFreeLics();
            }
         }
      }

      public void ClearLics(bool resetLastAnalyze)
      {
         User = new List<GTPtcLicUser>();
         _responseList.Clear();
         BaseLic.Clear();
         Extensions.Clear();
         Options.Clear();
         NotFoundCollection.Clear();
         FreeLics = "";
         _dict = new Dictionary<string, GTLicServerResponse>();
         _dictTriad = new Dictionary<string, string>();
         if (resetLastAnalyze)
         {
            // Restarts the age at zero and switches the label to the "now" text.
            _requestAge = 0;
            _lastAnalyzeKey = "PTC_Lic_Analyze_Age_Now";
            LastAnalyze = GTLangUtil.GetTranslation("PTC_Lic_Analyze_Age_Now");
         }
      }

      public bool HasAnyUsers()
      {
         return _dict.Any(x => x.Value.User.Count > 0);
      }

      public void LicMightChanged()
      {
         // Also returns when no project reference was ever given.
         if (_prj == null)
         {
            return;
         }

         _prj.TryGetTarget(out GTCreoProject? prj);

         if (prj == null)
         {
            ReleaseUnmanagedResources();
         }
         else
         {
            prj.LicMightChanged();
         }
      }

      public void SetServerStatus()
      {
         GTPtcLicServerViewModel? licServerViewModel = Ioc.Default.GetService<GTPtcLicServerViewModel>();
         if (licServerViewModel != null)
         {
            foreach (GTPtcLicServer licServer in licServerViewModel)
            {
               // Marks every server as not requested exactly when no analysis has been requested.
               licServer.NotRequested = _requestAge == -1;
            }
         }
      }

      private void CalcFreeLics()
      {
         int freeBase = 0;
         int usedBase = 0;
         StringBuilder sbBase = new StringBuilder();
         // int.MinValue means no extension has been seen yet; the first extension always passes
         // the filter below.
         int freeExt = int.MinValue;
         int usedExt = 0;
         StringBuilder sbExt = new StringBuilder();

         // Free and used counts are summed over all base features. The builder is replaced on each
         // pass, so the base tooltip ends up holding the last base feature's name.
         foreach (GTLicServerResponse b in BaseLic)
         {
            if (freeBase == b.Free)
            {
               sbBase.Append(b.TranslatedFeatureName).Append("\n");
            }

            freeBase += b.Free;
            usedBase += b.Used;

            sbBase = new StringBuilder(b.TranslatedFeatureName).Append("\n");
         }

         int maxBase = freeBase + usedBase;
         if (_isCalcExtensions)
         {
            // The filter reads the current freeExt while iterating, so only extensions with free
            // counts at or below the lowest so far are kept. For example, with free counts 5, 3, 3
            // the lowest becomes 3, and both names with 3 end up in the tooltip.
            foreach (GTLicServerResponse lic in Extensions.Where(lic => freeExt == int.MinValue || lic.Free <= freeExt))
            {
               if (freeExt == lic.Free)
               {
                  sbExt.Append(lic.TranslatedFeatureName).Append("\n");
               }
               else
               {
                  freeExt = lic.Free;
                  // For the extension case, the maximum is that extension's own free plus used
                  // count.
                  usedExt = lic.Free + lic.Used;
                  sbExt = new StringBuilder(lic.TranslatedFeatureName).Append("\n");
               }
            }
         }

         // The scarcest extension decides the result only when extensions are calculated, some
         // exist, and its free count is below the summed base free count; otherwise the base sums
         // are used.
         int free = _isCalcExtensions && Extensions.Count > 0 && freeExt < freeBase ? freeExt : freeBase;
         int max = _isCalcExtensions && Extensions.Count > 0 && freeExt < freeBase ? usedExt : maxBase;
         TooltipLic = _isCalcExtensions && Extensions.Count > 0 && freeExt < freeBase ? sbExt.ToString().TrimEnd() : sbBase.ToString().TrimEnd();
         // Applies when no contributing feature name was collected.
         if (TooltipLic.IsEmpty())
         {
            TooltipLic = "Uncounted";
         }

         DecideUiText(free, max);
      }

      /// <summary>
      /// The order of the checks matters: any positive free count wins, then the timeout state,
      /// then the int.MinValue marker, then negative counts as uncounted. Zero comes last. Timeout
      /// and uncounted both set the count to 9999.
      /// </summary>
      private void DecideUiText(int free, int max)
      {
         if (free > 0)
         {
            FreeLics = GTLangUtil.GetTranslation("PTC_Lic_Free", free, max);
            FreeLicCount = free;
         }
         else if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.LicTimeout))
         {
            FreeLics = GTLangUtil.GetTranslation("PTC_Lic_Timeout");
            FreeLicCount = 9999;
         }
         else if (free == int.MinValue)
         {
            FreeLics = GTLangUtil.GetTranslation("PTC_Lic_Free", 0, 0);
            FreeLicCount = 0;
         }
         else if (free < 0)
         {
            FreeLics = GTLangUtil.GetTranslation("PTC_Lic_Uncounted");
            FreeLicCount = 9999;
         }
         else
         {
            // Zero free while XTOP is found, duplicate groups are allowed and a positive maximum
            // exists shows the duplicate-group text instead of zero of max.
            if (AppContext.AppStatus.Contains(global::Shared.AppStatus.GTAppStates.XtopFound) && _dupGroup && max > 0)
            {
               //JuSt FOR Creo XTOP -> none license is use
               FreeLics = GTLangUtil.GetTranslation("PTC_Lic_Dup_Group", max);
            }
            else
            {
               FreeLics = GTLangUtil.GetTranslation("PTC_Lic_Free", free, max);
            }
            FreeLicCount = free;
         }
      }

      private void FillCollections()
      {
         // Items are only added, never removed, so the collections depend on ClearLics to drop
         // stale entries.
         foreach (GTLicServerResponse x in _responseList.Where(x => x.IsBase).Where(x => !BaseLic.Contains(x)))
         {
            BaseLic.Add(x);
         }

         // When extensions are hidden, both extensions and options are cleared rather than filled.
         if (_iShownExtensions)
         {
            foreach (GTLicServerResponse x in _responseList.Where(x => x.IsExtension).Where(x => !Extensions.Contains(x)))
            {
               Extensions.Add(x);
            }
         }
         else
         {
            Extensions.Clear();
         }

         if (_iShownExtensions)
         {
            foreach (GTLicServerResponse x in _responseList.Where(x => x.IsOption).Where(x => !Options.Contains(x)))
            {
               Options.Add(x);
            }
         }
         else
         {
            Options.Clear();
         }

         foreach (GTLicServerResponse x in _responseList.Where(x => x.NotFound).Where(x => !NotFoundCollection.Contains(x)))
         {
            NotFoundCollection.Add(x);
         }
      }

      private static bool IsKnownFeature(GTLicServerResponse licServerResponse)
      {
         // A not-found option is rejected outright; every other response counts as known only if
         // its feature name is in the analyzer's options list.
         if (licServerResponse.NotFound && licServerResponse.IsOption)
         {
            return false;
         }

         return GTAbstractLicAnalyzer.OptionsList.Contains(licServerResponse.FeatureName);
      }

      private void OnLangChanged(object recipient, GTLangChangedMessage message)
      {
         LastAnalyze = GTLangUtil.GetTranslation(_lastAnalyzeKey, _requestAge);
      }

      private void ReleaseUnmanagedResources()
      {
         // Stops language updates and timer ticks; the same path runs from Dispose and when the
         // project has been collected.
         GTMessenger.Unregister<GTLangChangedMessage>(this);
         WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_timer, nameof(DispatcherTimer.Tick), Timer_Tick);
         _timer.Stop();
      }

      private void Timer_Tick(object sender, EventArgs e)
      {
         // Marshals to the UI thread because LastAnalyze is bound text.
         GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
         {
            if (_requestAge == -1)
            {
               _lastAnalyzeKey = "PTC_Lic_Analyze_Age_Never";
               LastAnalyze = GTLangUtil.GetTranslation("PTC_Lic_Analyze_Age_Never");
            }
            else
            {
               // Atomic increment, then the age is formatted into the "time" message.
               Interlocked.Increment(ref _requestAge);
               _lastAnalyzeKey = "PTC_Lic_Analyze_Age_Time";
               LastAnalyze = GTLangUtil.GetTranslation("PTC_Lic_Analyze_Age_Time", _requestAge);
            }
         });
      }
   }
}
