using System;
using System.CodeDom;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace ZalriVio.Controls.Tree
{
        /// <summary>
        /// This class represents the specialized collection editor for NodeControls.
        /// It offers every concrete NodeControl type of this assembly as a new item.
        /// </summary>
        internal class NodeControlCollectionEditor : CollectionEditor
        {
                private readonly static Type[] _nodeControlTypes;
                /// <summary>
                /// Runs once per app domain, so the scan cost is paid only the first time the
                /// editor type is used.
                /// </summary>
                static NodeControlCollectionEditor()
                {
                        var types = new global::System.Collections.Generic.List<global::System.Type>();
                        try
                        {
                                // If GetTypes throws, the empty catch below leaves the list empty
                                // and the editor offers no item types.
                                foreach (var type in global::System.Reflection.Assembly.GetExecutingAssembly().GetTypes())
                                {
                                        // IsSubclassOf excludes NodeControl itself, and abstract
                                        // types are skipped because the editor cannot create them.
                                        if (type.IsSubclassOf(typeof(global::ZalriVio.Controls.Tree.NodeControls.NodeControl)) && !type.IsAbstract)
                                        {
                                                types.Add(type);
                                        }
                                }
                        }
                        catch
                        {
                        }
                        _nodeControlTypes = types.ToArray();
                }
                /// <summary>
                /// CollectionEditor constructor
                /// </summary>
                /// <param name="type">The type of the collection to edit</param>
                public NodeControlCollectionEditor(Type type) :
                        base(type)
                {
                }
                /// <summary>
                /// Overwrite from the CollectionEditor
                /// This methods allows the CollectionEditor to create a new item of
                /// the specified types
                /// </summary>
                /// <returns>All types of object that are allowed for this collection</returns>
                protected override Type[] CreateNewItemTypes()
                {
                        // The same cached array is returned on every call.
                        return _nodeControlTypes;
                }
        }
}
