using System;
using System.Collections.Generic;
using System.Windows;
using MisaVia;

namespace MD2400SA.Data
{
    /// <summary>
    /// The message boxes of ParameterSA, kept apart so its rules run without WPF.
    /// </summary>
    public partial class ParameterSA
    {
        private static bool Ask(string question)
        {
            return MessageBox.Show(question, Singleton<PcConfig>.Instance.GetString("warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
        }

        /// <summary>At most 10 lines, then "...", as the pages list their errors.</summary>
        private static void ShowMessages(List<string> messages, bool error)
        {
            List<string> lines = new List<string>(messages);
            if (lines.Count > 10)
            {
                lines.RemoveRange(10, lines.Count - 10);
                lines.Add("...");
            }
            MessageBox.Show(string.Join(Environment.NewLine, lines), Singleton<PcConfig>.Instance.GetString(error ? "error" : "warning"),
                MessageBoxButton.OK, error ? MessageBoxImage.Error : MessageBoxImage.Warning);
        }
    }
}
