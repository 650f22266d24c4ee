using System.Collections.Generic;

namespace paConsole.UI.Operations
{
    /// <summary>
    /// A node of a category tree: a category, with its caption and the nodes under it, or a leaf
    /// that carries one item (Data).
    /// </summary>
    public class CategoryNode<T> where T : class
    {
        public CategoryNode(string caption, T data = null)
        {
            Caption = caption;
            Data = data;
            Nodes = new List<CategoryNode<T>>();
        }

        public string Caption { get; set; }

        public T Data { get; set; }

        public List<CategoryNode<T>> Nodes { get; }
    }
}
