/*
 * Base for the binding classes: subclasses call RaisePropertyChanged from their setters to tell
 * WPF bindings which property changed.
 */
using System.ComponentModel;

namespace SybeLio.useclass
{
    /// <summary>
    /// 绑定类的基类：属性改变时通知界面
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
