/*
 * Base for project view models that sends each PropertyChanged notification raised by the instance
 * to a subclass's Save handler, subscribed through WeakEventManager.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PostSharp.Patterns.Model;
using PostSharp.Patterns.Threading;
using CommunityToolkit.Mvvm.Messaging;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Windows;

namespace GARDENOR.Shared.ViewModel
{
   [NotifyPropertyChanged(ExcludeExplicitProperties = true)] public abstract class GTAbstractProjectViewModel<T> : GTAbstractHasToolTipViewModel<T> where T : GTAbstractToolTipViewModel
   {
      protected bool IsInit = false;
      private string title = string.Empty;
      public string Title
      {
         get => title;
         set => title = value; 
      }

      public override string Error => string.Empty;

      protected GTAbstractProjectViewModel()
      {
         // Subscribing in the base constructor wires Save before any subclass constructor body
         // runs, so property changes raised there already reach Save.
         WeakEventManager<GTAbstractProjectViewModel<T>, PropertyChangedEventArgs>.AddHandler(this, nameof(PropertyChanged), Save);
      }

      private void UnRegisterForChange()
      {
         WeakEventManager<GTAbstractProjectViewModel<T>, PropertyChangedEventArgs>.RemoveHandler(this, nameof(PropertyChanged), Save);

      }

      /// <summary>
      /// Receives this instance as sender and the changed property's name in e.PropertyName.
      /// </summary>
      protected abstract void Save(object sender, PropertyChangedEventArgs e);
   }
}
