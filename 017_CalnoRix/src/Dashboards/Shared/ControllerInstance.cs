/*
 * Represents one controller by name; GetKey returns that name, so keyed collections of these items
 * index and reject duplicates by Name.
 */
using CalnoRix.Configuration;

namespace Dashboards.Shared
{
    public class ControllerInstance : IKeyedItem
    {
        public ControllerInstance()
        {
        }
        public ControllerInstance(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string GetKey()
        {
            return Name;
        }
    }
}
