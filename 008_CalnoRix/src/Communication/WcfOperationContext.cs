/*
 * Gives each WCF operation a shared Items dictionary: Current finds this extension on the active
 * OperationContext and creates and attaches one on first access. Outside an operation Current
 * returns null. Attach and Detach are empty because the extension keeps no link to its owner.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace CalnoRix.Communication
{
  public class WcfOperationContext : IExtension<OperationContext>
  {
    private readonly Dictionary<string, object> m_Items;

    public Dictionary<string, object> Items
    {
      get { return m_Items; }
    }

    private WcfOperationContext()
    {
      m_Items = new Dictionary<string, object>();
    }

    public static WcfOperationContext Current
    {
      get
      {
        if (OperationContext.Current == null)
        {
          return null;
        }
        WcfOperationContext context = OperationContext.Current.Extensions.Find<WcfOperationContext>();
        if (context == null)
        {
          context = new WcfOperationContext();
          OperationContext.Current.Extensions.Add(context);
        }

        return context;
      }
    }

    public void Attach(OperationContext owner)
    {
      // Does nothing in this context.
    }
    public void Detach(OperationContext owner)
    {
      // Does nothing in this context.
    }
  }
}
