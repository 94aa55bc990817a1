/*
 * Converts a choice table entry to a bool for WPF bindings: true when the entry's id equals the
 * defaultValue of the CChoiceTable that owns it; conversion back throws.
 */
using System;
using System.Windows.Data;
using DataModel = IXRIRIO.TWizard.DataModel;
using System.Windows;
using IXRIRIO.BaseLayoutEngine.DataModel;

namespace IXRIRIO.TWizard.Editor
{
    public class CChoiceEntryToDefaultBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                // Binding.DoNothing leaves the target value unchanged when there is no entry.
                return Binding.DoNothing;
            }

            CLayoutTableEntry entry = (CLayoutTableEntry)value;
            DataModel.CChoiceTable table = (DataModel.CChoiceTable)entry.layoutTable;

            return entry.id == table.defaultValue;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion       
    }
}
