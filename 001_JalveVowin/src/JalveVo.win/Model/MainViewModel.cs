/*
 * View model for WPF data binding. Each property setter stores the value and raises
 * PropertyChanged with that property's name so bound controls refresh. Both heartbeat helpers only
 * write through the HeartbeatStatus setter.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace JalveVo.win.Model
{
    public class MainViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<MessageInfo> myObservableCollection = new ObservableCollection<MessageInfo>();
        public event PropertyChangedEventHandler PropertyChanged;


        private string heartbeatStatus = "";
        private string textTime = "";
        /// <summary>
        /// Starts as Collapsed, so anything bound to Clocklayout stays hidden until the setter
        /// changes it.
        /// </summary>
        private Visibility clockLayout = Visibility.Collapsed;

        public Visibility Clocklayout
        {
            get => clockLayout;
            set
            {
                // An equal value is ignored, so assigning the current value raises no event; the
                // same check guards ClockTime and HeartbeatStatus.
                if (value != clockLayout)
                {
                    clockLayout = value;
                    OnPropertyChanged("Clocklayout");
                }
            }
        }
        public string ClockTime
        {
            get => textTime;
            set
            {
                if (value != textTime)
                {
                    textTime = value;
                    OnPropertyChanged("ClockTime");
                }
            }
        }
        public string HeartbeatStatus
        {
            get => heartbeatStatus;
            set
            {
                if (value != heartbeatStatus)
                {
                    heartbeatStatus = value;
                    OnPropertyChanged("HeartbeatStatus");
                }
            }
        }

        public void UpdateHeartbeatStatus(string title)
        {
            HeartbeatStatus = title;
        }

        /// <summary>
        /// Formats a liveness line with a 24-hour local clock; for example, true at 2:05:09 pm
        /// gives 'Alive - 14:05:09'.
        /// </summary>
        public void UpdateHeartbeatStatus(bool isAlive)
        {
            var status = isAlive ? "Alive" : "Dead";
            var time = DateTime.Now.ToString("HH:mm:ss");
            HeartbeatStatus = $"{status} - {time}";
        }




        public ObservableCollection<MessageInfo> ListBoxItemCollection
        {
            get { return myObservableCollection; }
            // This setter raises PropertyChanged even when the same collection is assigned again.
            // Additions and removals inside the collection are reported by ObservableCollection
            // itself.
            set
            {
                myObservableCollection = value;
                OnPropertyChanged("ListBoxItemCollection");
            }
        }


        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }

    public class MessageInfo
    {
        public string NikeName { get; set; }
        public string Content { get; set; }
    }
}
