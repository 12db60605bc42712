/*
 * A bindable point made of a time, a float value, an int volume and a float average. Each setter
 * stores the value and calls RaisePropertyChanged with the property's name on every assignment,
 * even when the value is unchanged.
 */
using System;
using SybeLio.useclass;

namespace SybeLio.model
{
    public class date_value : NotificationObject
    {
        DateTime _time;
        public DateTime time
        {
            set { _time = value; RaisePropertyChanged("time"); }
            get { return _time; }
        }
        float _value;
        public float value
        {
            set { _value = value; RaisePropertyChanged("value"); }
            get { return _value; }
        }
        int _vol;

        public int vol
        {
            get { return _vol; }
            set { _vol = value; RaisePropertyChanged("vol"); }
        }
        float _avgvalue;
        public float avgvalue
        {
            set { _avgvalue = value; RaisePropertyChanged("avgvalue"); }
            get { return _avgvalue; }
        }
    }
}
