/*
 * Merges license-server responses into one entry per feature name and splits them into the main
 * license list (feature "solidworks") and an options list. It also builds the free/total text that
 * the UI binds to. CalcLics does the merging under a lock on _responseList, using _dict, which
 * ClearLics replaces before a new round. A timer tick counts the age of the last analysis.
 * LicMightChanged forwards to the owning project through a weak reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using GARDENOR.Core.DApp.SolidWorks;
using GARDENOR.DApp.SolidWorks.License.Data;
using GARDENOR.Shared.DApp.Creo.License;
using PostSharp.Patterns.Model;
using Shared.AppStatus;
using Shared.Extensions;
using Shared.i18n;
using Shared.Threading;
using Shared.ViewModel;

namespace GARDENOR.DApp.SolidWorks.UI.ViewModel
{
    [NotifyPropertyChanged]
    public class GTSolidWorksLicViewModel : GTBindableBaseNoValidation, IDisposable
    {
        /// <summary>
        /// Held weakly, so the view model does not keep the project alive; once the project is
        /// collected, LicMightChanged stops the timer instead.
        /// </summary>
        private readonly WeakReference<GTSolidWorksProject> _prj;
        private readonly List<GTSwLicServerResponse> _responseList;
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Counts timer ticks since the last analysis; -1 shows "never" and flags servers as not
        /// requested, and ClearLics(true) resets it to 0.
        /// </summary>
        private int _requestAge;
        /// <summary>
        /// Keyed by feature name so entries from several servers merge into one; HasAnyUsers reads
        /// it.
        /// </summary>
        private Dictionary<string, GTSwLicServerResponse> _dict;

        #region Properties

        /// <summary>
        /// Set to 9999 rather than a count in the timeout and uncounted cases.
        /// </summary>
        public int FreeLicCount { get; private set; }
        public string FreeLics { get; set; }
        public string LastAnalyze { get; set; }
        public ObservableCollection<GTSwLicServerResponse> Lics { get; set; }
        public ObservableCollection<GTSwLicServerResponse> Options { get; set; }
        public string TooltipLic { get; set; }
        public List<GTPtcLicUser> User { get; set; }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;
            ReleaseUnmanagedResources();
        }

        #endregion

        /// <summary>
        /// <param name="server">The Server</param>
        /// <param name="isBorrowed">Take new items from an allready existing list.</param>
        /// </summary>
        public void CalcLics(GTSolidWorksLicServer server, bool isBorrowed)
        {
            lock (_responseList)
            {
                // When borrowing, no server data is merged; only the collections and the text are
                // rebuilt from the lists already held.
                if (!isBorrowed)
                {
                    server.NotRequested = false;
                    // A server counts as up only if it returned at least one requester entry.
                    server.Up = server.Requester != null && server.Requester.Any();
                    if (server.Up)
                    {
                        if (server.Requester != null)
                            foreach (var item in server.Requester.Select(x => x.Value))
                            {
                                // Example: two servers each reporting "solidworks" give one entry
                                // whose counts and users are combined by AddToCount and AddUsers.
                                if (!_dict.TryGetValue(item.FeatureName, out var element))
                                    _dict.Add(item.FeatureName, new GTSwLicServerResponse(item));
                                else
                                {
                                    element.AddToCount(item);
                                    element.AddUsers(item.User);
                                }
                            }

                        // Appends every dictionary entry, including those already added for
                        // earlier servers; FillCollections skips entries already present.
                        foreach (var item in _dict) _responseList.Add(item.Value);
                    }
                }

                // Collections must be filled first, because CalcFreeLics sums over Lics.
                FillCollections();
                CalcFreeLics();
            }
        }

        public void ClearLics(bool resetLastAnalyze)
        {
            User = new List<GTPtcLicUser>();
            _responseList.Clear();
            Lics.Clear();
            Options.Clear();
            FreeLics = "";
            _dict = new Dictionary<string, GTSwLicServerResponse>();
            // Passing false keeps the current age, so the age text continues counting.
            if (resetLastAnalyze)
            {
                _requestAge = 0;
                LastAnalyze = GTLangUtil.GetTranslation("PTC_Lic_Analyze_Age_Now");
            }
        }

        public bool HasAnyUsers()
        {
            return _dict.Any(x => x.Value.User.Count > 0);
        }

        public void LicMightChanged()
        {
            // If the project was collected, the timer is stopped so ticks no longer update this
            // instance.
            if (_prj == null) return;
            _prj.TryGetTarget(out var prj);
            if (prj == null) ReleaseUnmanagedResources();
            else prj.LicMightChanged();
        }

        public void SetServerStatus()
        {
            var serverModel = Ioc.Default.GetService<GTSwLicServerViewModel>();
            if (serverModel == null) return;
            // With age -1, every registered server is flagged as not requested.
            foreach (var server in serverModel) server.NotRequested = _requestAge == -1;
        }


        private void CalcFreeLics()
        {
            var free = 0;
            var used = 0;
            var sb = new StringBuilder();
            // Sums Free and Used over the main license entries; for example, Free 3 and Used 2
            // give free 3 and max 5.
            foreach (var item in Lics)
            {
                if (free == item.Free) sb.Append(item.FeatureName).Append('\n');
                free += item.Free;
                used += item.Used;
                sb = new StringBuilder(item.FeatureName).Append('\n');
            }

            var max = free + used;
            TooltipLic = sb.ToString().TrimEnd();
            // An empty Lics leaves the builder empty, which shows "Uncounted".
            if (TooltipLic.IsEmpty()) TooltipLic = "Uncounted";
            DecideUiText(free, max);
        }

        private void DecideUiText(int free, int max)
        {
            // A license timeout in the app status takes precedence; otherwise int.MinValue shows 0
            // of 0, and any other negative sum is shown as uncounted.
            if (AppContext.AppStatus.Contains(GTAppStates.LicTimeout))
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
                FreeLics = GTLangUtil.GetTranslation("PTC_Lic_Free", free, max);
                FreeLicCount = free;
            }
        }

        private void FillCollections()
        {
            // Entries for feature "solidworks" go to Lics and all others to Options; the Contains
            // checks keep repeated list entries from being added twice.
            foreach (var resp in _responseList.Where(x => !Lics.Contains(x) && x.FeatureName == "solidworks"))
                Lics.Add(resp);
            foreach (var resp in _responseList.Where(x => !Options.Contains(x) && x.FeatureName != "solidworks"))
                Options.Add(resp);
        }

        private void ReleaseUnmanagedResources()
        {
            // Called from Dispose and from LicMightChanged once the project is gone.
            WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_timer, "Tick", Timer_Tick);
            _timer.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread because LastAnalyze is bound; for example, three ticks after
            // ClearLics(true) show an age of 3.
            GTDispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (_requestAge == -1) LastAnalyze = GTLangUtil.GetTranslation("PTC_Lic_Analyze_Age_Never");
                else
                {
                    Interlocked.Increment(ref _requestAge);
                    LastAnalyze = GTLangUtil.GetTranslation("PTC_Lic_Analyze_Age_Time", _requestAge);
                }
            });
        }
    }
}
