using System;
using System.ComponentModel;
using System.Windows;
using IXRIRIO.CommonWPFControls;
using IXRIRIO.TurboDataSet;
using IXRIRIO.TWizard.DataModel;

namespace IXRIRIO.TWizard.Editor
{
    /// <summary>
    /// Edits the definition of an open wizard beside it: each change of the model is applied to
    /// the wizard at once, and Save writes the definition file.
    /// </summary>
    public partial class CTWizardEditorDlg : Window
    {
        private CTWizardWindow m_wizard;
        private CTWizardDataModel m_dataModel;

        public CTWizardEditorDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The editor refuses to close while this is false; the wizard's closing sets it.
        /// </summary>
        internal bool allowClose { get; set; }

        internal void setTWizard(CTWizardWindow a_wizard, string a_strFamily)
        {
            m_wizard = a_wizard;
            m_dataModel = new CTWizardDataModel();
            m_dataModel.loadFromDataset(a_wizard.dataset, a_strFamily);
            m_dataModel.modelChangedEvent += new EventHandler(m_dataModel_modelChangedEvent);
            DataContext = m_dataModel;
        }

        private CTurboDataSet saveToDataset()
        {
            CTurboDataSet dataset = new CTurboDataSet();
            m_dataModel.saveToDataset(dataset);
            return dataset;
        }

        private void m_dataModel_modelChangedEvent(object sender, EventArgs e)
        {
            try
            {
                m_wizard.dataset = saveToDataset();
                m_wizard.processDataset();
            }
            catch (Exception ex)
            {
                CHandledExceptionDlg.show(ex);
            }
        }

        private void m_ctrlSaveButton_Click(object sender, RoutedEventArgs e)
        {
            saveToDataset().writeXml(m_wizard.xmlFileName);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !allowClose;
        }
    }
}
