using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.DirectoryServices;

using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;


using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Tree;
using DevComponents.AdvTree;

using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Collections;

namespace CalnoRix.Controls.DS
  {
  /// <summary>
  /// A collection of <see cref="CalnoRix.Controls.sxFlatBrowserItem"/> that is used for data binding.
  /// </summary>
  public class dsADObjectsFlatList : sxSortableBindingList<sxFlatBrowserItem>
    {
    /// <summary>
    /// Domain parent of objects to be included into collection.
    /// </summary>
    private dsDomain oLDAPParent;

    /// <summary>
    /// LDAP attributes that shoud be exposed with items.
    /// </summary>
    private string[] arrLDAPProps;

    /// <summary>
    /// LDAP filter that is used when getting this collection.
    /// </summary>
    private string sLDAPFilter;

    /// <summary>
    /// Determines if parent DN is shown too or not.
    /// </summary>
    private bool bParseDN;

    /// <summary>
    /// Initializes new instance of <see cref="CalnoRix.Controls.DS.dsADObjectsFlatList"/> class.
    /// </summary>
    /// <param name="oDom">A reference to <see cref="CalnoRix.DS.dsDomain"/> object.</param>
    /// <param name="arrProperties">A collection of string properties represeting LDAP attribute names.</param>
    /// <param name="sFilter">LDAP filter.</param>
    /// <param name="bParseDN">Parent (OU) should be extracted (true) or not (false).</param>
    public dsADObjectsFlatList(dsDomain oDom, string[] arrProperties, string sFilter, bool bParseDN)
      {
      // All four values are kept so that RefreshList can run the same search again later.
      this.oLDAPParent = oDom;
      this.arrLDAPProps = arrProperties;
      this.sLDAPFilter = sFilter;
      this.bParseDN = bParseDN;

      // The search runs at once, so constructing the list blocks until the directory query has
      // finished.
      this.RefreshList();
      } // end of constructor

    /// <summary>
    /// Refresh the collection.
    /// </summary>
    public void RefreshList()
      {
      // clear the collection first
      if (this.Items.Count > 0) this.Clear();

      // the searcher
      DirectorySearcher oDS = new DirectorySearcher(this.oLDAPParent.oDE, sLDAPFilter, arrLDAPProps, SearchScope.Subtree);
      // Setting a page size turns on paged search, so results beyond the server's per-query limit
      // are still returned, one thousand per page.
      oDS.PageSize = 1000;

      // populate the collection
      foreach (SearchResult oSearchRes in oDS.FindAll())
        this.Add(new sxFlatBrowserItem(arrLDAPProps, oSearchRes, this.bParseDN));

      // The searcher is disposed only after a normal finish; if FindAll or an item constructor
      // throws, this line is skipped.
      oDS.Dispose();
      } // end of method RefreshList
    } // end of class dsADObjectsFlatList


  /// <summary>
  /// Each flag chooses whether one object kind is shown; LDAPFilter builds the matching search
  /// query and ToShowOrNotToShow applies the same choice to a single type.
  /// </summary>
  public class dsADSearchFilter
    {
    public bool bShowUsers;
    public bool bShowComputers;
    public bool bShowGroups;
    public bool bShowOthers;
    public bool bShowUknowns;
    public bool bShowOUs;
    public bool bShowContainers;
    public bool bShowDomains;

    /// <summary>
    /// Initializes the new instance of the class. Domains, containers and OUs are set to <c>true</c>.
    /// </summary>
    public dsADSearchFilter()
      {
      // these are exceptions by default
      bShowDomains = true;
      // Only these three are on by default, so a new filter shows the structural nodes and no leaf
      // objects until other flags are set.
      bShowContainers = true;
      bShowOUs = true;
      } // end of constructor

    /// <summary>
    /// Inialize per <see cref="CalnoRix.DS.e_ADType"/> bitmap value.
    /// </summary>
    /// <param name="eADTypes"><see cref="CalnoRix.DS.e_ADType"/> that you want to let user see, bitwise values are allowed.</param>
    public dsADSearchFilter(e_ADType eADTypes)
      {
      // Each flag is set only when every bit of that type's value is present in the mask; for
      // example Computer|User turns on just those two.
      this.bShowComputers = (eADTypes & e_ADType.Computer) == e_ADType.Computer;
      this.bShowContainers = (eADTypes & e_ADType.Container) == e_ADType.Container;
      this.bShowDomains = (eADTypes& e_ADType.Domain) == e_ADType.Domain;
      this.bShowGroups = (eADTypes & e_ADType.Group) == e_ADType.Group;
      this.bShowOthers = (eADTypes & e_ADType.Others) == e_ADType.Others;
      this.bShowOUs = (eADTypes & e_ADType.OU) == e_ADType.OU;
      this.bShowUknowns = (eADTypes & e_ADType.Unknown) == e_ADType.Unknown;
      this.bShowUsers = (eADTypes & e_ADType.User) == e_ADType.User;
      } // end of constructor

    /// <summary>
    /// Initializes new instance of class per desired settings.
    /// </summary>
    public dsADSearchFilter(bool ShowUsers, bool ShowComputers, bool ShowGroups, bool ShowOthers, bool ShowUnkowns, bool ShowOUs, bool ShowContainers, bool ShowDomains)
      {
      this.bShowUsers = ShowUsers;
      this.bShowComputers = ShowComputers;
      this.bShowGroups = ShowGroups;
      this.bShowOthers = ShowOthers;
      this.bShowUknowns = ShowUnkowns;
      this.bShowOUs = ShowOUs;
      this.bShowContainers = ShowContainers;
      this.bShowDomains = ShowDomains;
      } // end of constructor

    /// <summary>
    /// Copy constructor.
    /// </summary>
    public dsADSearchFilter(dsADSearchFilter oFilter)
      {
      this.bShowComputers = oFilter.bShowComputers;
      this.bShowContainers = oFilter.bShowContainers;
      this.bShowGroups = oFilter.bShowGroups;
      this.bShowOthers = oFilter.bShowOthers;
      this.bShowOUs = oFilter.bShowOUs;
      this.bShowUknowns = oFilter.bShowUknowns;
      this.bShowUsers = oFilter.bShowUsers;
      this.bShowDomains = oFilter.bShowDomains;
      } // end of constructor

    /// <summary>
    /// Array of selected types.
    /// </summary>
    public e_ADType[] arrSelectedTypes
      {
      // Unknown is never added here even when bShowUknowns is set, so this array can list fewer
      // kinds than the filter shows.
      get
        {
        e_ADType[] arrResult = new e_ADType[0];

        if (this.bShowComputers)
          resizeAndAddToArray(e_ADType.Computer, ref arrResult);

        if (this.bShowContainers)
          resizeAndAddToArray(e_ADType.Container, ref arrResult);

        if (this.bShowDomains)
          resizeAndAddToArray(e_ADType.Domain, ref arrResult);

        if (this.bShowGroups)
          resizeAndAddToArray(e_ADType.Group, ref arrResult);

        if (this.bShowOthers)
          resizeAndAddToArray(e_ADType.Others, ref arrResult);

        if (this.bShowOUs)
          resizeAndAddToArray(e_ADType.OU, ref arrResult);

        if (this.bShowUsers)
          resizeAndAddToArray(e_ADType.User, ref arrResult);

        return arrResult;
        }
      } // end of property arrSelectedTypes

    /// <summary>
    /// Private auxliliary metodo for inserting then new value into array.
    /// </summary>
    private void resizeAndAddToArray(e_ADType eVal, ref e_ADType[] arrList)
      {
      // GetUpperBound(0) + 1 is the current length; an empty array gives -1 + 1 = 0, so the first
      // value goes at index 0.
      int iLen = arrList.GetUpperBound(0) + 1;
      Array.Resize<e_ADType>(ref arrList, iLen + 1);
      arrList[iLen] = eVal;
      } // end of method resizeAndAddToArray

    /// <summary>
    /// Method for determining if supplied object type should be visible or not.
    /// </summary>
    public bool ToShowOrNotToShow(e_ADType eType)
      {
      switch (eType)
        {
        case e_ADType.Computer:
          if (this.bShowComputers)
            return true;

          break;

        case e_ADType.Container:
          if (this.bShowContainers)
            return true;

          break;

        case e_ADType.Domain:
          if (this.bShowDomains)
            return true;

          break;

        case e_ADType.Group:
          if (this.bShowGroups)
            return true;

          break;

        case e_ADType.Others:
          if (this.bShowOthers)
            return true;

          break;

        case e_ADType.OU:
          if (this.bShowOUs)
            return true;

          break;

        case e_ADType.User:
          if (this.bShowUsers)
            return true;

          break;

        // Any type not matched above, including Unknown and combined bit values, falls back to the
        // unknown flag.
        default:
          if (bShowUknowns)
            return true;

          break;
        } // end of switch

      return false;
      } // end of method ToShowOrNotToShow

    /// <summary>
    /// Gets the LDAP filter string.
    /// </summary>
    public string LDAPFilter
      {
      get
        {
        string sResult = "(|";

        // When others or unknowns are wanted the query matches every object, so all the other
        // flags have no effect on the search and ToShowOrNotToShow must narrow the results.
        if (bShowOthers || bShowUknowns)
          sResult += "(objectClass=*)";
        else
          {
          // special lock for users and groups, contacts and other special objects are threated as a groups too
          if (this.bShowUsers)
            sResult += "(&(objectClass=User)(objectCategory=Person))";

          if (this.bShowComputers)
            sResult += "(objectClass=computer)";

          if (this.bShowGroups)
            sResult += "(objectClass=group)";

          if (this.bShowOUs)
            sResult += "(objectClass=organizationalUnit)";

          if (this.bShowContainers)
            sResult += "(objectClass=container)";
          } // end of else

        // With every flag off the result is "(|)", an OR with no terms; the domain flag never adds
        // a term.
        sResult += ")";

        return sResult;
        } // end of get
      } // end of property LDAPFilter
    } // end of class dsADSearchFilter
  } // end of namespace CalnoRix.Controls.DS
