using System;
using System.Collections;
using System.Windows.Controls;

namespace QuadeTo
{
    /// <summary>
    /// One setting shown as a tree row: its label (Property) and value text, or, where CanEdit, the
    /// choices and the chosen one of a drop-down. Name identifies the setting.
    /// </summary>
    public partial class InfoStruct
    {
        public string Name;
        public string Property;
        public string Value;
        public bool CanEdit;
        public IEnumerable ItemsSource;
        public object SelectedItem;
        public object Tag;
        /// <summary>
        /// The kind of tree row that shows this setting.
        /// </summary>
        public Type Target;
        public SelectionChangedEventHandler OnChange;
    }
}
