/*
 * Wraps a datum as a node of the displayed graph and works out its label, support, confidence,
 * button colours and visibilities, and its child nodes on demand. Children come either from the
 * datum's instances, sorted by instance count and truncated unless the node is expanded, or, in
 * classify mode, from grouped datums that CreateVd creates through getDatum and that are then read
 * back from Vd. Display options are static and shared with GraphVM, and the last parentless node
 * built is kept as the root that support shading is scaled against. Static RelayCommands route
 * button clicks to handlers that open a grid window, toggle expansion or toggle classify mode.
 */
using TelreVo.Datum.Abstract;
using TelreVo.UI.Duv.V;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;

namespace TelreVo.UI.Duv.VM
{
    public class Node : VMBase
    {
        /// <summary>
        /// These options are static, so one setting applies to every node; GraphVM reads and writes
        /// them.
        /// </summary>
        public static bool ShowSupport { get; set; }
        public static bool ShowConfidence { get; set; }
        public static bool ShowColumnNames { get; set; }
        public static bool ShowTopChildren { get; set; }
        public static int NumberTopChildren { get; set; }
        public static bool ShowShortAttributes { get; set; }
        internal static GraphVM graphVM;

        /// <summary>
        /// Last node created without a parent; SupportButtonColor divides by its Support.
        /// </summary>
        static Node _root;
        /// <summary>
        /// -1 marks Support as not yet computed; computed values are at least 1.
        /// </summary>
        int _Support = -1;
        datum _d;
        Node _parent;
        /// <summary>
        /// When true, GetChildren takes every child instead of the truncated count.
        /// </summary>
        bool _expanded;
        bool _Classify;
        bool _MoreChildren;
        /// <summary>
        /// A null parent makes this node the new root for colour scaling, replacing any previous
        /// one.
        /// </summary>
        public Node(datum e, Node parent)
        {
            if (parent == null)
            {
                _root = this;
            }
            _d = e;
            _parent = parent;
        }
        public string Name
        {
            get
            {
                // With short attributes on, attributes this node shares with its parent's datum
                // are left out of its label.
                return Text(_d, (ShowShortAttributes && _parent != null ? _parent._d : null));
            }
        }
        public bool Classify
        {
            get
            {
                return _Classify;
            }
            set
            {
                _Classify = value;
            }
        }
        /// <summary>
        /// Flipping Classify and raising Children makes bindings read the children again, which
        /// GetChildren then builds in the other mode. A null or non-Node parameter gives a null
        /// reference here.
        /// </summary>
        public static void ClassifyClick(object parameter)
        {
            (parameter as Node).Classify = !(parameter as Node).Classify;
            (parameter as Node).Changed(nameof(Children));
        }
        public static string SupportVisibility
        {
            get
            {
                if (!ShowSupport)
                    return "Collapsed";
                return "Visible";
            }
        }
        public string ConfidenceVisibility
        {
            get
            {
                // Collapsed when confidence display is off or the datum is not a katum.
                if (!ShowConfidence || !_d.Iskatum)
                    return "Collapsed";
                return "Visible";
            }
        }
        public string MoreButtonVisibility
        {
            get
            {
                if (!_d.Iskatum)
                    return "Visible";
                return "Collapsed";
            }
        }
        public int Support
        {
            get
            {
                // Computed once and cached. A datum with no instances counts as 1, so later
                // divisions by Support never divide by zero: countI 0 gives 1, and countI 40 gives
                // 40.
                if (_Support == -1)
                    _Support = (_d.countI == 0 ? 1 : _d.countI);
                return _Support;
            }
        }
        public int Confidence
        {
            get
            {
                if (_parent == null)
                    return 100;
                // Integer percentage of the parent's support, truncated: support 7 under a parent
                // of 40 gives 700 / 40 = 17. A root always gives 100.
                return 100 * Support / _parent.Support;
            }
        }
        public string ConfidenceText
        {
            get
            {
                return string.Format("{0}%", Confidence);
            }
        }
        public string MoreButtonText
        {
            get
            {
                if(!_d.Iskatum && _d.countI == 0)
                {
                    Trace.WriteLine(".");
                }
                if (!_expanded)
                {
                    if ( _d.countI != 0)
                        return _d.countI.ToString();
                    else
                        return "*";
                }
                return "d";
            }
        }
        
