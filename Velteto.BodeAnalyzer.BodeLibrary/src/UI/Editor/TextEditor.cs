using System.Drawing.Design;

namespace Velteto.BodeAnalyzer.UI.Editor
{
  /// <summary>
  /// Editor for values that are edited as plain text in the property grid: no drop-down and no
  /// dialog (edit style None, as the base class).
  /// </summary>
  public class TextEditor : UITypeEditor
  {
  }
}
