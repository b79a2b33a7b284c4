/*
 * Joins the generic UI creator to the MathCad customization and information controls and the
 * MathCad model type. The constructor hands its model to the base unchanged.
 */
using GARDENOR.Core.DApp.KeyVR;
using GARDENOR.Shared.DApp.Creo.UI;
using GARDENOR.Shared.DApp.Generic;
using GARDENOR.Shared.DApp.KeyVR;
using Shared.Messages;
using Shared.Messages.Impl;
using Shared.Util;
using System.Windows;
using System.Windows.Controls;
using AutoProjectApp.DApp;

namespace GARDENOR.Shared.DApp.MathCad.UI
{
    public class GTMathCadUiCreator : GTGenericAppUiCreator<GTMathCadCustomizationUI, GTMathCadInformation, GTMathCadModel>
    {

        public GTMathCadUiCreator(GTMathCadModel model) : base(model)
        {
        }
    }
}
