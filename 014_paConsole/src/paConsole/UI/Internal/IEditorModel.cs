/*
 * Indexed editor model holding a Value, with input validation and write-back methods.
 */
using System;

namespace paConsole.UI.Internal
{
  internal interface IEditorModel
  {
    bool ValidateInput();

    void WriteInput();

    int Index { get; set; }

    object Value { get; set; }
  }
}
