/*
 * Builds a new predicate with empty attribute, operator and value, flagged incomplete.
 */
namespace com.mt.Mavigator
{
	using System.Collections;
	using System.Drawing;

	public partial class gcPredicate
	{
		/// <summary>
		/// A new, empty (incomplete) predicate of the control.
		/// </summary>
		public gcPredicate(GraphicalConditionControl parentControl, Font font)
		{
			this.parentControl = parentControl;
			this.font = font;
			orItems = new ArrayList();
			attributeName = "";
			operatorName = "";
			valueText = "";
			incomplete = true;
			// The four connecting points get only a size here, and their locations stay at (0,0).
			creatingPoints = new Rectangle[4];
			for(int i = 0; i < creatingPoints.Length; i++)
				creatingPoints[i].Size = ConnectingPointSize;
			dropPoint.Size = new Size(10, 10);
			UpdateSize();
		}
	}
}
