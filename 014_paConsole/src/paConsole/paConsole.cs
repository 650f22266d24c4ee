/*
 * Declares the application name constant, a designer collection editor, and interfaces for tree
 * roots, record filtering, RDP tab pages and tree data nodes. The editor scans the executing
 * assembly once, when it is constructed, and offers each concrete NodeControl subclass it finds as
 * an item type that can be created.
 */
namespace paConsole
{
    using System;
    using System.Reflection;
    using System.Security.Cryptography;
    using DevComponents.DotNetBar;
    using paConsole.UI;
    using CalnoRix;
    using CalnoRix.ZalriVio.Client.Records;
    internal static class ProductInfo
    {
        public const string ApplicationName = "DEX VDI";
    }

    internal interface ITreeRootProvider
    {
        ITreeDataNode GetRoot();
    }
    internal partial class NodeControlCollectionEditor : System.ComponentModel.Design.CollectionEditor
    {
        public NodeControlCollectionEditor(System.Type collectionType)
            : base(collectionType)
        {
            System.Collections.Generic.List<System.Type> types = new System.Collections.Generic.List<System.Type>();
            // If reflection over the assembly throws, the exception is swallowed and the editor
            // offers only the types gathered so far, possibly none.
            try
            {
                foreach (System.Type type in System.Reflection.Assembly.GetExecutingAssembly().GetTypes())
                {
                    // Abstract subclasses are skipped because the editor must be able to
                    // instantiate every type it offers.
                    if (type.IsSubclassOf(typeof(ZalriVio.Controls.Tree.NodeControls.NodeControl)) && !type.IsAbstract)
                    {
                        types.Add(type);
                    }
                }
            }
            catch
            { }
            this.G = types.ToArray();
        }
        /// <summary>
        /// Returns the array cached by the constructor, so every call yields the same types.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            return this.G;
        }
    }
    internal interface IRecordFilter
    {
        bool Matches(paRepositoryRecord record);
    }
    internal interface IRdpTabPage
    {
        IRDPUserControl RDPConnection { get; set; }
        paRepositoryRecord Record { get; set; }
        bool IsInMainWindow { get; set; }
        bool CancelRemoveEvent { get; set; }
        TabControl Owner { get; }
        TabItem TabItem { get; }
        int GetKey();
        void SetControlText(string text);
        void SelectRdpControl();
        void RemoveItem();
    }
    internal interface ITreeDataNode
    {
        System.Collections.Generic.IReadOnlyCollection<ITreeDataNode> Children { get; }
        CVC Data { get; }
    }
}
