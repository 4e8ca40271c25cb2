using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace renrelio.vbecs.Common
{
    /// <summary>
    /// Base of the objects screens bind to: raises PropertyChanged under the name of the property an
    /// expression such as () => Name reads.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
