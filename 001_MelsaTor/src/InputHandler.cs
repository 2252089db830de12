using System.Collections.Generic;
using System.Windows.Forms;

namespace MelsaTor
{
    public delegate void InputDelegate(InputHandler input);

    /// <summary>
    /// Handlers of one mouse event, called in order of priority (highest first, then in the order
    /// they were added).
    /// </summary>
    public class InputEvent
    {
        List<KeyValuePair<int, InputDelegate>> handlers = new List<KeyValuePair<int, InputDelegate>>();

        public void AddDelegate(InputDelegate handler, int priority)
        {
            int i = handlers.FindIndex(h => h.Key < priority);
            handlers.Insert(i < 0 ? handlers.Count : i, new KeyValuePair<int, InputDelegate>(priority, handler));
        }

        public void Invoke(InputHandler input)
        {
            foreach (var handler in handlers.ToArray())
                handler.Value(input);
        }
    }

    /// <summary>
    /// Follows the mouse over one control and hands each press, release and move to the handlers
    /// registered for it. A handler that takes the mouse sets MouseOwner; it is released once a
    /// button goes up. World positions follow ScreenCenter and Zoom: screen = (world - ScreenCenter)
    /// * Zoom + the control's centre.
    /// </summary>
    public class InputHandler
    {
        public InputEvent LmbDown = new InputEvent();
        public InputEvent LmbUp = new InputEvent();
        public InputEvent RmbDown = new InputEvent();
        public InputEvent RmbUp = new InputEvent();
        public InputEvent MouseMove = new InputEvent();

        public Control control;
        public Vector2 MousePos = Vector2.ZERO;
        public bool LmbState;
        public object MouseOwner;

        public Vector2 ScreenCenter = Vector2.ZERO;
        public double Zoom = 1;

        public Vector2 MouseWorldPos
        {
            get { return ScreenToWorld(MousePos); }
        }

        public Vector2 ScreenToWorld(Vector2 screen)
        {
            return (screen - new Vector2(control.ClientSize) / 2) / Zoom + ScreenCenter;
        }

        public Vector2 WorldToScreen(Vector2 world)
        {
            return (world - ScreenCenter) * Zoom + new Vector2(control.ClientSize) / 2;
        }

        public void Initialize(Control control)
        {
            this.control = control;
            control.MouseDown += (s, e) =>
            {
                MousePos = new Vector2(e.X, e.Y);
                if (e.Button == MouseButtons.Left)
                {
                    LmbState = true;
                    LmbDown.Invoke(this);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    RmbDown.Invoke(this);
                }
            };
            control.MouseUp += (s, e) =>
            {
                MousePos = new Vector2(e.X, e.Y);
                if (e.Button == MouseButtons.Left)
                {
                    LmbState = false;
                    LmbUp.Invoke(this);
                    MouseOwner = null;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    RmbUp.Invoke(this);
                    MouseOwner = null;
                }
            };
            control.MouseMove += (s, e) =>
            {
                MousePos = new Vector2(e.X, e.Y);
                MouseMove.Invoke(this);
            };
        }
    }
}
