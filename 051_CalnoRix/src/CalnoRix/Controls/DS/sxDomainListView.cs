using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

using Scheduling;

using CalnoRix.DS;
using CalnoRix.DS.Cache;

using CalnoRix.Controls;

namespace CalnoRix.Controls.DS
  {
  /// <summary>
	/// Class represents specialized DevComponents.DotNetBar.Controls.ListViewEx control that lists user trusted AD domains.
	/// </summary>
  public class sxDomainListView : ListViewEx
    {
    /// <summary>
    /// Trusted AD domains dictionary. Key is domain name, value is <see cref="CalnoRix.DS.dsDomain"/> object.
    /// </summary>
    private Dictionary<string, dsDomain> drAvailDomains;

    /// <summary>
    /// Image list with AD domain icon.
    /// </summary>
    private ImageList oImgLst = new ImageList();

    /// <summary>
    /// Initializes new instance of <see cref="CalnoRix.Controls.DS.sxDomainListView"/> class.
    /// </summary>
    public sxDomainListView() : base() { }

    /// <summary>
    /// Initializer.
    /// </summary>
    public void Init()
      {
      // clear the control first
      this.Items.Clear();

      // "domain" image
      oImgLst.Images.Add("domain", AppResources.ActiveDirectoryDomain16);
      // well nice to be there, isn't it?
      this.SmallImageList = oImgLst;
      // simple list view mode
      this.View = View.List;

      // get trusted domains from this computer and fill the collection
      drAvailDomains = dsCache.Domains.EnumTrustedDomains();

      // The trusted domain lookup may return null; the list then stays empty and no error is
      // raised.
      if (drAvailDomains == null)
        return;

      // A second clear is needed because Init may run again after the first clear, and items added
      // since then would otherwise stay as duplicates.
      this.Items.Clear();

      // Each item's text is the domain name, and arrSelectedDomains later uses that text as the
      // key, so names here must match the dictionary keys exactly.
      foreach (dsDomain oDom in drAvailDomains.Values)
        this.Items.Add(oDom.DomainName, "domain");

      this.Refresh();
      }

    /// <summary>
    /// Selected domains from selected list items.
    /// </summary>
    public dsDomain[] arrSelectedDomains
      {
      get
        {
        // With no selection the result is an empty array, never null; the array grows by one per
        // selected item.
        dsDomain[] arrResult = new dsDomain[0];

        int iArrLen = 0;

        foreach (ListViewItem oItem in this.Items)
          {
          if (oItem.Selected)
            {
            Array.Resize(ref arrResult, iArrLen + 1);
            // Throws KeyNotFoundException if the item text is not a key, for example when items
            // were added from outside Init; it also throws if Init was never called and the
            // dictionary is null.
            arrResult[iArrLen] = this.drAvailDomains[oItem.Text];
            
            iArrLen++;
            }
          }

        return arrResult;
        }
      }
    } // end of class sxDomainListView
  } // end of namespace CalnoRix.Controls.DS
