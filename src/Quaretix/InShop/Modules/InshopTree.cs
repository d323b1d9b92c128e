/*
 * Builds a serializable tree of keyed data nodes under a container whose root holds no data. Each
 * node creates its child collection on first access. A child finds its container by walking up
 * through its parents until one has it cached. AddAt sets the parent and container links for the
 * inserted node, while Add only appends and leaves those links to the caller. FindNode searches
 * depth-first, visiting each node before its children.
 */
using System;
using System.Collections;

namespace Quaretix.InShop.Modules
{
	[Serializable()]
	public class InshopTreeNode
	{
	    private InshopTreeNode parent = null;
	    /// <summary>
	    /// Created by the Nodes getter, so a node has no collection until something reads Nodes.
	    /// </summary>
	    private InshopTreeNodeCollection nodesCollection;
	    private InshopTreeContainer treeContainer;
	    
	    private string _key;
	    private object nodeData;   

	    // public 
	    public InshopTreeNode() 
	    {
	    }
	    
	    public InshopTreeNode(object Data) 
	    {
	        this.Data = Data;
	    }
	    
	    public InshopTreeNode(object Data,string key) 
	    {
	        this.Data = Data;
	        this.key = key;
	    }

	    public object Data 
	    {
	        get 
	        {
	            return nodeData;
	        }
	        set 
	        {
	            nodeData = value;
	        }
	    }

		public string key
		{
			get { return _key; }
			set { _key = value; }
		}
	    
	    /// <summary>
	    /// Throws NullReferenceException when no data has been set.
	    /// </summary>
	    public Type GetDataType()
	    {
	        return nodeData.GetType();
	    }   

		/// <summary>
		/// Reading Nodes always allocates the collection, even for a count check, and FindNode does
		/// that on every node it visits.
		/// </summary>
		public InshopTreeNodeCollection Nodes 
		{
			get 
			{
			    if (nodesCollection == null)
			        nodesCollection = new InshopTreeNodeCollection(this);
				return nodesCollection; 
			}
		}
		
		/// <summary>
		/// The getter caches the parent's container once it finds one. A node read before it was
		/// attached gets null and tries again on the next read, but a cached container is not
		/// refreshed if the node later moves to another tree.
		/// </summary>
		public InshopTreeContainer TreeContainer 
		{
			get 
			{
			 	if (treeContainer == null)
			 	{
			 	   if (Parent != null)
			 	        treeContainer = Parent.TreeContainer;
			 	}
			    return treeContainer; 
			}
			
			set
			{
			    treeContainer = value;
			}
		}
		
		public InshopTreeNode Parent 
		{
			get 
			{
				return parent; 
			}
			
			set
			{
			    parent = value;
			}  
		}            
		
	}
	
	[Serializable()]
	public class InshopTreeNodeCollection : ICollection
	{
	    private System.Collections.ArrayList nodes;
	    private int level;
	    // private
	    private InshopTreeNode parent;

	    // public 
	    public InshopTreeNodeCollection(InshopTreeNode parent)
	    {
	        // The owning node becomes the Parent of each node inserted with AddAt.
	        this.parent = parent;
	    }

	    internal int Level 
	    {
	        get { return level; }
	        set { level = value; }
	    }

	    public int Count 
	    {
	        get 
	        {
	            if (nodes != null)
	                return nodes.Count;
	            else return 0;
	        }
	    }

	    public bool IsReadOnly 
	    {
	        get { return false; }
	    }

	    public object SyncRoot 
	    {
	        get { return this; }
	    }

	    public bool IsSynchronized 
	    {
	        get { return false; }
	    }

	    // indexer - default property
	    public InshopTreeNode this [int index] 
	    { 
	        get 
	        { 
	            // Before the list exists, every index returns null; once it exists, an index out
	            // of range throws.
	            if (nodes != null)
	                return (InshopTreeNode)nodes[index]; 
	            else return null;
	        } 
	    }