        public List<Node> Children
        {
            get
            {
                // Rebuilt on every read, so each refresh makes new child Node objects whose
                // expanded and classify flags start false again.
                return GetChildren();
            }
        }
        /// <summary>
        /// Runs the same child computation on a thread-pool thread.
        /// </summary>
        async Task<List<Node>> GetChildrenAsync()
        {
            return await Task.Run(() =>
            {
                return GetChildren();
            });
        }
        List<Node> GetChildren()
        {
            IEnumerable<datum> children = null;
            int num = 0;
            if (Classify)
            {
                // In classify mode, CreateVd first adds grouped datums through getDatum and the
                // children are then read from Vd; the support and confidence passed here are
                // replaced inside the inner CreateVd.
                CreateVd(_d, Support, Confidence);
                num = _d.countVd;
                if (num > 0)
                    children = _d.Vd;
            }
            else
            {
                num = _d.countI;
                if (num > 0)
                    children = _d.I;
            }
            // Null, not an empty list, is returned when there are no children.
            if (children == null)
                return null;
            var res = new List<Node>();
            // The root and its direct children always show at most 50 entries; deeper levels show
            // the top N or all, ordered by descending instance count. More shows them all.
            int take = (_parent == null || _parent._parent == null ? 50 : (ShowTopChildren ? NumberTopChildren : num));
            // MoreChildren is true only when entries were cut, and MoreClick does nothing unless
            // it is.
            MoreChildren = num > take;
            foreach (datum e in children.OrderByDescending(v => v.countI).Take(_expanded ? num : take))
                res.Add(new Node(e, parent: this));
            return res;
        }
        /// <summary>
        /// The support and confidence buttons both open a grid window for the node's datum.
        /// </summary>
        public static void SupportClick(object parameter)
        {
            ConfidenceClick(parameter);
        }
        public static void ConfidenceClick(object parameter)
        {
            Node node = parameter as Node;
            if (node == null || node._d == null)
                return;
            ShowGrid(node._d);
        }
        public static void MoreClick(object parameter)
        {
            Node node = parameter as Node;
            if (node == null || node._d == null || !node._MoreChildren)
                return;
            // Raising Children next makes the binding call GetChildren again, which now takes
            // either all entries or the truncated count.
            node._expanded = !node._expanded;
            node.Changed(nameof(Children));
            node.Changed(nameof(MoreButtonColor));
            node.Changed(nameof(MoreButtonText));
        }
        static void ShowGrid(datum e)
        {
            // Each click opens a new window next to the pointer.
            Grid gw = new Grid(new GridVM(e));
            gw.Show();
        }
        public Brush SupportButtonColor
        {
            // Alpha is this node's support as a share of the root's support, scaled to 0–255:
            // support 20 under a root of 40 gives 2.55 × 2000 / 40 = 127.5, which the byte cast
            // truncates to 127.
            get { return new SolidColorBrush(Color.FromArgb((byte)(2.55 * (100 * Support) / _root.Support), 20, 255, 150)); }
        }
        public Brush CFButtonColor
        {
            // Confidence 0–100 maps to alpha 0–255 by the same scaling; confidence 50 gives 127.
            get { return new SolidColorBrush(Color.FromArgb((byte)(2.55 * Confidence), 20, 150, 255)); }
        }
        public Brush MoreButtonColor
        {
            get
            {
                if (!_MoreChildren)
                    return Brushes.White;
                if (!_expanded)
                    return Brushes.PaleVioletRed;
                return Brushes.LightPink;
            }
        }
        public bool MoreChildren
        {
            get
            {
                return _MoreChildren;
            }

            set
            {
                if (_MoreChildren == value)
                    return;
                _MoreChildren = value;
                Changed(nameof(MoreButtonVisibility));
            }
        }

