/*
 * Base for behaviour-tree nodes that hold child nodes: the constructor and Add both append
 * children in argument order, and derived classes read the protected list.
 */
using System.Collections.Generic;

namespace Common.BehaviourTrees
{
    public abstract class CompositeNode : Node
    {
        protected List<Node> children = new List<Node>();

        public CompositeNode(params Node[] nodes)
        {
            foreach (var node in nodes)
            {
                children.Add(node);
            }
        }

        /// <summary>
        /// Add more nodes
        /// </summary>
        public void Add(params Node[] nodes)
        {
            foreach (var node in nodes)
            {
                children.Add(node);
            }
        }
    }
}
