/*
 * Base class for models that report property changes to bound views through
 * INotifyPropertyChanged; subclasses call RaisePropertyChanged from their setters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DataRecoveryParser.Models
{
    public abstract class BindBase : INotifyPropertyChanged
    {
        ///<summary>
        ///    属性改变时，此接口的调用者加入到属性改变事件，用于UI更新
        ///</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        public virtual void RaisePropertyChanged([CallerMemberName] string propertyName =null)
        {
            try
            {
                // Any exception from a handler is swallowed, so a setter never fails because of
                // notification.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch
            {
            }
        }
    }
}
