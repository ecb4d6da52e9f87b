// Stand-in for the Lorrolor platform: the relay commands of TORREBEX.WPF.Core and HSUCF.WPF.Core.
using System;
using System.Windows.Input;

namespace TORREBEX.WPF.Core
{
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}

namespace HSUCF.WPF.Core
{
    public class RelayCommand : TORREBEX.WPF.Core.RelayCommand
    {
        public RelayCommand(Action execute) : base(execute)
        {
        }
    }
}
