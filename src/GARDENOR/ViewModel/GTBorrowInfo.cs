using GARDENOR.Clocking.ViewModel;
using GARDENOR.Shared.Lics;
using PostSharp.Patterns.Model;
using System.Collections.Generic;
using System.Windows;

namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTBorrowInfo : global::Shared.ViewModel.GTBindableBaseNoValidation
    {
        string gtfcEndDate;
        public string GtfcEndDate { get => gtfcEndDate; set => gtfcEndDate = value; }

        Visibility gtfcVisibility;
        public Visibility GtfcVisibility { get => gtfcVisibility; set => gtfcVisibility = value; }

        string gardenorEndDate;
        public string GardenorEndDate { get => gardenorEndDate; set => gardenorEndDate = value; }
        public void Fetch()
        {
            // Reload the borrowed licences first so the dates below reflect the current borrow
            // state rather than an earlier read.
            StarterContext.BorrowedLicHolder.ReRead();
            var names = new List<string>() { "gardenor_creo" };
            // The "gardenor_adv_ext" licence counts toward the main-tools date only when units are in
            // use.
            if(Globals.UseUnits())
            {
                names.Add("gardenor_adv_ext");
            }
            var enddate = StarterContext.BorrowedLicHolder.GetBorrowEndDate(names, GTLicType.Genius);
            GardenorEndDate = enddate?.Date.ToString("d") ?? "";
            var fcenddate = StarterContext.BorrowedLicHolder.GetBorrowEndDate("gt_", GTLicType.Genius);
            GtfcEndDate = fcenddate?.Date.ToString("d") ?? "";
            var gtuenddate = StarterContext.BorrowedLicHolder.GetBorrowEndDate("gtu", GTLicType.Genius);
            // A "gtu" or "gtfc" date can only lower an existing "gt_" date. Without a "gt_" date,
            // the full-package date stays empty.
            if (gtuenddate != null && fcenddate != null && gtuenddate < fcenddate)
            {
                GtfcEndDate = gtuenddate.Value.Date.ToString("d");
            }
            var gtfcuenddate = StarterContext.BorrowedLicHolder.GetBorrowEndDate("gtfc", GTLicType.Genius);
            // This compares against the "gt_" date, not against the value possibly set from "gtu"
            // above.
            if (gtfcuenddate != null && fcenddate != null && gtfcuenddate < fcenddate)
            {
                GtfcEndDate = gtfcuenddate.Value.Date.ToString("d");
            }
            // An empty string means no full-package date, which hides the line.
            GtfcVisibility = !string.IsNullOrEmpty(GtfcEndDate) ? Visibility.Visible : Visibility.Collapsed;
        }


    }
}
