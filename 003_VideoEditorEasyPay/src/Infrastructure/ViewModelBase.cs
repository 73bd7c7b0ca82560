/*
 * Base for the view models: a bindable object that MEF notifies once imports are set and that
 * subclasses can dispose. The constructor runs InitCommands and then Init, so their overrides
 * execute before the subclass constructor body and before any imports exist.
 */
using System;
using System.ComponentModel.Composition;

namespace VideoEditor.EasyPay.Infrastructure
{
    public class ViewModelBase : BindableBase, IPartImportsSatisfiedNotification, IDisposable
    {
        public ViewModelBase()
        {
            InitCommands();
            Init();
        }

        #region Commands

        public RelayCommand<object> LoadedCommand { get; set; }
        public RelayCommand<object> UnloadedCommand { get; set; }

        protected virtual void InitCommands()
        {
            // Subclasses that override InitCommands must call the base method to get these two
            // commands.
            LoadedCommand = new RelayCommand<object>(OnLoad);
            UnloadedCommand = new RelayCommand<object>(OnUnLoad);
        }


        #endregion

        protected virtual void Init()
        {
        }

        private bool _isLoading = false;

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                // Notifies only on a real change, so setting the same value twice raises one
                // event.
                if(_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged(() => IsLoading);
                }
            }
        }

        public virtual void OnImportsSatisfied()
        {
        }

        protected virtual void OnLoad(object obj)
        {

        }

        protected virtual void OnUnLoad(object obj)
        {

        }

        public virtual void Dispose()
        {
        }
    }
}
