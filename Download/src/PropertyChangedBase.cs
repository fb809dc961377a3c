using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Download
{
    /// <summary>
    /// Stores a property's value and raises PropertyChanged for the property that set it.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
