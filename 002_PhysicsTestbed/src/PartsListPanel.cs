/*
 * Keeps a list box of named strokes in step with the window's stroke selection in both directions.
 * Picks made in the list replace the selection, and selection changes rebuild the list. A
 * rebuilding flag stops the change events the list raises while it is refilled from feeding back
 * into the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PhysicsTestbed
{
	public partial class PartsListPanel : BasePanel
	{
		private bool rebuildingList;

		public PartsListPanel()
		{
			InitializeComponent();
			strokesList.SelectedIndexChanged += new EventHandler(strokesList_SelectedIndexChanged);
			Shown += new EventHandler(PartsListPanel_Shown);
		}

		void PartsListPanel_Shown(object sender, EventArgs e)
		{
			// Program.window is only reached once the panel is shown, not in the constructor.
			Program.window.SelectedStrokesChanged += new SelectionChangedDelegate(window_SelectedStrokesChanged);
		}

		void window_SelectedStrokesChanged()
		{
			RefreshPartsList();
		}

		void strokesList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (rebuildingList)
				return;

			// Strokes are matched by name, so every instance whose stroke name is selected counts,
			// and a stroke already gathered is not added twice.
			List<Stroke> newSelectedStrokes = new List<Stroke>();
			foreach (StrokeInstance instance in Program.window.StrokeInstances)
			{
				foreach (string selectedStrokeName in strokesList.SelectedItems)
				{
					if (selectedStrokeName == instance.stroke.name)
					{
						if (!newSelectedStrokes.Contains(instance.stroke))
							newSelectedStrokes.Add(instance.stroke);
						break;
					}
				}
			}

			// only trigger a change if it's actually different.
			if (newSelectedStrokes.Count != Program.window.SelectedStrokes.Count
				|| !newSelectedStrokes.All(s => Program.window.SelectedStrokes.Contains(s)))
			{
				Program.window.SelectedStrokes.Clear();
				Program.window.SelectedStrokes.AddRange(newSelectedStrokes);
				Program.window.UpdateSelectedStrokes();
			}
		}

		public void RefreshPartsList()
		{
			rebuildingList = true;
			strokesList.Items.Clear();
			strokesList.SelectedItems.Clear();
			foreach (Stroke stroke in Program.window.AllStrokes)
			{
				// Unnamed strokes are left out of the list, so they can never be picked from it.
				if (stroke.name != "")
				{
					int index = strokesList.Items.Add(stroke.name);
					if (Program.window.SelectedStrokes.Contains(stroke))
						strokesList.SelectedIndices.Add(index);
				}
			}
			rebuildingList = false;
		}
	}
}
