// Stand-in for the DevExpress editor controls and repository items, on plain Windows Forms controls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple
    }

    public class XtraUserControl : UserControl
    {
    }

    public class LabelControl : Label
    {
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles borderStyle = BorderStyles.Default;

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder
                    ? System.Windows.Forms.BorderStyle.None
                    : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// This stub shows a standard Windows Forms message box, not the skinned DevExpress dialog.
        /// </summary>
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Combo
    }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; private set; }
    }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }

        public string Description { get; private set; }
        public object Value { get; private set; }
        public int ImageIndex { get; private set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        public string Name { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public bool ShowTitle { get; set; }
    }

    public class RepositoryItemImageComboBox : RepositoryItem
    {
        public RepositoryItemImageComboBox()
        {
            Buttons = new List<EditorButton>();
            Items = new List<ImageComboBoxItem>();
        }

        public bool AutoHeight { get; set; }
        public List<EditorButton> Buttons { get; private set; }
        public List<ImageComboBoxItem> Items { get; private set; }
        public bool ReadOnly { get; set; }
        public ImageList SmallImages { get; set; }
    }
}
