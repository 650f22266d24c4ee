/*
 * Editor contract: Init from a parameter descriptor and value, then expose its control and value.
 */
using System.Windows.Forms;
using CalnoRix.DrateVio.Lib;

namespace paConsole.UI.BestPractices.GARVIDEX.GarvidexProperties
{
  public interface IGarvidexProperty
  {
    void Init(TemplateParamenterDescriptor desc, object value);

    object GetPropertyValue();

    Control GetControl();
  }
}
