/*
 * Lets the user choose a number of days and borrow licenses for a project for that long. The
 * constructor gets the project from the view model's weak reference, bounds the day picker by the
 * project's limits, and shows today and the resulting end date. Borrow sends a borrow message with
 * the days and the project's license context. It then writes two expiry dates and the borrow
 * settings into the app's additional environment and calls prj.Start. Last, it hides the top
 * flyout. This order puts every environment entry in place before Start is called.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using GARDENOR.Core;
using GARDENOR.Core.DApp.Creo;
using GARDENOR.ViewModel;
using MahApps.Metro.Controls;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Starter.License;
using UserControl = System.Windows.Controls.UserControl;

namespace GARDENOR.Shared.DApp.Creo.UI.Starter
{
    /// <summary>
    /// Interaction logic for GTBorrowLicenses.xaml
    /// </summary>
    public partial class GTBorrowLicenses : UserControl
    {
        private readonly GTCreoInfoViewModel _model;

        public GTBorrowLicenses(GTCreoInfoViewModel model)
        {
            this.InitializeComponent();
            this._model = model;
            // If the weak target has been collected, the control keeps whatever limits and text
            // its markup gave it.
            this._model.Prj.TryGetTarget(out var prj);
            if (prj == null)
                return;

            this.Days.Minimum = 0;

            // A null or negative project limit falls back to 14, while a limit of 0 is kept and
            // allows only zero days.
            if (prj.Prj.MaxLicBorrowDuration.HasValue && prj.Prj.MaxLicBorrowDuration >= 0)
                this.Days.Maximum = prj.Prj.MaxLicBorrowDuration.Value;
            else
                this.Days.Maximum = 14;

            if (prj.Prj.DefaultLicBorrowDuration.HasValue && prj.Prj.DefaultLicBorrowDuration >= 0)
                this.Days.Value = prj.Prj.DefaultLicBorrowDuration.Value;
            else
                this.Days.Value = 10;

            this.StartDate.Text = DateTime.Now.ToString("D");
            // Days.Value is nullable, so an empty picker counts as 0 days and the end date equals
            // today.
            this.EndDate.Text = DateTime.Now.AddDays(this.Days.Value.GetValueOrDefault()).ToString("D");
        }


        private void Borrow(object sender, RoutedEventArgs e)
        {
            this.DoBorrowGardenor();
            this.DoBorrowGtfc();
            this.DoBorrowMpu();
            // The days go in as the nullable double's own ToString text, unlike the other steps,
            // which use GetValueOrDefault.
            this.DoBorrowCreo(this.Days.Value.ToString());
            DoClose();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false));
        }

        private void DoBorrowCreo(string days)
        {
            // Each helper resolves the weak reference again and silently skips its work if the
            // project is gone, so a borrow can be partly applied.
            if (!(this._model.Prj.TryGetTarget(out var prj)))
                return;

            prj.App.AdditionalEnv["LM_BORROW_DURATION"] = days;
            prj.App.AdditionalEnv["PRO_ALLOW_EARLY_RETURN"] = "true";
            prj.App.Borrow = true;

            prj.Start(new GTStarterAppLicenseContext());
        }

        private void DoBorrowGtfc()
        {
            if (!(this._model.Prj.TryGetTarget(out var prj)))
                return;

            // The invariant culture keeps the month abbreviation independent of the UI culture, in
            // day-month-year form.
            prj.App.AdditionalEnv["GTFC_BORROW"] = DateTime.Now
                .AddDays(this.Days.Value.GetValueOrDefault()).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }

        private void DoBorrowGardenor()
        {
            if (!(this._model.Prj.TryGetTarget(out var prj)))
                return;

            GTMessenger.Send(new GTBorrowLicenseMessage(this.Days.Value.GetValueOrDefault(), prj.LicenseContext));
        }

        private void DoBorrowMpu()
        {
            if (!(this._model.Prj.TryGetTarget(out var prj)))
                return;

            prj.App.AdditionalEnv["MPU_BORROW"] = DateTime.Now
                .AddDays(this.Days.Value.GetValueOrDefault()).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
        }

        private static void DoClose()
        {
            GTMessenger.Send(new GTShowFlyout(GTShowFlyout.GTFlyoutPosition.Top, false));
        }

        /// <summary>
        /// Recomputes from the current clock on every change of the picker's value.
        /// </summary>
        private void SetEndDate(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            this.EndDate.Text = DateTime.Now.AddDays(this.Days.Value.GetValueOrDefault()).ToString("D");
        }
    }
}
