using System;
using System.Windows.Input;

namespace Shared.ViewModel;

/// <summary>
/// A command built with an object initializer: ExecuteDelegate runs with the command parameter,
/// CanExecuteDelegate (when set) decides whether it may.
/// </summary>
public class GTSimpleCommand : ICommand
{
    public Predicate<object> CanExecuteDelegate { get; set; }

    public Action<object> ExecuteDelegate { get; set; }

    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object parameter) => CanExecuteDelegate?.Invoke(parameter) ?? true;

    public void Execute(object parameter) => ExecuteDelegate?.Invoke(parameter);
}
