/*
 * Holds one drawn stroke's per-frame state: its spline, its polygons at several stages, its
 * handles and flags. It also builds `csgPolygon` by parsing the stroke's `shapeCSG` text and
 * combining other instances' rendered polygons. `GenerateCSGPoly` tokenizes the text,
 * `ResolveTokensToNode` builds a tree and `ApplyNode` evaluates it, falling back to
 * `renderedPolygon` on an empty or failing expression. `OverlapConstraint` decides which of two
 * strokes is drawn on top at a given orientation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MelsaTor;

namespace PhysicsTestbed
{
    public class StrokeInstance
    {
        public Spline spline;
        public Polygon poly; //<-- polygon in workspace
        public Polygon renderedPolygon;
        public Polygon csgPolygon; //<-- csg applied.
        public Stroke stroke;
        public StrokeFrame strokeFrame;
        public int frame;
        public Orientation orientation;
        public bool selected;
        public List<HandleInstance> handles = new List<HandleInstance>();
        public bool primary;
        public Polygon hintPoly;

        #region CSG
        /// <summary>
        /// These characters split names from operators when tokenizing, so a 'U' or 'X' inside a
        /// stroke name is read as an operator. Parentheses are listed too, so they also pass the
        /// operator check in `ResolveTokensToNode`.
        /// </summary>
        public static List<char> operators = new List<char>() { '+', 'U', ('-'), '^', 'X', '(', ')' };

        private class CSGNode
        {
            /// <summary>
            /// For a terminal, this holds a stroke name that `ApplyNode` matches against
            /// `stroke.name`.
            /// </summary>
            public string op; //<-- either an operator or a terminal identifying the stroke this represents
            public CSGNode a;
            public CSGNode b;
        }

        private class CSGOp : CSGNode
        {
        }

        private class CSGTerminal : CSGNode
        {
        }

        /// <summary>
        /// Reads one fully parenthesized form, "( a op b )", recursing for each side and dequeuing
        /// the closing paren after the right operand; a token other than "(" becomes a terminal.
        /// </summary>
        private CSGNode EatNode(Queue<string> tokens)
        {
            CSGNode node = null;
            string s = tokens.Dequeue();
            if (s == "(")
            {
                //is the beginning of a new op node
                node = new CSGOp()
                {
                    a = EatNode(tokens),
                    op = tokens.Dequeue(),
                    b = EatNode(tokens)
                };
                tokens.Dequeue(); //eat the end-paren
            }
            else
            {
                //is a terminal
                node = new CSGTerminal() { op = s };
            }
            return node;
        }

        /// <summary>
        /// Evaluates the tree bottom-up. A terminal yields the `renderedPolygon` of the first
        /// instance whose stroke name equals the token. `First` throws when no name matches, and
        /// `GenerateCSGPoly` catches that.
        /// </summary>
        private Polygon ApplyNode(CSGNode node, List<StrokeInstance> otherStrokeInstances)
        {
            if (node is CSGTerminal)
            {
                StrokeInstance si = otherStrokeInstances.First(s => s.stroke.name == node.op);
                return si.renderedPolygon;
            }
            else
            {
                Polygon a = ApplyNode(node.a, otherStrokeInstances);
                Polygon b = ApplyNode(node.b, otherStrokeInstances);
                if (node.op == "-")
                    return Polygon.Difference(a, b);
                else if (node.op == "^")
                    return Polygon.Intersection(a, b);
                else if (node.op == "U" || node.op == "+")
                    return Polygon.Union(a, b);
                else if(node.op == "X")
                    return Polygon.Xor(a, b);
            }
            return null;
        }

        /// <summary>
        /// Consumes one operand. A "(" collects tokens up to its matching ")" by tracking depth and
        /// parses them as a sub-expression. For "( b ^ ( c - d ) ) ..." it gathers "b ^ ( c - d )"
        /// and leaves the tail queued. The outer ")" is not enqueued, but inner ones are.
        /// </summary>
        private CSGNode ResolveStartOfTokensToValueNode(Queue<string> tokens)
        {
            string s = tokens.Dequeue();
            if(s == "(")
            {
                int parenLevel = 1;
                Queue<string> tokensForRecursion = new Queue<string>();
                while(parenLevel > 0)
                {
                    s = tokens.Dequeue();
                    if(s == ")")
                    {
                        parenLevel--;
                        if (parenLevel == 0)
                            break;
                    }
                    else if(s == "(")
                    {
                        parenLevel++;
                    }

                    tokensForRecursion.Enqueue(s);
                }
                return ResolveTokensToNode(tokensForRecursion);
            }
            else
            {
                return new CSGTerminal()
                {
                    op = s
                };
            }
        }

        /// <summary>
        /// Operators have no precedence and group left to right. For "a - b ^ c", the first pass
        /// builds (a - b), and the second reuses it as the left side, giving ((a - b) ^ c).
        /// Parentheses override this through `ResolveStartOfTokensToValueNode`.
        /// </summary>
        private CSGNode ResolveTokensToNode(Queue<string> tokens)
        {
            //how this works:
            //The tokens represent a range. That range is defined by the last token, and the first token of the range
            //can be either the first unparsed token, or the result of a previous recursion of this function.

            if (tokens.Count == 0)
                throw new Exception("No tokens!");

            if(tokens.Count == 1)
                return new CSGTerminal()
                {
                    op = tokens.Dequeue()
                };

            CSGNode previousResult = null;

            while(tokens.Count > 0)
            {
                CSGNode leftNode;
                if (previousResult != null)
                    leftNode = previousResult; //use the previous result
                else
                    leftNode = ResolveStartOfTokensToValueNode(tokens); //get the first terminal

                // Reached when the whole range was one parenthesized operand, for example "( a U b
                // )", so it is returned as is.
                if (tokens.Count == 0)
                {
                    //the valueNode was enveloped in parentheses- no extra work to do since otherwise the value node would have been consumed as part of an op node
                    previousResult = leftNode;
                    break;
                }

                CSGNode op = new CSGOp()
                {
                    op = tokens.Dequeue()
                };

                // An operator must be exactly one character from `operators`. A name in operator
                // position, as in "a b", throws here.
                if (op.op.Length != 1 || !operators.Contains(op.op[0]))
                    throw new Exception("Invalid operator!");

                CSGNode rightNode = ResolveStartOfTokensToValueNode(tokens);

                op.a = leftNode;
                op.b = rightNode;

                previousResult = op;
            }            
            return previousResult;
        }

        /// <summary>
        /// Rebuilds `csgPolygon` from `stroke.shapeCSG` using the instances passed in. Those
        /// instances need their `renderedPolygon` set first, since terminals read it.
        /// </summary>
        public void GenerateCSGPoly(List<StrokeInstance> otherStrokeInstances)
        {
            string csg = stroke.shapeCSG;
            if (csg == "")
            {
                csgPolygon = renderedPolygon;
                return;
            }

            // Spaces only separate parts. Each part is then split into single-character operators
            // and runs of other characters, so "a-(b^c)" yields a, -, (, b, ^, c, ).
            Queue<string> splitString = new Queue<string>(csg.Split(' '));
            Queue<string> tokensQ = new Queue<string>();
            while (splitString.Count > 0)
            {
                string part = splitString.Dequeue();
                while (part.Length > 0)
                {
                    while (part.Length > 0 && operators.Contains(part[0])) //a part may hold several terminals and operators, eg "a-(b^c)"
                    {
                        tokensQ.Enqueue(part[0] + "");
                        part = part.Substring(1);
                    }
                    string terminal = "";
                    while (part.Length > 0 && !operators.Contains(part[0]))
                    {
                        terminal += part[0];
                        part = part.Substring(1);
                    }
                    if (terminal.Length > 0)
                        tokensQ.Enqueue(terminal);
                }
            }

            CSGNode topNode = null;
            try
            {
                // Any parse or lookup failure lands in the catch. That includes `Dequeue` on an
                // exhausted queue, an invalid operator and an unknown name.
                topNode = ResolveTokensToNode(new Queue<string>(tokensQ));
                csgPolygon = ApplyNode(topNode, otherStrokeInstances);
            }
            catch (Exception)
            {
                // On failure the shape falls back to the stroke's own rendered polygon, as for an
                // empty expression.
                csgPolygon = renderedPolygon;
                return;
            }
        }
        #endregion

        public void ReceiveSpline(Spline spline, int frame, Orientation orientation)
        {
            // Forwards to the shared `Stroke` with a new `Spline` built from the argument,
            // together with the given frame and orientation.
            stroke.ReceiveSpline(new Spline(spline), frame, orientation);
        }

        /// <summary>
        /// Adds the stroke to the window's selection only if absent, so `UpdateSelectedStrokes`
        /// runs only when the selection actually changes.
        /// </summary>
        public void Select()
        {
            if (!Program.window.SelectedStrokes.Contains(stroke))
            {
                Program.window.SelectedStrokes.Add(stroke);
                Program.window.UpdateSelectedStrokes();
            }
        }

        /// <summary>
        /// The mirror of `Select`: it updates the window only when the stroke was actually in the
        /// selection.
        /// </summary>
        public void Deselect()
        {
            if (Program.window.SelectedStrokes.Contains(stroke))
            {
                Program.window.SelectedStrokes.Remove(stroke);
                Program.window.UpdateSelectedStrokes();
            }
        }

        public List<Pair<int, int>> overlapConstraints = new List<Pair<int, int>>();
        
        public double z; //temporary, for intersection calculation
        public bool visible = true;
    }

    public class OverlapConstraint
    {
        public enum DefaultType
        {
            Default3D,
            Over,
            Under
        }
        /// <summary>
        /// XmlSerializer skips both stroke references, so after deserialization they stay null
        /// until other code assigns them; `GetConstraint` dereferences them.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Stroke underPart;
        [System.Xml.Serialization.XmlIgnore]
        public Stroke overPart;
        public DefaultType defaultType;

        /// <summary>
        /// Returns (top ID, bottom ID) for the orientation, tested against the first contour of
        /// each polygon at the grid's fractional index. If the point lies in an over polygon and in
        /// no under polygon, the result is (overPart.ID, underPart.ID). If it lies in both or
        /// neither, `defaultType` decides, and `Default3D` yields null.
        /// </summary>
        public Pair<int, int> GetConstraint(Orientation orientation)
        {
            Vector2 index = Program.window.angleControlPanel.angleControl.grid.GetFractionalIndexAtOrientation(orientation);
            bool overContainsPoint = overPolygons.Any(p => p.contours[0].ContainsPoint(index));
            bool underContainsPoint = underPolygons.Any(p => p.contours[0].ContainsPoint(index));
            
            //overpart contains point but underpart does not: overpart is on top
            //underpart contains point but overpart does not: underpart is on top
            //otherwise the default type decides
            if (overContainsPoint && !underContainsPoint)
            {
                return new Pair<int, int>(overPart.ID, underPart.ID);
            }
            if (underContainsPoint && !overContainsPoint)
            {
                return new Pair<int, int>(underPart.ID, overPart.ID);
            }
            if (defaultType == DefaultType.Over)
            {
                return new Pair<int, int>(overPart.ID, underPart.ID);
            }
            if(defaultType == DefaultType.Under)
            {
                return new Pair<int, int>(underPart.ID, overPart.ID);
            }
            return null;
        }

        public List<Polygon> overPolygons = new List<Polygon>(); //screenspace. Polygons that, if contain the point, indicate overpart is on top
        public List<Polygon> underPolygons = new List<Polygon>(); //screenspace. Polygons that, if contain the point, indicate underpart is on top
    }
}
