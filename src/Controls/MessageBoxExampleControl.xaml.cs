/*
 * Exposes the check state of its checkbox, which may be null for an indeterminate box, and the
 * current text of its text box as read-only properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PDFCompressor.Controls
{
    public partial class MessageBoxExampleControl : UserControl
    {
        public Nullable<bool> Checked
        {
            get
            {
                return checkBox1.IsChecked;
            }
        }
        public string Text
        {
            get
            {
                return textBox1.Text;
            }
        }
        
        public MessageBoxExampleControl()
        {
            InitializeComponent();
        }
    }
}
