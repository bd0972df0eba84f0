/*
 * Holds the display state of one named peripheral: whether it is shown, its last status and its
 * main and sub version numbers. Each of these raises PropertyChanged only when its value actually
 * changes.
 */
using MisaVia;
using MisaVia.Protocol;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MD2400SA.Data.Gui
{
    public class Periphery : INotifyPropertyChanged
    {
        private bool mVisible;
        private AskPeripheryStatus mStatus;
        private int mMainVersion;
        private int mSubVersion;

        public string Name { get; private set; }
        /// <summary>
        /// Returns the localized "version" label from PcConfig, not the MainVersion or SubVersion
        /// numbers.
        /// </summary>
        public string VersionString
        {
            get { return MisaVia.Singleton<PcConfig>.Instance.GetString("version"); }
        }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                if (mVisible != value)
                {
                    mVisible = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Compared with != before storing, so assigning the same status again raises no event.
        /// </summary>
        public AskPeripheryStatus Status
        {
            get { return mStatus; }
            set
            {
                if (mStatus != value)
                {
                    mStatus = value;
                    OnPropertyChanged();
                }
            }
        }
        public int MainVersion
        {
            get { return mMainVersion; }
            set
            {
                if (mMainVersion != value)
                {
                    mMainVersion = value;
                    OnPropertyChanged();
                }
            }
        }
        public int SubVersion
        {
            get { return mSubVersion; }
            set
            {
                if (mSubVersion != value)
                {
                    mSubVersion = value;
                    OnPropertyChanged();
                }
            }
        }

        public Periphery(string name)
        {
            Name = name;

            // Goes through the Visible setter, but mVisible already defaults to false, so no
            // PropertyChanged fires here.
            Visible = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's name, for example "MainVersion"; ?. skips
        /// the call when nothing has subscribed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
