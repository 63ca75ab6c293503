/*
 * Declares a delegate for selection changes, given the added and removed items, and a delegate for
 * text edits. Also declares a three-state comparison result.
 */
namespace QuadeTo.UIComponents.WPF
{
#pragma warning disable SA1649 // File name should match first type name
    public delegate void OnSelectionChangedDelegate(System.Collections.IList added, System.Collections.IList removed);

    public delegate void OnTextChangedDelegate(object sender, System.Collections.Generic.ICollection<System.Windows.Controls.TextChange> textchanged);

    public enum DiffState { AllOk, IsDifferent, IsMissing }

#pragma warning restore SA1649 // File name should match first type name
}
