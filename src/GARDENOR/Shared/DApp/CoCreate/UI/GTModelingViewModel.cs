/*
 * Backs the settings view of a modeling project, which it holds only through a weak reference and
 * resolves on each use, skipping the work once the project is gone. Calc fills the display
 * properties on the UI thread, preferring project values and falling back to the system
 * environment. CalcLics fetches page "i" from a license server and merges its rows into a new
 * LicenseList. CalcLicUser fetches page "c" and attaches users only to licenses already in that
 * list, so it depends on a prior CalcLics. Setting Lang or SelectedIndex also writes the value
 * outside this object.
 */
using HtmlDocument = HtmlAgilityPack.HtmlDocument;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using CreoApp.DApp.Creo.UI.Starter.Helper;
using GARDENOR.Core.DApp.CoCreate;
using GARDENOR.Core.DApp.CoCreate.License;
using GARDENOR.Shared.DApp.Generic;
using HtmlAgilityPack;
using PostSharp.Patterns.Model;
using Shared.Enums;
using Shared.Enums.SUT;
using Shared.Extensions;
using Shared.i18n;
using Shared.Threading;
using Shared.Util;
using Api.Enums.SUT;

namespace GARDENOR.Shared.DApp.CoCreate.UI {

	[NotifyPropertyChanged(ExcludeExplicitProperties = true)]
	public class GTModelingViewModel : GTGenericCoCreateViewModel {
		public GTModelingViewModel(GTModelingProject project, GTModelingApp app)
		{
			// A weak reference does not keep the project alive, so every member must resolve it
			// with TryGetTarget and stop when it returns nothing.
			Prj = new WeakReference<GTModelingProject>(project);
		}

		private string lang;
		protected override void ChangeSetting(string propertyName) {

			if (Prj == null) return;
			Prj.TryGetTarget(out GTModelingProject prj);
			if (prj == null) return;


            
			// Only the "Lang" property reacts here: it is reported to telemetry and copied back
			// into the project.
			if (propertyName == "Lang") {
				Globals.TelemetryProxy.SendStoryLine("Ced_Lang_Change", $"lang: {Lang}");
				prj.Prj.Lang = Lang;
			}

		}