        public static RelayCommand SupportClickCommand
        {
            get { return _SupportClickCommand; }
        }
        public static RelayCommand ConfidenceClickCommand
        {
            get { return _ConfidenceClickCommand; }
        }
        public static RelayCommand MoreClickCommand
        {
            get { return _MoreClickCommand; }
        }
        public static RelayCommand ClassifyClickCommand
        {
            get { return _ClassifyClickCommand; }
        }
        /// <summary>
        /// Katum values that are not strings get their a0 value as a prefix when ShowColumnNames is
        /// on; other datums list
        /// their attributes, skipping "_row" attributes unless asked and those shared with parent.
        /// </summary>
        public string Text(datum d, datum parent = null, bool includeRowD = false)
        {
            string res;
            if (d is katum)
            {
                katum e = d as katum;
                // Example: a non-string value 42 whose a0 value is "Age" shows as "Age | 42" with
                // column names on, and as "42" with them off.
                res = ((e.O.GetType() == typeof(string) || !ShowColumnNames ? "" : (e.a0.O.ToString() + " | "))) + e.O.ToString();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                foreach (katum a in d.A)
                {
                    if (includeRowD || !a.O.ToString().EndsWith("_row"))
                    {
                        if (parent != null && parent.A.Contains(a))
                            continue;
                        sb.Append(a);
                        sb.Append(' ');
                    }
                }
                res = sb.ToString();
            }
            // Labels over 100 characters are cut to the first 93 characters of the trimmed text
            // plus " <MORE>", 100 characters in all.
            if (res.Length > 100)
                res = res.Trim().Substring(0, 93) + " <MORE>";
            return res;
        }
        /// <summary>
        /// Prepares the grouping for a node: the node's own attributes, or the katum itself, plus
        /// one free last slot, and a list of candidate properties taken from the a0 of each
        /// attribute of the first instance that the node's attributes do not already cover.
        /// </summary>
        static void CreateVd(datum d, int support, int confidence)
        {
            if (d.countI == 0)
                return;

            HashSet<katum> Instances = null;
            if (d.Iskatum)
            {
                // For a katum, instances sharing its own a0 are excluded; when none remain there is
                // nothing to regroup.
                Instances = new HashSet<katum>(d.I.Where(a => a.a0 != d.a0));
            }
            else
            {
                Instances = new HashSet<katum>(d.I);
            }
            if (Instances.Count == 0)
                return;
            // Only the first instance's attributes decide the candidate properties, and the set's
            // enumeration order decides which instance that is.
            katum firstDatum = Instances.First();
            katum g = firstDatum.a0;
            List<katum> OtherProperties = new List<katum>();
            // The extra last slot is filled in turn by each qualifying candidate value in the
            // inner CreateVd.
            katum[] newAttributes = new katum[(d.Iskatum ? 1 : d.countA) + 1];
            if (d.Iskatum)
            {
                newAttributes[0] = (katum)d;
            }
            else
            {
                int i = 0;
                foreach (katum a in d.A)
                {
                    newAttributes[i++] = a;
                }
            }
            foreach (katum a in firstDatum.A)
            {
                // The instance's own a0 attribute is never taken as a candidate.
                if (a == firstDatum.a0)
                {
                    continue;
                }

                bool found = false;
                foreach (katum na in newAttributes)
                {
                    if (na != null && na.a0 == a.a0)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    OtherProperties.Add(a.a0);
                }
            }

            CreateVd(g, OtherProperties, Instances, newAttributes, support, confidence);
        }
        /// <summary>
        /// For each value of each candidate property, counts how many of that value's instances are
        /// in the node's instance set. When that count exceeds support and also exceeds confidence
        /// percent of the set, it asks a0 for the datum made of the node's attributes plus that
        /// value. The support and confidence arguments are replaced by 5 and 10 on entry.
        /// </summary>
        static void CreateVd(katum a0, IEnumerable<katum> OtherProperties, HashSet<katum> Instances, katum[] newAttributes, int support, int confidence)
        {
            support = 5;
            confidence = 10;
            // Average is 1% of the set, so wanted / Average is the share in percent: 200 instances
            // give Average 2, and 30 matches give 15, which is above 10.
            float Average = Instances.Count / 100f;
            int cAll = 0;
            foreach (katum a in OtherProperties)
            {
                foreach (katum v in a.I)
                {
                    // A value with 5 or fewer instances cannot pass, so its instances are not
                    // counted.
                    if (v.countI > support)
                    {
                        var wanted = v.I.Count(Instances.Contains);
                        if ((wanted > support) && (wanted / Average > confidence))
                        {
                            // The same array is passed to each getDatum call, with only its last
                            // slot changed between calls.
                            newAttributes[newAttributes.Length - 1] = v;
                            a0.getDatum(newAttributes);
                            cAll++;
                        }
                    }
                }
            }
            if (cAll == 0) //no child added to this node
            {
                Trace.Write(".");
            }
        }
        /// <summary>
        /// One shared command per button for all nodes; each hands its command parameter to the
        /// matching static handler.
        /// </summary>
        static RelayCommand _SupportClickCommand = new RelayCommand(SupportClick);
        static RelayCommand _ConfidenceClickCommand = new RelayCommand(ConfidenceClick);
        static RelayCommand _MoreClickCommand = new RelayCommand(MoreClick);
        static RelayCommand _ClassifyClickCommand = new RelayCommand(ClassifyClick);
    }
}
