// This class is used to quickly locate elements in a given data
// structure with a common prefix, it is useful for search queries
// such as auto complete features


using System;
using System.Collections.Generic;
using UnityEngine;


namespace Services {
    // interface for the tree debug interface
    public interface iPrefixTreeDebugNotify {
        object fOnChildTraversed(object parent, string name);
    }

    // This is a node in the tree, they are not parent related since search
    // queries traverse only downwards
    public class tPrefixTreeNode {
        
        /// <summary>
        /// Type safe construction
        /// </summary>
        public tPrefixTreeNode() { }

        /// <summary>
        /// Leaf test
        /// </summary>
        public bool HasChildren {
            get { return mChildren.Count != 0; }
        }

        /// <summary>
        /// Add a new value into the tree path
        /// </summary>
        public void fAdd(int prefixIndex, string prefix, int dataIndex) {
            // Each child is keyed by one character. With the case-insensitive comparer, "A" and
            // "a" share a node.
            tPrefixTreeNode node = fFindOrCreateChild(prefix[prefixIndex].ToString());

            // Data is stored only on the node of the last character, so words with the same
            // spelling collect several indices on one node.
            bool isLeaf = (prefixIndex == (prefix.Length - 1));
            if (isLeaf) {
                node.mDataIndices.Add(dataIndex);
            }
            else {
                node.fAdd(prefixIndex + 1, prefix, dataIndex);
            }
        }

        /// <summary>
        /// Find a partial match against the tree
        /// </summary>
        public tPrefixTreeNode fFind(int prefixIndex, string prefix) {
            tPrefixTreeNode child;
            // prefixIndex must be within prefix, so callers never pass an empty string.
            if (!mChildren.TryGetValue(prefix[prefixIndex].ToString(), out child)) {
                return null; //  could not find the child, no match
            }

            bool isLeaf = (prefixIndex == (prefix.Length - 1));
            if (isLeaf) {
                // This returns the node of the last character, not only exact matches, so its
                // descendants also count as matches.
                return child;
            }

            return child.fFind(prefixIndex + 1, prefix);
        }

        /// <summary>
        /// Traverses all child elements pre-order
        /// This returns a list of indices into the real data structure
        /// I could generify it, but having indices into the data structures
        /// allows for more exotic use (sorting etc)
        /// </summary>
        public void fPreOrderTraversal(List<int> refDataIndices) {
            // The node's own indices come before its children's. After adding "ab" as 0, "a" as 1
            // and "ac" as 2, finding "a" yields 1, 0, 2.
            refDataIndices.AddRange(mDataIndices);

            foreach (tPrefixTreeNode node in mChildren.Values) {
                node.fPreOrderTraversal(refDataIndices);
            }
        }

        /// <summary>
        /// Debug pre-order traversal for creating a ui representation
        /// </summary>
        public void fDebugPreOrderTraversal(object parent, iPrefixTreeDebugNotify notify) {
            foreach (KeyValuePair<string, tPrefixTreeNode> pair in mChildren) {
                // The value returned for this child becomes the parent for its own children.
                object result = notify.fOnChildTraversed(parent, pair.Key);
                pair.Value.fDebugPreOrderTraversal(result, notify);
            }
        }

        // find or created a new child node
        private tPrefixTreeNode fFindOrCreateChild(string prefix) {
            tPrefixTreeNode foundNode;

            if (!mChildren.TryGetValue(prefix, out foundNode)) {
                foundNode = new tPrefixTreeNode();
                mChildren[prefix] = foundNode;
            }

            return foundNode;
        }

        // Store data indices against the node, nice and simple :)
        private List<int> mDataIndices = new List<int>();
        // child elements of this tree
        private SortedDictionary<string, tPrefixTreeNode> mChildren = new SortedDictionary<string, tPrefixTreeNode>(StringComparer.CurrentCultureIgnoreCase);
    }

    // The actual prefix tree
    public class tPrefixTree<T> {

        /// <summary>
        /// Add a new element to the tree at the given prefix
        /// </summary>
        public void fAdd(string prefix, T data) {
            // An empty prefix would index past the end of the string in the node's fAdd.
            if (string.IsNullOrEmpty(prefix)) {
                return;
            }

            // The index is read before the Add so that it equals the position the data takes in
            // mData.
            mRoot.fAdd(0, prefix, mData.Count);
            mData.Add(data);
        }

        /// <summary>
        /// Destroy the tree, used when working with something dynamic
        /// </summary>
        public void fClear() {
            // Empty prefixes are never stored, so no children also means mData is empty.
            if (mRoot.HasChildren) {
                mRoot = new tPrefixTreeNode();
                mData.Clear();
            }
        }

        /// <summary>
        /// Find all the elements associated with the given prefix
        /// </summary>
        public void fFind(string prefix, List<T> refResults) {
            // shortcut empty search strings to act like an element enumerator
            tPrefixTreeNode foundRoot;

            bool emptySearch = string.IsNullOrEmpty(prefix);
            if (emptySearch) {
                foundRoot = mRoot;
            }
            else {
                foundRoot = mRoot.fFind(0, prefix);
            }

            // if no root is found, show nothing!
            if (foundRoot == null) {
                return;
            }

            // populate with results
            mDataIndices.Clear();
            foundRoot.fPreOrderTraversal(mDataIndices);
            foreach (int index in mDataIndices) {
                // Results are appended, and refResults is never cleared here.
                refResults.Add(mData[index]);
            }
        }

        /// <summary>
        /// Pre-order traversal debug, creates a notification of unity game objects
        /// </summary>
        public void fDebugPreOrderTraversal(object parent, iPrefixTreeDebugNotify notify) {
            mRoot.fDebugPreOrderTraversal(parent, notify);
        }

        // Data to search
        private List<T> mData = new List<T>();
        // pre compute results to prevent gc allocation
        private List<int> mDataIndices = new List<int>();
        // lookup tree
        private tPrefixTreeNode mRoot = new tPrefixTreeNode();
    }
}
