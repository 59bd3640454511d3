// Stand-in for CircularDependencyTool (a WPF graph sample library: Graph, Node, NodeDependency), which no
// registry here serves. It holds the graph's data only: named nodes at a position, each with its links to
// other nodes; a link carries the signal strength (RSSI) and the stale count the wireless view keeps on it.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CircularDependencyTool
{
    public class Graph
    {
        public Graph(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ObservableCollection<Node> Nodes { get; } = new ObservableCollection<Node>();
    }

    public class Node
    {
        public Node(string id, double locationX, double locationY)
        {
            ID = id;
            LocationX = locationX;
            LocationY = locationY;
        }

        public string ID { get; }

        public double LocationX { get; set; }

        public double LocationY { get; set; }

        public object Tag { get; set; }

        /// <summary>The links from this node to others.</summary>
        public ObservableCollection<NodeDependency> NodeDependencies { get; } = new ObservableCollection<NodeDependency>();
    }

    /// <summary>A link to Node; RSSI and StaleCount raise PropertyChanged so a view of the link follows them.</summary>
    public class NodeDependency : INotifyPropertyChanged
    {
        private byte rssi;
        private int staleCount;

        public NodeDependency(Node node, byte rssi)
        {
            Node = node;
            this.rssi = rssi;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Node Node { get; }

        public byte RSSI
        {
            get => rssi;
            set => Set(ref rssi, value);
        }

        public int StaleCount
        {
            get => staleCount;
            set => Set(ref staleCount, value);
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
