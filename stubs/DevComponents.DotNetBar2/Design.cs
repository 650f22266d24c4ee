// Stands in for the design-time editors of the DotNetBar control library (namespace
// DevComponents.DotNetBar.Design): the console names TextMarkupUIEditor in an Editor attribute;
// it edits a markup text as a plain string.
using System.Drawing.Design;

namespace DevComponents.DotNetBar.Design
{
    /// <summary>The editor of a text-markup property (TextMarkupUIEditor).</summary>
    public class TextMarkupUIEditor : UITypeEditor
    {
    }
}
