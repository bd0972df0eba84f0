/*
 * Lets the user pick one detector type from a given list and apply it to every detector passed in.
 * The combo box shows each type's Name, and the first one is preselected. On Apply, each detector
 * gets the selected type through ChangeDetectorType, the parameter set is marked dirty, the
 * detector's scanned state is set to OK, and the window closes.
 */
using MisaVia;
using MD2400SA.Data;
using MD2400SA.Utilities;
using System.Collections.Generic;
using System.Windows;
using Detector = MD2400SA.Data.Detector;

namespace MD2400SA.Gui.Windows
{
    public partial class WindowSelectDetectorType : WindowLanguage
    {
        private ParameterSA mParameter;
        private List<Detector> mDetector;

        public WindowSelectDetectorType(ParameterSA parameter, List<MisaVia.Detector.DetectorType> types, List<Detector> detector)
          : base(false, false)
        {
            this.InitializeComponent();
            this.mParameter = parameter;
            this.mDetector = detector;
            this.cbDetectorType.DisplayMemberPath = "Name";
            foreach (MisaVia.Detector.DetectorType type in types)
                this.cbDetectorType.Items.Add(type);
            // Preselects the first type so Apply has a selection from the start. An empty list
            // leaves the selection unset.
            this.cbDetectorType.SelectedIndex = 0;
        }

        protected override void LanguageChanged(object sender)
        {
            this.Title = Singleton<PcConfig>.Instance.GetString("select_detector_type");
            this.lblDetectorType.Content = Singleton<PcConfig>.Instance.GetString("type");
            this.btnApply.Content = Singleton<PcConfig>.Instance.GetString("apply");
            this.ttDetectorType.Content = Singleton<PcConfig>.Instance.GetString("type_detector_tt");
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            foreach (Detector detector in this.mDetector)
            {
                // The selected type goes through CloneObject once per detector rather than being
                // handed over directly.
                this.mParameter.ChangeDetectorType(detector, ObjectUtilities.CloneObject<MisaVia.Detector.DetectorType>(this.cbDetectorType.SelectedItem as MisaVia.Detector.DetectorType), new bool?(false));
                // Marks the parameter set as changed. This is set again on every pass of the loop.
                this.mParameter.Dirty = true;
                detector.Scanned = ScannedStatus.OK;
            }
            // The window closes even when the detector list is empty and nothing was changed.
            this.Close();
        }
    }
}
