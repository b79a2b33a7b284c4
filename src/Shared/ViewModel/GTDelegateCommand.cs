using System;
using System.Windows.Input;

namespace Shared.ViewModel;

/// <summary>
/// Runs an action; it can execute while the predicate set by SetCanExecute holds (always, until one is set).
/// </summary>
public class GTDelegateCommand : ICommand
{
    private readonly Action _execute;
    private Func<bool> _canExecute;

    public GTDelegateCommand(Action execute) => _execute = execute;

    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public void SetCanExecute(Func<bool> canExecute)
    {
        _canExecute = canExecute;
        CommandManager.InvalidateRequerySuggested();
    }

    public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

    public void Execute(object parameter) => _execute();
}
