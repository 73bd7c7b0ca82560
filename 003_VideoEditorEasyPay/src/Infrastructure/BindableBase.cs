/*
 * Base for the bindable objects: raises PropertyChanged for a property named by the caller or by a
 * property expression. UpdateProper stores a new value and notifies only when the value changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace VideoEditor.EasyPay.Infrastructure
{
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void UpdateProper<T>(ref T properValue, T newValue, [CallerMemberName] string properName = "")
        {
            if (EqualityComparer<T>.Default.Equals(properValue, newValue))
            {
                return;
            }
            properValue = newValue;
            OnPropertyChanged(properName);
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            // The expression is a property access such as () => IsLoading; its member name is raised.
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
