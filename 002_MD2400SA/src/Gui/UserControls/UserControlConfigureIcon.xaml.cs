using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlConfigureIcon.xaml
    /// </summary>
    public partial class UserControlConfigureIcon : UserControl
    {
        // We schrijven publiek kleurinformatie weg
        // dit doen we omdat we anders expres moeten gaan
        // schrijven met kleuren apart en niet op 1 plek.
        public Color ForeGroundSelected;
        /// <summary>
        /// Public fields so the owner can set the colours before setting Selected; a change takes
        /// effect at the next Selected assignment.
        /// </summary>
        public Color ForeGroundUnselected;
        public Color BackGroundSelected;
        public Color BackgroundUnselected;

        // niet unieke kleuren; maar online iets zoekende leek deze combo't de best en het minst hinderlijk.
        // https://colorfilter.wizardfactory.com/ met als sitekleur #dedfd9 is hier uiteindelijk uitgekomen.

        // Lees uit of we niet door de UserControl heen klikken en deze geselecteerd is.
        private bool mSelected;

        // Een nieuwe event handler die hij triggert wanneer deze wordt geklikt.
        public event System.EventHandler Clicked;

        public bool Selected
        {
            // We maken waarden aan voor handlersaan die het mogelijk maken de control enigsinds te spiegelen
            // met het geheel. we zorgen dat schrijven ervoor zorgt dat het zijn waarde update volgens vooraf 
            // ingebouwde listeners.
            get
            {
                return this.mSelected;
            }
            set
            {
                // Setting Selected always repaints, even if the value is unchanged.
                this.mSelected = value;
                this.tbText.Foreground = new SolidColorBrush(this.mSelected ? this.ForeGroundSelected : this.ForeGroundUnselected);
                this.pnlBackground.Background = new SolidColorBrush(this.mSelected ? this.BackGroundSelected : this.BackgroundUnselected);
                // The overlay only changes while DisableWhenNotActive is set; clearing that flag
                // later leaves the overlay as it is.
                if (this.DisableWhenNotActive)
                {
                    this.rectOverlay.Visibility = this.mSelected ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }
        public bool DisableWhenNotActive
        {
            set;
            get;
        }

        public string Text
        {
            get
            {
                return this.tbText.Text;
            }
            set
            {
                this.tbText.Text = value;
            }
        }
        public ImageSource Source
        {
            get
            {
                return this.imgIcon.Source;
            }
            set
            {
                this.imgIcon.Source = value;
            }
        }
        // Initializer
        public UserControlConfigureIcon()
        {
            this.InitializeComponent();

            // Voorkom op verkeerde initialisatie
            this.mSelected = false;
            this.DisableWhenNotActive = false;

            this.ForeGroundSelected = Colors.White;
            this.ForeGroundUnselected = Colors.Black;
            // The selected background is partly transparent, with alpha 202.
            this.BackGroundSelected = Color.FromArgb(202, 212, 233, 197);
            this.BackgroundUnselected = Colors.White;

            // Aan de control wordt een functie gekoppeld die aangeroepen wordt als er op geklikt wordt.
            this.PreviewMouseDown += this.Event_PreviewMouseDown;
        }
        private void Event_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicked is raised only; Selected is left alone and the listener decides on it.
            this.Clicked?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