		public void Calc() {
			GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
				Prj.TryGetTarget(out GTModelingProject prj);
				if (prj == null) return;
				Name = prj.Prj.Name;

				// The system install dir is the default. A project dir replaces it only for the
				// Path version and only when non-empty. The app definition path is the last
				// fallback.
				SdDir = prj.SysEnv.InstallDir;
				if (prj.Prj.Version == App_CED.DApp.CoCreate.Enum.GTCedVersion.Path && !(prj.Prj.InstallDir.IsEmpty())) {
					SdDir = prj.Prj.InstallDir;
				}

				if (SdDir.IsEmpty()) {
					SdDir = prj.App.AppDefinition.PathName;
				}

				UserDir = prj.Prj.UserDir.IsEmpty() ? prj.SysEnv.UserDir : prj.Prj.UserDir;
				Lang = prj.Prj.Lang.IsEmpty() ? prj.SysEnv.Lang : prj.Prj.Lang;

				CorpDir = prj.Prj.CorpDir;
				SiteDir = prj.Prj.SiteDir;
				// Inherit defers to the system setting, and only Yes yields true; for example,
				// project Inherit with system No gives false.
				LicCalc = prj.Prj.ShowLics == GTYesNo.Inherit ? prj.SysEnv.ShowLics == GTYesNo.Yes : prj.Prj.ShowLics == GTYesNo.Yes;
				LicGetUsedBy = prj.Prj.GetUsedBy == GTYesNo.Inherit ? prj.SysEnv.GetUsedBy == GTYesNo.Yes : prj.Prj.GetUsedBy == GTYesNo.Yes;

				LangIsSelectable = prj.SysEnv.StandardSystemEnvs.DisplayLangSel;

				// A non-empty project server string replaces the system one entirely. Commas count
				// as semicolons, so "a,b;;c" yields servers a, b and c.
				if (!prj.Prj.LicServer.IsEmpty()) {
					var cids = prj.Prj.LicServer.Replace(',', ';').Split(Separator, StringSplitOptions.RemoveEmptyEntries);
					LicServers = new ObservableCollection<GTCedLicServer>(cids.Select(x => new GTCedLicServer(x)));

				} else {
					string[] cids = prj.SysEnv.LicenseServer.Replace(',', ';').Split(Separator, StringSplitOptions.RemoveEmptyEntries);
					LicServers = new ObservableCollection<GTCedLicServer>(cids.Select(x => new GTCedLicServer(x)));
				}


                // The default user directory is built only when neither the project nor the system
                // supplied one.
                if (!UserDir.IsEmpty()) return;

				string st = prj.Prj.Version.GetDisplayNameAttribute();
				// The third space-separated word of the display name becomes the version folder,
				// so "x y z" gives "z". A name with fewer than three words gives an empty string.
				string vers = st.Split(' ').Length < 3 ? string.Empty : st.Split(' ')[2];
                UserDir = GTFileUtil.PathCombine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"PTC", $"Creo Elements {st}", vers);
        
            });
		}

		public void CalcLics(GTCedLicServer srv) {
			// The server is marked requested and up before the fetch, and AnalyseLicServerPage
			// clears Up if the fetch fails. LicenseList is replaced beforehand, so earlier results
			// are dropped even when the fetch fails.
			srv.NotRequested= false;
            srv.Up = true;
			LastLicAnalyze = GTLangUtil.GetTranslation("PTC_Lic_Analyze_Age_Now");
			LicenseList = new GTCoCreateLicenseList();
			var table = AnalyseLicServerPage(srv,"i");
			GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
				foreach (var row in table) {
					// Rows whose second cell is the "other" marker are named by the fourth cell.
					// Repeated names add their counts, so 2 and 3 available become "5".
					string licName = row[1] == "--- other ---" ? row[3] : row[1];
					var lic = LicenseList.FirstOrDefault(x => x.LicenseName == licName);
					if (lic == null) {
						LicenseList.Add(new GTCoCreateLicense(row[0], licName, row[4], row[5]));

					} else {
						lic.LicenseAvi = (int.Parse(lic.LicenseAvi) + int.Parse(row[4])).ToString() ?? "";
						lic.LicenseUsed = (int.Parse(lic.LicenseUsed) + int.Parse(row[5])).ToString() ?? "";
					}
				}
            });
        }

		public void CalcLicUser(GTCedLicServer srv) {
			// On this page, cell 0 holds the user and cell 5 holds that user's licenses.
			var table = AnalyseLicServerPage(srv,"c");
			GTDispatcherHelper.CheckBeginInvokeOnUI(() => {
                foreach (List<string> row in table) {
					// The sixth column holds space-separated entries such as "name(…)"; only the
					// part before "(" is kept, and "&nbsp;" placeholders are removed.
					List<string> lics = row[5].Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)
							 .Select(x => x.Split('(')[0])
							 .Where(x => x != "&nbsp;")
							 .ToList();
					if (lics.Count == 0) continue;

					AddLicUser(lics, row[0]);
				}
            });

		}


		public override void FetchData(long id) {
		}

		private void AddLicUser(List<string> lics, string user) {
			foreach (var lic in lics) {
				// Licenses are matched by key, which CalcLics took from cell 0. Unknown licenses
				// are skipped, and a user is listed at most once per license.
				var licObj = LicenseList.FirstOrDefault(x => x.LicenseKey == lic);
				if (licObj == null || licObj.UserList.Contains(user)) continue;

				licObj.UserList.Add(user);
			}
		}

		private static List<List<string>> AnalyseLicServerPage(GTCedLicServer srv, string licPage) {
			List<List<string>> table = [];
            using HttpClient client = new HttpClient();
			try	{
				// An empty server name targets localhost.
				string url = srv.Name.IsEmpty() ? $"http://localhost:17171/{licPage}.html" : $"http://{srv.Name}:17171/{licPage}.html";
				string html = client.GetStringAsync(url).Result;
				HtmlDocument doc = new HtmlDocument();
				doc.LoadHtml(html);
				// Rows from every table are flattened, and Skip(1) drops only the first row
				// overall. Rows with fewer than two cells are discarded.
				table =doc.DocumentNode.SelectNodes("//table")
					      .Descendants("tr")
						  .Skip(1)
						  .Where(tr => tr.Elements("td").Count() > 1)
					      .Select(tr => tr.Elements("td").Select(td => td.InnerText.Trim()).ToList())
                          .ToList();
			}
			catch	{
				// On any failure the result stays an empty table.
				srv.Up = false;
			}
			return table;
		}	
		#region Params
		private static readonly char[] Separator = new[] {';'};

		/// <summary>
		/// Gets or sets corpDir.
		/// </summary>
		public string CorpDir { get; set; }

		public string Lang {
			get => this.lang;
			set {
				// The value is stored under the project id even when unchanged, including when
				// Calc assigns it.
				this.SetProperty(ref this.lang, value);
				Prj.TryGetTarget(out GTModelingProject prj);
				if (prj == null) return;


				UserContext.UserCustomization.AddUserCustomization(prj.Id, GTProjectType.Modeling, "cedModelingLang", value);
			}
		}

		/// <summary>
		/// Gets or sets langIsSelectable.
		/// </summary>
		public global::Shared.Enums.SUT.GTYesNo LangIsSelectable { get; private set; }

		/// <summary>
		/// Gets or sets lastLicAnalyze.
		/// </summary>
		public string LastLicAnalyze { get; set; }

		/// <summary>
		/// Gets or sets licCalc.
		/// </summary>
		public bool LicCalc { get; set; }

		/// <summary>
		/// Gets or sets licGetUsedBy.
		/// </summary>
		public bool LicGetUsedBy { get; set; }

		/// <summary>
		/// Gets or sets licServers.
		/// </summary>
		public ObservableCollection<GTCedLicServer> LicServers { get; set; }

		/// <summary>
		/// Gets or sets name.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Gets prj.
		/// </summary>
		public WeakReference<GTModelingProject> Prj { get; }

		/// <summary>
		/// Gets or sets sdDir.
		/// </summary>
		public string SdDir { get; set; }

		/// <summary>
		/// Gets or sets selectableLangs.
		/// </summary>
		public ObservableCollection<string> SelectableLangs { get; set; }

		private int selectedIndex;

		/// <summary>
		/// Gets or sets siteDir.
		/// </summary>
		public string SiteDir { get; set; }

		/// <summary>
		/// Gets or sets userDir.
		/// </summary>
		public string UserDir { get; set; }

		#endregion

		public int SelectedIndex {
			get => this.selectedIndex;
			set {
				// The index is pushed to the helper only when it changed and the project is alive.
				// A missing helper is tolerated.
				if (!this.SetProperty(ref this.selectedIndex, value)) return;
				if (Prj == null) return;
				if (!Prj.TryGetTarget(out GTModelingProject prj)) return;

				var selectedInfoHelper = CommunityToolkit.Mvvm.DependencyInjection.Ioc.Default.GetService<GTSelectedInfoHelper>();
				if (selectedInfoHelper != null)
					selectedInfoHelper[prj] = this.SelectedIndex;
			}
		}

		public override int SortPos { get; set; }
	}
}
