/*
 * Base class for mouse-driven tools. Initialize(InputHandler) registers all five mouse handlers
 * with the input handler, then calls the parameterless Initialize hook for subclass setup.
 * Subclasses override only the events they use. Enabled calls OnEnable or OnDisable only when its
 * value really changes.
 */
using System.Windows.Forms;
using MelsaTor;

namespace PhysicsTestbed
{
    public class Tool
    {
        public void Initialize(InputHandler input)
        {
            input.LmbDown.AddDelegate(LmbDown, 0);
            input.LmbUp.AddDelegate(LmbUp, 0);
            input.RmbDown.AddDelegate(RmbDown, 0);
            input.RmbUp.AddDelegate(RmbUp, 0);
            input.MouseMove.AddDelegate(MouseMove, 0);
            Initialize();
        }

        /// <summary>
        /// Defaults to false, so a tool is disabled until Enabled is set to true.
        /// </summary>
        bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                // Setting the current value again does nothing, so the enable and disable hooks
                // never fire twice in a row.
                if (enabled != value)
                {
                    enabled = value;
                    if (enabled)
                        OnEnable();
                    else
                        OnDisable();
                }
            }
        }

        public virtual void Initialize() { }
        public virtual void OnEnable() { }
        public virtual void OnDisable() { }
        public virtual void LmbDown(InputHandler input) { }
        public virtual void LmbUp(InputHandler input) { }
        public virtual void RmbDown(InputHandler input) { }
        public virtual void RmbUp(InputHandler input) { }
        public virtual void MouseMove(InputHandler input) { }
    }
}
