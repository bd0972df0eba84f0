using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using MisaVia;

using MD2400SA.Data;
using MD2400SA.Data.Gui;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlBoundries.xaml
    /// </summary>
    public partial class UserControlBoundries : UserControlLanguageValidate
    {
        // Een aantal vaste waarde waarop gerekend wordt
        public const double OFFSET_LEFT = 15.0;
        /// <summary>
        /// BLOCK_WIDTH and OFFSET_LEFT match the DockPanel in the XAML, Canvas.Left 15 and width
        /// 100.
        /// </summary>
        public const double BLOCK_WIDTH = 100.0;
        private const double MEASUREMENT_WIDTH = 10.0;
        /// <summary>
        /// Full scale of the graph; the 256-pixel canvas gives 2 pixels per unit.
        /// </summary>
        private const double MAX_VALUE = 128;

        private List<ThreshHold> mValues;

        // Dit is om te kijken of de gebruiker iets mag aanpassen.
        public bool CanModify
        {
            // The top and bottom boxes are not included; they stay disabled as they are in the
            // XAML.
            set
            {
                this.tbShort.IsEnabled = value;
                this.tbAlarm1.IsEnabled = value;
                this.tbPreAlarm.IsEnabled = value;
                this.tbRest.IsEnabled = value;
            }
        }

        public UserControlBoundries()
        {
            this.InitializeComponent();

            // Een aantal dingen instellen die anders niet in de XAML kunnen
            this.lblOpen.Tag = new ThreshHoldArea(this.borderOpen, this.arcOpen);
            this.lblRest.Tag = new ThreshHoldArea(this.borderRest, this.arcRest);
            this.lblPreAlarm.Tag = new ThreshHoldArea(this.borderPreAlarm, this.arcPreAlarm);
            this.lblAlarm1.Tag = new ThreshHoldArea(this.borderAlarm1, this.arcAlarm1);
            this.lblShort.Tag = new ThreshHoldArea(this.borderShort, this.arcShort);

            // Called with false on each area to start them all unselected.
            SetSelected(this.borderOpen, this.arcOpen, false);
            SetSelected(this.borderRest, this.arcRest, false);
            SetSelected(this.borderPreAlarm, this.arcPreAlarm, false);
            SetSelected(this.borderAlarm1, this.arcAlarm1, false);
            SetSelected(this.borderShort, this.arcShort, false);
            this.LoadMeasures();
        }
        protected override void LanguageChanged(object sender)
        {
            this.lblShort.Content = PcConfig.Instance.GetString("shortcircuit");
            this.lblAlarm1.Content = PcConfig.Instance.GetString("alarm");
            this.lblPreAlarm.Content = PcConfig.Instance.GetString("prealarm");
            this.lblRest.Content = PcConfig.Instance.GetString("rest");
            this.lblOpen.Content = PcConfig.Instance.GetString("fault");
        }
        // Deze functie laad de lineallijn die in het midden van de grafiek staat.
        private void LoadMeasures()
        {
            for (int i = 0; i < MAX_VALUE; i++)
            {
                // Hiermee kijken we of we de lengte van het streepje groter of kleiner moeten maken.
                // De mod wordt gebruikt om te kijken of we op een decimeter waarde zitten.
                double width = ((i % 10 == 0) && (i != 0)) ? 15 : 10;
                Line l = new Line();
                l.X1 = 65 - (width / 2);
                // Y counts up from the bottom: i = 10 gives 256 - 10 * 2 = 236.
                l.Y1 = this.canValues.Height - (i * (this.canValues.Height / MAX_VALUE));
                l.X2 = 65 + (width / 2);
                l.Y2 = this.canValues.Height - (i * (this.canValues.Height / MAX_VALUE));
                l.Stroke = new SolidColorBrush(Colors.Black);
                l.StrokeThickness = 1;
                this.canValues.Children.Add(l);
            }
        }

        // Het selecteren van een gebied in de grafiek. Hierdoor wordt de estetica van de grafiek veranderd.
        private void SetSelected(Border border, Path arc, bool on)
        {
            // Background soolidcolor brush verkrijgen voor de grafiek
            Color color = ((SolidColorBrush)border.Background).Color;
            // Alpha 150 when selected and 75 otherwise; only the alpha changes, the colour
            // channels are kept from the current brush.
            border.Background = new SolidColorBrush(Color.FromArgb((byte)(on ? 150 : 75), color.R, color.G, color.B));
            // Overlay color voor de boog
            arc.Stroke = new SolidColorBrush(Color.FromArgb((byte)(on ? 150 : 75), color.R, color.G, color.B));
        }
        private void SetValueGui(ThreshHold threshHold)
        {
            if ((threshHold != null) && (threshHold.Border != null))
            {
                // A threshold sets the height of the band below it; the band without a threshold
                // fills the remaining space because it is the last child.
                threshHold.Border.Height = threshHold.Height;
            }
        }
        // In deze functie worden alle Threshholds die backend gegeven worden omgezet naar een standaard met tegenwoordig ook GUI items.
        public void LoadValues(List<ThreshHold> threshHolds)
        {
            // we bewaren deze waarde hier
            this.mValues = threshHolds;
            // Clears the earlier validation state before the new list is loaded.
            this.ClearValidation();

            // previous is om de linkerkant van de grafieke te doen
            ThreshHold previous = null;

            // Vul de waarde van de thresholds canvas met eerder aangemaakte borders.
            // en updaten eventueel de waarde van de threshhold naar de waarde van
            // de gui.
            foreach (ThreshHold threshHold in this.mValues)
            {
                // Links each threshold to its neighbours in list order, so the list has to be
                // sorted from low to high.
                if (previous != null)
                {
                    previous.Next = threshHold;
                }
                threshHold.Previous = previous;
                previous = threshHold;

                // Number 3 gets no case, so that threshold stays linked to its neighbours but has
                // no text box or band.
                switch (threshHold.Number)
                {
                    // thershhold wordt weggeschreven naar tag.
                    // de observer wordt uitgelezen door de validatie methodee.
                    // hierdoor is de rest dynamisch te maken mocht je ooit 
                    // meer threshholds willen toevoegen.

                    case 0:
                        threshHold.Border = this.borderOpen;
                        // The fault image and text box are those of the next level up: threshold 0
                        // is shown in the rest box and sizes the open band.
                        threshHold.FaultImage = this.imgRest;
                        threshHold.Text = this.tbRest;
                        this.tbRest.Tag = threshHold;
                        this.tbRest.Text = threshHold.Value.ToString();
                        this.SetValueGui(threshHold);

                        break;

                    case 1:
                        threshHold.Border = this.borderRest;
                        threshHold.FaultImage = this.imgPreAlarm;
                        threshHold.Text = this.tbPreAlarm;
                        this.tbPreAlarm.Tag = threshHold;
                        this.tbPreAlarm.Text = threshHold.Value.ToString();
                        this.SetValueGui(threshHold);

                        break;

                    case 2:
                        threshHold.Border = this.borderPreAlarm;
                        threshHold.FaultImage = this.imgAlarm1;
                        threshHold.Text = this.tbAlarm1;
                        this.tbAlarm1.Tag = threshHold;
                        this.tbAlarm1.Text = threshHold.Value.ToString();
                        this.SetValueGui(threshHold);

                        break;

                    case 4:
                        threshHold.Border = this.borderAlarm1;
                        threshHold.FaultImage = this.imgShort;
                        threshHold.Text = this.tbShort;
                        this.tbShort.Tag = threshHold;
                        this.tbShort.Text = threshHold.Value.ToString();
                        this.SetValueGui(threshHold);

                        break;
                }
            }
        }

        private void Label_MouseLeave(object sender, MouseEventArgs e)
        {
            // Wanneer je de header verlaat van de threshhold zet dit alles naar standaard waardes.
            (sender as Label).Foreground = new SolidColorBrush(Colors.Black);
            ThreshHoldArea area = (sender as Label).Tag as ThreshHoldArea;
            SetSelected(area.Border, area.Path, false);
        }

        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // Wanneer je over een header van een grafiek heen gaat zet dit eerst colors die ruimte gebruikt worden naar het het systeembrede selectiecolor.
            // Vervolgens wordt hij over de hele grafiek heengelegd.
            (sender as Label).Foreground = new SolidColorBrush(Constants.SelectionColor);
            ThreshHoldArea area = (sender as Label).Tag as ThreshHoldArea;
            SetSelected(area.Border, area.Path, true);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ToolTip toolTip = new ToolTip();
            toolTip.Content = PcConfig.Instance.GetString("invalid_value");

            // The first pass writes every parseable text into Value. Text that does not parse
            // leaves the previous Value in place.
            foreach (ThreshHold threshHold in this.mValues)
            {
                if (threshHold.Text != null)
                {
                    int value;
                    if (int.TryParse(threshHold.Text.Text, out value))
                    {
                        // Dit mag alleen als er echt een nieuwe waarde is.
                        // Anders blijft hij eindeloos in de loop steken.
                        if (threshHold.Value != value)
                        {
                            threshHold.Value = value;
                        }

                    }
                }
            }

            // validate weer opnieuw. als je per ongeluk iets anders hebt aangepast.
            foreach (ThreshHold threshHold in this.mValues)
            {
                if (threshHold.Text != null)
                {
                    bool valid = threshHold.Validate(threshHold.Text.Text);
                    threshHold.Text.Template = this.FindResource(valid ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
                    threshHold.Text.ToolTip = (valid ? null : toolTip);
                    threshHold.FaultImage.Visibility = (valid ? Visibility.Hidden : Visibility.Visible);
                    this.SetValidation(threshHold.Text, valid);
                }
                this.SetValueGui(threshHold);
                // The Next threshold is redrawn as well, because it can depend on the value of
                // this one.
                this.SetValueGui(threshHold.Next);
            }
        }
    }
}
