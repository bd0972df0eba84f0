/*
 * Edits a Personalia record in place: location, two address lines, phone, mail and a list of up to
 * 10 contacts, each in its own text box. The constructor copies the record into the boxes and only
 * afterwards attaches the change handlers. Each handler validates its box, swaps the box template
 * between normal and error, shows or hides a fault image and reports the result through
 * SetValidation. It writes the text back and sets mParameter.Dirty only when the text is valid.
 * Contact rows are built at run time and find their list slot through an index kept in the row
 * panel's Tag, which removal renumbers.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MD2400SA.Gui.UserControls
{
    /// <summary>
    /// Interaction logic for UserControlPersonalia.xaml
    /// </summary>
    public partial class UserControlPersonalia : UserControlLanguageValidate
    {
        /// <summary>
        /// Fields are assigned before LoadData because it reads mPersonalia and, through
        /// AddContactGui, the contact list.
        /// </summary>
        public UserControlPersonalia(ParameterSA parameter, Personalia personalia, string languageKeyTitle)
        {
            // Required to initialize variables
            InitializeComponent();
            mLanguageKeyTitle = languageKeyTitle;
            mPersonalia = personalia;
            mParameter = parameter;
            LoadData();
            // Attached before LoadData, these handlers would run for the loaded text and set Dirty
            // on a record nobody edited.
            LoadChangedData();
        }

        /// <summary>
        /// Base-class hook that reloads every fixed label and tooltip from PcConfig in the current
        /// language. The title uses the key passed to the constructor. Contact rows take their
        /// strings once, when AddContactGui builds them.
        /// </summary>
        protected override void LanguageChanged(object sender)
        {
            lblTitle.Content = PcConfig.Instance.GetString(mLanguageKeyTitle);
            lblLocation.Content = PcConfig.Instance.GetString("location");
            lblAddress.Content = PcConfig.Instance.GetString("address");
            lblPhone.Content = PcConfig.Instance.GetString("phone");
            lblMail.Content = PcConfig.Instance.GetString("mail");
            lblContacts.Content = PcConfig.Instance.GetString("contacts");
            ttLocation.Content = PcConfig.Instance.GetString("location_tt");
            ttAddress.Content = PcConfig.Instance.GetString("address_tt");
            ttPhone.Content = PcConfig.Instance.GetString("phone_tt");
            ttMail.Content = PcConfig.Instance.GetString("mail_tt");
            ttLocationFault.Content = PcConfig.Instance.GetString("invalid_value");
            ttAddressFault1.Content = PcConfig.Instance.GetString("invalid_value");
            ttAddressFault2.Content = PcConfig.Instance.GetString("invalid_value");
            ttPhoneFault.Content = PcConfig.Instance.GetString("invalid_value");
            ttMailFault.Content = PcConfig.Instance.GetString("invalid_value");
        }

        private void LoadData()
        {
            tbLocation.Text = mPersonalia.Location;
            // Address holds both lines joined by Environment.NewLine and must contain at least
            // one, because index [1] is read next. For example "Main St 5" + NewLine + "1000 Town"
            // gives "Main St 5" and "1000 Town"; any third line is not shown.
            tbAddress1.Text = mPersonalia.Address.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0];
            tbAddress2.Text = mPersonalia.Address.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[1];
            tbMail.Text = mPersonalia.Email;
            tbPhone.Text = mPersonalia.Phone;

            // One row per existing contact; the loop index becomes that row's list slot.
            for (int i = 0; i < mPersonalia.Contacts.Count; i++)
                AddContactGui(i);
        }

        private void LoadChangedData()
        {
            tbLocation.TextChanged += tbLocation_TextChanged;
            // MaxLength limits only what the user types, so text already loaded by LoadData is not
            // cut to 30 characters.
            tbLocation.MaxLength = 30;

            tbAddress1.TextChanged += tbAddress1_TextChanged;
            tbAddress1.MaxLength = 30;

            tbAddress2.TextChanged += tbAddress2_TextChanged;
            tbAddress2.MaxLength = 30;

            tbPhone.TextChanged += tbPhone_TextChanged;
            tbPhone.MaxLength = 30;

            tbMail.TextChanged += tbMail_TextChanged;
            tbMail.MaxLength = 30;
        }

        /// <summary>
        /// Builds one contact row: text box, remove button and hidden fault image in a horizontal
        /// StackPanel appended to pnlContacts. Tags link the parts: the panel holds the list index,
        /// the button holds the panel, and the text box holds the panel and fault image, so the
        /// handlers need no lookup. index must be a valid slot in mPersonalia.Contacts.
        /// </summary>
        private void AddContactGui(int index)
        {
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.Tag = index;
            panel.Margin = new Thickness(0, 0, 5, 0);

            ToolTip ttFault = new ToolTip();
            ttFault.Content = PcConfig.Instance.GetString("invalid_value");

            Image imgFault = new Image();
            imgFault.Source = PcConfig.Instance.GetImage("fault.png");
            imgFault.Height = 25;
            imgFault.Margin = new Thickness(5, 0, 0, 0);
            imgFault.Visibility = Visibility.Hidden;
            imgFault.ToolTip = ttFault;

            ToolTip ttContact = new ToolTip();
            ttContact.Content = PcConfig.Instance.GetString("contact_tt");

            TextBox tbContact = new TextBox();
            tbContact.Width = 210;
            tbContact.Height = 25;
            tbContact.MaxLength = 28;
            tbContact.Template = FindResource("TextBoxTemplate") as ControlTemplate;
            tbContact.VerticalContentAlignment = VerticalAlignment.Center;
            // Text is set before TextChanged is attached, so filling the box neither runs
            // ContactText_TextChanged nor sets Dirty.
            tbContact.Text = mPersonalia.Contacts[index];
            tbContact.Tag = new Tuple<StackPanel, Image>(panel, imgFault);
            tbContact.TextChanged += ContactText_TextChanged;
            tbContact.ToolTip = ttContact;

            Image removeImage = new Image();
            removeImage.Source = PcConfig.Instance.GetImage("remove.png");
            removeImage.Width = 18;
            removeImage.Height = 18;
            RenderOptions.SetBitmapScalingMode(removeImage, BitmapScalingMode.HighQuality);

            Button removeButton = new Button();
            removeButton.Tag = panel;
            removeButton.Content = removeImage;
            removeButton.Style = FindResource("GradientButton") as Style;
            removeButton.Click += RemoveButton_Click;

            panel.Children.Add(tbContact);
            panel.Children.Add(removeButton);
            // Child order matters: RemoveButton_Click takes child 0 as the row's text box.
            panel.Children.Add(imgFault);

            pnlContacts.Children.Add(panel);
        }

        /// <summary>
        /// Removes the row and its list entry, then lowers the Tag of every later row by one so
        /// Tags keep matching list positions. Example: rows tagged 0, 1, 2; removing 1 leaves two
        /// list items and retags the last row from 2 to 1.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            StackPanel panelLine = (sender as Button).Tag as StackPanel;
            int index = (int)panelLine.Tag;
            pnlContacts.Children.Remove(panelLine);
            mPersonalia.Contacts.RemoveAt(index);
            mParameter.Dirty = true;

            // Hands the row's text box to RemoveValidation, the counterpart of the SetValidation
            // calls made for that box.
            RemoveValidation(panelLine.Children[0] as FrameworkElement);

            // The cast requires pnlContacts to hold only rows built by AddContactGui.
            foreach (StackPanel namePanel in pnlContacts.Children)
            {
                int panelIndex = (int)namePanel.Tag;
                if (panelIndex > index)
                    namePanel.Tag = panelIndex - 1;
            }
        }

        /// <summary>
        /// The slot is read from the panel's current Tag, not fixed when the row was made, so edits
        /// still reach the right entry after earlier rows are removed. Invalid text stays in the
        /// box while the list keeps its last valid value.
        /// </summary>
        private void ContactText_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbBox = sender as TextBox;
            Tuple<StackPanel, Image> tuple = tbBox.Tag as Tuple<StackPanel, Image>;
            bool noErrors = ValidationUtilities.ValidateTextEmpty(tbBox.Text);
            tbBox.Template = FindResource(noErrors ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            tuple.Item2.Visibility = noErrors ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbBox, noErrors);

            if (noErrors)
            {
                mPersonalia.Contacts[(int)tuple.Item1.Tag] = tbBox.Text;
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Every fixed field follows the same pattern of validating, restyling, reporting and
        /// storing only valid text. Location and both address lines use ValidateTextEmpty; phone
        /// and mail use their own validators.
        /// </summary>
        private void tbLocation_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool noErrors = ValidationUtilities.ValidateTextEmpty(tbLocation.Text);
            tbLocation.Template = FindResource(noErrors ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgLocation.Visibility = noErrors ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbLocation, noErrors);

            if (noErrors)
            {
                mPersonalia.Location = tbLocation.Text;
                mParameter.Dirty = true;
            }
        }

        private void tbAddress1_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool noErrors = ValidationUtilities.ValidateTextEmpty(tbAddress1.Text);
            tbAddress1.Template = FindResource(noErrors ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgAddress1.Visibility = noErrors ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbAddress1, noErrors);

            if (noErrors)
            {
                // Each address line is written through its own property, AddressLine1 here and
                // AddressLine2 below, not through the combined Address read in LoadData.
                mPersonalia.AddressLine1 = tbAddress1.Text;
                mParameter.Dirty = true;
            }
        }

        private void tbAddress2_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool noErrors = ValidationUtilities.ValidateTextEmpty(tbAddress2.Text);
            tbAddress2.Template = FindResource(noErrors ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgAddress2.Visibility = noErrors ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbAddress2, noErrors);

            if (noErrors)
            {
                mPersonalia.AddressLine2 = tbAddress2.Text;
                mParameter.Dirty = true;
            }
        }

        private void tbPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool noErrors = ValidationUtilities.ValidatePhone(tbPhone.Text);
            tbPhone.Template = FindResource(noErrors ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgPhone.Visibility = noErrors ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbPhone, noErrors);

            if (noErrors)
            {
                mPersonalia.Phone = tbPhone.Text;
                mParameter.Dirty = true;
            }
        }

        private void tbMail_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool noErrors = ValidationUtilities.ValidateMail(tbMail.Text);
            tbMail.Template = FindResource(noErrors ? "TextBoxTemplate" : "TextBoxTemplateError") as ControlTemplate;
            imgMail.Visibility = noErrors ? Visibility.Hidden : Visibility.Visible;
            SetValidation(tbMail, noErrors);

            if (noErrors)
            {
                mPersonalia.Email = tbMail.Text;
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Caps the list at 10 contacts; further clicks do nothing. The empty entry is added before
        /// AddContactGui, which reads Contacts[index], so that index Count - 1 exists.
        /// </summary>
        private void btnAddContact_Click(object sender, RoutedEventArgs e)
        {
            if (mPersonalia.Contacts.Count < 10)
            {
                mPersonalia.Contacts.Add("");
                AddContactGui(mPersonalia.Contacts.Count - 1);
                mParameter.Dirty = true;
            }
        }

        /// <summary>
        /// Resource key for the title label, looked up again on every language change.
        /// </summary>
        private string mLanguageKeyTitle;

        /// <summary>
        /// Record edited in place; accepted edits and contact adds or removes change it directly.
        /// </summary>
        private Personalia mPersonalia;

        /// <summary>
        /// Only its Dirty flag is used here, set after every change to the record.
        /// </summary>
        private ParameterSA mParameter;
    }
}
