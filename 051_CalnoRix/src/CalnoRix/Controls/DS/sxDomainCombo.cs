using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

using CalnoRix.DS;
using CalnoRix.DS.Cache;

namespace CalnoRix.Controls.DS
  {
	/// <summary>
	/// Class represents specialized combo based on DevComponents.DotNetBar.Controls.ComboBoxEx control 
	/// that lists trusted AD domains.
	/// </summary>
  public class sxDomainCombo : ComboBoxEx
    {
    /// <summary>
    /// Dictionary with AD domain objects.
    /// </summary>
    private Dictionary<string, dsDomain> drAvailDomains = new Dictionary<string, dsDomain>();

		/// <summary>
		/// Initializes new instance of <see cref="CalnoRix.Controls.DS.sxDomainCombo"/> class.
		/// </summary>
    public sxDomainCombo() : base()
      {
      // clear all current collection
      this.Items.Clear();

      // get trusted domains from this computer and fill the collection
      drAvailDomains = dsCache.Domains.EnumTrustedDomains();

			// watch out for nulls here, in extreme cases dictionary can be empty
			if (drAvailDomains == null)
				return;

      // add them to the exposed combo box
      foreach (dsDomain oDom in drAvailDomains.Values)
        this.Items.Add(oDom.DomainName);
      }

    /// <summary>
    /// Selected domain from selected list item.
    /// </summary>
    public dsDomain oSelectedDomain
      {
      // The domain is looked up again by the shown name in the domain cache instead of taken from
      // the local dictionary, so the result depends on what that cache holds for this name when
      // the property is read.
      get
        {
        // With nothing selected the result is null, so callers must check before use.
        if (this.SelectedItem != null)
          return dsCache.Domains.GetDomain(this.SelectedItem.ToString());
        else
          return null;
        }
      }
    } // end of class sxDomainCombo
  } // end of namespace CalnoRix.Controls.DS
