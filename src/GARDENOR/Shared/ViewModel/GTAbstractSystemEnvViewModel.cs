namespace GARDENOR.Shared.ViewModel;

using System.ComponentModel;
using System.Windows;

using Database.Model;
using Database.Model.Templates.System;

using global::Shared.DB.Enums;
using global::Shared.Extensions;
using global::Shared.i18n;

public abstract class GTAbstractSystemEnvViewModel<I, T> : GTAbstractHasToolTipViewModel<T>
  where I : class, IGTHasIdentifier, IGTSystemEnvs
  where T : GTAbstractToolTipViewModel
{
  protected bool         IsInit;
  protected I?           TblSystemEnv;
  
  public    string? Title { get; set; } = "";

  protected GTAbstractSystemEnvViewModel()
  {
    // Every property change (after ChangeSetting has copied it into the record) stores the
    // settings row; OnDispose takes the handler off again.
    WeakEventManager<GTAbstractSystemEnvViewModel<I, T>, PropertyChangedEventArgs>.AddHandler(this, "PropertyChanged", this.Save);
  }

  public virtual void FetchData(long id, GTAccessGroupType type)
  {
    // Cleared before the record is replaced so that property changes made while loading the new
    // values are not saved.
    this.IsInit = false;
    this.TblSystemEnv = SutDbContext.Db.GetSystemEnv<I>(id);
  }

  private void Save(object? sender, PropertyChangedEventArgs args)
  {
    // Sender and args are ignored; any property change writes the entire current record.
    if (this.IsInit)
      SutDbContext.Db.Save(this.TblSystemEnv);
  }

  private void OnDispose()
  {
    WeakEventManager<GTAbstractSystemEnvViewModel<I, T>, PropertyChangedEventArgs>.RemoveHandler(this, "PropertyChanged", this.Save);
  }
}
