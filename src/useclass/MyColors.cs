/*
 * Exposes four colors as properties that call RaisePropertyChanged with their own name whenever
 * set, starting from fixed RGB values assigned in the constructor.
 */
using System.Windows;
using System.Windows.Media;
namespace SybeLio.useclass
{
    public class MyColors : NotificationObject
    {
        private Color _MyRed;
        private Color _MyBlue;
        private Color _MyGreen;
        private Color _MyBlack;
        /// <summary>
        /// Assigns through the properties rather than the fields, so each of the four setters
        /// raises its notification once during construction, before any handler can be attached.
        /// </summary>
        public MyColors()
        {
            MyRed = Color.FromRgb(255, 82, 80);
            MyBlue = Color.FromRgb(2, 227, 245);
            MyGreen = Color.FromRgb(0, 249, 132);
            MyBlack = Color.FromRgb(0,0,0);
        }
        public Color MyRed
        {
            get
            {
                return _MyRed;
            }
            set
            {
                // Every assignment raises the notification, even when the new color equals the old
                // one; the other three setters behave the same way.
                this._MyRed = value;
                this.RaisePropertyChanged("MyRed");
            }
        }
        public Color MyBlue
        {
            get
            {
                return _MyBlue;
            }

            set
            {
                this._MyBlue = value;
                this.RaisePropertyChanged("MyBlue");
            }
        }
        public Color MyGreen
        {
            get
            {
                return _MyGreen;
            }

            set
            {
                this._MyGreen = value;
                this.RaisePropertyChanged("MyGreen");
            }
        }
        public Color MyBlack
        {
            get
            {
                return _MyBlack;
            }
            set
            {
                this._MyBlack = value;
                this.RaisePropertyChanged("MyBlack");
            }
        }
    }
}
