/*
 * ICommand that forwards Execute to a delegate and CanExecute to an optional predicate; without a
 * predicate, the command is always executable. CanExecuteChanged subscribes through
 * CommandManager.RequerySuggested, so WPF re-queries the command whenever it re-evaluates input
 * state.
 */
using System;
using System.Windows.Input;

namespace TelreVo.UI.Duv.VM
{
	public class RelayCommand : ICommand
	{
		readonly Action<object> _execute;
		readonly Predicate<object> _canExecute;

		public RelayCommand(Action<object> execute) : this(execute, null)
		{ }

		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
		{
			if (execute == null)
				throw new ArgumentNullException("execute");

			_execute = execute;
			_canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return _canExecute == null ? true : _canExecute(parameter);
		}

		public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }

		public void Execute(object parameter) { _execute(parameter); }
	}
}
