using System.Collections.Generic;

namespace MelsaTor
{
    /// <summary>
    /// A directed graph whose nodes carry data of type T; edges run from a to b.
    /// </summary>
    public class Graph<T>
    {
        public List<Node<T>> nodes = new List<Node<T>>();
        public List<GraphEdge<T>> edges = new List<GraphEdge<T>>();

        /// <summary>
        /// Makes a node holding data and adds it to nodes.
        /// </summary>
        public Node<T> GenerateNode(T data)
        {
            var node = new Node<T>();
            node.data = data;
            nodes.Add(node);
            return node;
        }
    }

    /// <summary>
    /// A graph node and its data.
    /// </summary>
    public class Node<T>
    {
        public T data;
    }

    /// <summary>
    /// A directed graph edge from node a to node b.
    /// </summary>
    public class GraphEdge<T>
    {
        public Node<T> a, b;
    }
}
