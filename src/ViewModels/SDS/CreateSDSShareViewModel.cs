using System;
using System.Collections;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Windows;
using ch.iterate.mountainduck.windows.Validation;

namespace ch.iterate.mountainduck.windows.ViewModels.SDS
{
    /// <summary>
    /// Base of the share dialogs' view models: change notification, the validator's result as
    /// INotifyDataErrorInfo, and a lock that marks the dialog busy while a share is created.
    /// </summary>
    public abstract class CreateSDSShareViewModel<T> : INotifyPropertyChanged, INotifyDataErrorInfo where T : CreateSDSShareViewModel<T>
    {
        private int locks;

        /// <summary>
        /// Validator is set by the derived class's initializer, which runs before this constructor.
        /// </summary>
        protected CreateSDSShareViewModel()
        {
            Validator.ErrorsChanged += (_, e) => ErrorsChanged?.Invoke(this, e);
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool HasErrors => Validator.HasErrors;

        /// <summary>
        /// True while a Lock is held, so the dialog can refuse input.
        /// </summary>
        public bool IsBusy => locks > 0;

        public abstract FluentValidator<T> Validator { get; }

        protected App App => (App)Application.Current;

        public IEnumerable GetErrors(string propertyName)
        {
            return Validator.GetErrors(propertyName);
        }

        public IDisposable Lock()
        {
            locks++;
            Notify(nameof(IsBusy));
            return Disposable.Create(() =>
            {
                locks--;
                Notify(nameof(IsBusy));
            });
        }

        public abstract void ValidateAllProperties();

        protected void Notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notifies the calling property.
        /// </summary>
        protected void NotifyAuto([CallerMemberName] string propertyName = null)
        {
            Notify(propertyName);
        }

        /// <summary>
        /// An empty name tells bindings that every property changed.
        /// </summary>
        protected void NotifyAll()
        {
            Notify(string.Empty);
        }
    }
}
