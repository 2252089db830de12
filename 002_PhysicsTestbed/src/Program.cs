/*
 * Entry point: configures Windows Forms, creates the single MainWindow kept in the static field,
 * and runs its message loop. The static properties read the current orientation, index and frame
 * from that window's controls, so they are valid only after window is assigned.
 */
using System;
using System.Windows.Forms;
using PhysicsTestbed;

namespace PhysicsTestbed
{
  public class Program
  {
    public const string name = "2.5D Cartoon Models";
    public static MainWindow window;
    
    /// <summary>
    /// Windows Forms needs a single-threaded apartment for COM-based features such as the clipboard
    /// and drag-and-drop.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      // Must precede creation of any window, or it throws.
      Application.SetCompatibleTextRenderingDefault(false);

      window = new MainWindow();
      Application.Run(window);
    }
  
    public static MelsaTor.Orientation CurrentOrientation
    {
      get
      {
        return Program.window.angleControlPanel.angleControl.CurrentOrientation;
      }
    }
    
    public static MelsaTor.Vector2 CurrentIndex
    {
      get
      {
        return Program.window.angleControlPanel.angleControl.currentIndex;
      }
    }
    
    public static int CurrentFrame
    {
      get
      {
        return window.animationPanel.timeline.CurrentFrame;
      }
    }
  }
}
