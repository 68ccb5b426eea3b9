// Stand-in for Microsoft Office's shared object model (namespace Microsoft.Office.Core), which
// cannot run here: only the members that the add-in calls. Custom document properties are a real
// collection kept per document; FileDialog shows a Windows Forms save dialog.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoTriStateMixed = -2
    }

    public enum MsoFileDialogType
    {
        msoFileDialogOpen = 1,
        msoFileDialogSaveAs = 2
    }

    public enum MsoDocProperties
    {
        msoPropertyTypeNumber = 1,
        msoPropertyTypeBoolean = 2,
        msoPropertyTypeDate = 3,
        msoPropertyTypeString = 4
    }

    public class DocumentProperty
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// A document's custom properties, in the order they were added.
    /// </summary>
    public class DocumentProperties : IEnumerable
    {
        private readonly List<DocumentProperty> Properties = new List<DocumentProperty>();

        public DocumentProperty Add(string Name, bool LinkToContent, object Type, object Value)
        {
            var Property = new DocumentProperty() { Name = Name, Value = Value };
            Properties.Add(Property);
            return Property;
        }

        public IEnumerator GetEnumerator()
        {
            return Properties.GetEnumerator();
        }
    }

    public class FileDialogSelectedItems
    {
        private readonly List<string> Items = new List<string>();

        internal void Select(string Item)
        {
            Items.Clear();
            Items.Add(Item);
        }

        /// <summary>
        /// One-based, as in Office.
        /// </summary>
        public string Item(int Index)
        {
            return Items[Index - 1];
        }
    }

    /// <summary>
    /// The host's Save As dialog: Show returns -1 when a file was chosen and 0 when cancelled.
    /// </summary>
    public class FileDialog
    {
        private readonly string DefaultName;

        internal FileDialog(string DefaultName)
        {
            this.DefaultName = DefaultName;
            SelectedItems = new FileDialogSelectedItems();
        }

        public FileDialogSelectedItems SelectedItems { get; private set; }

        public int Show()
        {
            using (var Dialog = new SaveFileDialog() { FileName = DefaultName })
            {
                if (Dialog.ShowDialog() != DialogResult.OK) return 0;
                SelectedItems.Select(Dialog.FileName);
                return -1;
            }
        }
    }
}