	    public void Add(InshopTreeNode node) 
	    {
	        if (nodes == null)
	            nodes = new ArrayList();
	        nodes.Add(node);
	    }

	    public void AddAt(int index, InshopTreeNode node) 
	    {
	        if (nodes == null)
	            nodes = new ArrayList();
	        // Insert accepts an index from 0 to Count: an index equal to Count appends, and a
	        // larger one throws ArgumentOutOfRangeException.
	        nodes.Insert(index, node);
	        // set parent and container of the inserted subtree
	        RebuildTree(node);
	    }

	    /// <summary>
	    /// Removes from the front until the list is empty; removed nodes keep their Parent and
	    /// TreeContainer references.
	    /// </summary>
	    public void Clear() 
	    {
	        if (nodes != null) 
	        {
	            while (nodes.Count > 0)
	                RemoveAt(0);
	        }
	    }

	    public void CopyTo(Array array, int index) 
	    {
	        IEnumerator enumerator = this.GetEnumerator();
	        while (enumerator.MoveNext()) 
	            array.SetValue(enumerator.Current, index++);
	    }

	    public IEnumerator GetEnumerator() 
	    {
	        if (nodes == null) 
	        {
	            nodes = new ArrayList();
	        }
	        // Creating an empty list here lets foreach run over a collection that never had
	        // children.
	        return nodes.GetEnumerator(0, this.Count);
	    }

	    public int IndexOf(InshopTreeNode node) 
	    {
	        if (node != null && nodes != null)
	            return nodes.IndexOf(node, 0, this.Count);
	        else return -1;
	    }

	    public void Remove(InshopTreeNode node) 
	    {
	        int index = IndexOf(node);
	        if (index >= 0)
	            RemoveAt(index);
	    }

	    /// <summary>
	    /// With no list yet, the indexer returns null and nothing is removed.
	    /// </summary>
	    public void RemoveAt(int index) 
	    {
	        InshopTreeNode node = this[index];
	        if (node != null) 
	        {
	            nodes.RemoveAt(index);
	        }
	    }
	    // private methods
	    private void RebuildTree(InshopTreeNode n) 
	    {
	        n.Parent = parent;
	        // Reading parent.TreeContainer may itself walk up through the owner's ancestors.
	        n.TreeContainer = parent.TreeContainer;

	        for (int i = 0; i < n.Nodes.Count; i++) 
	        {
	            RebuildTree(n.Nodes[i]);
	        }

	    }
	}

	[Serializable()]
	public class InshopTreeContainer
	{
		/// <summary>
		/// The root carries no data or key, and FindNode never tests it; it searches only the nodes
		/// below it.
		/// </summary>
		private InshopTreeNode root;		
		
		public InshopTreeContainer()
		{
			root = new InshopTreeNode();
			// Setting the container on the root directly lets every node's TreeContainer walk end
			// here.
			root.TreeContainer = this;
		}
		
		public InshopTreeNode Root
		{
			get {return root;}
		}
		
		public InshopTreeNodeCollection Nodes
		{
			get {return root.Nodes;}
		}
        
        public InshopTreeNode FindNode(string key)
        {
            return DoRecursion(root.Nodes, key);
        }

        /// <summary>
        /// Returns the first node in depth-first order whose key equals the given one, using
        /// ordinal, case-sensitive equality, or null when none matches. A null key matches the
        /// first node that has no key set.
        /// </summary>
        private InshopTreeNode DoRecursion(InshopTreeNodeCollection c, string key)
        {
            InshopTreeNode retVal = null;
            foreach (InshopTreeNode n in c) 
            {
                if (n.key == key) 
                {
                    return n;
                }
                if (n.Nodes.Count > 0)
                {
                    retVal = DoRecursion(n.Nodes, key);
                    if (retVal != null)
                        return retVal;
                }
            }
            return retVal;
        }
		
	}
    
}
