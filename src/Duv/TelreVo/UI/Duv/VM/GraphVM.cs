/*
 * Exposes the graph's root Node and the graph's display options to the Graph view. Each option
 * property reads and writes a static flag on Node, so one value is shared by every node and every
 * GraphVM. A change raises notifications for the option, its visibility string if it has one, and
 * Root, then stores the value in Settings under a "Graph." key. The constructor loads the options
 * from Settings, and whenever DataSource reports a new datum, Root is replaced by a fresh Node
 * built from it.
 */
using TelreVo.Datum.Abstract;
using TelreVo.UI.Duv.M;
using TelreVo.UI.Duv.V;
using System.ComponentModel;

namespace TelreVo.UI.Duv.VM
{
    public class GraphVM : VMBase
    {
        Node _Root;
        public Node Root
        {
            get
            {
                return _Root;
            }

            set
            {
                // Assigning the same instance again raises no notification.
                if (_Root == value)
                    return;
                _Root = value;
                Changed(nameof(Root));
            }
        }
        public bool ShowSupport
        {
            get
            {
                return Node.ShowSupport;
            }

            set
            {
                if(Node.ShowSupport == value)
                    return;
                Node.ShowSupport = value;
                Changed(nameof(ShowSupport));
                Changed(nameof(VisibilitySupport));
                // Root is also reported as changed, even though the object is the same, so views
                // bound to the tree are told to read it again.
                Changed(nameof(Root));
                // Stored as "Yes" or "No", the same strings the constructor compares against when
                // loading.
                Settings.Set(nameof(Graph) + "." + nameof(ShowSupport), (value?"Yes":"No"));
            }
        }
        /// <summary>
        /// Returns Visibility names as strings for binding: "Collapsed" when support display is
        /// off, otherwise "Visible".
        /// </summary>
        public string VisibilitySupport
        {
            get
            {
                if (!Node.ShowSupport)
                    return "Collapsed";
                return "Visible";
            }
        }
        public bool ShowConfidence
        {
            get
            {
                return Node.ShowConfidence;
            }

            set
            {
                if (Node.ShowConfidence == value)
                    return;
                Node.ShowConfidence = value;
                Changed(nameof(ShowConfidence));
                Changed(nameof(VisibilityConfedence));
                Changed(nameof(Root));
                Settings.Set(nameof(Graph) + "." + nameof(ShowConfidence), (value ? "Yes" : "No"));
            }
        }
        public string VisibilityConfedence
        {
            get
            {
                if (!Node.ShowConfidence)
                    return "Collapsed";
                return "Visible";
            }
        }
        public bool ShowColumnNames
        {
            get
            {
                return Node.ShowColumnNames;
            }

            set
            {
                if (Node.ShowColumnNames == value)
                    return;
                Node.ShowColumnNames = value;
                Changed(nameof(ShowColumnNames));
                Changed(nameof(Root));
                Settings.Set(nameof(Graph) + "." + nameof(ShowColumnNames), (value ? "Yes" : "No"));
            }
        }
        public bool ShowShortAttributes
        {
            get
            {
                return Node.ShowShortAttributes;
            }

            set
            {
                if (Node.ShowShortAttributes == value)
                    return;
                Node.ShowShortAttributes = value;
                Changed(nameof(ShowShortAttributes));
                Changed(nameof(Root));
                Settings.Set(nameof(Graph) + "." + nameof(ShowShortAttributes), (value ? "Yes" : "No"));
            }
        }
        public bool ShowTopChildren
        {
            get
            {
                return Node.ShowTopChildren;
            }

            set
            {
                if (Node.ShowTopChildren == value)
                    return;
                Node.ShowTopChildren = value;
                Changed(nameof(ShowTopChildren));
                Changed(nameof(Root));
                Settings.Set(nameof(Graph) + "." + nameof(ShowTopChildren), (value ? "Yes" : "No"));
            }
        }
        public int NumberTopChildren
        {
            get
            {
                return Node.NumberTopChildren;
            }

            set
            {
                if (Node.NumberTopChildren == value)
                    return;
                Node.NumberTopChildren = value;
                Changed(nameof(NumberTopChildren));
                Changed(nameof(Root));
                // Stored as decimal text, but the constructor does not read this key back and
                // always sets 10.
                Settings.Set(nameof(Graph) + "." + nameof(NumberTopChildren), value.ToString());
            }
        }
        /// <summary>
        /// Node.graphVM is one static reference, so the most recently built GraphVM replaces any
        /// earlier one. Because each setter returns early when Node's static already holds the
        /// value, a loaded value that matches the current static raises no notification and writes
        /// nothing to Settings.
        /// </summary>
        public GraphVM()
        {
            DataSource.TheDatumChanged += new PropertyChangedEventHandler(Data_TheDatumChanged);
            Node.graphVM = this;
            ShowSupport = Settings.Get(nameof(Graph) + "." + nameof(ShowSupport), "Yes") == "Yes";
            ShowConfidence = Settings.Get(nameof(Graph) + "." + nameof(ShowConfidence), "Yes") == "Yes";
            ShowColumnNames = Settings.Get(nameof(Graph) + "." + nameof(ShowColumnNames), "Yes") == "Yes";
            ShowShortAttributes = Settings.Get(nameof(Graph) + "." + nameof(ShowShortAttributes), "Yes") == "Yes";
            ShowTopChildren = Settings.Get(nameof(Graph) + "." + nameof(ShowTopChildren), "Yes") == "Yes";
            NumberTopChildren = 10;
        }

        private void Data_TheDatumChanged(object sender, PropertyChangedEventArgs e)
        {
            // The new node has no parent, so the Node constructor also records it as the static
            // root that support shading is scaled against.
            Root = new Node(DataSource.TheDatum, null);
        }
    }
}
