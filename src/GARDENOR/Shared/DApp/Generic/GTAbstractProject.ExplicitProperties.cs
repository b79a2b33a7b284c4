/*
 * Holds the state of a generic project: a private reference to the application of type A, a
 * private base name, and public properties for the model, names, command arguments, option
 * choices, a save command and a tag list, each marked with PostSharp's ExplicitNotification
 * attribute.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CreoApp.DApp.Creo;
using Database.Model.Templates.System;
using GARDENOR.Shared.DApp.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.Generic;

public abstract partial class GTAbstractProject<A, P, S, M, Lc> :
            GTBindableBase,
            IGTProject<P, S, M, Lc>,
            IGTBasicProject<P, S, Lc>,
            IGTGenericProject,
            IDisposable
            where A : class, IGTApp<P, S, M, Lc>
            where P : class, IGTProjectConfiguration
            where S : class, IGTHasStandardSystemEnvs
            where M : class, IGTViewModelHandler
            where Lc : GTAbstractLicenseContext
{
  #region [Class]
  /// <summary>
  /// Typed by the generic parameter A; being private, only code inside this class can read or
  /// replace it.
  /// </summary>
  private A app;

  private string basePrjNameValue;

  /// <summary>
  /// The setter is protected, so only this class and derived projects can replace the view-model
  /// handler.
  /// </summary>
  [ExplicitNotification()]
  public M Model { get; protected set; }

  [ExplicitNotification()]
  public string Name { get; set; }

  [ExplicitNotification()]
  public string PrjCmdArgs { get; set; }

  [ExplicitNotification()]
  public string PrjName { get; set; }

  /// <summary>
  /// The public setter lets callers swap the whole collection, not only add or remove its items.
  /// </summary>
  [ExplicitNotification()]
  public ObservableCollection<GTProjectOptionsInfo> ProjectChooseKeys { get; set; }

  [ExplicitNotification()]
  public ICommand SaveFav { get; set; }

  [ExplicitNotification()]
  public GTTagList TagList { get; set; }
  #endregion [Class]
}
